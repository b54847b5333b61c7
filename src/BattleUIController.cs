using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;


/// <summary>
/// Master UI Controller that serves as the interface between the back and front-end code as well as calls updates on specific ui objects.
/// </summary>
public class BattleUIController : MonoBehaviour
{
    /// <summary>
    /// Must equal the number of BattleUIAreaID values (0 through 14). It sizes both
    /// IsBattleUIAreaVisible and UIAreaControls, and Update walks them with the same index.
    /// </summary>
    private const int TotalBattleUIAreas = 15;

    /// <summary>
    /// Must equal the number of BattleUITutorialHighlights values (0 through 23). Each value
    /// indexes its own list in HighlightParticleSystems.
    /// </summary>
    private const int TotalTutorialHighlightParticles = 24;

    //***************************************************************//

    // Data

    //--------------------(Public Members)--------------------//
    public Texture2D UnknownEnemyMechPortraitDefault;

    /// <summary>
    /// Each value is an index into IsBattleUIAreaVisible and UIAreaControls. The UIAreaControls
    /// assignments in InitBattleUIController follow this order, so renumbering a value means
    /// reordering those assignments too.
    /// </summary>
    public enum BattleUIAreaID
    {
        PlayerHealthArea = 0,
        EnemyHealthArea = 1,
        WeaponAPanel = 2,
        WeaponBPanel = 3,
        DrivesPanel = 4,
        DefensesPanel = 5,
        PlayerPassiveAbilitiesPanel = 6,
        PlayerActiveAbilitiesPanel = 7,
        EnemyTargetingPanel = 8,
        TurnParticles = 9,
        MatchGrid = 10,
        MatchGridMatchAmount = 11,
        MatchGridOverdriveLights = 12,
        MissionObjectivePanel = 13,
        EndTurnButton = 14
    }

    //--------------------(Private Members)--------------------//

    private bool[] IsBattleUIAreaVisible;
    /// <summary>
    /// Filled once in InitBattleUIController, one control per BattleUIAreaID slot. Update fades
    /// each control toward its flag in IsBattleUIAreaVisible.
    /// </summary>
    private dfControl[] UIAreaControls;

    /// <summary>
    /// Each value indexes HighlightParticleSystems and IsHighlightParticleVisible. The count must
    /// stay in step with TotalTutorialHighlightParticles.
    /// </summary>
    public enum BattleUITutorialHighlights
    {
        FirstMatch = 0,
        PlayerBufflePanel = 1,
        TargetPanel = 2,
        PlayerInfoPanel = 3,
        EnemyInfoPanel = 4,

        CoolantBar = 5,
        AmmoBar = 6,
        EnergyBar = 7,
        RepairBar = 8,

        WeaponAPanel = 9,
        WeaponAFireButton = 10,
        WeaponBPanel = 11,
        WeaponBFireButton = 12,

        ShueldPanel = 13,
        ShieldButton = 14,
        ShieldRepairButton = 15,

        DrivePanel = 16,
        DriveRepairButton = 17,
        DriveActivateButton = 18,

        MatchAmount = 19,
        EndOfTurnButton = 20,

        PlayerShieldValue = 21,
        PlayerEvasionValue = 22,

        OverdrivePanel = 23,
    }

    private bool[] IsHighlightParticleVisible;
    /// <summary>
    /// One list per highlight, holding every ParticleSystem found under that highlight's VFX
    /// object, nested children included.
    /// </summary>
    private List<List<ParticleSystem>> HighlightParticleSystems;

    /// <summary>
    /// 36 flags, one per node of a 6 x 6 grid, stored at x + y * 6.
    /// </summary>
    private bool[] IsNodeHighlightParticleVisible;
    private List<List<ParticleSystem>> NodeHighlightParticleSystems;

    #region Battle UI Members
    //--------------------(Battle UI)--------------------//
    /// <summary>
    /// The root panel of the UI overlay during battle that consists of buttons and displays
    /// </summary>
    private dfPanel BattleUI { get; set; }

    /// <summary>
    /// The tween that reveals the battle ui
    /// </summary>
    private dfTweenGroup BattleUIRevealTween { get; set; }

    /// <summary>
    /// The tween that hides the battle ui
    /// </summary>
    private dfTweenGroup BattleUIHideTween { get; set; }

    /// <summary>
    /// Bool that dictacts if the battle ui is currently in use
    /// </summary>
    private bool BattleUIInUse { get; set; }

    /// <summary>
    /// The graphical object in charge of renderering the fire status on the ui
    /// </summary>
    private MatchGridRenderer BattleMatchGridRenderer { get; set; }

    /// <summary>
    /// PopUpStatusManager component used to render the world-space ui targetting screen when binding subsystems and other effects
    /// </summary>
    private PopUpStatusManager PopUpStatusManager { get; set; }
    #endregion

    #region Mission UI Members
    //--------------------(Mission UI)--------------------//

    /// <summary>
    /// Panel containing the overall mission objective display
    /// </summary>
    private dfPanel MissionObjectivesPanel { get; set; }

    /// <summary>
    /// The label that displays the mission objectives title
    /// </summary>
    private dfLabel MissionObjectiveTitle { get; set; }

    /// <summary>
    /// The label that displays the mission objectives
    /// </summary>
    private dfLabel MissionObjectiveLabel { get; set; }

