/*
 * Draws an in-game IMGUI debug panel that is shown and hidden with the backquote key and kept
 * alive across scene loads. Update handles the toggle and caches the current campaign's mission
 * definitions once a campaign exists. OnGUI swaps in the window skin, builds a bold label style
 * and hands every control to DrawMainSettings. DrawMainSettings shows each section only when its
 * scene name, loading state, SteamManager.Initialized or player mech data allows it, and writes
 * edits straight into shared singletons such as PlayerCampaignData.Instance and
 * IroncastPersistentData.Instance. DrawIntItem, AddEquipmentToPlayer and LoadMission are the
 * helpers those sections call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TorneroDebugWindow : MonoBehaviour 
{
	#region Initialization
	/// <summary>
	/// Falls back to whatever GUI.skin returns when no skin was assigned in the inspector, so OnGUI
	/// has a skin to swap in.
	/// </summary>
	void Awake()
	{
		if( windowSkin == null )
		{
			windowSkin = GUI.skin;
		}

		showingMissionList = false;
	}

	void Start()
	{	
		// Marks this object to survive scene loads, so visibility, scroll position and the chosen
		// global level carry over when LevelLoader changes scenes.
		DontDestroyOnLoad( this );
	}
	#endregion

	#region Update & GUI
	void Update()
	{
		if( Input.GetKeyDown( KeyCode.BackQuote ) )
		{
			WindowVisible = !WindowVisible;
		}

		// The list is filled only on the first frame a campaign is available; once it is non-null
		// it is never rebuilt, so a later campaign change keeps the old list.
		if( missionList == null && CampaignData.CurrentCampaign != null )
		{
			missionList = CampaignData.CurrentCampaign.GetFilesFromCampaign<MissionDefinition>().ToList();
		}
	}

	void OnGUI()
	{
		// Keeps the skin in effect so it can be put back after the window has drawn.
		GUISkin preSkin = GUI.skin;
		GUI.skin = windowSkin;

		// The bold style is copied once from windowSkin.label, so later changes to the skin's
		// label style do not reach it.
		if( boldLabel == null )
		{
			boldLabel = new GUIStyle( windowSkin.label );
			boldLabel.fontStyle = FontStyle.Bold;
		}

		// The bold style is still created while hidden; only the window itself is skipped.
		if( WindowVisible != true )
		{
			return;
		}

		GUILayout.BeginArea( windowRect, "Debug Settings", windowSkin.window );
		GUI.color = Color.white;

		scrollPos = GUILayout.BeginScrollView( scrollPos );

		if( GUILayout.Button( "Close Window" ) )
		{
			WindowVisible = false;
		}

		DrawMainSettings();

		GUILayout.EndScrollView();

		GUILayout.EndArea();

		// Keeps the area inside the screen after drawing. With the 750 by 525 window on a 1280 by
		// 720 screen, x is held to 0..530 and y to 0..195.
		windowRect.x = Mathf.Clamp( windowRect.x, 0, Screen.width - windowRect.width );
		windowRect.y = Mathf.Clamp( windowRect.y, 0, Screen.height - windowRect.height );
		
		GUI.skin = preSkin;
	}

	void DrawMainSettings()
	{
		// The button text reflects the console's current state, and a click flips it.
		if( GUILayout.Button( DebugConsole.IsOpen ? "Close Console ('\\' key)" : "Open Console ('\\' key)" ) )
		{
			DebugConsole.IsOpen = !DebugConsole.IsOpen;
		}

		// During a level load only the console button is drawn; everything below is skipped, so no
		// section reads or writes campaign data mid-load.
		if( LevelLoader.Instance.IsCurrentlyLoading )
		{
			GUILayout.BeginVertical( GUI.skin.box );
			GUILayout.Label( "[Cannot do anything during level load]" );
			GUILayout.EndVertical();
			return;
		}

		GUILayout.Label( "Save Data", boldLabel );
		GUILayout.BeginVertical( GUI.skin.box );
		{
			// Deletion is offered only on the start screen. A click calls
			// SaveSystem.DeletePersistentData and then IroncastPersistentData.ResetPersistantData,
			// in that order.
			if( Application.loadedLevelName == "Game_StartScreen" )
			{
				if( GUILayout.Button( "Delete permanent data" ) )
				{
					SaveSystem.Instance.DeletePersistentData();
					IroncastPersistentData.Instance.ResetPersistantData();
				}
				GUILayout.Label( "Will delete permanent data (Global level, settings etc.)" );
			}
			else
			{
				GUILayout.Label( "[Save Data can only be safely deleted from the Start Menu]" );
			}
		}
		GUILayout.EndVertical();

		GUILayout.Label( "Global Unlock Level", boldLabel );
		GUILayout.BeginVertical( GUI.skin.box );
		{
			GUILayout.BeginHorizontal();
			{
				// DrawIntItem returns the value after any step button pressed this frame, so the
				// field holds the running choice, starting at 10. Nothing bounds it, so it can go
				// to zero or below.
				globalLevelToSetTo = DrawIntItem( "Global Level To Set Too", globalLevelToSetTo );
				
				GUILayout.Space( 5 );

				if( GUILayout.Button( "Set Global Level" ) == true )
				{
					// Sets the level indirectly: the campaign's progression settings convert the
					// chosen level to a total XP figure, and that XP is what gets stored. Needs
					// CampaignData.CurrentCampaign to be non-null.
					IroncastPersistentData.Instance.TotalGlobalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel( globalLevelToSetTo );
				}
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();

		GUILayout.Space( 20 );
		GUILayout.Label( "Steam Achievements", boldLabel );
		GUILayout.BeginVertical( GUI.skin.box );
		{
			// The button is evaluated first, so it is drawn every frame and keeps the layout
			// steady; the && then drops the click when SteamManager is not initialized.
			if( GUILayout.Button( "Reset Steam Achievements" ) == true && SteamManager.Initialized == true  )
			{
				SteamManager.ResetAchivements();
			}
			GUILayout.Label( "Will Reset all steam achievement data (Note: You will want to delete your permanent data first, Otherwise you will instantly regain achievements such as global level is still valid" );

			GUILayout.Space( 10 );
			if( GUILayout.Button( "Dump Steam Achievement Data To Console" ) == true && SteamManager.Initialized == true )
			{
                SteamManager.DumpAchivementData();
			}
			GUILayout.Label( "This will dump the current status on your achievements and achievements stats to the console" );
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical( GUI.skin.box );
		{
			GUILayout.Label( "The following commands set the internal stats use to track certain numerical achievements to amounts close to the nummber need for that achivement. (Note: This values can only increase, short of reseting all achievement data, so if you have currently have more then the amount given nothing will happen");
			if( GUILayout.Button( "Set War Asset Stat to 9000 (For 'Call to Arms' Achievement)" ) == true && SteamManager.Initialized == true  )
			{
				SteamManager.DEBUG_SetWarAssetAcrossAllCampaignTotal( 9000 );
			}
			
			if( GUILayout.Button( "Set Scrap Stat to 49,000 (For 'Big Spender' Achievement)" ) == true && SteamManager.Initialized == true  )
			{
				SteamManager.DEBUG_SetTotalScrapSpentAcrossAllCampaigns( 49000 );
			}
			
			if( GUILayout.Button( "Set Total Damage Done Stat to 99000 (For 'Warlord' Achievement)" ) == true && SteamManager.Initialized == true  )
			{
				SteamManager.DEBUG_SetTotalDamageDoneAcrossAllCampaigns( 99000 );
			}
			
			if( GUILayout.Button( "Set Total Enemies Destroyed to 95 (For 'Carnage' Achievement)" ) == true && SteamManager.Initialized == true  )
			{
				SteamManager.DEBUG_SetTotalEnemiesDestroyedAcrossAllCampaigns( 95 );
			}
			
			if( GUILayout.Button( "Set Num Missions completed to 95 (For 'Distinguished Service' Achievement)" ) == true && SteamManager.Initialized == true  )
			{
				SteamManager.DEBUG_SetTotalMissionCompletedAcrossAllCampaigns( 95 );
			}

			// Unlike the buttons above, this one has no SteamManager check and writes the count
			// directly into PlayerCampaignData.
			if( GUILayout.Button( "Set Num Nodes matched in current campaign to 1985 (For 'Node Master' Achievement)" ) == true )
			{
				PlayerCampaignData.Instance.TotalNodesMatchedInCampaign = 1985;
			}
		}
		GUILayout.EndVertical();

		GUILayout.Space( 20 );
		GUILayout.Label( "Change Grid", boldLabel );
		GUILayout.BeginVertical( GUI.skin.box );
		{
			// The grid is only reachable in the battle scene, and each button also needs
			// MissionFlowController.DEBUG_playerMatchGrid to be set before it acts.
			if( Application.loadedLevelName == "Game_Battle" )
			{
				GUILayout.Label( "These options will change the nodes currently in the players grid" );
				if( GUILayout.Button( "Set Grid To All Energy" ) == true && MissionFlowController.DEBUG_playerMatchGrid != null )
				{
					// Visits every cell of the GridSizeX by GridSizeY grid; a 6 by 6 grid makes 36
					// ChangeNode calls.
					for( int x = 0; x < MissionFlowController.DEBUG_playerMatchGrid.GridSizeX; ++x )
					{
						for( int y = 0; y < MissionFlowController.DEBUG_playerMatchGrid.GridSizeY; ++y )
						{
							MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( x, y, MatchGrid.NodeType.Energy );
						}
					}
				}

				if( GUILayout.Button( "Set Grid To All Mission Resource" ) == true && MissionFlowController.DEBUG_playerMatchGrid != null )
				{
					for( int x = 0; x < MissionFlowController.DEBUG_playerMatchGrid.GridSizeX; ++x )
					{
						for( int y = 0; y < MissionFlowController.DEBUG_playerMatchGrid.GridSizeY; ++y )
						{
							MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( x, y, MatchGrid.NodeType.MissionResource );
						}
					}
				}

				if( GUILayout.Button( "Set Grid To Nearly Unmatchable (For testing grid refresh)" ) == true && MissionFlowController.DEBUG_playerMatchGrid != null )
				{
					// Fills columns 0 to 5 of rows 1 to 5 with the cycle Energy, Ammo, Coolant,
					// Scrap, shifted by two on each row. Row 5 reads E A C S E A and row 4 reads C
					// S E A C S, so no row or column holds three equal types in a line; row 0 is
					// left untouched. Needs a grid at least 6 wide and 6 tall.
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 0, 5, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 1, 5, MatchGrid.NodeType.Ammo );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 2, 5, MatchGrid.NodeType.Coolant );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 3, 5, MatchGrid.NodeType.Scrap );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 4, 5, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 5, 5, MatchGrid.NodeType.Ammo );

					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 0, 4, MatchGrid.NodeType.Coolant );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 1, 4, MatchGrid.NodeType.Scrap );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 2, 4, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 3, 4, MatchGrid.NodeType.Ammo );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 4, 4, MatchGrid.NodeType.Coolant );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 5, 4, MatchGrid.NodeType.Scrap );

					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 0, 3, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 1, 3, MatchGrid.NodeType.Ammo );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 2, 3, MatchGrid.NodeType.Coolant );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 3, 3, MatchGrid.NodeType.Scrap );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 4, 3, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 5, 3, MatchGrid.NodeType.Ammo );

					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 0, 2, MatchGrid.NodeType.Coolant );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 1, 2, MatchGrid.NodeType.Scrap );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 2, 2, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 3, 2, MatchGrid.NodeType.Ammo );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 4, 2, MatchGrid.NodeType.Coolant );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 5, 2, MatchGrid.NodeType.Scrap );

					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 0, 1, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 1, 1, MatchGrid.NodeType.Ammo );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 2, 1, MatchGrid.NodeType.Coolant );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 3, 1, MatchGrid.NodeType.Scrap );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 4, 1, MatchGrid.NodeType.Energy );
					MissionFlowController.DEBUG_playerMatchGrid.ChangeNode( 5, 1, MatchGrid.NodeType.Ammo );
				}
			}
			else
			{
				GUILayout.Label( "[Grid can only be changed in the battle scene]" );
			}
		}
		GUILayout.EndVertical();

		GUILayout.Space( 20 );
		GUILayout.Label( "Unlock Equipment And Abilities", boldLabel );
		GUILayout.BeginVertical( GUI.skin.box );
		{
			// The section appears only while the player has mech data, which is how it detects a
			// running campaign.
			if( PlayerCampaignData.Instance.PlayerMechData != null )
			{
				GUILayout.Label( "All equipment and abilities unlocked will be added to the player's inventory to be equipped in the hanger" );

				if( GUILayout.Button( "Unlock All Weapons Blueprints" ) == true )
				{
					// The flag picks blueprints (true) or finished equipment (false); abilities
					// are only ever added with false.
					AddEquipmentToPlayer<WeaponSubsystemDefinition>( true );
				}

				if( GUILayout.Button( "Unlock All Shields Blueprints" ) == true )
				{
					AddEquipmentToPlayer<ShieldSubsystemDefinition>( true );
				}

				if( GUILayout.Button( "Unlock All Movement Blueprints" ) == true )
				{
					AddEquipmentToPlayer<MovementSubsystemDefinition>( true );
				}

				GUILayout.Space( 10 );

				if( GUILayout.Button( "Unlock All Weapons" ) == true )
				{
					AddEquipmentToPlayer<WeaponSubsystemDefinition>( false );
				}

				if( GUILayout.Button( "Unlock All Shields" ) == true )
				{
					AddEquipmentToPlayer<ShieldSubsystemDefinition>( false );
				}

				if( GUILayout.Button( "Unlock All Movement" ) == true )
				{
					AddEquipmentToPlayer<MovementSubsystemDefinition>( false );
				}

				GUILayout.Space( 10 );

				if( GUILayout.Button( "Unlock All Abilities" ) == true )
				{
					AddEquipmentToPlayer<AbilityDefinition>( false );
				}
			}
			else
			{
				GUILayout.Label( "[Equipment unlock settings will appear here during campaign]" );
			}

		}
		GUILayout.EndVertical();

		GUILayout.Space( 20 );
		GUILayout.Label( "Change Player Mech Data", boldLabel );
		GUILayout.BeginVertical( GUI.skin.box );
		{
			if( PlayerCampaignData.Instance.PlayerMechData != null )
			{
				// Every field is read, passed through DrawIntItem and written back on each GUI
				// pass, even when no button was pressed. Nothing keeps a current value at or below
				// its matching max, or above zero.
				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth			= DrawIntItem( "Mech Current Health", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth );
				PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth				= DrawIntItem( "Mech Max Health", PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth );

				GUILayout.Space( 10 );
				
				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentCoolantAmount	= DrawIntItem( "Mech Current Coolant", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentCoolantAmount );
				PlayerCampaignData.Instance.PlayerMechData.Mech_MaxCoolantStorage		= DrawIntItem( "Mech Max Coolant", PlayerCampaignData.Instance.PlayerMechData.Mech_MaxCoolantStorage );
				
				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentEnergyAmount		= DrawIntItem( "Mech Current Energy", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentEnergyAmount );
				PlayerCampaignData.Instance.PlayerMechData.Mech_MaxEnergyStorage		= DrawIntItem( "Mech Max Energy", PlayerCampaignData.Instance.PlayerMechData.Mech_MaxEnergyStorage );

				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentAmmoAmount		= DrawIntItem( "Mech Current Ammo", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentAmmoAmount );
				PlayerCampaignData.Instance.PlayerMechData.Mech_MaxAmmoStorage			= DrawIntItem( "Mech Max Ammo", PlayerCampaignData.Instance.PlayerMechData.Mech_MaxAmmoStorage );
				
				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentRepairAmount		= DrawIntItem( "Mech Current Repair", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentRepairAmount );
				PlayerCampaignData.Instance.PlayerMechData.Mech_MaxRepairStorage		= DrawIntItem( "Mech Max Repair", PlayerCampaignData.Instance.PlayerMechData.Mech_MaxRepairStorage );
				
				GUILayout.Space( 10 );

				PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_CurrentHealth	= DrawIntItem( "Mech Wep A Health", PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_CurrentHealth );
				PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_CurrentHealth	= DrawIntItem( "Mech Wep B Health", PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_CurrentHealth );
				PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_CurrentHealth	= DrawIntItem( "Mech Shield Health", PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_CurrentHealth );
				PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_CurrentHealth	= DrawIntItem( "Mech Movement Health", PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_CurrentHealth );

				GUILayout.Space( 10 );

				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentOverdriveAmount		= DrawIntItem( "Mech Current Overdrive", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentOverdriveAmount );
				
				GUILayout.Space( 10 );

				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMissionResourceAmount = DrawIntItem( "Mech Current Mission Resource", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMissionResourceAmount );

				GUILayout.Space( 10 );

				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentShieldLevel			= DrawIntItem( "Mech Current Shield Level", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentShieldLevel );
				PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMovementLevel		= DrawIntItem( "Mech Current Movement Level", PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMovementLevel );
			}
			else
			{
				GUILayout.Label( "[Equipment unlock settings will appear here during campaign]" );
			}
		}
		GUILayout.EndVertical();

		GUILayout.Space( 20 );
		GUILayout.Label( "Play Specific Mission", boldLabel );
		GUILayout.BeginVertical( GUI.skin.box );
		{
			// Missions can only be chosen from the hangar scene; the list comes from the cache
			// that Update fills.
			if( Application.loadedLevelName == "Game_Hangar" )
			{
				GUILayout.Label( "Override the next mission to be played. Clicking a mission in the list will instantly start that mission" );
			
				if( GUILayout.Button( showingMissionList == true ? "Hide Mission List" : "Show Mission List" ) == true )
				{
					showingMissionList = !showingMissionList;
				}

				if( showingMissionList )
				{
					// Lays missions out three to a row. With 7 missions, rows start at i = 0, 3
					// and 6, and the last row holds one mission and two padding buttons.
					for( int i = 0; i < missionList.Count; i += 3 )
					{
						GUILayout.BeginHorizontal();
						{
							for( int n = 0; n < 3; ++n )
							{
								if( i + n < missionList.Count )
								{
									MissionDefinition missionDef = missionList[ i + n ];
									
									if( GUILayout.Button( missionDef.name, GUILayout.Width( 220 ) ) == true )
									{
										LoadMission( missionDef );
										// Hides the list once the chosen mission's load has begun.
										showingMissionList = false;
									}
								}
								else
								{
									// Blank buttons pad a short last row so its columns line up
									// with the rows above; clicking one does nothing.
									if( GUILayout.Button( string.Empty, GUILayout.Width( 220 ) ) == true )
									{
									}
								}
							}
						}
						GUILayout.EndHorizontal();
					}
				}
			}
			else
			{
					GUILayout.Label( "[Playing a specific mission can only be done from Hanger bay]" );
			}
		}
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Draws a labelled row of six step buttons around a read-only box and returns the adjusted
	/// value. Only one button reports a click per GUI event, so one call changes the value by at
	/// most one step: 50 becomes 60 after "+10". No bounds are applied.
	/// </summary>
	int DrawIntItem( string title, int value )
	{
		GUILayout.BeginHorizontal();
		{
			GUILayout.Label( title );

			if( GUILayout.Button( "-100", GUILayout.Width( 45 ) ) == true )
			{
				value -= 100;
			}

			if( GUILayout.Button( "-10", GUILayout.Width( 45 ) ) == true )
			{
				value -= 10;
			}
			
			if( GUILayout.Button( "-1", GUILayout.Width( 45 ) ) == true )
			{
				value -= 1;
			}
			
			// Disabling the GUI makes the text box display-only; its return value is ignored, so
			// typed text could not be used anyway.
			GUI.enabled = false;
			
			GUILayout.TextField( value.ToString(), GUILayout.Width( 75 ) );
			
			GUI.enabled = true;

			if( GUILayout.Button( "+1", GUILayout.Width( 45 ) ) == true )
			{
				value += 1;
			}

			if( GUILayout.Button( "+10", GUILayout.Width( 45 ) ) == true )
			{
				value += 10;
			}
			
			if( GUILayout.Button( "+100", GUILayout.Width( 45 ) ) == true )
			{
				value += 100;
			}
		}
		GUILayout.EndHorizontal();

		return value;
	}

	/// <summary>
	/// Grants every definition of the given type found in the current campaign by checking the type
	/// argument at run time against four definition types. Types outside those four are listed but
	/// nothing is added. The blueprint flag matters only for weapons, shields and movement;
	/// abilities are always added with false as the second argument.
	/// </summary>
	void AddEquipmentToPlayer<EquipmentType>( bool asBlueprint ) where EquipmentType : ScriptableObject
	{
		List<EquipmentType> equipmentDefinitions = CampaignData.CurrentCampaign.GetFilesFromCampaign<EquipmentType>().ToList();
		foreach( EquipmentType equipmentDef in equipmentDefinitions )
		{
			if( typeof( EquipmentType ) == typeof( WeaponSubsystemDefinition ) )
			{
				if( asBlueprint == true )
				{
					PlayerCampaignData.Instance.AddNewWeaponSubsystemBlueprintForPlayer( equipmentDef as WeaponSubsystemDefinition );
				}
				else
				{
					PlayerCampaignData.Instance.AddNewWeaponSubsystemForPlayer( equipmentDef as WeaponSubsystemDefinition );
				}
			}
			else if( typeof( EquipmentType ) == typeof( ShieldSubsystemDefinition ) )
			{
				if( asBlueprint == true )
				{
					PlayerCampaignData.Instance.AddNewShieldSubsystemBlueprintForPlayer( equipmentDef as ShieldSubsystemDefinition );
				}
				else
				{
					PlayerCampaignData.Instance.AddNewShieldSubsystemForPlayer( equipmentDef as ShieldSubsystemDefinition );
				}
			}
			else if( typeof( EquipmentType ) == typeof( MovementSubsystemDefinition ) )
			{
				if( asBlueprint == true )
				{
					PlayerCampaignData.Instance.AddNewMovementSubsystemBlueprintForPlayer( equipmentDef as MovementSubsystemDefinition );
				}
				else
				{
					PlayerCampaignData.Instance.AddNewMovementSubsystemForPlayer( equipmentDef as MovementSubsystemDefinition );
				}
			}
			else if( typeof( EquipmentType ) == typeof( AbilityDefinition ) )
			{
				PlayerCampaignData.Instance.AddNewAbilityToPlayer( equipmentDef as AbilityDefinition, false );
			}
		}
	}

	/// <summary>
	/// Makes the chosen mission the active one and starts the battle scene. It reads the phase for
	/// the current mission number, picks a location, packs the result into CurrentMissionDetails
	/// and hands it to PlayerCampaignData.
	/// </summary>
	void LoadMission( MissionDefinition missionToLoad )
	{
		//This is mostly a copy and paste of the function used to progress to a next mission from the hanger bay

		CampaignPhases.CampaignPhase currentPhase;
		int currentPhaseIndex = 0;
		int bossIndex = 0;

		// Determine what mission we need to load next
		CampaignData.CurrentCampaign.CampaignPhases.GetPhaseForCurrentMissionNumber( PlayerCampaignData.Instance.CurrentMissionNumber, out currentPhaseIndex, out currentPhase );

		//If its the final mission in the phase, increase the index to be one over the total number of phases so its a tringers the win condition
		if( CampaignData.CurrentCampaign.CampaignPhases.GetIfMissionIsFinalMission( missionToLoad ) == true )
		{
			// This runs before the mission details are built, so the overridden mission number is
			// the one passed into them.
			PlayerCampaignData.Instance.CurrentMissionNumber = CampaignData.CurrentCampaign.CampaignPhases.GetTotalNumPhases();
		}

		//see if we are on a boss mission.
		bool isBossMission = CampaignData.CurrentCampaign.CampaignPhases.GetIfMissionIsABossMission( missionToLoad, out bossIndex );
		bool isTutorialMission = CampaignData.CurrentCampaign.CampaignPhases.TutorialMissionDefinition == missionToLoad;

		//Get the next mission
		int phaseLocationId = UnityEngine.Random.Range( 0, currentPhase.PhaseLocations.Count );

		//if it is suppose to be a boss mission, set the location id to the previously added boss id
		if( isBossMission == true )
		{
			// Replaces the random location picked above. The int overload of Random.Range excludes
			// its upper bound, so 4 locations give 0 to 3.
			phaseLocationId = bossIndex;
		}

		// Checked after the boss case, so a mission that counts as both a boss and the tutorial
		// ends up with -1.
		if( isTutorialMission == true )
		{
			phaseLocationId = -1;
		}

		//load that mission
		PlayerCampaignData.CurrentMissionDetails nextMissionDetails = new PlayerCampaignData.CurrentMissionDetails( missionToLoad, phaseLocationId, PlayerCampaignData.Instance.CurrentMissionNumber );

		nextMissionDetails.IsBossMission = isBossMission;
		nextMissionDetails.IsTutorialMission = isTutorialMission;

		PlayerCampaignData.Instance.CurrentActiveMissionDetails = nextMissionDetails;
		
		// Only non-repeatable missions are recorded in MissionsPlayedThisCampaign.
		if( nextMissionDetails.MissionDefinition.IsMissionRepeatable == false )
		{
			PlayerCampaignData.Instance.MissionsPlayedThisCampaign.Add( nextMissionDetails.MissionDefinition );
		}

		//Save and load scene
		SaveSystem.Instance.DeleteCampaignData();
		// Runs only after CurrentActiveMissionDetails has been assigned, so the load starts with
		// the chosen mission already in place.
		LevelLoader.Instance.LoadLevel( "Game_Battle" );
	}
	#endregion


	/// <summary>
	/// Fixed 750 by 525 rectangle at the top-left; OnGUI clamps its position each pass.
	/// </summary>
	Rect windowRect = new Rect( 0, 0, 750, 525 );
	/// <summary>
	/// Starts false, so the window is hidden until backquote is pressed; the Close button clears it
	/// again.
	/// </summary>
	bool WindowVisible;

	/// <summary>
	/// Fed back into BeginScrollView each pass, which is how the scroll position persists between
	/// frames.
	/// </summary>
	Vector2 scrollPos;
	GUIStyle boldLabel;

	/// <summary>
	/// May be set in the inspector; Awake substitutes GUI.skin when it is left empty.
	/// </summary>
	public GUISkin windowSkin;

	int globalLevelToSetTo = 10;

	//Debug Mission loading
	bool showingMissionList;
	/// <summary>
	/// Null until a campaign exists; Update fills it once and the hangar mission grid reads it.
	/// </summary>
	List<MissionDefinition> missionList;
}
