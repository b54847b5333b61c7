using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

#if STEAM_API_ENABLED
using Steamworks;
#endif //STEAM_API_ENABLED

[RequireComponent(typeof(WorldViewManager))]
public class MissionFlowController : MonoBehaviour
{

    // ------------------------------ SUB CLASSES & ENUMS ------------------------------------

    public class MechComponents
    {
        public MechData MechData;
        public WorldMechManager WorldMech;

        public MatchGrid MatchGrid;
        public MechController MechController;

        public AIPersonalityDefinition MechAIPersonality;

        public MechComponents()
        {
            //nothing
        }

        public void InitComponents()
        {
            MechData.RegisterAllAbilities(MatchGrid, WorldMech, MechController);

            MatchGrid.GenerateNewGrid();
        }

        public void CleanUp()
        {
            //give back managed values
            MechController.CleanUp();
            MechData.UnregisterAllAbilities();
            MatchGrid.ClearUp();
            
        }
    }

    public enum MissionUIState
    {
        BattleUI,
        DialogueUI_Normal,
        DialogueUI_TalkingToSelf,
        SummaryUI,
        GameOverUI,
        CampaignCompleteUI,
        None
    }

    public enum MissionResultState
    {
        InProgress,
        Win,
        Lose,
        GameOver
    }

    public enum MissionState
    {
        Intro,
        MissionRunning,
        Ending
    }

    // ------------------------------ PUBLIC VARS -------------------------------------------

    public static MatchGrid DEBUG_playerMatchGrid = null; 

    public string DEBUG_NameOfMissionToStartWith = string.Empty;
    public bool StartWithMidgameSettings = true;

    public MissionState CurrentMissionState { get; private set; }
    public MissionResultState CurrentMissionResultState { get; private set; }

    public WorldViewManager WorldViewManager { get; private set; }

    public MissionUIState CurrentActiveMissionUI { get; private set; }

    public DialogueUIController DialogueUIController = null;
    public TutorialDialogueUIController TutorialDialogueUIController = null;
    public BattleUIController BattleUIController = null;
    public SummaryUIController SummaryUIController = null;
    public GameOverUIController GameOverUIController = null;
    public DialogUIController DialogUIController = null;

    public int ScrapEarnedFromMatches { get; set; }
    public int XPEarnedFromMatches { get; set; }

    public int ScrapEarnedFromMechDestroyed { get; set; }
    public int XPEarnedFromMechDestroyed { get; set; }

    public int ScrapEarnedFromBonusRewards { get; set; }
    public int XPEarnedFromBonusRewards { get; set; }
    public int WarAssetsEarnedFromBonusRewards { get; set; }

    public int TotalMechsDestroyed {get; set;}
    public int LongestMatchThisMission { get; set; }
    public int TotalNumOfMatches { get; set; }

    public int CurrentMissionTurn { get; set; }
    public bool PlayerMechDestroyed { get; set; }
    public bool TutDialogueShowing { get; set; }

    public List<WeaponSubsystemDefinition> WeaponBlueprintsEarnedThisMission { get; set; }
    public List<ShieldSubsystemDefinition> ShieldBlueprintsEarnedThisMission { get; set; }
    public List<MovementSubsystemDefinition> MovementBlueprintsEarnedThisMission { get; set; }

    public List<WeaponSubsystemDefinition> WeaponSubsystemsEarnedThisMission { get; set; }
    public List<ShieldSubsystemDefinition> ShieldSubsystemsEarnedThisMission { get; set; }
    public List<MovementSubsystemDefinition> MovementSubsystemsEarnedThisMission { get; set; }
    public List<AbilityDefinition> AbilitiesEarnedThisMission { get; set; } 

    public MissionFlowNodeBase CurrentFlowNode { get; private set; }

    // ------------------------------ PRIVATE VARS -------------------------------------------

    private Dictionary<MissionFlowNodeOutputPoint, MissionFlowNodeBase> CurrentMissionConnectionMap { get; set; }
    private MissionFlowNodeBase FromAnyNodeFlowNode { get; set; }

    private bool ReadyToShowSummaryScreen { get; set; }

    private PlaySoundResult LocationAmbientSoundResult { get; set; }

    private float EndMissionDelay { get; set; }
    private bool MissionFinished { get; set; }

    private bool StartIntro { get; set; }
    private MissionFlowNodeBase NodeToStartAfterIntro { get; set; }

    //player comps
    public MechComponents PlayerMechComponents { get; private set; }

    //for GA results
    private MissionDefinition JustFinishedMissionDef = null;
    private int JustFinishedMissionNumber = -1;
    private MissionResultState JustFinishedMissionResult = MissionResultState.InProgress;

    // for unlocking various achivements
    private bool PlayerTookNoDamageThisMission;
    private bool PlayerDidNotActivateDefenses;
    private bool PlayerMadeNoAttackThisMission;
    private int NumTurnsAllDefencesUpFor;
    private int NumOfWeaponsFiredByPlayerThisTurn;
    // ------------------------------ UNITY CALLBACKS AND RELEVANT ------------------------------------

    public void StartMission()
    {
        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails == null || PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition == null)
        {
            throw new InvalidOperationException("No Mission Data found!, cannot start");
        }
        //turns on battle sounds, can be turned down in level nodes
        MasterAudio.SetBusVolumeByName("InBattleSounds", 1f);

        CampaignData.CurrentCampaign.CampaignMissionVariables.ResetVariables(true, false);
        
        //default states
        CurrentMissionState = MissionState.Intro;
        CurrentMissionResultState = MissionResultState.InProgress;

        //setup nodes
        GenerateConectionsMap();

        SetupWorld();
        SetupPlayerMech();