    /// <summary>
    /// Label that displays the bullet point for mission objective list
    /// </summary>
    private dfLabel MissionObjectiveBulletPointLabel { get; set; }

    /// <summary>
    /// This is used for string building for the mission objective popup message.
    /// </summary>
    private StringBuilder ObjectiveTextString;

    /// <summary>
    /// This is used for the string building for the mission objective bullet point message.
    /// </summary>
    private StringBuilder ObjectiveTextBulletPointString;

    #endregion

    #region Enemy Location Targetting Panel Members
    //--------------------(Enemy Location Targetting Panel)--------------------//
    /// <summary>
    /// Panel for player control during battle to target enemy mechs.
    /// </summary>
    private EnemySubsystemTargetPanel EnemySubsystemTargetPanel { get; set; }
    /// <summary>
    /// Bool that shows if the panel is active/visible or not.
    /// </summary>
    public bool TargetingPanelOpen
    {
        // EnemySubsystemTargetPanel is assigned in InitBattleUIController, so reading this earlier
        // dereferences null.
        get
        {
            return EnemySubsystemTargetPanel.PanelOpen;
        }
    }
    #endregion

    #region End Turn Button Members
    //--------------------(End Turn Button)--------------------//
    /// <summary>
    /// Button used by the player to end their turn and move control to the other side.
    /// </summary>
    private EndTurnButton EndTurnButton { get; set; }

    /// <summary>
    /// Panel used to display turn popup text for the grid.
    /// </summary>
    private dfPanel GridPopupPanel;

    /// <summary>
    /// Tween used for revealing the window popup for turns.
    /// </summary>
    private dfTweenGroup GridPopupInTween;

    /// <summary>
    /// Tween use for hiding the window popup for turns.
    /// </summary>
    private dfTweenGroup GridPopupOutTween;

    /// <summary>
    /// Label for the player turn popup.
    /// </summary>
    private dfLabel GridPopupLabelYourTurn;

    /// <summary>
    /// Label for the enemy turn popup.
    /// </summary>
    private dfLabel GridPopupLabelEnemyTurn;

    /// <summary>
    /// Label for the reshuffle turn popup.
    /// </summary>
    private dfLabel GridPopupLabelReshuffle;

    /// <summary>
    /// The particle system for the white version of this popup text.
    /// </summary>
    private ParticleSystem GridWhiteParticleSystem;

    /// <summary>
    /// The particle system for the red version of this popup text.
    /// </summary>
    private ParticleSystem GridRedParticleSystem;

    /// <summary>
    /// The currently running popup coroutine for the match grid, or null if none.
    /// </summary>
    public IEnumerator PopupRunning;

    #endregion

    #region Commander Panel Members
    //--------------------(Commander Panel)--------------------//
    /// <summary>
    /// Panel where the player commander and enemy information(stats & resources) is shown during battle.
    /// </summary>
    private CommanderInfoPanel PlayerCommanderPanel { get; set; }
    /// <summary>
    /// Panel where the player commander and enemy information(stats & resources) is shown during battle.
    /// </summary>
    private CommanderInfoPanel EnemyCommanderPanel { get; set; }
    /// <summary>
    /// Panel where the player passive abilities are shown during battle.
    /// </summary>
    private PlayerPassiveAbilityPanel PlayerPassiveAbilityPanel { get; set; }
    /// <summary>
    /// Panel where the player resources and systems are shown during battle.
    /// </summary>
    private ResourcesAndSystemPanel PlayerResourcesAndSystemPanel { get; set; }
    /// <summary>
    /// Panel where the player active abilities is shown during battle.
    /// </summary>
    private ActiveAbilitiesPanel PlayerActiveAbilitiesPanel { get; set; }
    #endregion

    #region Overdrive Lights
    //--------------------(Overdrive Lights)--------------------//
    /// <summary>
    /// Overdrive light A display.
    /// </summary>
    private OverdriveLights OverdriveLightsA { get; set; }
    /// <summary>
    /// Overdrive light B display.
    /// </summary>
    private OverdriveLights OverdriveLightsB { get; set; }
    /// <summary>
    /// Overdrive light C display.
    /// </summary>
    private OverdriveLights OverdriveLightsC { get; set; }
    #endregion

    #region Match Grid (Matches left) Members
    //--------------------(Match Grid (Matches left))--------------------//
    /// <summary>
    /// Label that displays the number of matches left before shuffle.
    /// </summary>
    private dfLabel MatchLeftCountLabel { get; set; }
    #endregion

    #region Model Data Members
    //--------------------(Model Data)--------------------//
    /// <summary>
    /// Player Mech Data
    /// </summary>
    private MechData PlayerMechData { get; set; }
    /// <summary>
    /// Player Mech Controller
    /// </summary>
    private MechController PlayerMechController { get; set; }
    /// <summary>
    /// Player Match Grid Data
    /// </summary>
    private MatchGrid PlayerMatchGrid { get; set; }
    /// <summary>
    /// Enemy Mech Data
    /// </summary>
    private MechData EnemyMechData { get; set; }
    /// <summary>
    /// Enemy Mech Controller
    /// </summary>
    private MechController EnemyMechController { get; set; }
    /// <summary>
    /// Enemy Match Grid data
    /// </summary>
    private MatchGrid EnemyMatchGrid { get; set; }
    #endregion

