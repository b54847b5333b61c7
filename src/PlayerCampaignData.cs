/*
 * Holds one player's campaign progress as a serializable singleton reached through Instance: XP
 * and level, scrap, war assets, mission counts, owned subsystems and abilities, and lists of items
 * newly gained. InitPlayerDataForNewCampaign resets all of it, builds the mech from the chosen
 * definition and creates the owned and new lists, so it must run before any Add method, since
 * those lists start null on a fresh object. The setters for scrap, war assets, missions won and
 * enemies killed pass positive changes (for scrap, also spending) on to SteamManager
 * cross-campaign totals. Raising TotalXP calls OnLevelUp once per level crossed.
 * AbilitiesOfferedForCurrentLevelUp followed by AddLevelUpAbility claims one level's ability
 * reward at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class PlayerCampaignData
{
	//public constants
	public const int NumAbilitiesAvailableEachLevelUp = 3;
	
	public bool DoHangerBayTutorial;
	
	//private members
	private CommanderDefinition playerCommander;
	private PlayerMechDefinition playerMech;
	private int totalXP;
	/// <summary>
	/// Starts at 1 on a fresh object; InitPlayerDataForNewCampaign sets it to 0 through the setter,
	/// and because that change is negative nothing is reported to SteamManager.
	/// </summary>
	private int numMissionsWon = 1;
	private int currentMissionNumber = 1;
	/// <summary>
	/// Counts levels whose ability reward has been taken; the level-up offer is built for
	/// NumLevelsClaimed + 1, so it can lag behind CurrentLevel until the player picks abilities.
	/// </summary>
	private int numLevelsClaimed;
	private int currentScrap;
	private int totalScrapEarned;
	private int currentWarAssets;
	private float averageMatchLength;
	private MechData playerMechData;
	private int totalEnemiesKilled;
	private int averageXPPerMission;
	private List<WeaponSubsystemDefinition> curentlyOwnedWeaponSubsystemList;
	private List<ShieldSubsystemDefinition> curentlyOwnedShieldSubsystemList;
	private List<MovementSubsystemDefinition> curentlyOwnedMovementSubsystemList;
	private List<AbilityDefinition> currentlyOwnedAbilities;
	private List<WeaponSubsystemDefinition> curentlyUnlockedWeaponBlueprintsToBuildList;
	private List<ShieldSubsystemDefinition> curentlyUnlockedShieldBlueprintsToBuildList;
	private List<MovementSubsystemDefinition> curentlyUnlockedMovementBlueprintsToBuildList;
	/// <summary>
	/// Blueprints gained without the item itself; an entry is removed again once the matching
	/// subsystem is actually owned.
	/// </summary>
	private List<ScriptableObject> newBlueprints;
	/// <summary>
	/// The new lists gather everything gained since they were last cleared, so it can be shown to
	/// the player; nothing in this class clears them except a new campaign.
	/// </summary>
	private List<ScriptableObject> newEquipment;
	private List<AbilityDefinition> newEquipmentAbilities;
	private List<AbilityDefinition> newPassiveAbilities;
	private List<AbilityDefinition> newActiveAbilities;
	private List<MissionDefinition> missionsPlayedThisCampaign;
	private int totalNodesMatchedInCampaign;
	private CurrentMissionDetails currentActiveMissionDetails;
	private TimeSpan campaignTime;
	private StorySectionDefinition storyToDisplay;
	private LocationAfterStory locationToGoToAfterStory;
	/// <summary>
	/// Cached level-up choices; null means not yet built, and the property getter builds them on
	/// first read.
	/// </summary>
	AbilityDefinition[] abilitiesOfferedForCurrentLevelUp;
	#region Public Properties
	public CommanderDefinition PlayerCommander
	{
		get { return playerCommander; }
		set { playerCommander = value; }
	}

	public PlayerMechDefinition PlayerMech
	{
		get { return playerMech; }
		set { playerMech = value; }
	}

	public int TotalXP
	{
		get { return totalXP; }
		set
		{
			// The old level is read before the assignment so the loop below can call OnLevelUp for
			// every level crossed; going from level 2 to 4 calls OnLevelUp(3) then OnLevelUp(4),
			// and lowering XP calls nothing.
			var oldLevel = Instance.CurrentLevel;
			totalXP = value;
			if (oldLevel < Instance.CurrentLevel)
			{
				//Update all the player stats for leveling up the number of levels we leveled
				for (; oldLevel < Instance.CurrentLevel; oldLevel++)
				{
					Instance.OnLevelUp(oldLevel + 1);
				}
			}
		}
	}
	public int CurrentLevel
	{
		// The level is not stored but recomputed from TotalXP on each read, so it always follows
		// the current XP.
		get { return CampaignData.CurrentCampaign.CampaignProgressionSettings.GetCurrentLevelFromTotalXP(TotalXP); }
	}
	public float ProgressToNextLevel
	{
		get { return CampaignData.CurrentCampaign.CampaignProgressionSettings.GetProgressToNextLevel(TotalXP); }
	}

	public TimeSpan TotalCampaignTime()
	{
		return campaignTime;
	}

	public int CurrentScrap
	{
		get { return currentScrap; }
		set
		{
		 	// Gains add to totalScrapEarned and spending is reported to SteamManager; going from
		 	// 100 to 60 reports 40 spent, and then going to 90 adds 30 to the earned total.
		 	int diff = value - currentScrap;
			if (diff > 0)
			{
				totalScrapEarned += diff;
			}
			else if (diff < 0)
			{
				SteamManager.AddToTotalScrapSpentAcrossAllCampaigns(Mathf.Abs(diff));
			}

			currentScrap = value;
		}
	}

	public int TotalNodesMatchedInCampaign
	{
		get { return totalNodesMatchedInCampaign; }
		set { totalNodesMatchedInCampaign = value; }
	}

	public int TotalScrapEarned
	{
		get { return totalScrapEarned; }
	}

	public int CurrentWarAssets
	{
		get { return currentWarAssets; }
		set
		{
			// Only increases are reported; a decrease is just stored.
			int diff = value - currentWarAssets;
			if (diff > 0)
			{
				SteamManager.AddToWarAssetAcrossAllCampaignTotal(diff);
			}
			currentWarAssets = value;
		}
	}

	public int NumMissionsWon
	{
		get { return numMissionsWon; }
		set
		{
			int diff = value - numMissionsWon;
			if (diff > 0)
			{
				SteamManager.AddToTotalMissionCompletedAcrossAllCampaigns(diff);
			}
			numMissionsWon = value;
		}
	}

	public int CurrentMissionNumber
	{
		get { return currentMissionNumber; }
		set { currentMissionNumber = value; }
	}

	public int NumLevelsClaimed
	{
		get { return numLevelsClaimed; }
		set { numLevelsClaimed = value; }
	}

	public float AverageMatchLength
	{
		get { return averageMatchLength; }
		set { averageMatchLength = value; }
	}

	public MechData PlayerMechData
	{
		get { return playerMechData; }
		set { playerMechData = value; }
	}

	public int TotalEnemiesKilled
	{
		get { return totalEnemiesKilled; }
		set
		{
			int diff = value - totalEnemiesKilled;
			if (diff > 0)
			{
				SteamManager.AddToTotalEnemiesDestroyedAcrossAllCampaigns(diff);
			}
			totalEnemiesKilled = value;
		}
	}

	public int AverageXPPerMission
	{

		get { return averageXPPerMission; }
		set { averageXPPerMission = value; }
	}

	public List<WeaponSubsystemDefinition> CurentlyOwnedWeaponSubsystemList
	{
		get { return curentlyOwnedWeaponSubsystemList; }
		set { curentlyOwnedWeaponSubsystemList = value; }
	}

	public List<ShieldSubsystemDefinition> CurentlyOwnedShieldSubsystemList
	{
		get { return curentlyOwnedShieldSubsystemList; }
		set { curentlyOwnedShieldSubsystemList = value; }
	}

	public List<MovementSubsystemDefinition> CurentlyOwnedMovementSubsystemList
	{
		get { return curentlyOwnedMovementSubsystemList; }
		set { curentlyOwnedMovementSubsystemList = value; }
	}

	public List<AbilityDefinition> CurrentlyOwnedAbilities
	{
		get { return currentlyOwnedAbilities; }
		set { currentlyOwnedAbilities = value; }
	}

	public List<WeaponSubsystemDefinition> CurentlyUnlockedWeaponBlueprintsToBuildList
	{
		get { return curentlyUnlockedWeaponBlueprintsToBuildList; }
		set { curentlyUnlockedWeaponBlueprintsToBuildList = value; }
	}

	public List<ShieldSubsystemDefinition> CurentlyUnlockedShieldBlueprintsToBuildList
	{
		get { return curentlyUnlockedShieldBlueprintsToBuildList; }
		set { curentlyUnlockedShieldBlueprintsToBuildList = value; }
	}

	public List<MovementSubsystemDefinition> CurentlyUnlockedMovementBlueprintsToBuildList
	{
		get { return curentlyUnlockedMovementBlueprintsToBuildList; }
		set { curentlyUnlockedMovementBlueprintsToBuildList = value; }
	}

	public List<ScriptableObject> NewBlueprints
	{
		get { return newBlueprints; }
		set { newBlueprints = value; }
	}

	public List<ScriptableObject> NewEquipment
	{
		get { return newEquipment; }
		set { newEquipment = value; }
	}

	public List<AbilityDefinition> NewEquipmentAbilities
	{
		get { return newEquipmentAbilities; }
		set { newEquipmentAbilities = value; }
	}

	public List<AbilityDefinition> NewPassiveAbilities
	{
		get { return newPassiveAbilities; }
		set { newPassiveAbilities = value; }
	}

	public List<AbilityDefinition> NewActiveAbilities
	{
		get { return newActiveAbilities; }
		set { newActiveAbilities = value; }
	}

	public List<MissionDefinition> MissionsPlayedThisCampaign
	{
		get { return missionsPlayedThisCampaign; }
		set { missionsPlayedThisCampaign = value; }
	}

	public CurrentMissionDetails CurrentActiveMissionDetails
	{
		get { return currentActiveMissionDetails; }
		set { currentActiveMissionDetails = value; }
	}

	public StorySectionDefinition StoryToDisplay
	{
		get { return storyToDisplay; }
		set { storyToDisplay = value; }
	}

	public LocationAfterStory LocationToGoToAfterStory
	{
		get { return locationToGoToAfterStory; }
		set { locationToGoToAfterStory = value; }
	}

	public enum LocationAfterStory
	{
		Battle,
		Hanger,
		StartScreen
	}
	public AbilityDefinition[] AbilitiesOfferedForCurrentLevelUp
	{
		get
		{
			// Built lazily so the offer stays the same across repeated reads until a choice clears
			// it.
			if (abilitiesOfferedForCurrentLevelUp == null)
				GetAbilitiesToOfferForLevelUp();
			return abilitiesOfferedForCurrentLevelUp;
		}
	}
	#endregion
	
	[Serializable]
	public class CurrentMissionDetails
	{
		public int MissionNumber;
		public MissionDefinition MissionDefinition;
		public int MissionLocationIndex;
		public int TurnLimit;
		public int WarAssetGainOnWin;
		public int XPAssetGainOnWin;
		public int ScrapAssetGainOnWin;
		public bool IsTutorialMission;
		public bool IsBossMission;

		public CurrentMissionDetails() { }

		public CurrentMissionDetails(MissionDefinition missionDefinitionToUse, int missionLocationIndex, int missionNumber)
		{
			this.MissionDefinition = missionDefinitionToUse;
			MissionLocationIndex = missionLocationIndex;
			MissionNumber = missionNumber;
			// Each reward is rolled once from the definition's range and then scaled by the
			// progression settings using the mission number and difficulty; the tutorial and boss
			// flags default to false here.
			TurnLimit = this.MissionDefinition.TurnLimit.GenerateRandomValueInRange();
			IsTutorialMission = false;
			IsBossMission = false;
			WarAssetGainOnWin = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetWarAssetRewardAmountForMission(this.MissionDefinition.WarAssetGainOnWin.GenerateRandomValueInRange(), missionNumber, this.MissionDefinition.MissionDifficulty);
			XPAssetGainOnWin = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetXPRewardAmountForMission(this.MissionDefinition.XPGainOnWin.GenerateRandomValueInRange(), missionNumber, this.MissionDefinition.MissionDifficulty);
			ScrapAssetGainOnWin = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapRewardAmountForMission(this.MissionDefinition.ScrapGainOnWin.GenerateRandomValueInRange(), missionNumber, this.MissionDefinition.MissionDifficulty);
		}

	}

	
	/// <summary>
	/// The setter replaces the shared object, and the Instance-based code in this class, such as
	/// the XP setter and TryAutoEquipAbility, then acts on the new one.
	/// </summary>
	private static PlayerCampaignData instance = new PlayerCampaignData();
	public static PlayerCampaignData Instance
	{
		get { return instance; }
		set { instance = value; }
	}

	public void InitPlayerDataForNewCampaign(CommanderDefinition playerCommander, PlayerMechDefinition playerMech)
	{
		// Counters go through their setters, but setting them to 0 is never a positive change, so
		// no cross-campaign total is raised.
		NumMissionsWon = 0;
		CurrentMissionNumber = 1;
		NumLevelsClaimed = 1;
		averageMatchLength = 0;
		PlayerCommander = playerCommander;
		PlayerMech = playerMech;
		TotalEnemiesKilled = 0;
		AverageXPPerMission = 0;
		TotalNodesMatchedInCampaign = 0;
		DoHangerBayTutorial = false;

		// Written to the field rather than the property, so reaching the starting level does not
		// run OnLevelUp.
		totalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalXPNeededForLevel(1);

		totalScrapEarned = 0;
		// The starting 100 scrap is written to the field directly, so it counts neither as earned
		// nor as spent.
		currentScrap = 100;
		CurrentWarAssets = 0;
		campaignTime = System.TimeSpan.Zero;
		
		//Create the players mech based on the definition
		PlayerMechData = MechData.CreateNewMechFromMechBlueprint(PlayerMech.MechBlueprint);
		
		//Apply Army Global Unlock Bonuses over the player mech//Each of these methods will return 0 if the global unlock isn't yet reached by that index
		PlayerMechData.Mech_MaxHealth += CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetTotalStartingHPBoost(IroncastPersistentData.Instance.CurrentGlobalLevel);

		// The commander's signature ability must be passive and unrestricted and is placed in
		// general passive slot 0; otherwise this throws after the counters and mech have already
		// been reset.
		if (PlayerCommander.CommanderSignaturePassiveAbility.AbilityType == AbilityDefinition.AbilityTypes.Passive
			&& PlayerCommander.CommanderSignaturePassiveAbility.PassiveAbilitySubsystemRestriction == AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction)
		{
			PlayerMechData.SetNewGeneralPassiveAbility(PlayerCommander.CommanderSignaturePassiveAbility, 0);
		}
		else
		{
			throw new InvalidOperationException("Signature passive ability is not valid Ability must be passive and not restricted to a subsystem");
		}

		// The mech's signature active ability takes active slot 0, which leaves slots 1 to 3 for
		// TryAutoEquipAbility.
		if (PlayerMech.MechSignatureActiveAbility.AbilityType == AbilityDefinition.AbilityTypes.Active)
		{
			PlayerMechData.SetNewActiveAbility(PlayerMech.MechSignatureActiveAbility, 0);
		}
		else
		{
			throw new InvalidOperationException("Signature active ability is not valid Ability must be active");
		}

		//Init a bunch of lists
		CurentlyOwnedWeaponSubsystemList = new List<WeaponSubsystemDefinition>();
		CurentlyOwnedShieldSubsystemList = new List<ShieldSubsystemDefinition>();
		CurentlyOwnedMovementSubsystemList = new List<MovementSubsystemDefinition>();
		CurrentlyOwnedAbilities = new List<AbilityDefinition>();
		CurentlyUnlockedWeaponBlueprintsToBuildList = new List<WeaponSubsystemDefinition>();
		CurentlyUnlockedShieldBlueprintsToBuildList = new List<ShieldSubsystemDefinition>();
		CurentlyUnlockedMovementBlueprintsToBuildList = new List<MovementSubsystemDefinition>();
		newBlueprints = new List<ScriptableObject>();
		newEquipment = new List<ScriptableObject>();
		newEquipmentAbilities = new List<AbilityDefinition>();
		newPassiveAbilities = new List<AbilityDefinition>();
		newActiveAbilities = new List<AbilityDefinition>();
		MissionsPlayedThisCampaign = new List<MissionDefinition>();

		//Add the current weapons and shields to each list.
		AddNewWeaponSubsystemForPlayer(playerMechData.WeaponASubsystem_Definition);
		AddNewWeaponSubsystemForPlayer(playerMechData.WeaponBSubsystem_Definition);
		AddNewShieldSubsystemForPlayer(PlayerMechData.ShieldSubsystem_Definition);
		AddNewMovementSubsystemForPlayer(PlayerMechData.MovementSubsystem_Definition);
		// Passed without auto-equip because both signature abilities were placed in slot 0 above.
		AddNewAbilityToPlayer(PlayerCommander.CommanderSignaturePassiveAbility, false);
		AddNewAbilityToPlayer(PlayerMech.MechSignatureActiveAbility, false);

		//Add all the army starting gear
		CampaignData.CurrentCampaign.CampaignStartingGear.AddStartingGearToPlayer();

		//Clear any required campaign Data
		newBlueprints.Clear();
		newEquipment.Clear();
		newEquipmentAbilities.Clear();
		newPassiveAbilities.Clear();
		newActiveAbilities.Clear();
		// Clearing the cached offer makes the next read build it again for the new campaign's
		// levels.
		CurrentActiveMissionDetails = null;
		StoryToDisplay = null;
		abilitiesOfferedForCurrentLevelUp = null;

		//Reset campaign mission variables
		CampaignData.CurrentCampaign.CampaignMissionVariables.ResetVariables(true, true);

		// Runs last, after the in-memory state has been fully reset.
		SaveSystem.Instance.DeleteCampaignData();
	}

	public void UpdateCampaignTime(TimeSpan timeToAdd)
	{
		campaignTime += timeToAdd;
	}

	/// <summary>
	/// Precondition: the offer must already exist, so read AbilitiesOfferedForCurrentLevelUp first;
	/// a choice that is not in it throws.
	/// </summary>
	public void AddLevelUpAbility(AbilityDefinition newAbilityForLevelUp)
	{
		if (!abilitiesOfferedForCurrentLevelUp.Contains(newAbilityForLevelUp))
		{
			throw new InvalidOperationException("Trying to add new ability for player that wasn't a choice");
		}

		// Clearing the offer and then incrementing numLevelsClaimed makes the next read offer
		// abilities for the following level.
		AddNewAbilityToPlayer(newAbilityForLevelUp, true);
		abilitiesOfferedForCurrentLevelUp = null;
		//move to next level after applying the ability
		numLevelsClaimed++;
	}

	/// <summary>
	/// Called by the TotalXP setter once per level gained; the progression bonus is computed from
	/// the mech's base max health, not from its current max.
	/// </summary>
	public void OnLevelUp(int newLevel)
	{
		PlayerMechData.Mech_MaxHealth += CampaignData.CurrentCampaign.CampaignProgressionSettings.GetMaxHealthBonusForLevelUp(newLevel, PlayerMechData.Mech_BaseMaxHealth);

		//HP May change on level up from global unlock values//Only increase HP if you would be above the threshold for the increase
		PlayerMechData.Mech_MaxHealth += CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetTotalLevelUpHPBoost(IroncastPersistentData.Instance.CurrentGlobalLevel);
	}

	/// <summary>
	/// Fills the first free slot for the ability's kind and returns whether it found one; it works
	/// on Instance rather than on this object.
	/// </summary>
	public bool TryAutoEquipAbility(AbilityDefinition ability)
	{
		bool addedAbility = false;
		switch (ability.AbilityType)
		{
			case AbilityDefinition.AbilityTypes.Active:
				//Auto equip to one of the available slots 
				//Add to equipped active abilities array
				for (int i = 0; i < PlayerCampaignData.NumAbilitiesAvailableEachLevelUp; i++)
				{
					// Scans slots 1 to 3; with slot 1 filled and slot 2 empty the ability goes
					// into slot 2, and if all three are filled it returns false.
					if (Instance.PlayerMechData.Mech_EquippedActiveAbilities[i + 1] == null)
					{
						Instance.PlayerMechData.SetNewActiveAbility(ability, i + 1);
						addedAbility = true;
						break;
					}
				}
				break;
			case AbilityDefinition.AbilityTypes.Passive:
				switch (ability.PassiveAbilitySubsystemRestriction)
				{
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction:
						//Add to equipped passive abilities array
						for (int i = 0; i < PlayerCampaignData.NumAbilitiesAvailableEachLevelUp; i++)
						{
							if (Instance.PlayerMechData.Mech_EquippedGeneralPassiveAbilities[i + 1] == null)
							{
								Instance.PlayerMechData.SetNewGeneralPassiveAbility(ability, i + 1);
								addedAbility = true;
								break;
							}
						}
						break;
					// Weapon-restricted passives try weapon A first, then weapon B; if both are
					// filled nothing changes.
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems:
						//auto equip to either A/B if the slot is available
						if (Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility == null)
						{
							Instance.PlayerMechData.WeaponASubsystem_EquippedPassiveAbility = ability;
							addedAbility = true;
						}
						else if (Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility == null)
						{
							Instance.PlayerMechData.WeaponBSubsystem_EquippedPassiveAbility = ability;
							addedAbility = true;
						}
						break;
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems:
						if (Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility == null)
						{
							Instance.PlayerMechData.ShieldSubsystem_EquippedPassiveAbility = ability;
							addedAbility = true;
						}
						break;
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems:
						if (Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility == null)
						{
							Instance.PlayerMechData.MovementSubsystem_EquippedPassiveAbility = ability;
							addedAbility = true;
						}
						break;

				}
				break;
		}

		return addedAbility;
	}

	/// <summary>
	/// An alert entry is only added for an ability the player did not own before and that was not
	/// auto-equipped, so its new list shows only unequipped unlocks.
	/// </summary>
	public void AddNewAbilityToPlayer(AbilityDefinition ability, bool autoEquip)
	{
		bool showUnlockUIAlert = false;
		if (!CurrentlyOwnedAbilities.Contains(ability))
		{
			CurrentlyOwnedAbilities.Add(ability);
			showUnlockUIAlert = true;
		}

		//Auto Equip ability if this was a from a level up and we had an available slot
		if (autoEquip)
		{
			if (TryAutoEquipAbility(ability))
			{
				showUnlockUIAlert = false;
			}
		}
		
		//need to let the player know about all new abilities in the post game screen
		if (showUnlockUIAlert)
		{
			// Unlocks are sorted by kind: actives, unrestricted passives, and passives tied to a
			// subsystem, which go into newEquipmentAbilities.
			switch (ability.AbilityType)
			{
				case AbilityDefinition.AbilityTypes.Active:
					newActiveAbilities.Add(ability);
					break;
				case AbilityDefinition.AbilityTypes.Passive:
					if (ability.PassiveAbilitySubsystemRestriction == AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction)
					{
						newPassiveAbilities.Add(ability);
					}
					else
					{
						newEquipmentAbilities.Add(ability);
					}
					break;
			}
		}
	}

	/// <summary>
	/// The plain variants give the subsystem together with its blueprint; the Blueprint variants
	/// unlock building only.
	/// </summary>
	public void AddNewWeaponSubsystemForPlayer(WeaponSubsystemDefinition weapon) { AddNewWeaponForPlayerInternal(weapon, false); }
	public void AddNewWeaponSubsystemBlueprintForPlayer(WeaponSubsystemDefinition weapon) { AddNewWeaponForPlayerInternal(weapon, true); }
	public void AddNewShieldSubsystemForPlayer(ShieldSubsystemDefinition Shield) { AddNewShieldForPlayerInternal(Shield, false); }
	public void AddNewShieldSubsystemBlueprintForPlayer(ShieldSubsystemDefinition Shield) { AddNewShieldForPlayerInternal(Shield, true); }
	public void AddNewMovementSubsystemForPlayer(MovementSubsystemDefinition Movement) { AddNewMovementForPlayerInternal(Movement, false); }
	public void AddNewMovementSubsystemBlueprintForPlayer(MovementSubsystemDefinition Movement) { AddNewMovementForPlayerInternal(Movement, true); }

	/// <summary>
	/// Owning an item also unlocks its blueprint. Blueprint then item: it first goes into
	/// newBlueprints, then moves to newEquipment. Item first: the blueprint is already unlocked, so
	/// a later blueprint grant adds nothing new.
	/// </summary>
	private void AddNewWeaponForPlayerInternal(WeaponSubsystemDefinition weapon, bool giveBlueprintOnly)
	{

		if (!giveBlueprintOnly)
		{
			if (!CurentlyOwnedWeaponSubsystemList.Contains(weapon))
			{
				CurentlyOwnedWeaponSubsystemList.Add(weapon);

				newEquipment.Add(weapon);

				newBlueprints.Remove(weapon);
			}
		}

		// Shared by both paths; this is the only place the build list grows, and the Contains
		// check keeps each entry unique.
		if (!CurentlyUnlockedWeaponBlueprintsToBuildList.Contains(weapon))
		{
			CurentlyUnlockedWeaponBlueprintsToBuildList.Add(weapon);

			if (giveBlueprintOnly)
			{
				newBlueprints.Add(weapon);
			}
		}
	}

	/// <summary>
	/// Same rules as the weapon version, applied to the shield lists.
	/// </summary>
	private void AddNewShieldForPlayerInternal(ShieldSubsystemDefinition shield, bool giveBlueprintOnly)
	{
		if (!giveBlueprintOnly)
		{
			if (!CurentlyOwnedShieldSubsystemList.Contains(shield))
			{
				CurentlyOwnedShieldSubsystemList.Add(shield);

				newEquipment.Add(shield);

				newBlueprints.Remove(shield);
			}
		}

		if (!CurentlyUnlockedShieldBlueprintsToBuildList.Contains(shield))
		{
			CurentlyUnlockedShieldBlueprintsToBuildList.Add(shield);
			if (giveBlueprintOnly)
			{
				newBlueprints.Add(shield);
			}
		}
	}
	/// <summary>
	/// Same rules as the weapon version, applied to the movement lists.
	/// </summary>
	private void AddNewMovementForPlayerInternal(MovementSubsystemDefinition movementSys, bool giveBlueprintOnly)
	{
		if (!giveBlueprintOnly)
		{
			if (!CurentlyOwnedMovementSubsystemList.Contains(movementSys))
			{
				CurentlyOwnedMovementSubsystemList.Add(movementSys);

				newEquipment.Add(movementSys);

				newBlueprints.Remove(movementSys);
			}
		}

		if (!CurentlyUnlockedMovementBlueprintsToBuildList.Contains(movementSys))
		{
			CurentlyUnlockedMovementBlueprintsToBuildList.Add(movementSys);
			if (giveBlueprintOnly)
			{
				newBlueprints.Add(movementSys);
			}
		}
	}

	private void GetAbilitiesToOfferForLevelUp()
	{
		// Asks the progression settings for abilities at the next unclaimed level, passing the
		// owned list and the number of choices wanted.
		var avaliableAbilities = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetAbilitiesAvaliableForLevel(this.NumLevelsClaimed + 1/*this is the next level*/, NumAbilitiesAvailableEachLevelUp, CurrentlyOwnedAbilities);

		//List of abilities player can unlock
		var abilitiesPlayerCanUnlock = new List<AbilityDefinition>();
		//now get 3 abilities to offer
		for (int i = 0; i < NumAbilitiesAvailableEachLevelUp; i++)
		{
			// A null or short result gives fewer than three choices, and possibly an empty array;
			// the empty array is not null, so it is not rebuilt until it is cleared.
			if (avaliableAbilities != null && i < avaliableAbilities.Count)
			{
				abilitiesPlayerCanUnlock.Add(avaliableAbilities[i]);
			}
		}

		abilitiesOfferedForCurrentLevelUp = abilitiesPlayerCanUnlock.ToArray();
	}
}