        //default values 
        ReadyToShowSummaryScreen = false;
        EndMissionDelay = 0;
        MissionFinished = false;
        ScrapEarnedFromMatches = 0;
        XPEarnedFromMatches = 0;
        ScrapEarnedFromBonusRewards = 0;
        XPEarnedFromBonusRewards = 0;
        WarAssetsEarnedFromBonusRewards = 0;
        ScrapEarnedFromMechDestroyed = 0;
        XPEarnedFromMechDestroyed = 0;
        TotalMechsDestroyed = 0;
        LongestMatchThisMission = 0;
        TotalNumOfMatches = 0;
        CurrentMissionTurn = 0;
        PlayerMechDestroyed = false;
        WeaponBlueprintsEarnedThisMission = new List<WeaponSubsystemDefinition>();
        ShieldBlueprintsEarnedThisMission = new List<ShieldSubsystemDefinition>();
        MovementBlueprintsEarnedThisMission = new List<MovementSubsystemDefinition>();

        WeaponSubsystemsEarnedThisMission = new List<WeaponSubsystemDefinition>();
        ShieldSubsystemsEarnedThisMission = new List<ShieldSubsystemDefinition>();
        MovementSubsystemsEarnedThisMission = new List<MovementSubsystemDefinition>();

        StartIntro = false;
        AbilitiesEarnedThisMission = new List<AbilityDefinition>();

        CurrentActiveMissionUI = MissionUIState.None;

        MechBattleController.Instance.OnMissionStart();

        //setup UI
        DialogueUIController.InitDialogueUIController();
        TutorialDialogueUIController.InitTutDialogueUIController();

        BattleUIController.InitBattleUIController(WorldViewManager);

        SummaryUIController.InitSummaryUIController();
        GameOverUIController.InitGameOverUIController();

        BattleUIController.SetPlayerData(PlayerMechComponents.MechData, PlayerMechComponents.MechController, PlayerMechComponents.WorldMech, PlayerMechComponents.MatchGrid);

        PlayerMechComponents.MatchGrid.DisableAllMatching = true;  // stop the player making any moves during the intro, will be enabled when intro is over by the battle node

        TutDialogueShowing = false;

        //start nodes
        for (int i = 0; i < PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes.Count; i++)
        {
            PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes[i].OnSetupBeforeMissionStart(this);
        }

        for (int i = 0; i < PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes.Count; i++)
        {
            PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes[i].OnMissionStart();
        }

        FromAnyNodeFlowNode = GetFromAnyNodeFlowNode();  // do this *after* nodes have been started

        SaveSystem.Instance.DeleteCampaignData();

        CurrentFlowNode = null;

        //get the ball rolling.
        GameAnalyticUtils.FireStartOfMissionGAEvents(PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition, PlayerCampaignData.Instance.CurrentMissionNumber);

        JustFinishedMissionDef = null;
        JustFinishedMissionNumber = -1;
        JustFinishedMissionResult = MissionResultState.InProgress;

        //init achivement checks at mission started
        PlayerTookNoDamageThisMission = true;
        PlayerDidNotActivateDefenses = true;
        PlayerMadeNoAttackThisMission = true;
        NumTurnsAllDefencesUpFor = 0;
        NumOfWeaponsFiredByPlayerThisTurn = 0;