    #region Matches Left UI Members
    //--------------------(Matches Left UI Panel)--------------------//
    /// <summary>
    /// The commander portrait shown in the player UI panel
    /// </summary>
    private dfTextureSprite PlayerCommanderPortrait { get; set; }

    /// <summary>
    /// The commander portrait shown in the enemy UI panel
    /// </summary>
    private dfTextureSprite EnemyMechPortrait { get; set; }
    #endregion

    #region Commander Name UI Members
    //--------------------(Commander Name UI Panel)--------------------//
    /// <summary>
    /// The commander full name shown in the player UI panel
    /// </summary>
    private dfLabel PlayerCommanderName { get; set; }
    #endregion

    /// <summary>
    /// Every render group under the battle UI. They are disabled while the UI is hidden and enabled
    /// only by ShowBattleUI.
    /// </summary>
    List<dfRenderGroup> ChildRenderGroups;

    //***************************************************************//

    // Methods

    //--------------------(Public Methods)--------------------//
    #region Public Methods

    /// <summary>
    /// Previous check for game state removed and replaced with call from GameManager to start rendering if required
    /// </summary>
    public void ShowBattleUI(bool skipTweens)
    {
        // Stops a hide that is still playing. Otherwise it would keep fading the panel out and, on
        // completion, turn it invisible again right after this call shows it.
        BattleUIHideTween.Stop();

        // With skipTweens the reveal tween is neither reset nor played, and the panel becomes
        // visible in the same frame.
        if (!skipTweens) // for tutorial we don't do the tween so turning this off.
        {
            BattleUIRevealTween.Reset();
            BattleUIRevealTween.Play();
        }


        BattleUI.IsVisible = true;
        BattleUI.IsInteractive = true;
        BattleUIInUse = true;

        // Matches OnBattleHideTweenFinished and InitBattleUIController, which disable these groups
        // while the UI is hidden.
        for (int i = 0; i < ChildRenderGroups.Count; i++)
        {
            ChildRenderGroups[i].enabled = true;
        }
    }

    /// <summary>
    /// Hide ui
    /// </summary>
    public void HideBattleUI()
    {
        // The panel stays visible until the hide tween finishes, because OnBattleHideTweenFinished
        // does the actual hiding. Clearing BattleUIInUse here stops UpdateUIElements right away.
        BattleUIRevealTween.Stop();
        BattleUIHideTween.Reset();
        BattleUIHideTween.Play();
        BattleUIInUse = false;
        PlayerPassiveAbilityPanel.HidePanelIfVisible();
        EnemySubsystemTargetPanel.HidePanelIfVisible();
    }

    /// <summary>
    /// Set the player data that the battle ui renders.
    /// </summary>
    /// <param name="mechData">Player mech Data</param>
    /// <param name="mechController">Player mech Controller</param>
    /// <param name="worldMech">Player world mech</param>
    /// <param name="matchGrid">Player match grid data</param>
    public void SetPlayerData(MechData mechData, MechController mechController, WorldMechManager worldMech, MatchGrid matchGrid)
    {
        PlayerMechData = mechData;
        PlayerMechController = mechController;
        PlayerMatchGrid = matchGrid;

        // Only the player's grid is rendered. SetEnemyData makes no such call.
        BattleMatchGridRenderer.SetNewMatchGridToRender(matchGrid);

        // A null world mech still updates the panel data, but creates no world-space popup
        // targets.
        if (worldMech != null)
        {
            PopUpStatusManager.CreatePopUpTargetsForMech(worldMech);
        }

        // Pushes the current player and enemy references to every panel. A side that has not been
        // set yet is passed as null.
        UpdateDataInItems();
    }

    /// <summary>
    /// Set the enemy data that the battle ui renders.
    /// </summary>
    /// <param name="mechData">Enemy Mech Data</param>
    /// <param name="mechController">Enemy Mech Controller</param>
    /// <param name="worldMech">Enemy World Mech</param>
    /// <param name="matchGrid">Enemy Match Grid Data</param>
    public void SetEnemyData(MechData mechData, MechController mechController, WorldMechManager worldMech, MatchGrid matchGrid)
    {
        EnemyMechData = mechData;
        EnemyMechController = mechController;
        EnemyMatchGrid = matchGrid;

        if (worldMech != null)
        {
            PopUpStatusManager.CreatePopUpTargetsForMech(worldMech);
        }

        UpdateDataInItems();
    }

