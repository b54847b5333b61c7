/*
 * Runs one battle step of a mission flow graph. On entry it subscribes to turn, match-grid and
 * mech-destroyed events and sets up the player's battle data, UI and music. Each UpdateNode then
 * spawns the next enemy when none is fighting, ticks both AIs and the MechBattleController, and
 * refreshes the objective panel. Event handlers only raise one-shot flags and collect node types.
 * CheckIfCanExitNode tests the active outputs against those flags, clears them, and holds the
 * first satisfied output until mechs, animations, matches and grid refreshes are idle. Enemies are
 * partly built ahead in OnMissionStart and handed out in order, with more created on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using System.Text;


[System.Serializable]
public class BattleFlowNode : MissionFlowNodeBase
{
	#region Definintions

	/// <summary>
	/// Chooses how CreateEnemyMech picks from EnemyMechsToSpawn: cycling through the list by a
	/// wrapping index, or a uniform random pick on each call.
	/// </summary>
	public enum MechSpawnOrder
	{
		SpawnInOrder = 0,
		SpawnRandomlyFromList = 1,
	}

	/// <summary>
	/// One entry of the enemy list. The blueprint builds the mech's data, and a non-null
	/// personality makes SetUpBattleDataForMech give that mech a MechAIManager.
	/// </summary>
	[System.Serializable]
	public class EnemyMechData
	{
		public MechBlueprint EnemyMechBlueprint;
		public AIPersonalityDefinition EnemyAIPersonality;
	}	

	/// <summary>
	/// Pairs a mech's components with the AI that drives it. BattleMechAI is null when the
	/// components carry no AI personality, and UpdateNode then skips ticking that mech's AI.
	/// </summary>
	private class MechBattleData
	{
		public MissionFlowController.MechComponents MechComponents;
		public MechAIManager BattleMechAI;

		/// <summary>
		/// Only the AI is cleaned here. OnEnemyMechDestroyed cleans an enemy's components
		/// separately by calling MechComponents.CleanUp just before this.
		/// </summary>
		public void ClearUpControllerAndAI()
		{
			if (BattleMechAI != null)
			{
				BattleMechAI.CleanUp();
			}
		}
	}

	#endregion


	#region Objectives

	/// <summary>
	/// Sources GetValueForObjectiveValueType can read for an objective's current or max number.
	/// CustomValue means the objective's own custom int is used instead. Any source without a case
	/// in that switch reads as -1.
	/// </summary>
	public enum MissionObjectiveValues
	{
		CustomValue,
		NumMechsDestroyedThisBattleNode,
		NumMechsDestroyedInMission,
		MissionCurrentTurn,
		MissionTurnsLeft,
		PlayerCurrentMatchedScrap,
		PlayerCurrentMatchedXP,
		PlayerCurrentTotalWarAssets,		
		PlayerMechHealth,
		PlayerMechAmmo,
		PlayerMechEnergy,
		PlayerMechCoolant,
		PlayerMechRepair,
         PlayerMechOverdrive,
		PlayerMechMissionResource,
		PlayerWeaponAHealth,
		PlayerWeaponBHealth,
		PlayerShieldHealth,
		PlayerMovementHealth,
		PlayerMechMaxHealth,
		PlayerMechMaxAmmo,
		PlayerMechMaxEnergy,
		PlayerMechMaxCoolant,
		PlayerMechMaxRepair,
         PlayerMechMaxOverdrive,
         PlayerWeaponAMaxHealth,
		PlayerWeaponBMaxHealth,
		PlayerShieldMaxHealth,
		PlayerMovementMaxHealth,
		PlayerShieldLevel,
		PlayerShieldMaxLevel,
		PlayerShieldValue,
		PlayerMovementLevel,
		PlayerMovementMaxLevel,
		PlayerEvasionPercentage
	}

	/// <summary>
	/// Serialized colour rule pairing a colour with a comparison operator and a fraction. The
	/// defaults are white, less-than-or-equal and 0.25.
	/// </summary>
	[System.Serializable]
	public class BattleObjectiveColor
	{	
		public Color ColorValue = Color.white;
		public IroncastMathUtils.ComparisonOperator ValueCompareOp = IroncastMathUtils.ComparisonOperator.LessThanOrEqualTo;
		public float percentageAmount = 0.25f;
	}

	/// <summary>
	/// One line of the battle's objective panel. UpdateObjectives turns its text plus its current
	/// and max values into a string, and watches those values to know when the panel must be
	/// rebuilt.
	/// </summary>
	[System.Serializable]
	public class BattleObjective
	{	
		public L11nId ObjectiveTextL11nId = default(L11nId);
		[SerializeField]
		private string objectiveText;

		/// <summary>
		/// Reads the localised string when the L11nId is valid, otherwise the serialized fallback
		/// text. Setting always stores the fallback and, with a valid id, also writes the English
		/// entry in the current L11n database.
		/// </summary>
		public string ObjectiveText
		{
			get { return L11nId.IsValid(ObjectiveTextL11nId) ? ObjectiveTextL11nId.GetLocalisedString() : objectiveText; }
			set
			{
				objectiveText = value;
				if (L11nId.IsValid(ObjectiveTextL11nId))
					L11nDatabase.Current.SetStringForIdInLanguage(ObjectiveTextL11nId, SystemLanguage.English, value);
			}
		}
		/// <summary>
		/// Source for the number after the slash. CustomValue takes ObjectiveMaxValueCustomInt
		/// instead of a live value.
		/// </summary>
		public MissionObjectiveValues ObjectiveMaxValue;
		/// <summary>
		/// Used as the current value only when ObjectiveCurrentValue is CustomValue.
		/// </summary>
		public int ObjectiveCurrentValueCustomInt = 0;
		/// <summary>
		/// When false the line shows its text only, UpdateObjectives skips change checks for it,
		/// and -1 is recorded for both of its values.
		/// </summary>
		public bool ShowObjectiveValue = true;
		/// <summary>
		/// Only takes effect when ShowObjectiveValue is true. It selects the "(current/max)" form
		/// over "(current)" and turns on the change check for the max value.
		/// </summary>
		public bool ShowObjectiveMaxValue = true;
		public MissionObjectiveValues ObjectiveCurrentValue = MissionObjectiveValues.NumMechsDestroyedInMission;
		public int ObjectiveMaxValueCustomInt = 5;		
		public Color ObjectiveValueDefaultColor = Color.white;
		public List<BattleObjectiveColor> ObjectiveColoursForValue = new List<BattleObjectiveColor>();		
	}

	/// <summary>
	/// Order matters: index i here lines up with index i in ObjectiveStrings,
	/// currentObjectiveValues and currentObjectiveMaxValues after each rebuild.
	/// </summary>
	[SerializeField]
	private List<BattleObjective> objectiveForBattle = new List<BattleObjective>();

	public List<BattleObjective> ObjectiveForBattle
	{
		get { return objectiveForBattle; }
		set { objectiveForBattle = value; }
	}

	#endregion


	#region Battle Members

	#region Settings

	[SerializeField]
	private MechSpawnOrder battleMechSpawnOrder = MechSpawnOrder.SpawnInOrder;
	/// <summary>
	/// Precondition: CreateEnemyMech needs at least one entry to index into.
	/// SetUpNextEnemyMechToFight returns without an enemy when the list is empty.
	/// </summary>
	[SerializeField]
	private List<EnemyMechData> enemyMechsToSpawn;
	[SerializeField]
	private RangeIntVariable numberOfTurnsBetweenEachMechSpawn = new RangeIntVariable(0,0);
	/// <summary>
	/// With SpawnInOrder, this stops UpdateNode spawning once DestroyedMechs holds as many mechs as
	/// this list. With random order, or when this is false, spawning continues with every free
	/// slot.
	/// </summary>
	[SerializeField]
	private bool onlySpawnMechsInList = false;
	/// <summary>
	/// Rolled once per kill in CalculateLootDrop. A roll of 0 or less adds no XP, and a positive
	/// roll is converted through the campaign progression settings.
	/// </summary>
	[SerializeField]
	private RangeIntVariable baseXpGainOnEachMechKilled = new RangeIntVariable(0, 0);
	/// <summary>
	/// Each entry is a separate equipment roll per kill, read as a percentage. An entry rolling 25
	/// gives a 0.25 chance of a drop.
	/// </summary>
	[SerializeField]
	private List<RangeIntVariable> equipmentDropChanceOnEachMechKilled;
	/// <summary>
	/// Rolled once per kill like the XP range. Only a positive roll adds scrap, after conversion
	/// for the mission's number and difficulty.
	/// </summary>
	[SerializeField]
	private RangeIntVariable baseScrapGainOnEachMechKilled = new RangeIntVariable(0, 0);

	/// <summary>
	/// When false, OnEnterNode sets the player grid's mission resource base rate to 0 rather than
	/// to missionResourceNodeSpawnRate.
	/// </summary>
	[SerializeField]
	private bool shouldSpawnMissionResourceNodes = false;
	[SerializeField]
	private float missionResourceNodeSpawnRate = 0.1f;
	/// <summary>
	/// A matching-only battle precreates no enemy, never spawns one in UpdateNode, and gives the
	/// battle controller Guid.Empty as the opponent.
	/// </summary>
	[SerializeField]
	private bool matchingOnlyBattle = false;
	#endregion

	/// <summary>
	/// Counts only player kills outside tutorial missions. It is reset in OnMissionStart and
	/// compared with the target of "total destroyed" outputs.
	/// </summary>
	public int NumMechsDestroyed { get; private set; }

	#region Private Variables

	/// <summary>
	/// Rebuilt on every OnEnterNode from the controller's player components, so any player AI is
	/// new for each battle node.
	/// </summary>
	private MechBattleData PlayerMechBattleData;
	/// <summary>
	/// Null while no enemy is fighting. UpdateNode spawns the next enemy while it is null, and
	/// OnEnemyMechDestroyed sets it back to null last.
	/// </summary>
	private MechBattleData CurrentEnemyMechBattleData;

	/// <summary>
	/// Next list index for SpawnInOrder. It wraps to 0 after the last entry and is shared by
	/// precreated and on-demand spawns.
	/// </summary>
	private int SequentialMechSpawningCurrentIndex;
	/// <summary>
	/// These one-shot flags are raised by event handlers and read by CheckIfCanExitNode. They are
	/// cleared together on each check that runs while no output is held.
	/// </summary>
	private bool MechJustDestroyed;
	private bool PlayerTurnStarted = false;
	private bool PlayerTurnEnded = false;
	private bool EnemyTurnStarted = false;
	private bool EnemyTurnEnded = false;
	private bool PlayerMatchJustDone = false;
	/// <summary>
	/// Node types consumed by player matches since the last output check. The list accumulates
	/// across matches and is cleared alongside the flags.
	/// </summary>
	List<MatchGrid.NodeType> NodesMatchInLastMatch = null;
	/// <summary>
	/// Node types added to or changed on the player's grid since the last output check.
	/// </summary>
	List<MatchGrid.NodeType> NodesJustSpawned = null;

	/// <summary>
	/// True between the player grid's match-begin and match-end events. While it is true,
	/// CanBattleMoveOnToNextState returns false.
	/// </summary>
	bool MatchInProgress = false;
	/// <summary>
	/// Per-match counters zeroed at match begin. They count, in order, all consumed nodes, nodes
	/// not added for a free match, scrap nodes and overdrive nodes.
	/// </summary>
	private int TotalNodesInCurrentMatch;
	private int TotalNumNodesGivingXPInMatch;
	private int TotalScrapNodesInCurrentMatch;
    private int TotalOverdriveNodesInCurrentMatch;
	/// <summary>
	/// Distinct node types in the current match, taken from non-free nodes only. Four or more
	/// distinct types unlock an achievement outside tutorials.
	/// </summary>
	List<MatchGrid.NodeType> NodeTypesInMatch = null;
	/// <summary>
	/// Incremented at each match end before the output check reads it, so the first match of this
	/// battle node is number 1.
	/// </summary>
	private int numMatchesMadeThisBattleNode = 0;

	/// <summary>
	/// Enemy components removed from battle, whether killed by the player or retired at mission
	/// end. Its count drives the OnlySpawnMechsInList limit.
	/// </summary>
	List<MissionFlowController.MechComponents> DestroyedMechs {get;set;}
	/// <summary>
	/// Enemies built in OnMissionStart and handed out from PrecreatedMechIndex onward. The
	/// attribute excludes the list from Unity serialization.
	/// </summary>
	[NonSerialized]
	private List<MissionFlowController.MechComponents> PrecreatedMechs = new List<MissionFlowController.MechComponents>();
	private int PrecreatedMechIndex = 0;
	/// <summary>
	/// Pool size for OnMissionStart. Only the NumMechsToPrecreate setter raises it, and a
	/// matching-only battle writes 0 to it directly.
	/// </summary>
	private int numMechsToPrecreate = 0;

	/// <summary>
	/// Reused buffers for building the panel lines, so a rebuild does not allocate a new builder or
	/// new lists.
	/// </summary>
	private List<string> ObjectiveStrings = new List<string>();
	private List<string> ObjectiveValueStrings = new List<string>();
	private StringBuilder ObjectiveStringSB = new StringBuilder();

	/// <summary>
	/// Forces a full rebuild of the objective panel on the next UpdateObjectives. It starts true,
	/// is set again on entering the node, and is set whenever a watched value changes.
	/// </summary>
	private bool objectivesDirty = true;

	/// <summary>
	/// Values last shown, one per objective, so UpdateObjectives can detect a change without
	/// rebuilding. The entry is -1 where nothing is shown.
	/// </summary>
	private List<int> currentObjectiveValues = new List<int>();
	private List<int> currentObjectiveMaxValues = new List<int>();

	/// <summary>
	/// An output whose condition has already been met, held until the battle is idle. While it is
	/// set, no further outputs are tested and UpdateNode does not start the next turn.
	/// </summary>
	private MissionFlowNodeOutputPoint OutputToUseFromBattleWhenCan = null;

	#endregion


	#region Properties
	public MechSpawnOrder BattleMechSpawnOrder
	{
		get { return battleMechSpawnOrder; }
		set { battleMechSpawnOrder = value; }
	}
	public List<EnemyMechData> EnemyMechsToSpawn
	{
		get { return enemyMechsToSpawn; }
		set { enemyMechsToSpawn = value; }
	}
	public bool OnlySpawnMechsInList
	{
		get { return onlySpawnMechsInList; }
		set { onlySpawnMechsInList = value; }
	}
	public RangeIntVariable NumberOfTurnsBetweenEachMechSpawn
	{
		get { return numberOfTurnsBetweenEachMechSpawn; }
		set { numberOfTurnsBetweenEachMechSpawn = value; }
	}
	public List<RangeIntVariable> EquipmentDropChanceOnEachMechKilled
	{
		get { return equipmentDropChanceOnEachMechKilled; }
		set { equipmentDropChanceOnEachMechKilled = value; }
	}
	public RangeIntVariable BaseXpGainOnEachMechKilled
	{
		get { return baseXpGainOnEachMechKilled; }
		set { baseXpGainOnEachMechKilled = value; }
	}
	public RangeIntVariable BaseScrapGainOnEachMechKilled
	{
		get { return baseScrapGainOnEachMechKilled; }
		set { baseScrapGainOnEachMechKilled = value; }
	}
	public bool ShouldSpawnMissionResourceNodes
	{
		get { return shouldSpawnMissionResourceNodes; }
		set { shouldSpawnMissionResourceNodes = value; }
	}
	public float MissionResourceNodeSpawnRate
	{
		get { return missionResourceNodeSpawnRate; }
		set { missionResourceNodeSpawnRate = value; }
	}
	public bool MatchingOnlyBattle
	{
		get { return matchingOnlyBattle; }
		set { matchingOnlyBattle = value; }
	}
	/// <summary>
	/// Target size of the precreated enemy pool used by OnMissionStart.
	/// </summary>
	public int NumMechsToPrecreate
	{
		get 
		{ 
			return numMechsToPrecreate; 
		}
		set
		{
			// Only raises the count: assigning 6 and then 1 leaves 6. Several outputs therefore
			// settle on their largest target.
			numMechsToPrecreate = Mathf.Max(numMechsToPrecreate, value);
		}
	}
	/// <summary>
	/// How many enemies OnMissionStart actually built, which can differ from NumMechsToPrecreate.
	/// </summary>
	public int NumPrecreatedMechs
	{
		get
		{
			return PrecreatedMechs.Count;
		}
	}

	#endregion

	#endregion

	/// <summary>
	/// Scans the outputs to size the precreation pool. A "total enemies destroyed" output raises
	/// the pool to its target count. If neither kind of destroy output exists, the pool is raised
	/// to 4. Outputs with targets 2 and 5 give 5.
	/// </summary>
	protected override void OnSetupBeforeMissionStartSpecific()
	{
		//go through the mission outputs to see if we need to precreate meches and how many
		bool foundDestroyableOutput = false;
		for (int i = 0; i < OutputPoints.Count; ++i)
		{
			// Exact type comparison, so a subclass of either output type is not recognised here.
			if (OutputPoints[i].GetType() == typeof(BattleData_OnPlayerAnyMechDestroyedOutput))
			{
				foundDestroyableOutput = true;
			}

			if (OutputPoints[i].GetType() == typeof(BattleData_OnPlayerTotalEnemyMechsDestroyedOutput))
			{
				BattleData_OnPlayerTotalEnemyMechsDestroyedOutput output = (BattleData_OnPlayerTotalEnemyMechsDestroyedOutput)OutputPoints[i];
				foundDestroyableOutput = true;
				NumMechsToPrecreate = output.NumMechsDestroyed;				
			}
		}

		if (!foundDestroyableOutput)
		{
			//if we didn't find a mech destroyable output, at least spawn as many mechs as should be battling in a boss fight
			NumMechsToPrecreate = 4;
		}
	}

	/// <summary>
	/// Resets per-mission counters and flags, builds the precreated enemies and re-activates every
	/// output. It must run before OnEnterNode uses the lists created here.
	/// </summary>
	public override void OnMissionStart()
	{
		NumMechsDestroyed = 0;
		MechJustDestroyed = false;
		PlayerTurnStarted = false;
		PlayerMatchJustDone = false;
		PlayerTurnEnded = false;
		EnemyTurnStarted = false;
		EnemyTurnEnded = false;
		SequentialMechSpawningCurrentIndex = 0;
		TotalNodesInCurrentMatch = 0;
		TotalNumNodesGivingXPInMatch = 0;
		TotalScrapNodesInCurrentMatch = 0;
		this.numMatchesMadeThisBattleNode = 0;
		NodeTypesInMatch = new List<MatchGrid.NodeType>();
		// Raises the pool to at least one but cannot lower a larger count set during setup. A
		// matching-only battle then forces the field to 0 so no enemy is built.
		NumMechsToPrecreate = 1;
		if(MatchingOnlyBattle)
		{
			this.numMechsToPrecreate = 0;
		}
		CurrentEnemyMechBattleData = null;
		DestroyedMechs = new List<MissionFlowController.MechComponents>();

		PrecreatedMechs = new List<MissionFlowController.MechComponents>();
		// Each call to CreateEnemyMech advances SequentialMechSpawningCurrentIndex, so enemies
		// created later on demand continue the sequence after the precreated ones.
		for (int i = 0; i < NumMechsToPrecreate; ++i)
			PrecreatedMechs.Add(CreateEnemyMech());
		PrecreatedMechIndex = 0;
		


		// Every output point is cast to BattleData_CommonOutputBase. All outputs on this node must
		// derive from it, otherwise the cast throws.
		for (int i = 0; i < OutputPoints.Count; ++i)
		{
			BattleData_CommonOutputBase output = ((BattleData_CommonOutputBase)OutputPoints[i]);
			output.IsOutputActive = true;
		}

		// Created here because CheckIfCanExitNode clears these lists and the grid event handlers
		// add to them.
		NodesMatchInLastMatch = new List<MatchGrid.NodeType>();
		NodesJustSpawned = new List<MatchGrid.NodeType>();
	}

	/// <summary>
	/// Throws InvalidOperationException for an index at or past the pool size. A negative index is
	/// left to the list indexer.
	/// </summary>
	public MissionFlowController.MechComponents GetMechComponentsForPrecreatedMech(int index)
	{
		if(index >= PrecreatedMechs.Count)
		{
			throw new System.InvalidOperationException("No precreated mech for this index");
		}
		return PrecreatedMechs[index];
	}

	/// <summary>
	/// An enemy still in the field is retired with destroyedByPlayer false. It joins DestroyedMechs
	/// and is cleaned up without counting as a kill, granting loot or adding a match.
	/// </summary>
	public override void OnMissionEnd()
	{
		if (this.CurrentEnemyMechBattleData != null)
		{
			OnEnemyMechDestroyed(false);
		}
	}

	public override bool ShouldExecuteNodeInstantly()
	{
		//never do stuff instantly, we want to start a battle
		return false;
	}	

	public override void OnEnterNode(MissionFlowNodeBase previousNode)
	{
		// Every listener added here has a matching RemoveListener in OnExitNode. Adding one
		// without the other would leave this node reacting to events after it has been left.
		EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);
		EventManager.Instance.AddListener<OnTurnEndEvent>(OnTurnEnd);		
		EventManager.Instance.AddListener<OnMatchGridNodeConsumedEvent>(OnMatchGridNodeConsumed);
		EventManager.Instance.AddListener<OnMatchGridNodeMatchBeginEvent>(OnMatchGridNodeMatchBegin);
		EventManager.Instance.AddListener<OnMatchGridNodeMatchEndEvent>(OnMatchGridNodeMatchEnd);
		EventManager.Instance.AddListener<OnMechDestroyedEvent>(OnMechDestroyed);
		EventManager.Instance.AddListener<OnMatchGridNewNodeAddedEvent>(OnMatchGridNewNodeAdded);
		EventManager.Instance.AddListener<OnMatchGridNodeChangedEvent>(OnMatchGridNodeChanged);

		this.ParentController.SetActiveMissionUI(MissionFlowController.MissionUIState.BattleUI);
		// Wraps the controller's player components. A player AI, if the components carry a
		// personality, is created here and cleaned in OnExitNode.
		this.PlayerMechBattleData = this.SetUpBattleDataForMech(this.ParentController.PlayerMechComponents);
		this.OutputToUseFromBattleWhenCan = null;

		// Battle music starts only when none of the boss, battle or tutorial playlists is playing.
		// In that case the current playlist fades to silence over one second and a coroutine
		// switches tracks afterwards. Otherwise the playlist is faded back to full volume.
		if (!SoundSettings.IsPlaylistPlaying(SoundSettings.GameMusicPlaylist.BossPlaylist) &&
			!SoundSettings.IsPlaylistPlaying(SoundSettings.GameMusicPlaylist.BattlePlaylist) &&
			!SoundSettings.IsPlaylistPlaying(SoundSettings.GameMusicPlaylist.TutorialPlaylist))
		{
			MasterAudio.FadePlaylistToVolume(0f, 1f);
			GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(StartBattleMusic());			
		}
		else
		{
			MasterAudio.FadePlaylistToVolume(1f, 1f);
		}
				
		this.ParentController.BattleUIController.SetPlayerData(PlayerMechBattleData.MechComponents.MechData, PlayerMechBattleData.MechComponents.MechController, PlayerMechBattleData.MechComponents.WorldMech, PlayerMechBattleData.MechComponents.MatchGrid);
		this.PlayerMechBattleData.MechComponents.WorldMech.MechAnimator.RegisterAnimationEventCallback(OnPlayerMechAnimEventFired);

		PlayerMechBattleData.MechComponents.MatchGrid.DisableAllMatching = false;
		MechBattleController.Instance.OnEnterBattle();
		// No opponent exists in a matching-only battle, so the controller is told the enemy id is
		// Guid.Empty.
		if(MatchingOnlyBattle)
		{
			MechBattleController.Instance.SetBattleCombatants(PlayerMechBattleData.MechComponents.MechData.MechUniqueID, System.Guid.Empty);
		}
		// The grid's mission resource rate is set on each entry, and OnExitNode resets it to 0.
		if (this.ShouldSpawnMissionResourceNodes)
		{
			PlayerMechBattleData.MechComponents.MatchGrid.SetMissionResourceNodeBaseRate(MissionResourceNodeSpawnRate);
		}
		else
		{
			PlayerMechBattleData.MechComponents.MatchGrid.SetMissionResourceNodeBaseRate(0f);
		}

		this.objectivesDirty = true;
	}

	/// <summary>
	/// Waits one second, the length of the fade-out started in OnEnterNode, then picks the boss or
	/// battle playlist. It does nothing when no mission is active or the mission is a tutorial.
	/// </summary>
	private IEnumerator StartBattleMusic()
	{
		yield return new WaitForSeconds(1f);

		if (PlayerCampaignData.Instance.CurrentActiveMissionDetails == null)
		{
			yield break;
		}

		if (!PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
		{
			if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsBossMission)
			{
				SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.BossPlaylist);
			}
			else
			{
				//This is handled via JSON for the tutorial
				SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.BattlePlaylist);
			}
		}
	}

	/// <summary>
	/// Mirrors OnEnterNode by removing the listeners and animation callback, resetting the mission
	/// resource rate to 0 and cleaning the player's AI. A pending output is dropped. The current
	/// enemy, if any, stays until its death or OnMissionEnd.
	/// </summary>
	public override void OnExitNode(MissionFlowNodeBase nextNode)
	{		
		EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
		EventManager.Instance.RemoveListener<OnTurnEndEvent>(OnTurnEnd);
		EventManager.Instance.RemoveListener<OnMatchGridNodeConsumedEvent>(OnMatchGridNodeConsumed);
		EventManager.Instance.RemoveListener<OnMatchGridNodeMatchBeginEvent>(OnMatchGridNodeMatchBegin);
		EventManager.Instance.RemoveListener<OnMatchGridNodeMatchEndEvent>(OnMatchGridNodeMatchEnd);
		EventManager.Instance.RemoveListener<OnMechDestroyedEvent>(OnMechDestroyed);
		EventManager.Instance.RemoveListener<OnMatchGridNewNodeAddedEvent>(OnMatchGridNewNodeAdded);
		EventManager.Instance.RemoveListener<OnMatchGridNodeChangedEvent>(OnMatchGridNodeChanged);

		MechBattleController.Instance.OnExitFromBattle();
		PlayerMechBattleData.MechComponents.WorldMech.MechAnimator.UnregisterAnimationEventCallback(OnPlayerMechAnimEventFired);
		PlayerMechBattleData.MechComponents.MatchGrid.SetMissionResourceNodeBaseRate(0f);
		PlayerMechBattleData.ClearUpControllerAndAI();
		this.OutputToUseFromBattleWhenCan = null;
	}

	public override void UpdateNode()
	{
		//start battle if not started (don't start one if meant to be a match only battle)
		if (!MatchingOnlyBattle)
		{
			if (CurrentEnemyMechBattleData == null)
			{
				// Spawns whenever no enemy is fighting unless the in-order limit is reached. For
				// example, SpawnInOrder with OnlySpawnMechsInList and 3 entries stops once
				// DestroyedMechs holds 3.
				if (BattleMechSpawnOrder != MechSpawnOrder.SpawnInOrder || !OnlySpawnMechsInList || DestroyedMechs.Count < EnemyMechsToSpawn.Count)
				{
					SetUpNextEnemyMechToFight();
					StartNextBattleRound();
				}
			}
		}

		//if battle is happening, update AI etc...
		if (MechBattleController.Instance.BattleInProgress)
		{
			if (PlayerMechBattleData.BattleMechAI != null)
			{
				PlayerMechBattleData.BattleMechAI.UpdateAI();
			}

			if (CurrentEnemyMechBattleData != null && CurrentEnemyMechBattleData.BattleMechAI != null)
			{
				CurrentEnemyMechBattleData.BattleMechAI.UpdateAI();
			}

			MechBattleController.Instance.UpdateController();

			//start next turn
			if (CanBattleMoveOnToNextState() && this.OutputToUseFromBattleWhenCan == null && MechBattleController.Instance.TurnEnded)
			{
				MechBattleController.Instance.StartNextTurn();
			}
		}

		// Runs on every update, including in matching-only battles and while no battle is in
		// progress.
		this.UpdateObjectives();
	}

	/// <summary>
	/// Works in two phases. While no output is held, active outputs are tested in list order and
	/// the first that passes is held, and deactivated unless it stays active after use. The flags
	/// and lists are then cleared either way. A held output is returned and released only once
	/// CanBattleMoveOnToNextState is true.
	/// </summary>
	public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
	{
		//go thru the outputs and check if it's been met in order to choose the appropriate one
		if (this.OutputToUseFromBattleWhenCan == null)
		{
			for (int i = 0; i < OutputPoints.Count; ++i)
			{
				BattleData_CommonOutputBase commonOutput = (BattleData_CommonOutputBase)this.OutputPoints[i];
				// An output turned off after use stays off until OnMissionStart re-activates all
				// of them.
				if (!commonOutput.IsOutputActive)
					continue;

				//so we remember it when we are ready to move on
				if (CheckIfBattleOutputNowValid(OutputPoints[i], MechJustDestroyed, PlayerTurnStarted, PlayerTurnEnded, EnemyTurnStarted, EnemyTurnEnded, PlayerMatchJustDone, NodesMatchInLastMatch, NodesJustSpawned))
				{
					this.OutputToUseFromBattleWhenCan = OutputPoints[i];
					if (!commonOutput.KeepOutputActiveAfterUse)
					{
						commonOutput.IsOutputActive = false;
					}
					// Breaking here gives earlier outputs in the list priority when several would
					// pass on the same check.
					break;
				}
			}

			// Clearing here means an event not claimed on this check is dropped rather than
			// carried to the next one.
			MechJustDestroyed = false;
			PlayerTurnStarted = false;
			PlayerMatchJustDone = false;
			PlayerTurnEnded = false;
			EnemyTurnStarted = false;
			EnemyTurnEnded = false;
			NodesMatchInLastMatch.Clear();
			NodesJustSpawned.Clear();
		}

		if (CanBattleMoveOnToNextState() && this.OutputToUseFromBattleWhenCan != null)
		{
			outputPointToExitWithOut = OutputToUseFromBattleWhenCan;
			this.OutputToUseFromBattleWhenCan = null;
			return true;
		}

		outputPointToExitWithOut = null;
		return false;
	}

	/// <summary>
	/// Returns the state it is given unchanged, so this node does not alter the mission result.
	/// </summary>
	public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState missionState)
	{
		MissionFlowController.MissionResultState newMissionState = missionState;
		return newMissionState;
	}
	
	/// <summary>
	/// True only when the player mech and, if present, the enemy are neither busy in their
	/// controllers nor animating, no player match is in progress, and the player grid needs no
	/// refresh.
	/// </summary>
	private bool CanBattleMoveOnToNextState()
	{
		bool enemiesBusy = false;
		if (CurrentEnemyMechBattleData != null)
		{
			enemiesBusy = CurrentEnemyMechBattleData.MechComponents.MechController.IsMechBusy ||
							CurrentEnemyMechBattleData.MechComponents.WorldMech.MechAnimator.GetIfMechIsBusyWithAnimations();
		}

		return (
			   !this.PlayerMechBattleData.MechComponents.MechController.IsMechBusy &&							//no busy mech controller
			   !this.PlayerMechBattleData.MechComponents.WorldMech.MechAnimator.GetIfMechIsBusyWithAnimations() &&	//no busy world views
			   !enemiesBusy &&								//no busy mech controller
			   !MatchInProgress &&															//and done with match
			   !PlayerMechBattleData.MechComponents.MatchGrid.GridRefreshNeeded);											//and not refreshing the grid
	}
	
	#region Objectives

	/// <summary>
	/// Uses a cheap check first. While the panel is not dirty, each shown objective's values are
	/// re-read and compared with those last shown, and the first difference marks it dirty. A dirty
	/// panel is rebuilt in full and sent to the battle UI under the mission name.
	/// </summary>
	private void UpdateObjectives()
	{
		//check objectives for updates...
		if (!objectivesDirty)
		{
			for (int i = 0; i < this.ObjectiveForBattle.Count; ++i)
			{
				if (ObjectiveForBattle[i].ShowObjectiveValue)
				{
					int objectiveNewCurrentValue = -1;
					if (ObjectiveForBattle[i].ObjectiveCurrentValue == MissionObjectiveValues.CustomValue)
					{
						objectiveNewCurrentValue = ObjectiveForBattle[i].ObjectiveCurrentValueCustomInt;
					}
					else
					{
						objectiveNewCurrentValue = this.GetValueForObjectiveValueType(ObjectiveForBattle[i].ObjectiveCurrentValue);
					}

					// Stops at the first change, since the rebuild below recomputes every
					// objective anyway.
					if (this.currentObjectiveValues[i] != objectiveNewCurrentValue)
					{
						objectivesDirty = true;
						break;
					}

					if (ObjectiveForBattle[i].ShowObjectiveMaxValue)
					{
						int objectiveNewMaxValue = -1;
						if (ObjectiveForBattle[i].ObjectiveMaxValue == MissionObjectiveValues.CustomValue)
						{
							objectiveNewMaxValue = ObjectiveForBattle[i].ObjectiveMaxValueCustomInt;
						}
						else
						{
							objectiveNewMaxValue = this.GetValueForObjectiveValueType(ObjectiveForBattle[i].ObjectiveMaxValue);
						}

						// The indexes line up because each rebuild adds exactly one entry per
						// objective, and objectivesDirty starts true so a rebuild comes before any
						// comparison.
						if (this.currentObjectiveMaxValues[i] != objectiveNewMaxValue)
						{
							objectivesDirty = true;
							break;
						}
					}
				}				
			}
		}		

		if (objectivesDirty)
		{
			objectivesDirty = false;

			//amend objective strings
			this.ObjectiveStrings.Clear();
			currentObjectiveValues.Clear();
			currentObjectiveMaxValues.Clear();
			for (int i = 0; i < this.ObjectiveForBattle.Count; ++i)
			{
				// Setting Length to 0 empties the shared builder so it can be reused for each
				// line.
				this.ObjectiveStringSB.Length = 0;
				ObjectiveStringSB.Append(this.ObjectiveForBattle[i].ObjectiveText);

				int objectiveCurrentValue = -1;
				int objectiveMaxValue = -1;
				if (ObjectiveForBattle[i].ShowObjectiveValue)
				{
					if (ObjectiveForBattle[i].ObjectiveCurrentValue == MissionObjectiveValues.CustomValue)
					{
						objectiveCurrentValue = ObjectiveForBattle[i].ObjectiveCurrentValueCustomInt;
					}
					else
					{
						objectiveCurrentValue = this.GetValueForObjectiveValueType(ObjectiveForBattle[i].ObjectiveCurrentValue);
					}

					if (ObjectiveForBattle[i].ObjectiveMaxValue == MissionObjectiveValues.CustomValue)
					{
						objectiveMaxValue = ObjectiveForBattle[i].ObjectiveMaxValueCustomInt;
					}
					else
					{
						objectiveMaxValue = this.GetValueForObjectiveValueType(ObjectiveForBattle[i].ObjectiveMaxValue);
					}

					if (ObjectiveForBattle[i].ShowObjectiveMaxValue)
					{
						// Example: the text "Destroy mechs" with current 2 and max 5 becomes
						// "Destroy mechs: (2/5)" followed by a newline.
						ObjectiveStringSB.AppendFormat(": ({0}/{1})\n", objectiveCurrentValue, objectiveMaxValue);
					}
					else
					{
						ObjectiveStringSB.AppendFormat(": ({0})\n", objectiveCurrentValue);
					}

				}
				else
				{
					// Hidden values still end the line with a newline, and -1 is recorded for both
					// values.
					ObjectiveStringSB.Append("\n");
				}
				this.ObjectiveStrings.Add(this.ObjectiveStringSB.ToString());
				this.currentObjectiveValues.Add(objectiveCurrentValue);
				this.currentObjectiveMaxValues.Add(objectiveMaxValue);
			}

			// Needs an active mission, whose definition supplies the panel title.
			ParentController.BattleUIController.UpdateObjectivePanel(PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionName, this.ObjectiveStrings);
		}
	}

	/// <summary>
	/// Maps each source to a live number. Player values come from PlayerCampaignData's player mech
	/// data rather than from this node's battle data. Sources without a case, CustomValue and
	/// PlayerCurrentTotalWarAssets, return -1.
	/// </summary>
	private int GetValueForObjectiveValueType(MissionObjectiveValues objectiveValueType)
	{
		int objectiveValue = -1;

		switch (objectiveValueType)
		{
			case MissionObjectiveValues.NumMechsDestroyedThisBattleNode:
				{
					objectiveValue = this.NumMechsDestroyed;
				}
				break;
			case MissionObjectiveValues.NumMechsDestroyedInMission:
				{
					objectiveValue = this.ParentController.TotalMechsDestroyed;
				}
				break;
			case MissionObjectiveValues.MissionCurrentTurn:
				{
					// Shown one higher than the stored counter, which OnTurnEnd advances after
					// each enemy turn.
					objectiveValue = this.ParentController.CurrentMissionTurn + 1;
				}
				break;
			case MissionObjectiveValues.MissionTurnsLeft:
				{
					// Example: a turn limit of 10 with the counter at 3 shows 7 turns left.
					objectiveValue = PlayerCampaignData.Instance.CurrentActiveMissionDetails.TurnLimit - this.ParentController.CurrentMissionTurn;
				}
				break;
			case MissionObjectiveValues.PlayerCurrentMatchedScrap:
				{
					objectiveValue = this.ParentController.ScrapEarnedFromMatches;
				}
				break;
			case MissionObjectiveValues.PlayerCurrentMatchedXP:
				{
					objectiveValue = this.ParentController.XPEarnedFromMatches;
				}
				break;
			case MissionObjectiveValues.PlayerMechHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth;
				}
				break;
			case MissionObjectiveValues.PlayerMechAmmo:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentAmmoAmount;
				}
				break;
			case MissionObjectiveValues.PlayerMechEnergy:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentEnergyAmount;
				}
				break;
			case MissionObjectiveValues.PlayerMechCoolant:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentCoolantAmount;
				}
				break;
			case MissionObjectiveValues.PlayerMechRepair:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentRepairAmount;
				}
				break;
             case MissionObjectiveValues.PlayerMechOverdrive:
                 {
                     objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentOverdriveAmount;
                 }
                 break;
			case MissionObjectiveValues.PlayerMechMissionResource:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMissionResourceAmount;
				}
				break;
			case MissionObjectiveValues.PlayerWeaponAHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_CurrentHealth;
				}
				break;
			case MissionObjectiveValues.PlayerWeaponBHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_CurrentHealth;
				}
				break;
			case MissionObjectiveValues.PlayerShieldHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_CurrentHealth;
				}
				break;
			case MissionObjectiveValues.PlayerMovementHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_CurrentHealth;
				}
				break;
			case MissionObjectiveValues.PlayerMechMaxHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth;
				}
				break;
			case MissionObjectiveValues.PlayerMechMaxAmmo:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_MaxAmmoStorage;
				}
				break;
			case MissionObjectiveValues.PlayerMechMaxEnergy:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_MaxEnergyStorage;
				}
				break;
			case MissionObjectiveValues.PlayerMechMaxCoolant:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_MaxCoolantStorage;
				}
				break;
			case MissionObjectiveValues.PlayerMechMaxRepair:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_MaxRepairStorage;
				}
				break;
             case MissionObjectiveValues.PlayerMechMaxOverdrive:
                 {
                     // Max overdrive is a fixed 3 here, the same cap the overdrive resource output
                     // checks use.
                     objectiveValue = 3;
                 }
                 break;
             case MissionObjectiveValues.PlayerWeaponAMaxHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_MaxHealth;
				}
				break;
			case MissionObjectiveValues.PlayerWeaponBMaxHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_MaxHealth;
				}
				break;
			case MissionObjectiveValues.PlayerShieldMaxHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_MaxHealth;
				}
				break;
			case MissionObjectiveValues.PlayerMovementMaxHealth:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_MaxHealth;
				}
				break;
			case MissionObjectiveValues.PlayerShieldLevel:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentShieldLevel;
				}
				break;
			case MissionObjectiveValues.PlayerShieldMaxLevel:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_NumShieldLevels;
				}
				break;
			case MissionObjectiveValues.PlayerShieldValue:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentShieldValue;
				}
				break;
			case MissionObjectiveValues.PlayerMovementLevel:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMovementLevel;
				}
				break;
			case MissionObjectiveValues.PlayerMovementMaxLevel:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_NumMovementLevels;
				}
				break;
			case MissionObjectiveValues.PlayerEvasionPercentage:
				{
					objectiveValue = PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentEvasionPercentage;
				}
				break;
			default:
				break;
		}

		return objectiveValue;
	}

	#endregion

    /// <summary>
    /// Dispatches on the exact runtime type of the output. It evaluates the condition against the
    /// flags and lists passed in and against live mech data, and an unrecognised type yields false.
    /// Enemy-based conditions are false while no enemy is fighting.
    /// </summary>
    private bool CheckIfBattleOutputNowValid(MissionFlowNodeOutputPoint outputToCheck, bool wasMechJustDestroyed, bool playerTurnJustStarted, bool playerTurnJustEnded, bool enemyTurnJustStarted, bool enemyTurnJustEnded, bool playerJustDoneMatch, List<MatchGrid.NodeType> nodesInLastMatchJustDone, List<MatchGrid.NodeType> nodesJustSpawned)
	{
		#region Player Outputs

		if (outputToCheck.GetType() == typeof(BattleData_OnPlayerAnyMechDestroyedOutput))
		{
			return wasMechJustDestroyed;
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerTotalEnemyMechsDestroyedOutput))
		{
			//read custom data, compare it etc...
			BattleData_OnPlayerTotalEnemyMechsDestroyedOutput battleOutput = (BattleData_OnPlayerTotalEnemyMechsDestroyedOutput)outputToCheck;

			// Uses equality, not at-least, so the condition holds only while the count equals the
			// target. A count that has moved on to 4 no longer meets a target of 3.
			return (this.NumMechsDestroyed == battleOutput.NumMechsDestroyed);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnEnemyMechHealthReachesValueOutput))
		{
			//read custom data, compare it etc...
			BattleData_OnEnemyMechHealthReachesValueOutput battleOutput = (BattleData_OnEnemyMechHealthReachesValueOutput)outputToCheck;

			if (CurrentEnemyMechBattleData == null)
			{
				return false;
			}

			int healthValue = 0;
			switch (battleOutput.HealthComparisonType)
			{
				case BattleData_OnEnemyMechHealthReachesValueOutput.ComparisonType.Percentage:
					{
						healthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_MaxHealth;
						// The percentage of max health is floored: max 200 at 25% gives 50, and
						// current health is then compared with 50 using the chosen operator.
						healthValue = Mathf.FloorToInt(healthValue * (battleOutput.MechHealthPercentage * 0.01f));
					}
					break;
				case BattleData_OnEnemyMechHealthReachesValueOutput.ComparisonType.Value:
					{
						healthValue = battleOutput.SpecificHealthAmount;
					}
					break;
				default:
					break;
			}

			return IroncastMathUtils.DoIntComparison(this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentHealth, healthValue, battleOutput.HealthComparisonOperator);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnEnemyMechResourceReachesValueOutput))
		{
			//read custom data, compare it etc...
			BattleData_OnEnemyMechResourceReachesValueOutput battleOutput = (BattleData_OnEnemyMechResourceReachesValueOutput)outputToCheck;

			if (CurrentEnemyMechBattleData == null)
			{
				return false;
			}

			int currentResourceAmount = 0;
			int maxResourceAmount = 0;

			switch (battleOutput.ResourceType)
			{
				case MechData.MechResourceType.Energy:
					{
						currentResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentEnergyAmount;
						maxResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_MaxEnergyStorage;
					}
					break;
				case MechData.MechResourceType.Ammo:
					{
						currentResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentAmmoAmount;
						maxResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_MaxAmmoStorage;
					}
					break;
				case MechData.MechResourceType.Coolant:
					{
						currentResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentCoolantAmount;
						maxResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_MaxCoolantStorage;
					}
					break;
				case MechData.MechResourceType.Overdrive:
					{
						currentResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentOverdriveAmount;
						// Overdrive is measured against a fixed maximum of 3, and the mission
						// resource below against 100.
						maxResourceAmount = 3;
					}
					break;
				case MechData.MechResourceType.Repair:
					{
						currentResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentRepairAmount;
						maxResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_MaxRepairStorage;
					}
					break;
				case MechData.MechResourceType.MissionResource:
					{
						currentResourceAmount = this.CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentMissionResourceAmount;
						maxResourceAmount = 100;
					}
					break;
				default:
					return false;
			}

			switch (battleOutput.ResourceComparisonType)
			{
				case BattleData_OnEnemyMechResourceReachesValueOutput.ComparisonType.Percentage:
					{	
						// In Percentage mode the maximum becomes the threshold, so energy max 40
						// at 50% gives 20. In Value mode the specific amount replaces it, and the
						// current amount is compared with the result.
						maxResourceAmount = Mathf.FloorToInt(maxResourceAmount * (battleOutput.ResourceAmountPercentage * 0.01f));
					}
					break;
				case BattleData_OnEnemyMechResourceReachesValueOutput.ComparisonType.Value:
					{
						maxResourceAmount = battleOutput.SpecificResourceAmount;
					}
					break;
				default:
					break;
			}

			return IroncastMathUtils.DoIntComparison(currentResourceAmount, maxResourceAmount, battleOutput.ResourceComparisonOperator);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnEnemyMechSubsystemHealthReachesValueOutput))
		{
			//read custom data, compare it etc...
			BattleData_OnEnemyMechSubsystemHealthReachesValueOutput battleOutput = (BattleData_OnEnemyMechSubsystemHealthReachesValueOutput)outputToCheck;

			if (CurrentEnemyMechBattleData == null)
			{
				return false;
			}

			int currentHealthValue = 0;
			int maxHealthValue = 0;
			switch (battleOutput.Subsystem)
			{
				case MechData.MechSubsystem.WeaponA:
					{
						currentHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponASubsystem_CurrentHealth;
						maxHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponASubsystem_MaxHealth;
					}
					break;
				case MechData.MechSubsystem.WeaponB:
					{
						currentHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponBSubsystem_CurrentHealth;
						maxHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponBSubsystem_MaxHealth;
					}
					break;
				case MechData.MechSubsystem.Shield:
					{
						currentHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.ShieldSubsystem_CurrentHealth;
						maxHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.ShieldSubsystem_MaxHealth;
					}
					break;
				case MechData.MechSubsystem.Movement:
					{
						currentHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.MovementSubsystem_CurrentHealth;
						maxHealthValue = this.CurrentEnemyMechBattleData.MechComponents.MechData.MovementSubsystem_MaxHealth;
					}
					break;
				default:
					return false;
			}

			switch (battleOutput.HealthComparisonType)
			{
				case BattleData_OnEnemyMechSubsystemHealthReachesValueOutput.ComparisonType.Percentage:
					{
						// Same rule as resources: the percentage of the subsystem's max health,
						// floored, or the specific amount, becomes the value current health is
						// compared with.
						maxHealthValue = Mathf.FloorToInt(maxHealthValue * (battleOutput.SubsystemHealthPercentage * 0.01f));
					}
					break;
				case BattleData_OnEnemyMechSubsystemHealthReachesValueOutput.ComparisonType.Value:
					{
						maxHealthValue = battleOutput.SpecificSubsystemHealthAmount;
					}
					break;
				default:
					break;
			}

			return IroncastMathUtils.DoIntComparison(currentHealthValue, maxHealthValue, battleOutput.HealthComparisonOperator);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerMechHealthReachesValueOutput))
		{
			//read custom data, compare it etc...
			BattleData_OnPlayerMechHealthReachesValueOutput battleOutput = (BattleData_OnPlayerMechHealthReachesValueOutput)outputToCheck;

			if (this.PlayerMechBattleData == null)
			{
				return false;
			}

			int healthValue = 0;
			switch (battleOutput.HealthComparisonType)
			{
				case BattleData_OnPlayerMechHealthReachesValueOutput.ComparisonType.Percentage:
					{
						healthValue = this.PlayerMechBattleData.MechComponents.MechData.Mech_MaxHealth;
						// Same floored percentage as the enemy check, applied to the player's max
						// health.
						healthValue = Mathf.FloorToInt(healthValue * (battleOutput.MechHealthPercentage * 0.01f));
					}
					break;
				case BattleData_OnPlayerMechHealthReachesValueOutput.ComparisonType.Value:
					{
						healthValue = battleOutput.SpecificHealthAmount;
					}
					break;
				default:
					break;
			}

			return IroncastMathUtils.DoIntComparison(this.PlayerMechBattleData.MechComponents.MechData.Mech_CurrentHealth, healthValue, battleOutput.HealthComparisonOperator);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerMechResourceReachesValueOutput))
		{
			//read custom data, compare it etc...
			BattleData_OnPlayerMechResourceReachesValueOutput battleOutput = (BattleData_OnPlayerMechResourceReachesValueOutput)outputToCheck;

			if (this.PlayerMechBattleData == null)
			{
				return false;
			}

			int currentResourceAmount = 0;
			int maxResourceAmount = 0;

			switch (battleOutput.ResourceType)
			{
				case MechData.MechResourceType.Energy:
					{
						currentResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_CurrentEnergyAmount;
						maxResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_MaxEnergyStorage;
					}
					break;
				case MechData.MechResourceType.Ammo:
					{
						currentResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_CurrentAmmoAmount;
						maxResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_MaxAmmoStorage;
					}
					break;
				case MechData.MechResourceType.Coolant:
					{
						currentResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_CurrentCoolantAmount;
						maxResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_MaxCoolantStorage;
					}
					break;
				case MechData.MechResourceType.Overdrive:
					{
						currentResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_CurrentOverdriveAmount;
						maxResourceAmount = 3;
					}
					break;
				case MechData.MechResourceType.Repair:
					{
						currentResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_CurrentRepairAmount;
						maxResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_MaxRepairStorage;
					}
					break;
				case MechData.MechResourceType.MissionResource:
					{
						currentResourceAmount = this.PlayerMechBattleData.MechComponents.MechData.Mech_CurrentMissionResourceAmount;
						maxResourceAmount = 100;
					}
					break;
				default:
					return false;
			}

			switch (battleOutput.ResourceComparisonType)
			{
				case BattleData_OnPlayerMechResourceReachesValueOutput.ComparisonType.Percentage:
					{
						// Fixed maxima of 3 for overdrive and 100 for mission resource apply here
						// too before the percentage is taken.
						maxResourceAmount = Mathf.FloorToInt(maxResourceAmount * (battleOutput.ResourceAmountPercentage * 0.01f));
					}
					break;
				case BattleData_OnPlayerMechResourceReachesValueOutput.ComparisonType.Value:
					{
						maxResourceAmount = battleOutput.SpecificResourceAmount;
					}
					break;
				default:
					break;
			}

			return IroncastMathUtils.DoIntComparison(currentResourceAmount, maxResourceAmount, battleOutput.ResourceComparisonOperator);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerMechSubsystemHealthReachesValueOutput))
		{
			//read custom data, compare it etc...
			BattleData_OnPlayerMechSubsystemHealthReachesValueOutput battleOutput = (BattleData_OnPlayerMechSubsystemHealthReachesValueOutput)outputToCheck;

			if (this.PlayerMechBattleData == null)
			{
				return false;
			}

			int currentHealthValue = 0;
			int maxHealthValue = 0;
			switch (battleOutput.Subsystem)
			{
				case MechData.MechSubsystem.WeaponA:
					{
						currentHealthValue = PlayerMechBattleData.MechComponents.MechData.WeaponASubsystem_CurrentHealth;
						maxHealthValue = PlayerMechBattleData.MechComponents.MechData.WeaponASubsystem_MaxHealth;
					}
					break;
				case MechData.MechSubsystem.WeaponB:
					{
						currentHealthValue = PlayerMechBattleData.MechComponents.MechData.WeaponBSubsystem_CurrentHealth;
						maxHealthValue = PlayerMechBattleData.MechComponents.MechData.WeaponBSubsystem_MaxHealth;
					}
					break;
				case MechData.MechSubsystem.Shield:
					{
						currentHealthValue = PlayerMechBattleData.MechComponents.MechData.ShieldSubsystem_CurrentHealth;
						maxHealthValue = PlayerMechBattleData.MechComponents.MechData.ShieldSubsystem_MaxHealth;
					}
					break;
				case MechData.MechSubsystem.Movement:
					{
						currentHealthValue = PlayerMechBattleData.MechComponents.MechData.MovementSubsystem_CurrentHealth;
						maxHealthValue = PlayerMechBattleData.MechComponents.MechData.MovementSubsystem_MaxHealth;
					}
					break;
				default:
					return false;
			}

			switch (battleOutput.HealthComparisonType)
			{
				case BattleData_OnPlayerMechSubsystemHealthReachesValueOutput.ComparisonType.Percentage:
					{
						maxHealthValue = Mathf.FloorToInt(maxHealthValue * (battleOutput.SubsystemHealthPercentage * 0.01f));
					}
					break;
				case BattleData_OnPlayerMechSubsystemHealthReachesValueOutput.ComparisonType.Value:
					{
						maxHealthValue = battleOutput.SpecificSubsystemHealthAmount;
					}
					break;
				default:
					break;
			}

			return IroncastMathUtils.DoIntComparison(currentHealthValue, maxHealthValue, battleOutput.HealthComparisonOperator);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnEnemyTurnStartOutput))
		{
			BattleData_OnEnemyTurnStartOutput battleOutput = (BattleData_OnEnemyTurnStartOutput)outputToCheck;
			if (battleOutput.TriggerOnSpecificTurn)
			{
				// Turn numbers are one-based here: SpecificTurnNumber 1 matches while
				// CurrentMissionTurn is 0.
				return (enemyTurnJustStarted && (ParentController.CurrentMissionTurn + 1) == battleOutput.SpecificTurnNumber);
			}
			else
			{
				return enemyTurnJustStarted;
			}
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnEnemyTurnEndOutput))
		{
			BattleData_OnEnemyTurnEndOutput battleOutput = (BattleData_OnEnemyTurnEndOutput)outputToCheck;
			if (battleOutput.TriggerOnSpecificTurn)
			{
				// OnTurnEnd advances CurrentMissionTurn before raising this flag. If the counter
				// was 0, it becomes 1 and this matches SpecificTurnNumber 2.
				return (enemyTurnJustEnded && (ParentController.CurrentMissionTurn + 1) == battleOutput.SpecificTurnNumber);
			}
			else
			{
				return enemyTurnJustEnded;
			}
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerTurnStartOutput))
		{
			BattleData_OnPlayerTurnStartOutput battleOutput = (BattleData_OnPlayerTurnStartOutput)outputToCheck;
			if (battleOutput.TriggerOnSpecificTurn)
			{
				return (playerTurnJustStarted && (ParentController.CurrentMissionTurn + 1) == battleOutput.SpecificTurnNumber);
			}
			else
			{
				return playerTurnJustStarted;
			}
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerTurnEndOutput))
		{
			BattleData_OnPlayerTurnEndOutput battleOutput = (BattleData_OnPlayerTurnEndOutput)outputToCheck;
			if (battleOutput.TriggerOnSpecificTurn)
			{
				return (playerTurnJustEnded && (ParentController.CurrentMissionTurn + 1) == battleOutput.SpecificTurnNumber);
			}
			else
			{
				return playerTurnJustEnded;
			}
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerAfterMatchOutput))
		{
			BattleData_OnPlayerAfterMatchOutput battleOutput = (BattleData_OnPlayerAfterMatchOutput)outputToCheck;
			if (battleOutput.TriggerOnSpecificMatch)
			{
				// Matches are numbered from 1 within this battle node, since the counter is
				// incremented before the check.
				return (playerJustDoneMatch && (numMatchesMadeThisBattleNode == battleOutput.SpecificMatchNumber));
			}
			else
			{				
				return playerJustDoneMatch;
			}
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerMakesMatch))
		{
			BattleData_OnPlayerMakesMatch battleOutput = (BattleData_OnPlayerMakesMatch)outputToCheck;

			if (nodesInLastMatchJustDone == null)
				return false;

			int matchCount = 0;
			for (int i = 0; i < nodesInLastMatchJustDone.Count; ++i)
			{
				// NullType acts as a wildcard that counts every consumed node. Otherwise only
				// nodes of the chosen type count: with types X, X, Y collected and X chosen, the
				// count is 2, which is then compared with NumOfNodesOfTypeInMatch.
				if ((battleOutput.NodeTypeOfMatchToCheckFor == MatchGrid.NodeType.NullType) || (battleOutput.NodeTypeOfMatchToCheckFor == nodesInLastMatchJustDone[i]))
				{
					matchCount++;
				}
			}

			return IroncastMathUtils.DoIntComparison(matchCount, battleOutput.NumOfNodesOfTypeInMatch, battleOutput.MatchLengthComparison);			
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerGridSpawnsNodeType))
		{
			BattleData_OnPlayerGridSpawnsNodeType battleOutput = (BattleData_OnPlayerGridSpawnsNodeType)outputToCheck;

			if (nodesJustSpawned != null)
			{
				for (int i = 0; i < nodesJustSpawned.Count; ++i)
				{
					// Returns true as soon as any added or changed node matches, with NullType
					// matching any type.
					if ((battleOutput.NodeTypeToCheckFor == MatchGrid.NodeType.NullType) || (battleOutput.NodeTypeToCheckFor == nodesJustSpawned[i]))
					{
						return true;
					}
				}
			}
			return false;
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnPlayerMechDefensiveSystemReachesLevel))
		{
			BattleData_OnPlayerMechDefensiveSystemReachesLevel battleOutput = (BattleData_OnPlayerMechDefensiveSystemReachesLevel)outputToCheck;

			if (PlayerMechBattleData == null)
			{
				return false;
			}

			int targetLevel = 0;
			int currentValue = 0;
			int maxValue = 0;


			// A system other than Movement or Shields leaves both values at 0. A percentage target
			// is floored against the level count, so 4 levels at 50% gives 2.
			switch (battleOutput.TargetDefensiveSystem)
			{
				case BattleData_OnPlayerMechDefensiveSystemReachesLevel.DefensiveSystem.Movement:
					{
						currentValue = PlayerMechBattleData.MechComponents.MechData.Mech_CurrentMovementLevel;
						maxValue = PlayerMechBattleData.MechComponents.MechData.MovementSubsystem_NumMovementLevels;
					}
					break;
				case BattleData_OnPlayerMechDefensiveSystemReachesLevel.DefensiveSystem.Shields:
					{
						currentValue = PlayerMechBattleData.MechComponents.MechData.Mech_CurrentShieldLevel;
						maxValue = PlayerMechBattleData.MechComponents.MechData.ShieldSubsystem_NumShieldLevels;
					}
					break;
			}

			switch (battleOutput.LevelComparisonType)
			{
				case BattleData_OnPlayerMechDefensiveSystemReachesLevel.ComparisonType.Percentage:
					{
						targetLevel = Mathf.FloorToInt(maxValue * (battleOutput.TargetLevelPercentage * 0.01f));
					}
					break;
				case BattleData_OnPlayerMechDefensiveSystemReachesLevel.ComparisonType.Value:
					{
						targetLevel = battleOutput.TargetLevel;
					}
					break;
			}

			return IroncastMathUtils.DoIntComparison(currentValue, targetLevel, battleOutput.LevelComparsonOperator);
		}
		else if (outputToCheck.GetType() == typeof(BattleData_OnEnemyMechDefensiveSystemReachesLevel))
		{
			BattleData_OnEnemyMechDefensiveSystemReachesLevel battleOutput = (BattleData_OnEnemyMechDefensiveSystemReachesLevel)outputToCheck;

			if (CurrentEnemyMechBattleData == null)
			{
				return false;
			}

			int targetLevel = 0;
			int currentValue = 0;
			int maxValue = 0;


			// Same level rule as the player check, applied to the current enemy.
			switch (battleOutput.TargetDefensiveSystem)
			{
				case BattleData_OnEnemyMechDefensiveSystemReachesLevel.DefensiveSystem.Movement:
					{
						currentValue = CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentMovementLevel;
						maxValue = CurrentEnemyMechBattleData.MechComponents.MechData.MovementSubsystem_NumMovementLevels;
					}
					break;
				case BattleData_OnEnemyMechDefensiveSystemReachesLevel.DefensiveSystem.Shields:
					{
						currentValue = CurrentEnemyMechBattleData.MechComponents.MechData.Mech_CurrentShieldLevel;
						maxValue = CurrentEnemyMechBattleData.MechComponents.MechData.ShieldSubsystem_NumShieldLevels;
					}
					break;
			}

			switch (battleOutput.LevelComparisonType)
			{
				case BattleData_OnEnemyMechDefensiveSystemReachesLevel.ComparisonType.Percentage:
					{
						targetLevel = Mathf.FloorToInt(maxValue * (battleOutput.TargetLevelPercentage * 0.01f));
					}
					break;
				case BattleData_OnEnemyMechDefensiveSystemReachesLevel.ComparisonType.Value:
					{
						targetLevel = battleOutput.TargetLevel;
					}
					break;
			}

			return IroncastMathUtils.DoIntComparison(currentValue, targetLevel, battleOutput.LevelComparsonOperator);
		}

		#endregion

		#region Enemy Outputs

		#endregion

		#region Not Battle Dependent Outputs

		#endregion

		return false;
	}

	#region Mech

	/// <summary>
	/// Takes the next precreated mech if any remain, otherwise builds one now. An empty enemy list
	/// leaves CurrentEnemyMechBattleData null.
	/// </summary>
	private void SetUpNextEnemyMechToFight()
	{
		if (this.EnemyMechsToSpawn.Count == 0)
		{
			return;
		}

		MissionFlowController.MechComponents mechComponents;
		if (PrecreatedMechIndex < PrecreatedMechs.Count)
		{
			mechComponents = PrecreatedMechs[PrecreatedMechIndex];
			PrecreatedMechIndex++;
		}
		else
		{
			mechComponents = CreateEnemyMech();	
		}
		this.CurrentEnemyMechBattleData = SetUpBattleDataForMech(mechComponents);
	}
	
	/// <summary>
	/// Builds every component of one enemy: data created from the blueprint with the mission
	/// number, an enemy world view, its own match grid sized by campaign settings, and a controller
	/// over data and view. InitComponents runs once all are assigned.
	/// </summary>
	private MissionFlowController.MechComponents CreateEnemyMech()
	{
		EnemyMechData enemyBlueprintToSpawnNext;
		switch (BattleMechSpawnOrder)
		{
			case MechSpawnOrder.SpawnInOrder:
				{
					// Example with 3 entries: successive calls pick 0, 1 and 2, then wrap back to
					// 0.
					enemyBlueprintToSpawnNext = EnemyMechsToSpawn[SequentialMechSpawningCurrentIndex];
					SequentialMechSpawningCurrentIndex++;
					if (SequentialMechSpawningCurrentIndex >= EnemyMechsToSpawn.Count)
					{
						SequentialMechSpawningCurrentIndex = 0;
					}
				}
				break;
			case MechSpawnOrder.SpawnRandomlyFromList:
				{
					// Random.Range with int bounds excludes the upper bound, so every index from 0
					// to Count-1 can be picked.
					enemyBlueprintToSpawnNext = EnemyMechsToSpawn[UnityEngine.Random.Range(0, EnemyMechsToSpawn.Count)];
				}
				break;
			default:
				// Throws for any spawn order value outside the enum's two cases.
				throw new System.InvalidOperationException();
		}
		
		MissionFlowController.MechComponents mechComponents = new MissionFlowController.MechComponents();
		mechComponents.MechData = MechData.CreateNewMechFromMechBlueprint(enemyBlueprintToSpawnNext.EnemyMechBlueprint, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionNumber);
		mechComponents.WorldMech = this.ParentController.WorldViewManager.AddMechToEnemyWorldView(mechComponents.MechData, Vector2.zero);
		mechComponents.MatchGrid = new MatchGrid(CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeX, CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeY, mechComponents.MechData.MechUniqueID);
		mechComponents.MechController = new MechController(mechComponents.MechData, mechComponents.WorldMech);
		mechComponents.MechAIPersonality = enemyBlueprintToSpawnNext.EnemyAIPersonality;		
		mechComponents.InitComponents();
		return mechComponents;
	}


	/// <summary>
	/// Wires the current enemy into the UI, abilities, both world views and the battle controller,
	/// then resumes a battle paused by PauseBattleToChangeEnemy. It needs
	/// CurrentEnemyMechBattleData to be set.
	/// </summary>
	private void StartNextBattleRound()
	{
        this.ParentController.BattleUIController.SetEnemyData(this.CurrentEnemyMechBattleData.MechComponents.MechData, this.CurrentEnemyMechBattleData.MechComponents.MechController, this.CurrentEnemyMechBattleData.MechComponents.WorldMech, this.CurrentEnemyMechBattleData.MechComponents.MatchGrid);
		AbilityController.Instance.SetEnemyDataForAbilites(PlayerMechBattleData.MechComponents.MechData, PlayerMechBattleData.MechComponents.MatchGrid, PlayerMechBattleData.MechComponents.WorldMech, PlayerMechBattleData.MechComponents.MechController, this.CurrentEnemyMechBattleData.MechComponents.MechData, this.CurrentEnemyMechBattleData.MechComponents.MatchGrid, this.CurrentEnemyMechBattleData.MechComponents.WorldMech, this.CurrentEnemyMechBattleData.MechComponents.MechController);
		this.CurrentEnemyMechBattleData.MechComponents.WorldMech.SetMechAsFocus();
		// This registration is undone in OnEnemyMechDestroyed, which this callback triggers when
		// the death animation ends.
		this.CurrentEnemyMechBattleData.MechComponents.WorldMech.MechAnimator.RegisterAnimationEventCallback(OnEnemyMechAnimEventFired);
		PlayerMechBattleData.MechComponents.WorldMech.SetOpponentMech(this.CurrentEnemyMechBattleData.MechComponents.WorldMech);
		CurrentEnemyMechBattleData.MechComponents.WorldMech.SetOpponentMech(PlayerMechBattleData.MechComponents.WorldMech);

		if (this.CurrentEnemyMechBattleData.BattleMechAI != null)
		{
			// The enemy AI is told who it is fighting before the controller names the combatants
			// and resumes.
			this.CurrentEnemyMechBattleData.BattleMechAI.SetOpponentMechData(PlayerMechBattleData.MechComponents.MechData);
		}
		MechBattleController.Instance.SetBattleCombatants(this.PlayerMechBattleData.MechComponents.MechData.MechUniqueID, this.CurrentEnemyMechBattleData.MechComponents.MechData.MechUniqueID);
		MechBattleController.Instance.UnpauseBattleToChangeEnemy();		
	}

	/// <summary>
	/// An AI is made only when the components carry a personality. Otherwise BattleMechAI stays
	/// null and UpdateNode skips that mech.
	/// </summary>
	private MechBattleData SetUpBattleDataForMech(MissionFlowController.MechComponents mainMechComponents)
	{
		MechBattleData data = new MechBattleData();
		data.MechComponents = mainMechComponents;;

		if (mainMechComponents.MechAIPersonality != null)
		{
			data.BattleMechAI = new MechAIManager(data.MechComponents.MechController, data.MechComponents.WorldMech,mainMechComponents.MechAIPersonality);
		}
		return data;
	}

	/// <summary>
	/// The callback is removed and the components are listed and cleaned before rewards.
	/// CurrentEnemyMechBattleData stays set until the last line because CalculateLootDrop reads the
	/// enemy's subsystem drop tables.
	/// </summary>
	private void OnEnemyMechDestroyed(bool destroyedByPlayer)
	{
		this.MechJustDestroyed = true;

		CurrentEnemyMechBattleData.MechComponents.WorldMech.MechAnimator.UnregisterAnimationEventCallback(OnEnemyMechAnimEventFired);

		this.DestroyedMechs.Add(this.CurrentEnemyMechBattleData.MechComponents);

		//destroy stuff
		this.CurrentEnemyMechBattleData.MechComponents.CleanUp();
		this.CurrentEnemyMechBattleData.ClearUpControllerAndAI();

		if (destroyedByPlayer)
		{
            // Tutorial kills still grant loot and the extra match but do not count toward any kill
            // totals.
            if (!PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
            {
                this.NumMechsDestroyed++;
                ParentController.TotalMechsDestroyed++;
                PlayerCampaignData.Instance.TotalEnemiesKilled++;
            }

			//if player destroyed mech when on their turn, add extra turn to counter explosion free turn
			if (MechBattleController.Instance.CurrentTurnID == PlayerMechBattleData.MechComponents.MechData.MechUniqueID)
			{
				this.PlayerMechBattleData.MechComponents.MatchGrid.NumMatchesLeft++;
			}
			this.CalculateLootDrop();
		}

		this.CurrentEnemyMechBattleData = null;
	}

	/// <summary>
	/// Rolls XP and scrap once each, converting positive rolls through the campaign progression
	/// settings for this mission's number and difficulty. It then makes one equipment roll per
	/// drop-chance entry.
	/// </summary>
	private void CalculateLootDrop()
	{
		int baseXPDrop = this.BaseXpGainOnEachMechKilled.GenerateRandomValueInRange();
		int baseScrapDrop = this.BaseScrapGainOnEachMechKilled.GenerateRandomValueInRange();

		if (baseXPDrop > 0)
		{
			this.ParentController.XPEarnedFromMechDestroyed += CampaignData.CurrentCampaign.CampaignProgressionSettings.GetXPRewardAmountForMission(baseXPDrop, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionDifficulty);
		}

		if (baseScrapDrop > 0)
		{
			this.ParentController.ScrapEarnedFromMechDestroyed += CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapRewardAmountForMission(baseScrapDrop, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionDifficulty);
		}

		// Collects blueprints the player already owns or has earned this mission, passes them to
		// the loot lookup, and adds each new drop to them within this call.
		List<UnityEngine.Object> objectsAlreadyInInventory = new List<UnityEngine.Object>();
		objectsAlreadyInInventory.AddRange(PlayerCampaignData.Instance.CurentlyUnlockedWeaponBlueprintsToBuildList.Cast<UnityEngine.Object>());
		objectsAlreadyInInventory.AddRange(PlayerCampaignData.Instance.CurentlyUnlockedShieldBlueprintsToBuildList.Cast<UnityEngine.Object>());
		objectsAlreadyInInventory.AddRange(PlayerCampaignData.Instance.CurentlyUnlockedMovementBlueprintsToBuildList.Cast<UnityEngine.Object>());
		objectsAlreadyInInventory.AddRange(this.ParentController.WeaponBlueprintsEarnedThisMission.Cast<UnityEngine.Object>());
		objectsAlreadyInInventory.AddRange(this.ParentController.MovementBlueprintsEarnedThisMission.Cast<UnityEngine.Object>());
		objectsAlreadyInInventory.AddRange(this.ParentController.ShieldBlueprintsEarnedThisMission.Cast<UnityEngine.Object>());

		for (int i = 0, maxI = this.EquipmentDropChanceOnEachMechKilled.Count; i < maxI; ++i)
		{
			// Example: an entry rolling 30 becomes 0.3, and a drop happens when Random.value is at
			// most 0.3. A roll of 0 skips the entry.
			float dropRate = this.EquipmentDropChanceOnEachMechKilled[i].GenerateRandomValueInRange() * 0.01f;

			if (dropRate != 0.0f && UnityEngine.Random.value <= dropRate)
			{
				//go thru the subsystems and grab their drop tables
				List<LootTable> subsystemTables = new List<LootTable>();
				
				// Unity object truthiness: a table is added only when it is assigned and not
				// destroyed.
				if (this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponASubsystem_Definition.DropTableForEnemyWithThisWeapon)
				{
					subsystemTables.Add(this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponASubsystem_Definition.DropTableForEnemyWithThisWeapon);
				}
				if (this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponBSubsystem_Definition.DropTableForEnemyWithThisWeapon)
				{
					subsystemTables.Add(this.CurrentEnemyMechBattleData.MechComponents.MechData.WeaponBSubsystem_Definition.DropTableForEnemyWithThisWeapon);
				}
				if (this.CurrentEnemyMechBattleData.MechComponents.MechData.ShieldSubsystem_Definition.DropTableForEnemyWithThisShield)
				{
					subsystemTables.Add(this.CurrentEnemyMechBattleData.MechComponents.MechData.ShieldSubsystem_Definition.DropTableForEnemyWithThisShield);
				}
				if (this.CurrentEnemyMechBattleData.MechComponents.MechData.MovementSubsystem_Definition.DropTableForEnemyWithThisMovement)
				{
					subsystemTables.Add(this.CurrentEnemyMechBattleData.MechComponents.MechData.MovementSubsystem_Definition.DropTableForEnemyWithThisMovement);
				}

				// When no subsystem of the enemy has a table, this roll yields nothing.
				if (subsystemTables.Count > 0)
				{
					LootTable.LootTableItem lootDropped = LootTable.GetRandomLootItemFromMultipleTables(PlayerCampaignData.Instance.CurrentMissionNumber, objectsAlreadyInInventory, subsystemTables);

					if (lootDropped != null)
					{
						switch (lootDropped.LootItemType)
						{
							case LootTable.LootType.WeaponSubsystem:
								this.ParentController.WeaponBlueprintsEarnedThisMission.Add((WeaponSubsystemDefinition)lootDropped.ObjectToGive);
								break;
							case LootTable.LootType.ShieldSubsystem:
								this.ParentController.ShieldBlueprintsEarnedThisMission.Add((ShieldSubsystemDefinition)lootDropped.ObjectToGive);
								break;
							case LootTable.LootType.MovementSubsystem:
								this.ParentController.MovementBlueprintsEarnedThisMission.Add((MovementSubsystemDefinition)lootDropped.ObjectToGive);
								break;
						}
						// Added so later rolls in this same call pass it to the lookup as well.
						objectsAlreadyInInventory.Add(lootDropped.ObjectToGive);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the finish of the death animation marks the player destroyed on the parent controller;
	/// other animation events are ignored.
	/// </summary>
	private void OnPlayerMechAnimEventFired(string eventName)
	{
		if (eventName == "DeathAnimFinished")
		{
			this.ParentController.PlayerMechDestroyed = true;
		}
	}
	/// <summary>
	/// Enemy removal waits for the death animation rather than OnMechDestroyedEvent, which only
	/// pauses the battle.
	/// </summary>
	private void OnEnemyMechAnimEventFired(string eventName)
	{
		if (eventName == "DeathAnimFinished")
		{			
			this.OnEnemyMechDestroyed(true);
		}
	}

	#endregion

	#region Events

	#region Network/Common Events

	#endregion

	#region Server Events

	#endregion

	#region Client Events

	#endregion

	#region Common Events

	#endregion

	#region Local Events

	#region Mech

	#endregion

	#region MatchGrid
	#endregion

	#region Turn
	/// <summary>
	/// Only raises a flag for the side whose turn started; the next output check consumes it.
	/// </summary>
	private void OnTurnStart(OnTurnStartEvent e)
	{
		switch(e.SideStartTurn)
		{
			case MechBattleController.IdOfMechInBattleEnum.PlayerMech:
				this.PlayerTurnStarted = true;
				break;
			case MechBattleController.IdOfMechInBattleEnum.EnemyMech:
				this.EnemyTurnStarted = true;
				break;
		}
	}

	/// <summary>
	/// The mission turn counter advances when the enemy's turn ends, before EnemyTurnEnded is
	/// raised.
	/// </summary>
	private void OnTurnEnd(OnTurnEndEvent e)
	{
		switch (e.SideEndingTurn)
		{
			case MechBattleController.IdOfMechInBattleEnum.PlayerMech:
				this.PlayerTurnEnded = true;
				break;
			case MechBattleController.IdOfMechInBattleEnum.EnemyMech:
				ParentController.CurrentMissionTurn++;
				this.EnemyTurnEnded = true;
				break;
		}
	}

	#endregion

	#region MatchGrid

	private void OnMatchGridNodeMatchBegin(OnMatchGridNodeMatchBeginEvent e)
	{
		// Every grid handler here ignores events from grids other than the player's, so the
		// enemy's matches never touch these counters.
		if (e.MatchGridEventOwner != PlayerMechBattleData.MechComponents.MatchGrid) { return; }

		// Zeroes the per-match counters so counts from the previous match do not carry over.
		this.TotalNodesInCurrentMatch = 0;
		this.TotalNumNodesGivingXPInMatch = 0;
		this.TotalScrapNodesInCurrentMatch = 0;
        this.TotalOverdriveNodesInCurrentMatch = 0;
		this.NodeTypesInMatch.Clear();
		this.MatchInProgress = true;
	}

	private void OnMatchGridNodeMatchEnd(OnMatchGridNodeMatchEndEvent e)
	{
		if (e.MatchGridEventOwner != PlayerMechBattleData.MechComponents.MatchGrid) { return; }

		// Tracks the longest match of the mission by total consumed nodes, including free ones.
		if (this.TotalNodesInCurrentMatch > ParentController.LongestMatchThisMission)
        {
            ParentController.LongestMatchThisMission = this.TotalNodesInCurrentMatch;
        }
        ParentController.TotalNumOfMatches++;
        // Running mean update: with an average of 4, this as the 5th match, and 9 nodes, (9 - 4) /
        // 5 adds 1, giving 5.
        float temp = (this.TotalNodesInCurrentMatch - PlayerCampaignData.Instance.AverageMatchLength) / ParentController.TotalNumOfMatches;
        PlayerCampaignData.Instance.AverageMatchLength += temp;

        // ConsumedNodeTypes is appended, not assigned, so several matches before one output check
        // all count.
        NodesMatchInLastMatch.AddRange(e.ConsumedNodeTypes);
		this.MatchInProgress = false;
		this.numMatchesMadeThisBattleNode++;
		this.PlayerMatchJustDone = true;

		// Achievements are skipped in tutorials. Otherwise they unlock for 4 or more distinct node
		// types, 20 or more nodes, or 2 or more overdrive nodes in one match.
		if (PlayerCampaignData.Instance.CurrentActiveMissionDetails != null && !PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
		{
			if (NodeTypesInMatch.Count >= 4)
			{
				SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_LINK_MASTER);
			}

			if (this.TotalNodesInCurrentMatch >= 20)
			{
				SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_MATCH_MASTER);
			}

            if (this.TotalOverdriveNodesInCurrentMatch >= 2)
            {
                SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_OVERDRIVE_MASTER);
            }
		}
	}

	/// <summary>
	/// Called once per consumed node. XP is looked up by the node's position among non-free nodes,
	/// so the third such node asks progression for the XP of length 3, which abilities then modify.
	/// </summary>
	private void OnMatchGridNodeConsumed(OnMatchGridNodeConsumedEvent e)
	{
		if (e.MatchGridEventOwner != PlayerMechBattleData.MechComponents.MatchGrid) { return; }

		this.TotalNodesInCurrentMatch++;

		// Nodes added for a free match count toward match length but give no XP, overdrive count,
		// type variety or campaign node total.
		if (!e.IsAddedForFreeMatch)
		{
			this.TotalNumNodesGivingXPInMatch++;
			int baseXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetXPForNodeMatchLength(this.TotalNumNodesGivingXPInMatch);

			AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.XP, ref baseXP, false);
			this.ParentController.XPEarnedFromMatches += baseXP;

			if (PlayerCampaignData.Instance.CurrentActiveMissionDetails != null && !PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
			{
				PlayerCampaignData.Instance.TotalNodesMatchedInCampaign++;
			}

            if (e.ConsumedNodeType == MatchGrid.NodeType.Overdrive)
            {
                this.TotalOverdriveNodesInCurrentMatch++;
            }

			if (!this.NodeTypesInMatch.Contains(e.ConsumedNodeType))
			{
				NodeTypesInMatch.Add(e.ConsumedNodeType);
			}
		}

		// Scrap is counted outside the free-match test, so free scrap nodes still earn scrap,
		// priced by their position among scrap nodes in the match.
		if(e.ConsumedNodeType == MatchGrid.NodeType.Scrap)
		{
			this.TotalScrapNodesInCurrentMatch++;
			int baseScrap = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapForNodeMatchLength(this.TotalScrapNodesInCurrentMatch);

			AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(e.MatchGridEventOwner, NodeMatching_ResourceType.Scrap, ref baseScrap, false);
			this.ParentController.ScrapEarnedFromMatches += baseScrap;
		}
	}

	#endregion

	#region Mech
	/// <summary>
	/// Pauses the battle for either combatant. The enemy's actual removal happens when its death
	/// animation finishes.
	/// </summary>
	private void OnMechDestroyed(OnMechDestroyedEvent e)
	{
		//pause for a second if the enemy is destroyed
		if ((e.IdOfMechDestroyed == this.PlayerMechBattleData.MechComponents.MechData.MechUniqueID) ||
			(this.CurrentEnemyMechBattleData != null && (e.IdOfMechDestroyed == this.CurrentEnemyMechBattleData.MechComponents.MechData.MechUniqueID)))
		{
			MechBattleController.Instance.PauseBattleToChangeEnemy();
		}
	}
	#endregion

	#region Match Grid

	private void OnMatchGridNewNodeAdded(OnMatchGridNewNodeAddedEvent e)
	{
		if (e.MatchGridEventOwner != PlayerMechBattleData.MechComponents.MatchGrid) { return; }

		// Collected until the next output check clears the list.
		NodesJustSpawned.Add(e.NewNodeType);
	}

	/// <summary>
	/// Changed nodes are recorded the same way as new ones, so a node turning into a type also
	/// satisfies a "grid spawns node type" output.
	/// </summary>
	private void OnMatchGridNodeChanged(OnMatchGridNodeChangedEvent e)
	{
		if (e.MatchGridEventOwner != PlayerMechBattleData.MechComponents.MatchGrid) { return; }

		NodesJustSpawned.Add(e.NewNodeType);
	}

	#endregion

	#endregion
	#endregion
}