        //adding event listeners
        EventManager.Instance.AddListener<OnMechHealthChangedEvent>(OnMechHealthChanged);
        EventManager.Instance.AddListener<OnMechDefensiveSubsystemLevelChangedEvent>(OnMechDefensiveSubsystemLevelChanged);
        EventManager.Instance.AddListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);

        UpdateBuiltInMissionVars();
    }



    public void ShowTutorialDialogueUI(bool showDialogue)
    {
        if (showDialogue)
        {
            if (!TutDialogueShowing)
            {
                TutorialDialogueUIController.ShowTutorialDialogueUI(false);
                TutDialogueShowing = true;
            }
            if (CurrentActiveMissionUI != MissionUIState.BattleUI)
            {
                SetActiveMissionUI(MissionUIState.BattleUI);
            }
        }
        else
        {
            if (TutDialogueShowing)
            {
                TutorialDialogueUIController.HideTutorialDialogueUI();
                TutDialogueShowing = false;
            }
        }
    }

    public void SetActiveMissionUI(MissionUIState newUI)
    {
        if (CurrentActiveMissionUI == newUI)
        {
            return;
        }

        //showing new ui
        switch (newUI)
        {
            case MissionUIState.BattleUI:
                BattleUIController.ShowBattleUI(false);
                break;

            case MissionUIState.SummaryUI:
                SummaryUIController.ShowSummaryUI();
                break;

            case MissionUIState.GameOverUI:
                GameOverUIController.ShowGameOverUI(false);
                break;

            case MissionUIState.CampaignCompleteUI:
                GameOverUIController.ShowGameOverUI(true);
                break;

            case MissionUIState.DialogueUI_Normal:
                if (CurrentActiveMissionUI == MissionUIState.DialogueUI_TalkingToSelf)
                {
                    DialogueUIController.SwitchDialogueMode();
                }
                else
                {
                    DialogueUIController.ShowDialogueUI(global::DialogueUIController.DialogueMode.NormalDialogue);
                }
                break;

            case MissionUIState.DialogueUI_TalkingToSelf:
                if (CurrentActiveMissionUI == MissionUIState.DialogueUI_Normal)
                {
                    DialogueUIController.SwitchDialogueMode();
                }
                else
                {
                    DialogueUIController.ShowDialogueUI(global::DialogueUIController.DialogueMode.TalkingToSelf);
                }
                break;

            default:
                break;
        }

        //hiding old ui
        switch (CurrentActiveMissionUI)
        {
            case MissionUIState.BattleUI:
                BattleUIController.HideBattleUI(); 

                if (TutDialogueShowing)
                {
                    ShowTutorialDialogueUI(false);
                }

                break;

            case MissionUIState.DialogueUI_Normal:
                //make sure we are not just going to talking to self mode
                if (newUI != MissionUIState.DialogueUI_TalkingToSelf)
                {
                    DialogueUIController.HideDialogueUI();
                }
                break;

            case MissionUIState.DialogueUI_TalkingToSelf:
                //make sure we are not just going to normalMode
                if (newUI != MissionUIState.DialogueUI_Normal)
                {
                    DialogueUIController.HideDialogueUI();
                }
                break;

            default:
                break;
        }

        CurrentActiveMissionUI = newUI;
    }

    // ------------------------------ PRIVATE HELPER FUNCTIONS -------------------------------------------

    void Start()
    {
        WorldViewManager = GetComponent<WorldViewManager>();

        SetUpTestDataIfNeeded();

        StartMission();

        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
        {
            SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.TutorialPlaylist);
        }
        else
        {
            SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.DialoguePlaylist);
        }
    }

    void SetUpTestDataIfNeeded()
    {
        //init player mech data if not already setup
        if (PlayerCampaignData.Instance.PlayerMechData == null)
        {
            DataUtils.InitDummyPlayerCampaignDataIfNotSetup(StartWithMidgameSettings);
        }

        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails != null)
        {
            return;
        }

        //else setup mission details
        if (DEBUG_NameOfMissionToStartWith == string.Empty)
        {
            throw new InvalidOperationException("No Test Mission Set Up");
        }
        else
        {
            MissionDefinition missionDef = (MissionDefinition)CampaignData.CurrentCampaign.GetFileFromCampaign(DEBUG_NameOfMissionToStartWith, typeof(MissionDefinition));

            if (missionDef == null)
            {
                throw new InvalidOperationException("Unable to find missing to load with name '" + DEBUG_NameOfMissionToStartWith + "'");
            }

            PlayerCampaignData.Instance.CurrentActiveMissionDetails = new PlayerCampaignData.CurrentMissionDetails(missionDef, UnityEngine.Random.Range(0, CampaignData.CurrentCampaign.CampaignPhases.GetNumLocationForMissionNumber(PlayerCampaignData.Instance.CurrentMissionNumber)), PlayerCampaignData.Instance.CurrentMissionNumber);

            CampaignPhases.CampaignPhaseMissionLocation location = CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionLocationIndex);

            IEnumerator SwitchBackgroundWork = CampaignData.CurrentCampaign.LoadBackgroundAssetBundle(location.BackgroundPrefabName, false);

            while (SwitchBackgroundWork.MoveNext()) { /* does nothing other then wait */ }
        }
    }

    void GenerateConectionsMap()
    {
        CurrentMissionConnectionMap = new Dictionary<MissionFlowNodeOutputPoint, MissionFlowNodeBase>();

        for (int i = 0; i < PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodeConnections.Count; i++)
        {
            if (CurrentMissionConnectionMap.ContainsKey(PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodeConnections[i].OutputPoint))
            {
                throw new InvalidOperationException("Output appears to connect to more then one input!");
            }

            CurrentMissionConnectionMap.Add(PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodeConnections[i].OutputPoint, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodeConnections[i].InputNode);
        }
    }

    MissionFlowNodeBase GetStartFlowNode()
    {
        return PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes.Where(x => x.GetType() == typeof(StartFlowNode)).Single();
    }

    MissionFlowNodeBase GetFromAnyNodeFlowNode()
    {
        return PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes.Where(x => x.GetType() == typeof(FromAnyNodeFlowNode)).Single();
    }

    void ChangeToNewNode(MissionFlowNodeBase newNode)
    {
        MissionFlowNodeBase oldNode = CurrentFlowNode;

        if (newNode != null && newNode.ShouldExecuteNodeInstantly())
        {
            MissionFlowNodeBase fromNode = oldNode;
                
            do
            {
                newNode.OnEnterNode(fromNode);
                newNode.UpdateNode();
                CurrentMissionResultState = newNode.UpdateMissionStateFromNode(CurrentMissionResultState);

                MissionFlowNodeOutputPoint outputContainter;
                if (!newNode.CheckIfCanExitNode(out outputContainter))
                {
                    throw new InvalidOperationException("Any node Marked as been Executed Instantly *must* exit on first time CheckIfCanExitNode() is called");
                }

                fromNode = newNode;
                newNode = CurrentMissionConnectionMap[outputContainter];

                if (fromNode != null)
                {
                    fromNode.OnExitNode(newNode);
                }
                    
            }
            while (newNode != null && newNode.ShouldExecuteNodeInstantly());
        }

        if (newNode == CurrentFlowNode)
        {
            return;
        }

        if (CurrentFlowNode != null)
        {
            CurrentFlowNode.OnExitNode(newNode);
        }

        CurrentFlowNode = newNode;

        if (CurrentFlowNode != null)
        {
            CurrentFlowNode.OnEnterNode(oldNode);
        }
    }

    void Update()
    {
        switch (CurrentMissionState)
        {
            case MissionState.Intro:
                DoIntroState();
                break;

            case MissionState.MissionRunning:
                DoInProgressState();
                break;

            case MissionState.Ending:
                DoEndState();
                break;

            default:
                break;
        }

        //check menu buttons
        if (Input.GetKeyDown(KeyCode.Escape) && DialogUIController.AreDialogsActive == false)
        {
            DialogUIController.ShowBattlePauseMenu();
        }
    }

    void DoIntroState()
    {
        if (!StartIntro)
        {
            NodeToStartAfterIntro = GetStartFlowNode();

            MissionFlowNodeBase fromNode = null;

            while (NodeToStartAfterIntro.ShouldExecuteNodeInstantly())
            {
                NodeToStartAfterIntro.OnEnterNode(fromNode);
                NodeToStartAfterIntro.UpdateNode();
                CurrentMissionResultState = NodeToStartAfterIntro.UpdateMissionStateFromNode(CurrentMissionResultState);

                MissionFlowNodeOutputPoint outputContainter;
                if (!NodeToStartAfterIntro.CheckIfCanExitNode(out outputContainter))
                {
                    throw new InvalidOperationException("Any node Marked as been Executed Instantly *must* exit on first time CheckIfCanExitNode() is called");
                }

                fromNode = NodeToStartAfterIntro;
                NodeToStartAfterIntro = CurrentMissionConnectionMap[outputContainter];

                if (fromNode != null)
                {
                    fromNode.OnExitNode(NodeToStartAfterIntro);
                }
            }

            //setup intro depending 
            switch (PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionIntro)
            {
                case MissionDefinition.MissionIntroStyle.CameraPansRightToMech:
                    WorldViewManager.PlayerSideController.CameraFocusWhenNotFocusOnMech = new Vector2(-31, 0);  // default pos of player camera
                    WorldViewManager.PlayerSideController.SetCameraToTargetInstantly();
                    break;

                case MissionDefinition.MissionIntroStyle.PlayerMechWalksOnFromLeft:
                    PlayerMechComponents.WorldMech.MechWorldPos = new Vector2(-10, 0);
                    break;

                default:
                    break;
            }

            StartIntro = true;
        }

        if (LevelLoader.Instance.IsCurrentlyLoading)
        {
            return;
        }
        
        bool introDone = false;

        switch (PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionIntro)
        {
            case MissionDefinition.MissionIntroStyle.CameraPansRightToMech:
                WorldViewManager.PlayerSideController.CameraFocusWhenNotFocusOnMech = new Vector2(WorldViewManager.PlayerSideController.CameraFocusWhenNotFocusOnMech.x + (GlobalSystemsUpdater.ClampedDeltaTime * 4), 0);

                if (WorldViewManager.PlayerSideController.CameraFocusWhenNotFocusOnMech.x > 0)
                {
                    introDone = true;
                }

                break;

            case MissionDefinition.MissionIntroStyle.PlayerMechWalksOnFromLeft:
                PlayerMechComponents.WorldMech.OverrideMechWalkingAnimations = true;
                PlayerMechComponents.WorldMech.MechAnimator.SetMechWalkSpeed(0.5f);

                if (PlayerMechComponents.WorldMech.MechWorldPos.x > 0)
                {
                    introDone = true;
                }

                break;

            default:
                break;
        }

        if (introDone)
        {
            PlayerMechComponents.WorldMech.MechAnimator.SetMechWalkSpeed(0);
            PlayerMechComponents.WorldMech.OverrideMechWalkingAnimations = false;
            PlayerMechComponents.WorldMech.SetMechAsFocus();

            ChangeToNewNode(NodeToStartAfterIntro);
            CurrentMissionState = MissionState.MissionRunning;
        }
    }

    void DoInProgressState()
    {
        // do quick exit
        if (LevelLoader.Instance.IsCurrentlyLoading)
        {
            return;
        }

        if(CurrentFlowNode != null)
        {   
            UpdateBuiltInMissionVars();

            UpdateRoundAchivements();

            MissionFlowNodeOutputPoint outputContainter;
            if (CurrentFlowNode.CheckIfCanExitNode(out outputContainter) || (FromAnyNodeFlowNode != null && FromAnyNodeFlowNode.CheckIfCanExitNode(out outputContainter)))
            {
                if (outputContainter == null)
                {
                    throw new InvalidOperationException("Output cannot be null");
                }
                else if (!CurrentMissionConnectionMap.ContainsKey(outputContainter))
                {
                    throw new InvalidOperationException("Mission has an output with no connection!, Please check the data");
                }

                //turn off fromAny node is returned output is from it.
                if (outputContainter.ParentNode == FromAnyNodeFlowNode)
                {
                    FromAnyNodeFlowNode = null;
                }

                //switch to new node
                ChangeToNewNode(CurrentMissionConnectionMap[outputContainter]);
            }
            else if (CurrentFlowNode.ShouldExecuteNodeInstantly())
            {
                throw new InvalidOperationException("Any node Marked as been Executed Instantly should have exit by now!");
            }

            //give new node update tick
            CurrentFlowNode.UpdateNode();

            //get win state
            CurrentMissionResultState = CurrentFlowNode.UpdateMissionStateFromNode(CurrentMissionResultState);
            if (CurrentMissionResultState != MissionResultState.InProgress)
            {
                CurrentMissionState = MissionState.Ending;
                ReadyToShowSummaryScreen = true;
            }
        }
    }

    void DoEndState()
    {
        if (MissionFinished)
        {
            return;
        }

        bool lastMission = CampaignData.CurrentCampaign.CampaignPhases.GetIsMissionIsLastMissionInCampaign(PlayerCampaignData.Instance.CurrentMissionNumber);

        // steam achivements
        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission == false && CurrentMissionResultState == MissionResultState.Win)
        {
            CheckForSteamAchivementOnMissionEnd();
        }

        //show summary screen if battle ended currently
        if (ReadyToShowSummaryScreen && !PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
        {
            if (!lastMission || CurrentMissionResultState == MissionResultState.GameOver)
            {
                if (SummaryUIController.SummaryUIInUse == false && SummaryUIController.SummaryScreenDone == false && GameOverUIController.GameOverUIInUse == false && GameOverUIController.GameOverScreenDone == false)
                {
                    CleanUpSoundsOnMissionEnd();

                    if (CurrentMissionResultState == MissionResultState.GameOver)
                    {
                        GameOverUIController.SetFinalResultsData(XPEarnedFromBonusRewards + XPEarnedFromMatches + XPEarnedFromMechDestroyed, ScrapEarnedFromBonusRewards + ScrapEarnedFromMatches + ScrapEarnedFromMechDestroyed);
                        SetActiveMissionUI(MissionUIState.GameOverUI);
                    }
                    else
                    {
                        SummaryUIController.MissionResultData resultsData = new SummaryUIController.MissionResultData();

                        resultsData.MissionResult = CurrentMissionResultState;

                        switch (CurrentMissionResultState)
                        {
                            case MissionResultState.Win:
                                resultsData.MissionWarAssets = PlayerCampaignData.Instance.CurrentActiveMissionDetails.WarAssetGainOnWin;
                                resultsData.MissionScrapReward = PlayerCampaignData.Instance.CurrentActiveMissionDetails.ScrapAssetGainOnWin;
                                resultsData.MissionXPReward = PlayerCampaignData.Instance.CurrentActiveMissionDetails.XPAssetGainOnWin;
                                break;

                            case MissionResultState.Lose:
                            case MissionResultState.GameOver:
                                resultsData.MissionWarAssets = 0;
                                resultsData.MissionScrapReward = 0;
                                resultsData.MissionXPReward = 0;
                                break;

                            default:
                                throw new InvalidOperationException("Unhandled Win state!");
                        }

                        resultsData.MissionWarAssets += WarAssetsEarnedFromBonusRewards;
                        resultsData.MissionScrapReward += ScrapEarnedFromBonusRewards;
                        resultsData.MissionXPReward += XPEarnedFromBonusRewards;

                        resultsData.ScrapFromMatches = ScrapEarnedFromMatches;
                        resultsData.XPFromMatches = XPEarnedFromMatches;

                        resultsData.ScrapFromEnemies = ScrapEarnedFromMechDestroyed;
                        resultsData.XPFromEnemies = XPEarnedFromMechDestroyed;

                        resultsData.BlueprintsGained = new List<UnityEngine.Object>();
                        resultsData.BlueprintsGained.AddRange(from wep in WeaponBlueprintsEarnedThisMission select (UnityEngine.Object)wep);
                        resultsData.BlueprintsGained.AddRange(from shd in ShieldBlueprintsEarnedThisMission select (UnityEngine.Object)shd);
                        resultsData.BlueprintsGained.AddRange(from mov in MovementBlueprintsEarnedThisMission select (UnityEngine.Object)mov);

                        resultsData.SystemsAndAbilitiesGained = new List<UnityEngine.Object>();
                        resultsData.SystemsAndAbilitiesGained.AddRange(from subsys in WeaponSubsystemsEarnedThisMission select (UnityEngine.Object) subsys);
                        resultsData.SystemsAndAbilitiesGained.AddRange(from subsys in ShieldSubsystemsEarnedThisMission select (UnityEngine.Object)subsys);
                        resultsData.SystemsAndAbilitiesGained.AddRange(from subsys in MovementSubsystemsEarnedThisMission select (UnityEngine.Object)subsys);
                        resultsData.SystemsAndAbilitiesGained.AddRange(from ability in AbilitiesEarnedThisMission select (UnityEngine.Object)ability);

                        SummaryUIController.SetBattleResultsData(resultsData);
                        SetActiveMissionUI(MissionUIState.SummaryUI);
                    }
                }
            }
        }

        //summary screen done, move back to hanger
        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission || SummaryUIController.SummaryScreenDone || GameOverUIController.GameOverScreenDone || (lastMission && CurrentMissionResultState == MissionResultState.Win))
        {
            if (CurrentMissionResultState != MissionResultState.GameOver)
            {
                if ((EndMissionDelay <= 0))
                {
                    if (lastMission)
                    {
                        SetActiveMissionUI(MissionUIState.None);
                    }
                    else
                    {
                        //cleanning up sounds if only normal victory, if gameover its done when showing summary screen and before showing game over detils
                        MasterAudio.StopBus("InBattleSounds");
                        MasterAudio.SetBusVolumeByName("InBattleSounds", 1f);
                    }

                    WorldViewManager.PlayerSideController.SetCurrentMechFocus(null);  // stop camera focusing on player for end of mission

                    PlayerMechComponents.WorldMech.OverrideMechWalkingAnimations = true;
                    PlayerMechComponents.WorldMech.MechAnimator.SetMechWalkSpeed(0.5f);

                    EndMissionDelay = 3.0f;  // set a small wait before ending the mission
                }

                if (EndMissionDelay > 0)
                {
                    EndMissionDelay -= GlobalSystemsUpdater.ClampedDeltaTime;

                    if (EndMissionDelay <= 0)
                    {
                        if (lastMission)
                        {
                            if (!GameOverUIController.GameOverUIInUse && !GameOverUIController.GameOverScreenDone)
                            {
                                GameOverUIController.SetFinalResultsData(XPEarnedFromBonusRewards + XPEarnedFromMatches + XPEarnedFromMechDestroyed + PlayerCampaignData.Instance.CurrentActiveMissionDetails.XPAssetGainOnWin, ScrapEarnedFromBonusRewards + ScrapEarnedFromMatches + ScrapEarnedFromMechDestroyed + PlayerCampaignData.Instance.CurrentActiveMissionDetails.ScrapAssetGainOnWin);
                                CleanUpSoundsOnMissionEnd();

                                SetActiveMissionUI(MissionUIState.CampaignCompleteUI);
                            }
                            else if(GameOverUIController.GameOverScreenDone)
                            {
                                OnMissionEnds();
                                MissionFinished = true;
                            }
                        }
                        else
                        {
                            OnMissionEnds();
                            MissionFinished = true;
                        }
                    }
                }
            }
            else
            {
                OnMissionEnds();
                MissionFinished = true;
            }
        }
    }

    void CheckForSteamAchivementOnMissionEnd()
    {
        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
        {
            return;
        }

        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.name.Contains("KAE"))
        {
            // KAE Abbey

            if (PlayerTookNoDamageThisMission)
            {
                SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_UNTOUCHABLE);
            }

            if (PlayerDidNotActivateDefenses)
            {
                SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_RECKLESS_VICTORY);
            }

            if (PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth < Mathf.FloorToInt(PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth * 0.05f))
            {
                SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_AGAINST_ALL_ODDS);
            }
        }
        else if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.name.Contains("SUR"))
        {
            // wastelands

            if (PlayerMadeNoAttackThisMission)
            {
                SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_PACIFIST);
            }
        }
        else if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.name.Contains("BOSS1"))
        {
            // Boss 1
            SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_TITANFELL);
        }
        else if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.name.Contains("BOSS2"))
        {
            // Boss 2
            SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_RULE_BRITANNIA);
        }
    }

    void UpdateRoundAchivements()
    {
        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
        {
            return;
        }

        if (TotalMechsDestroyed >= 3)
        {
            SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_BLOODTHIRSTY);
        }

        if (NumTurnsAllDefencesUpFor >= 5)
        {
            SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_STALWART_DEFENCE);
        }

        if (NumOfWeaponsFiredByPlayerThisTurn >= 6)
        {
            SteamManager.UnlockAchivement(SteamManager.AchivementIDs.ACH_RELENTLESS_ASSAULT);
        }
    }

    void UpdatePlayerDataWithResults()
    {
        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
        {
            return;
        }

        bool lastMission = CampaignData.CurrentCampaign.CampaignPhases.GetIsMissionIsLastMissionInCampaign(PlayerCampaignData.Instance.CurrentMissionNumber);

        PlayerCampaignData.Instance.TotalXP += XPEarnedFromBonusRewards + XPEarnedFromMatches + XPEarnedFromMechDestroyed;
        PlayerCampaignData.Instance.CurrentScrap += ScrapEarnedFromBonusRewards + ScrapEarnedFromMatches + ScrapEarnedFromMechDestroyed;
        PlayerCampaignData.Instance.CurrentWarAssets += WarAssetsEarnedFromBonusRewards;

        if (CurrentMissionResultState == MissionResultState.Win)
        {
            PlayerCampaignData.Instance.TotalXP += PlayerCampaignData.Instance.CurrentActiveMissionDetails.XPAssetGainOnWin;
            PlayerCampaignData.Instance.CurrentScrap += PlayerCampaignData.Instance.CurrentActiveMissionDetails.ScrapAssetGainOnWin;
            PlayerCampaignData.Instance.CurrentWarAssets += PlayerCampaignData.Instance.CurrentActiveMissionDetails.WarAssetGainOnWin;
        }

        if (CurrentMissionResultState == MissionResultState.GameOver || lastMission)
        {
            //player lost or this was last mission, add all player data to persitent and delete save
            //do this before delete campaign, as this saves campaign data to the persistent

            IroncastPersistentData.Instance.TotalGlobalXP += PlayerCampaignData.Instance.TotalXP;

            IroncastPersistentData.Instance.XPEarnedLastCampaign = PlayerCampaignData.Instance.TotalXP;

            SaveSystem.Instance.DeleteCampaignData();
            SaveSystem.Instance.SavePersistentData();
        }
        else if (CurrentMissionResultState == MissionResultState.Win || CurrentMissionResultState == MissionResultState.Lose)
        {
            for (int i = 0; i < WeaponBlueprintsEarnedThisMission.Count; i++)
            {
                PlayerCampaignData.Instance.AddNewWeaponSubsystemBlueprintForPlayer(WeaponBlueprintsEarnedThisMission[i]);
            }
            for (int i = 0; i < ShieldBlueprintsEarnedThisMission.Count; i++)
            {
                PlayerCampaignData.Instance.AddNewShieldSubsystemBlueprintForPlayer(ShieldBlueprintsEarnedThisMission[i]);
            }
            for (int i = 0; i < MovementBlueprintsEarnedThisMission.Count; i++)
            {
                PlayerCampaignData.Instance.AddNewMovementSubsystemBlueprintForPlayer(MovementBlueprintsEarnedThisMission[i]);
            }

            for (int i = 0; i < WeaponSubsystemsEarnedThisMission.Count; i++)
            {
                PlayerCampaignData.Instance.AddNewWeaponSubsystemForPlayer(WeaponSubsystemsEarnedThisMission[i]);
            }
            for (int i = 0; i < ShieldSubsystemsEarnedThisMission.Count; i++)
            {
                PlayerCampaignData.Instance.AddNewShieldSubsystemForPlayer(ShieldSubsystemsEarnedThisMission[i]);
            }
            for (int i = 0; i < MovementSubsystemsEarnedThisMission.Count; i++)
            {
                PlayerCampaignData.Instance.AddNewMovementSubsystemForPlayer(MovementSubsystemsEarnedThisMission[i]);
            }
            for (int i = 0; i < AbilitiesEarnedThisMission.Count; i++)
            {
                PlayerCampaignData.Instance.AddNewAbilityToPlayer(AbilitiesEarnedThisMission[i], true);
            }

            
            SaveSystem.Instance.SaveCampaignData();
        }
    }

    IEnumerator FireGAEvents()
    {
        yield return null ; // just wait a frame
        if (JustFinishedMissionResult == MissionResultState.InProgress)
        {
            yield break;
        }

        if (JustFinishedMissionDef == null)
        {
            yield break;
        }

        if (JustFinishedMissionNumber < 0)
        {
            yield break;
        }

        GameAnalyticUtils.FireEndOfMissionGAEvents(JustFinishedMissionResult, JustFinishedMissionDef, JustFinishedMissionNumber);

        if (JustFinishedMissionResult == MissionResultState.GameOver)
        {
            GameAnalyticUtils.FireEndCampaignGAEvents(GameAnalyticUtils.CampaignResult.Lost);
        }

        if (CampaignData.CurrentCampaign.CampaignPhases.GetIsMissionIsLastMissionInCampaign(JustFinishedMissionNumber) && JustFinishedMissionResult == MissionResultState.Win)
        {
            GameAnalyticUtils.FireEndCampaignGAEvents(GameAnalyticUtils.CampaignResult.Win);
        }
    }

    void OnMissionEnds()
    {
        UpdatePlayerDataWithResults();

        bool endingTutorialMission = PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission;
        JustFinishedMissionDef = PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition;
        JustFinishedMissionNumber = PlayerCampaignData.Instance.CurrentMissionNumber;
        JustFinishedMissionResult = CurrentMissionResultState;

        CleanUpMissionOnExit();

        if (CurrentMissionResultState == MissionResultState.GameOver)
        {
            LevelLoader.Instance.LoadLevel("Game_StartScreen", FireGAEvents);
        }
        else
        {
            int missionNumberJustFinished = PlayerCampaignData.Instance.CurrentMissionNumber;

            if (!endingTutorialMission)
            {
                //move to next mission
                PlayerCampaignData.Instance.CurrentMissionNumber++;

                if (CurrentMissionResultState == MissionResultState.Win)
                {
                    PlayerCampaignData.Instance.NumMissionsWon++;
                }
            }
            else
            {
                //tutorial so reset player health
                PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth = PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth;
            }

            bool goToStory = false;

            bool finishedLastMissionInCampaign = CampaignData.CurrentCampaign.CampaignPhases.GetIsMissionIsLastMissionInCampaign(missionNumberJustFinished);

            if (finishedLastMissionInCampaign)
            {
                if (CampaignData.CurrentCampaign.CampaignPhases.EndingStory != null)
                {
                    PlayerCampaignData.Instance.StoryToDisplay = CampaignData.CurrentCampaign.CampaignPhases.EndingStory;
                    PlayerCampaignData.Instance.LocationToGoToAfterStory = PlayerCampaignData.LocationAfterStory.StartScreen;

                    goToStory = true;
                }

                DialogUI_CreditsDialog.ShowCreditsOnReturnToStartScreen = true;
            }
            else
            {
                //check if we are at last  mission of phase and load story if we are
                int phaseNum;
                CampaignPhases.CampaignPhase phase;
                CampaignData.CurrentCampaign.CampaignPhases.GetPhaseForCurrentMissionNumber(missionNumberJustFinished, out phaseNum, out phase);

                for (int i = 0; i < phase.PhaseStoryItems.Count; i++)
                {
                    if (phase.PhaseStoryItems[i].MissionNumberForStory == missionNumberJustFinished && phase.PhaseStoryItems[i].WhenToShowStoryForMission == CampaignPhases.StoryTime.AfterMission)
                    {
                        PlayerCampaignData.Instance.StoryToDisplay = phase.PhaseStoryItems[i].StoryDefinition;
                        PlayerCampaignData.Instance.LocationToGoToAfterStory = PlayerCampaignData.LocationAfterStory.Hanger;

                        goToStory = true;
                        break;
                    }
                }
            }

            if (goToStory)
            {
                LevelLoader.Instance.LoadLevel("Game_Story", FireGAEvents);
            }
            else if (finishedLastMissionInCampaign == true)
            {
                LevelLoader.Instance.LoadLevel("Game_StartScreen", FireGAEvents);
            }
            else
            {
                LevelLoader.Instance.LoadLevel("Game_Hangar", FireGAEvents);
            }
        }
    }

    public void CleanUpMissionOnExit()
    {
        ChangeToNewNode(null);

        BattleUIController.CleanUpBattleUI();

        for (int i = 0; i < PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes.Count; i++)
        {
            PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.FlowNodes[i].OnMissionEnd();
        }

        PlayerMechComponents.MechData.UnregisterAllAbilities();

        PlayerMechComponents.CleanUp();

        DEBUG_playerMatchGrid = null;

        CleanUpSoundsOnMissionEnd();

        //remove event listeners
        EventManager.Instance.RemoveListener<OnMechHealthChangedEvent>(OnMechHealthChanged);
        EventManager.Instance.RemoveListener<OnMechDefensiveSubsystemLevelChangedEvent>(OnMechDefensiveSubsystemLevelChanged);
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);

        //remove reference to mission data from player
        PlayerCampaignData.Instance.CurrentActiveMissionDetails = null;
    }

    void CleanUpSoundsOnMissionEnd()
    {
        //clean up sounds
        MasterAudio.FadePlaylistToVolume(0, 0.5f);

        if (LocationAmbientSoundResult != null)
        {
            LocationAmbientSoundResult.ActingVariation.FadeOutNow();
        }

        LocationAmbientSoundResult = null;

        MasterAudio.FadeBusToVolume("InBattleSounds", 0, 1.0f, null);
    }

    void SetupWorld()
    {
        ParallaxBackgroundManager background = CampaignData.CurrentCampaign.CurrentBackgroundPrefab.GetComponent<ParallaxBackgroundManager>();

        string ambientSound = string.Empty;

        if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
        {
            ambientSound = CampaignData.CurrentCampaign.CampaignPhases.TutorialLocationAmbientSoundLoop;
        }
        else
        {
            CampaignPhases.CampaignPhaseMissionLocation location = CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionLocationIndex);
            ambientSound =  location.LocationAmbientSoundLoop;
        }

        WorldViewManager.InitWorldView(background);

        if (!string.IsNullOrEmpty(ambientSound))
        {
            LocationAmbientSoundResult = SoundSettings.PlaySound(ambientSound);
        }
    }

    void SetupPlayerMech()
    {
        PlayerMechComponents = new MechComponents();

        PlayerMechComponents.MechData = PlayerCampaignData.Instance.PlayerMechData;
        PlayerMechComponents.WorldMech = WorldViewManager.AddMechToPlayerWorldView(PlayerMechComponents.MechData, Vector2.zero);

        PlayerMechComponents.MatchGrid = new MatchGrid(CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeX, CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeY, PlayerMechComponents.MechData.MechUniqueID);
        PlayerMechComponents.MechController = new MechController(PlayerMechComponents.MechData, PlayerMechComponents.WorldMech);
        PlayerMechComponents.MechAIPersonality = null; //player has no AI

        PlayerMechComponents.MechData.Mech_NumTurnsLeftChargingWeapons = 2;

        PlayerMechComponents.InitComponents();

        DEBUG_playerMatchGrid = PlayerMechComponents.MatchGrid;
    }

    private void OnMechHealthChanged(OnMechHealthChangedEvent e)
    {
        if(e.MechID != PlayerMechComponents.MechData.MechUniqueID)
        {
            return;
        }

        if (e.NewHealth < e.OldHealth)
        {
            PlayerTookNoDamageThisMission = false;
        }
    }

    private void OnMechDefensiveSubsystemLevelChanged(OnMechDefensiveSubsystemLevelChangedEvent e)
    {
        if (e.MechID != PlayerMechComponents.MechData.MechUniqueID)
        {
            return;
        }

        if (e.NewLevel > e.OldLevel)
        {
            PlayerDidNotActivateDefenses = false;
        }

        if (e.NewLevel == 0)
        {
            NumTurnsAllDefencesUpFor = 0;
        }
    }

    private void OnMechWeaponSubsystemActivated(OnMechWeaponSubsystemActivatedEvent e)
    {
        if (e.IdOfMechBeginingToFired != PlayerMechComponents.MechData.MechUniqueID)
        {
            return;
        }

        PlayerMadeNoAttackThisMission = false;
        NumOfWeaponsFiredByPlayerThisTurn++;
    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        if (e.SideStartTurn != MechBattleController.IdOfMechInBattleEnum.PlayerMech)
        {
            return;
        }

        if (PlayerMechComponents.MechData.Mech_CurrentShieldLevel > 0 && PlayerMechComponents.MechData.Mech_CurrentMovementLevel > 0)
        {
            NumTurnsAllDefencesUpFor++;
        }

        NumOfWeaponsFiredByPlayerThisTurn = 0;
    }

    void UpdateBuiltInMissionVars()
    {
        //player
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerCurrentTotalScrap, PlayerCampaignData.Instance.CurrentScrap);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerCurrentTotalXP, PlayerCampaignData.Instance.TotalXP);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerCurrentTotalWarAssets, PlayerCampaignData.Instance.CurrentWarAssets);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechHealth, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechAmmo, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentAmmoAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechEnergy, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentEnergyAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechCoolant, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentCoolantAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechRepair, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentRepairAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechOverdrive, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentOverdriveAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechMissionResource, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMissionResourceAmount);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerWeaponAHealth, PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerWeaponBHealth, PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerShieldHealth, PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMovementHealth, PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_CurrentHealth);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechMaxHealth, PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechMaxAmmo, PlayerCampaignData.Instance.PlayerMechData.Mech_MaxAmmoStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechMaxEnergy, PlayerCampaignData.Instance.PlayerMechData.Mech_MaxEnergyStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechMaxCoolant, PlayerCampaignData.Instance.PlayerMechData.Mech_MaxCoolantStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechMaxRepair, PlayerCampaignData.Instance.PlayerMechData.Mech_MaxRepairStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMechMaxOverdrive, 3);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerWeaponAMaxHealth, PlayerCampaignData.Instance.PlayerMechData.WeaponASubsystem_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerWeaponBMaxHealth, PlayerCampaignData.Instance.PlayerMechData.WeaponBSubsystem_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerShieldMaxHealth, PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMovementMaxHealth, PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_MaxHealth);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerShieldLevel, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentShieldLevel);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerShieldMaxLevel, PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_NumShieldLevels);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerShieldValue, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentShieldValue);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerArmourProtectionPercentage, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentArmourPercentage);
        
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMovementLevel, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentMovementLevel);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerMovementMaxLevel, PlayerCampaignData.Instance.PlayerMechData.MovementSubsystem_NumMovementLevels);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.PlayerEvasionPercentage, PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentEvasionPercentage);

        //Enemy 
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechAmmo, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentAmmoAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechEnergy, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentEnergyAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechCoolant, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentCoolantAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechRepair, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentRepairAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechOverdrive, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentOverdriveAmount);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechMissionResource, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentMissionResourceAmount);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusWeaponAHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.WeaponASubsystem_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusWeaponBHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.WeaponBSubsystem_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusShieldHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.ShieldSubsystem_CurrentHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMovementHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.MovementSubsystem_CurrentHealth);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechMaxHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechMaxAmmo, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_MaxAmmoStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechMaxEnergy, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_MaxEnergyStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechMaxCoolant, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_MaxCoolantStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechMaxRepair, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_MaxRepairStorage);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMechMaxOverdrive, 3);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusWeaponAMaxHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.WeaponASubsystem_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusWeaponBMaxHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.WeaponBSubsystem_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusShieldMaxHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.ShieldSubsystem_MaxHealth);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMovementMaxHealth, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.MovementSubsystem_MaxHealth);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusShieldLevel, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentShieldLevel);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusShieldMaxLevel, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.ShieldSubsystem_NumShieldLevels);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusShieldValue, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentShieldValue);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusArmourProtectionPercentage, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentArmourPercentage);
        
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMovementLevel, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentMovementLevel);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusMovementMaxLevel, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.MovementSubsystem_NumMovementLevels);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.CurrentEnemyFocusEvasionPercentage, WorldViewManager.EnemySideController.CurrentMechFocus == null ? 0 : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.Mech_CurrentEvasionPercentage);

        //misc
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.MissionCurrentTurn, CurrentMissionTurn + 1);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.MissionTurnsLeft, PlayerCampaignData.Instance.CurrentActiveMissionDetails.TurnLimit - CurrentMissionTurn);

        if (CurrentFlowNode != null && CurrentFlowNode.GetType() == typeof(BattleFlowNode))
        {
            BattleFlowNode battleNode = (BattleFlowNode)CurrentFlowNode;
            CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.LastBattleNodeNumMechsDestroyed, battleNode.NumMechsDestroyed);
        }

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInIntVar(MissionVariables.BuiltInIntVars.MissionTotalNumMechsDestroyed, TotalMechsDestroyed);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerCommanderIsMale, PlayerCampaignData.Instance.PlayerCommander.CommanderGender == CommanderDefinition.GenderType.Male);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerCommanderIsFemale, PlayerCampaignData.Instance.PlayerCommander.CommanderGender == CommanderDefinition.GenderType.Female);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerDefenceSystemIsEnergyShield, PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerDefenceSystemIsArmour, PlayerCampaignData.Instance.PlayerMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.Armor);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.CurrentEnemyFocusDefenceSystemIsEnergyShield, WorldViewManager.EnemySideController.CurrentMechFocus == null ? false : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.CurrentEnemyFocusDefenceSystemIsArmour, WorldViewManager.EnemySideController.CurrentMechFocus == null ? false : WorldViewManager.EnemySideController.CurrentMechFocus.WorldMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.Armor);

        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerHasTargetWindowOpen, BattleUIController.TargetingPanelOpen);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerIsTargetingEnemyWeaponA, PlayerMechComponents.MechController.TargetEnemySubsystem == MechData.MechSubsystem.WeaponA);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerIsTargetingEnemyWeaponB, PlayerMechComponents.MechController.TargetEnemySubsystem == MechData.MechSubsystem.WeaponB);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerIsTargetingEnemyShields, PlayerMechComponents.MechController.TargetEnemySubsystem == MechData.MechSubsystem.Shield);
        CampaignData.CurrentCampaign.CampaignMissionVariables.UpdateBuiltInBoolVar(MissionVariables.BuiltInBoolVars.PlayerIsTargetingEnemyMovement, PlayerMechComponents.MechController.TargetEnemySubsystem == MechData.MechSubsystem.Movement);
    }
}