    /// <summary>
    /// Call when a mech is desroyed so that data isn't referenced incorrectly or tied to the UI
    /// </summary>
    /// <param name="mechData">The mech destoryed's mech data</param>
    /// <param name="mechController">The mech destoryed's mech controller</param>
    /// <param name="worldMech">The mech destoryed's world mech</param>
    /// <param name="matchGrid">The mech destoryed's match grid data</param>
    public void OnMechDestroyed(MechData mechData, MechController mechController, WorldMechManager worldMech, MatchGrid matchGrid)
    {
        // Each slot is compared by reference on its own. An object held in both the player and the
        // enemy slot is cleared from both, and arguments that match nothing leave the slots
        // unchanged.
        if (PlayerMechData == mechData)
        {
            PlayerMechData = null;
        }

        if (EnemyMechData == mechData)
        {
            EnemyMechData = null;
        }

        if (PlayerMechController == mechController)
        {
            PlayerMechController = null;
        }

        if (EnemyMechController == mechController)
        {
            EnemyMechController = null;
        }

        if (PlayerMatchGrid == matchGrid)
        {
            PlayerMatchGrid = null;
        }

        if (EnemyMatchGrid == matchGrid)
        {
            EnemyMatchGrid = null;
        }

        if (worldMech != null)
        {
            PopUpStatusManager.DestroyPopUpTargetsDataForMech(worldMech);
        }

        // Panels now receive null for the cleared side, and the enemy portrait falls back to
        // UnknownEnemyMechPortraitDefault.
        UpdateDataInItems();
    }

    /// <summary>
    /// No range check. The value must lie in 0..14, or the array index throws. The new value takes
    /// effect as a fade over the following frames in Update.
    /// </summary>
    public void ChangeBattleUIAreaVisibility(BattleUIAreaID battleUIArea, bool isVisible)
    {
        IsBattleUIAreaVisible[(int)battleUIArea] = isVisible;
    }

    /// <summary>
    /// Takes effect on the next Update, which starts or stops the particle systems. The value must
    /// lie in 0..23.
    /// </summary>
    public void ChangeBattleHighlightParticleVisibility(BattleUITutorialHighlights battleUIHighlight, bool isVisible)
    {
        IsHighlightParticleVisible[(int)battleUIHighlight] = isVisible;
    }

    /// <summary>
    /// Node (x, y) of the 6 x 6 grid maps to x + y * 6, so (2, 3) is index 20. An x of 6 or more
    /// does not throw; it lands on a node in the next row. Only an index outside 0..35 throws.
    /// </summary>
    public void ChangeNodeHighlightParticleVisibility(int x, int y, bool isVisible)
    {
        IsNodeHighlightParticleVisible[x + y * 6] = isVisible;
    }
    #endregion

    //--------------------(Private Methods)--------------------//
    #region Private Methods

    /// <summary>
    /// This function is repsonsible for updating the text and details of the current mission objective
    /// visible in the battle ui
    /// </summary>
    /// <param name="missionName">The current mission name to be displayed to the user.</param>
    /// <param name="objectives">The list of objectives to be displayed in the current mission.</param>
    public void UpdateObjectivePanel(string missionName, List<string> objectives)
    {
        // A null or empty list hides the panel and leaves the previous title and text in the
        // labels.
        if (objectives == null || objectives.Count == 0)
        {
            MissionObjectivesPanel.IsVisible = false;
            return;
        }

        MissionObjectivesPanel.IsVisible = true;

        // Setting Length to 0 clears the builders while keeping their buffers for reuse between
        // calls.
        ObjectiveTextString.Length = 0;
        ObjectiveTextBulletPointString.Length = 0;

        for (int i = 0; i < objectives.Count; ++i)
        {
            // The bullet label is laid out beside the text label. Each objective gets one gem line
            // plus one extra newline per wrapped line, so the gems line up with the start of each
            // objective.
            ObjectiveTextBulletPointString.Append("[Sprite Gem]\n");

            // Starts at 1, so a renderer result of 0 or 1 adds no padding. An objective that wraps
            // to 3 lines adds 2 extra newlines.
            int lines = 1;
            // Lines are measured with the objective label's own renderer, so the wrapping counted
            // matches what that label draws. The renderer is disposed after each measurement.
            using (dfFontRendererBase interpreter = MissionObjectiveLabel.obtainRenderer())
            {
                lines = interpreter.GetNumLinesForText(objectives[i]);
            }

            for (int j = 0; j < lines - 1; ++j)
            {
                ObjectiveTextBulletPointString.Append("\n");
            }

            ObjectiveTextString.Append(objectives[i]);
        }

        MissionObjectiveTitle.Text = missionName;
        MissionObjectiveLabel.Text = ObjectiveTextString.ToString();
        MissionObjectiveBulletPointLabel.Text = ObjectiveTextBulletPointString.ToString();
    }
    #endregion

    //--------------------(MonoBehaivor Methods)--------------------//
    #region MonoBehavior Methods
    /// <summary>
    /// Called once per frame.
    /// </summary>
    private void Update()
    {
        // The fades and particle toggles run every frame even while the battle UI is not in use,
        // so tutorial changes made while it is hidden are already applied when it appears.
        for (int i = 0; i < IsBattleUIAreaVisible.Length; ++i)
        {
            UpdateUIAreaOpacity(UIAreaControls[i], IsBattleUIAreaVisible[i]);
        }

        for (int i = 0; i < IsHighlightParticleVisible.Length; ++i)
        {
            UpdateHightlightParticle(HighlightParticleSystems[i], IsHighlightParticleVisible[i]);
        }

        for (int i = 0; i < IsNodeHighlightParticleVisible.Length; ++i)
        {
            UpdateHightlightParticle(NodeHighlightParticleSystems[i], IsNodeHighlightParticleVisible[i]);
        }

        // Only the per-frame label refresh depends on the UI being in use.
        if (BattleUIInUse == false)
        {

            return;
        }

        UpdateUIElements();
    }

    /// <summary>
    /// Called as the first thing on app load from GameManger script.
    /// </summary>
    public void InitBattleUIController(WorldViewManager worldViewManager)
    {
        #region Grab Battle UI Overlay
        //--------------------(Grab Battle UI Overlay)--------------------//
        BattleUI = this.GetComponent<dfPanel>();

        List<dfTweenGroup> transformedTweenGroup = new List<dfTweenGroup>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<dfTweenGroup>(this.BattleUI.transform, transformedTweenGroup);
        // Single throws if the BattleUI hierarchy holds no tween group with this name, or more
        // than one.
        this.BattleUIRevealTween = transformedTweenGroup.Where(x => x.TweenName == "ShowBattleUI").Single();
        this.BattleUIHideTween = transformedTweenGroup.Where(x => x.TweenName == "HideBattleUI").Single();
        this.BattleUIRevealTween.TweenCompleted += OnBattleRevealTweenFinished;
        this.BattleUIHideTween.TweenCompleted += OnBattleHideTweenFinished;
        #endregion

        #region Grab Objects/Components for Battle UI
        //--------------------(Grab Objects/Components Battle UI)--------------------//
        GameObject tempMatchGridRendererObj = GameObject.FindGameObjectWithTag("MatchGridRenderer");
        // Throws if no object carries the MatchGridRenderer tag.
        this.BattleMatchGridRenderer = tempMatchGridRendererObj.GetComponent<MatchGridRenderer>();

        this.PopUpStatusManager = this.GetComponent<PopUpStatusManager>();
        //--------------------------------------------------//
        #endregion

        #region Grab Objects/Components for Commander Panel
        //--------------------(Grab Objects/Components Commander Panel)--------------------//
        MissionObjectivesPanel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "MissionInfoPanel").GetComponent<dfPanel>();
        MissionObjectiveTitle = GameUtils.FindChildOfTransformRecursive(this.MissionObjectivesPanel.transform, "ObjectiveTitle").GetComponent<dfLabel>();
        MissionObjectiveLabel = GameUtils.FindChildOfTransformRecursive(this.MissionObjectivesPanel.transform, "ObjectiveTracker").GetComponent<dfLabel>();
        MissionObjectiveBulletPointLabel = GameUtils.FindChildOfTransformRecursive(this.MissionObjectivesPanel.transform, "ObjectiveBulletPoints").GetComponent<dfLabel>();

        this.EnemySubsystemTargetPanel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "EnemyLocationTargetPanel").GetComponent<EnemySubsystemTargetPanel>();
        // Each panel is initialised right after lookup, before UpdateDataInItems first feeds it
        // data.
        this.EnemySubsystemTargetPanel.InitPanel();
        this.EndTurnButton = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "EndTurnButton").GetComponent<EndTurnButton>();

        OverdriveLightsA = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "OverdriveLight1").GetComponent<OverdriveLights>();
        OverdriveLightsB = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "OverdriveLight2").GetComponent<OverdriveLights>();
        OverdriveLightsC = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "OverdriveLight3").GetComponent<OverdriveLights>();
        this.MatchLeftCountLabel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "MatchesRemainingNumber").GetComponent<dfLabel>();

        //Grab Commander Panel Data
        this.PlayerCommanderPanel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "InfoPanelPlayer").GetComponent<CommanderInfoPanel>();
        this.EnemyCommanderPanel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "InfoPanelEnemy").GetComponent<CommanderInfoPanel>();
        this.PlayerCommanderPanel.InitCommanderPanel();
        this.EnemyCommanderPanel.InitCommanderPanel();

        //Grab Passive Ability Panel Data
        this.PlayerPassiveAbilityPanel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "PlayerBuffPanel").GetComponent<PlayerPassiveAbilityPanel>();
        this.PlayerPassiveAbilityPanel.InitPanel();
        //Grab Active Ability Panel Data
        this.PlayerActiveAbilitiesPanel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "ActiveAbilities").GetComponent<ActiveAbilitiesPanel>();
        this.PlayerActiveAbilitiesPanel.InitAbilitiesPanel();

        //Grab Resource/System Data
        this.PlayerResourcesAndSystemPanel = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "CenterResourcesAndSystems").GetComponent<ResourcesAndSystemPanel>();
        this.PlayerResourcesAndSystemPanel.InitResourceAndSystemPanel();


        //Grab Match Panel Data
        this.PlayerCommanderPortrait = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "PlayerCommanderPortrait").GetComponent<dfTextureSprite>();
        this.EnemyMechPortrait = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "EnemyMechPortrait").GetComponent<dfTextureSprite>();
        this.PlayerCommanderName = GameUtils.FindChildOfTransformRecursive(this.BattleUI.transform, "PlayerCommanderName").GetComponent<dfLabel>();
        //------------------------------------------------------------------------------------------//
        #endregion

        this.BattleUI.IsVisible = false;
        this.BattleUI.IsInteractive = false;

        // All areas start flagged visible, so their controls fade toward full opacity once Update
        // runs.
        IsBattleUIAreaVisible = new bool[TotalBattleUIAreas];
        for (int i = 0; i < IsBattleUIAreaVisible.Length; ++i)
        {
            IsBattleUIAreaVisible[i] = true;
        }

        UIAreaControls = new dfControl[TotalBattleUIAreas];
        // Indices 0..14 must follow BattleUIAreaID. Slot 4 (DrivesPanel) is SystemEvasionPanel,
        // and slot 9 (TurnParticles) is GridPopupPanel, which DoGridPopUp checks.
        UIAreaControls[0] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "InfoPanelPlayer").GetComponent<dfControl>();
        UIAreaControls[1] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "InfoPanelEnemy").GetComponent<dfControl>();
        UIAreaControls[2] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "SystemWeaponApanel").GetComponent<dfControl>();
        UIAreaControls[3] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "SystemWeaponBpanel").GetComponent<dfControl>();
        UIAreaControls[4] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "SystemEvasionPanel").GetComponent<dfControl>();
        UIAreaControls[5] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "SystemShieldsPanel").GetComponent<dfControl>();
        UIAreaControls[6] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "PlayerBuffPanel").GetComponent<dfControl>();
        UIAreaControls[7] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "ActiveAbilities").GetComponent<dfControl>();
        UIAreaControls[8] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "EnemyLocationTargetPanel").GetComponent<dfControl>();
        UIAreaControls[9] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "GridPopupPanel").GetComponent<dfControl>();
        UIAreaControls[10] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "MatchGridFrontPanel").GetComponent<dfControl>();
        UIAreaControls[11] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "MatchesRemainingPanel").GetComponent<dfControl>();
        UIAreaControls[12] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "OverdrivePanel").GetComponent<dfControl>();
        UIAreaControls[13] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "MissionInfoPanel").GetComponent<dfControl>();
        UIAreaControls[14] = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "EndTurnButton").GetComponent<dfControl>();

        // Every tutorial highlight starts off.
        IsHighlightParticleVisible = new bool[TotalTutorialHighlightParticles];
        for (int i = 0; i < IsHighlightParticleVisible.Length; ++i)
        {
            IsHighlightParticleVisible[i] = false;
        }

        HighlightParticleSystems = new List<List<ParticleSystem>>();
        
        for (int i = 0; i < TotalTutorialHighlightParticles; ++i)
        {
            HighlightParticleSystems.Add(new List<ParticleSystem>());
        }

        // Each call collects all particle systems under one VFX object into the list at that
        // highlight's enum index.
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_FirstMatch").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.FirstMatch]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_PlayerBuffPanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.PlayerBufflePanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_TargetPanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.TargetPanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_PlayerInfoPanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.PlayerInfoPanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_EnemyInfoPanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.EnemyInfoPanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_CoolantBar").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.CoolantBar]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_AmmoBar").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.AmmoBar]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_EnergyBar").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.EnergyBar]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_RepairBar").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.RepairBar]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_WeaponAPanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.WeaponAPanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_WeaponAFireButton").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.WeaponAFireButton]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_WeaponBPanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.WeaponBPanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_WeaponBFireButton").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.WeaponBFireButton]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_DefensePanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.ShueldPanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_ShieldButton").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.ShieldButton]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_ShieldRepairButton").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.ShieldRepairButton]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_DrivePanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.DrivePanel]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_DriveRepairButton").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.DriveRepairButton]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_DriveActivateButton").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.DriveActivateButton]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_MatchNumber").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.MatchAmount]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_EndTurn").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.EndOfTurnButton]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_PlayerShieldValue").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.PlayerShieldValue]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_PlayerEvasionValue").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.PlayerEvasionValue]);
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "TutorialHighlightVFX_OverdrivePanel").transform, HighlightParticleSystems[(int)BattleUITutorialHighlights.OverdrivePanel]);

        // 36 = 6 x 6 match-grid nodes. These highlights also start off.
        IsNodeHighlightParticleVisible = new bool[36];
        for (int i = 0; i < IsNodeHighlightParticleVisible.Length; ++i)
        {
            IsNodeHighlightParticleVisible[i] = false;
        }

        NodeHighlightParticleSystems = new List<List<ParticleSystem>>();

        for (int i = 0; i < 36; ++i)
        {
            NodeHighlightParticleSystems.Add(new List<ParticleSystem>());
        }

        for (int i = 0; i < 6; ++i)
        {
            for (int j = 0; j < 6; ++j)
            {
                // i is the x coordinate and j the y coordinate, the same layout as
                // ChangeNodeHighlightParticleVisibility, so object NodeTutorialHighlightVFX2_3
                // lands at index 20.
                GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<ParticleSystem>(GameUtils.FindChildOfTransformRecursive(BattleUI.transform, string.Format("NodeTutorialHighlightVFX{0}_{1}", i, j)).transform, NodeHighlightParticleSystems[i + j*6]);
            }
        }

        // These subscriptions stay active until CleanUpBattleUI removes them.
        EventManager.Instance.AddListener<OnMechOverheatsEvent>(OnMechOverheats);
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);

        ObjectiveTextString = new StringBuilder();
        ObjectiveTextBulletPointString = new StringBuilder();
        
        GridPopupPanel = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "GridPopup").GetComponent<dfPanel>();
        // Uses the tween list collected from under BattleUI earlier. Single throws unless exactly
        // one "PopupIn" and one "PopupOut" exist there.
        GridPopupInTween = transformedTweenGroup.Where(x => x.TweenName == "PopupIn").Single();
        GridPopupOutTween = transformedTweenGroup.Where(x => x.TweenName == "PopupOut").Single();
        GridPopupLabelYourTurn = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "GridPopupTextYourTurn").GetComponent<dfLabel>();
        GridPopupLabelEnemyTurn = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "GridPopupTextEnemyTurn").GetComponent<dfLabel>();
        GridPopupLabelReshuffle = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "GridPopupTextResuffle").GetComponent<dfLabel>();
        GridWhiteParticleSystem = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "GridPopupWhiteGlowParticle").GetComponent<ParticleSystem>();
        GridRedParticleSystem = GameUtils.FindChildOfTransformRecursive(BattleUI.transform, "GridPopupRedGlowParticle").GetComponent<ParticleSystem>();
        GridPopupPanel.IsVisible = false;
        GridPopupPanel.IsInteractive = false;

        // Null means no grid popup coroutine is running.
        PopupRunning = null;

        ChildRenderGroups = new List<dfRenderGroup>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<dfRenderGroup>(BattleUI.transform, ChildRenderGroups);
        // Render groups stay off until ShowBattleUI turns them on.
        for (int i = 0; i < ChildRenderGroups.Count; i++)
        {
            ChildRenderGroups[i].enabled = false;
        }
    }

    /// <summary>
    /// Cleanup subscribers in this class
    /// </summary>
    public void CleanUpBattleUI()
    {
        // Must mirror the AddListener calls in InitBattleUIController. Otherwise the handlers keep
        // firing on this object.
        EventManager.Instance.RemoveListener<OnMechOverheatsEvent>(OnMechOverheats);
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
    }

    /// <summary>
    /// Set the source objects for each UI element so they have references/access to the appropriate data and controllers
    /// </summary>
    private void UpdateDataInItems()
    {
        EnemySubsystemTargetPanel.SetDataForPanel(PlayerMechController, EnemyMechData);
        EndTurnButton.SetMechControllerSource(PlayerMechController, PlayerMatchGrid, EnemyMechController);

        OverdriveLightsA.SetPlayerMechDataSource(PlayerMechData);
        OverdriveLightsB.SetPlayerMechDataSource(PlayerMechData);
        OverdriveLightsC.SetPlayerMechDataSource(PlayerMechData);

        PlayerCommanderPanel.SetMechData(PlayerMechData);
        EnemyCommanderPanel.SetMechData(EnemyMechData);
        PlayerPassiveAbilityPanel.SetPlayerData(PlayerMechData);
        // The commander portrait and name come from campaign data, not from PlayerMechData, so
        // they are set even when the player mech is null.
        PlayerCommanderPortrait.Texture = PlayerCampaignData.Instance.PlayerCommander.CommanderSmallCharSelectPortrait;
        PlayerCommanderName.Text = PlayerCampaignData.Instance.PlayerCommander.GetCommanderFullName();

        // With no enemy mech data, including after its destruction, the portrait shows the default
        // texture.
        if (EnemyMechData != null)
        {
            EnemyMechPortrait.Texture = EnemyMechData.Mech_Chassis.MechIcon;
        }
        else
        {
            EnemyMechPortrait.Texture = UnknownEnemyMechPortraitDefault;
        }

        PlayerResourcesAndSystemPanel.SetPlayerData(PlayerMechData, PlayerMechController, EnemyMechController);
        PlayerActiveAbilitiesPanel.SetPlayerData(PlayerMechData, PlayerMechController, EnemyMechController);
    }

    /// <summary>
    /// Update all ui components not handled by events before actual render call this frame
    /// </summary>
    private void UpdateUIElements()
    {
        // Without a player grid the label keeps its last value.
        if (PlayerMatchGrid != null)
        {
            MatchLeftCountLabel.Text = PlayerMatchGrid.NumMatchesLeft.ToString();
        }
    }

    /// <summary>
    /// Opacity moves 3 units per second, clamped to [0, 1]. A full fade takes about a third of a
    /// second, roughly 20 frames at a 0.0167 s step.
    /// </summary>
    private void UpdateUIAreaOpacity(dfControl uiElement, bool isVisible)
    {
        if (isVisible)
        {
            uiElement.Opacity = Mathf.Clamp01(uiElement.Opacity + GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);
        }
        else
        {
            uiElement.Opacity = Mathf.Clamp01(uiElement.Opacity - GlobalSystemsUpdater.ClampedDeltaTime * 3.0f);
        }
    }

    /// <summary>
    /// A group counts as playing if any system in it is alive. Play is issued only when none are
    /// alive, and Stop only when one is, so the systems are not restarted every frame. An empty
    /// list never does anything.
    /// </summary>
    private void UpdateHightlightParticle(List<ParticleSystem> particleSystem, bool isVisible)
    {
        bool playerAlive = false;
        for (int i = 0; i < particleSystem.Count; ++i)
        {
            // The false arguments limit IsAlive, Play and Stop to each listed system. Child
            // systems are handled because the list already contains them individually.
            if (particleSystem[i].IsAlive(false) == true)
            {
                playerAlive = true;
                break;
            }
        }

        if (isVisible == true && playerAlive == false)
        {
            for (int i = 0; i < particleSystem.Count; ++i)
            {
                particleSystem[i].Play(false);
            }
        }
        else if (isVisible == false && playerAlive == true)
        {
            for (int i = 0; i < particleSystem.Count; ++i)
            {
                particleSystem[i].Stop(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Called when the battle ui reveal tween has finished
    /// </summary>
    /// <param name="sender">Tween Sender</param>
    private void OnBattleRevealTweenFinished(dfTweenPlayableBase sender)
    {
    }

    /// <summary>
    /// This is where hiding actually happens. Input and render groups are turned off only after the
    /// hide animation completes.
    /// </summary>
    private void OnBattleHideTweenFinished(dfTweenPlayableBase sender)
    {
        this.BattleUI.IsVisible = false;
        this.BattleUI.IsInteractive = false;
        for (int i = 0; i < ChildRenderGroups.Count; i++)
        {
            ChildRenderGroups[i].enabled = false;
        }
    }

    private void OnMechOverheats(OnMechOverheatsEvent e)
    {
        // Overheat events for any other mech ID are ignored.
        if (e.IdOfMechOverheatingInBattle == MechBattleController.IdOfMechInBattleEnum.PlayerMech)
        {
            PlayerResourcesAndSystemPanel.OnMechOverheats();
        }
        else if (e.IdOfMechOverheatingInBattle == MechBattleController.IdOfMechInBattleEnum.EnemyMech)
        {
            EnemySubsystemTargetPanel.OnEnemyMechOverheats();
        }
    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        // Turn-start events for any other side are ignored.
        if (e.SideStartTurn == MechBattleController.IdOfMechInBattleEnum.PlayerMech)
        {
            DoYourTurnPopup();
        }
        else if (e.SideStartTurn == MechBattleController.IdOfMechInBattleEnum.EnemyMech)
        {
            DoEnemyTurnPopup();
        }
    }

    public void DoYourTurnPopup()
    {
        // Only one grid popup runs at a time. The interrupted coroutine never reaches its own
        // cleanup, so the new popup takes over the panel and labels.
        if (PopupRunning != null)
        {
            StopCoroutine(PopupRunning);
        }

        // Your-turn and reshuffle popups use the white glow; the enemy-turn popup uses the red
        // one.
        PopupRunning = DoGridPopUp(PopUpText.YourTurn, true, false);
        StartCoroutine(PopupRunning);
    }

    public void DoEnemyTurnPopup()
    {
        if (PopupRunning != null)
        {
            StopCoroutine(PopupRunning);
        }

        PopupRunning = DoGridPopUp(PopUpText.EnemyTurn, false, true);
        StartCoroutine(PopupRunning);
    }

    public void DoResuffleTurnPopup()
    {
        if (PopupRunning != null)
        {
            StopCoroutine(PopupRunning);
        }

        PopupRunning = DoGridPopUp(PopUpText.Reshuffle, true, false);
        StartCoroutine(PopupRunning);
    }

    private IEnumerator DoGridPopUp(PopUpText popupTextType, bool useWhiteParticle, bool useRedParticle)
    {
        // Index 9 is BattleUIAreaID.TurnParticles, the GridPopupPanel area. When it is hidden, no
        // popup shows and no sound plays, and PopupRunning is not cleared on this path.
        if (IsBattleUIAreaVisible[9] == false)
        {
            yield break;
        }

        GridPopupPanel.IsVisible = true;
        GridPopupPanel.IsInteractive = true;
        switch (popupTextType)
        {
            case PopUpText.YourTurn:
                GridPopupLabelYourTurn.IsVisible = true;
                GridPopupLabelEnemyTurn.IsVisible = false;
                GridPopupLabelReshuffle.IsVisible = false;

                SoundSettings.PlaySound(SoundSettings.GameSFX.OnPlayerTurnStart);
                break;
            case PopUpText.EnemyTurn:
                GridPopupLabelYourTurn.IsVisible = false;
                GridPopupLabelEnemyTurn.IsVisible = true;
                GridPopupLabelReshuffle.IsVisible = false;

                SoundSettings.PlaySound(SoundSettings.GameSFX.OnEnemyTurnStart);
                break;
            // The reshuffle popup plays no sound.
            case PopUpText.Reshuffle:
                GridPopupLabelYourTurn.IsVisible = false;
                GridPopupLabelEnemyTurn.IsVisible = false;
                GridPopupLabelReshuffle.IsVisible = true;
                break;
        }

        // Stops a fade-out left running by an interrupted popup, so it does not fight the fade-in.
        GridPopupOutTween.Stop();
        GridPopupInTween.Play();

        if (useWhiteParticle == true)
        {
            GridWhiteParticleSystem.Play();
        }

        if (useRedParticle == true)
        {
            GridRedParticleSystem.Play();
        }

        // The popup stays up for 2 s, then fades out. The panel is hidden 0.2 s after the out
        // tween starts, whether or not that tween has finished.
        yield return new WaitForSeconds(2.0f);

        GridPopupOutTween.Play();

        yield return new WaitForSeconds(0.2f);

        GridPopupPanel.IsVisible = false;
        GridPopupPanel.IsInteractive = false;

        // Cleared only when the popup runs to the end. An interrupted run leaves the field to the
        // popup that replaced it.
        PopupRunning = null;
    }

    private enum PopUpText
    {
        YourTurn,
        EnemyTurn,
        Reshuffle
    }
}
