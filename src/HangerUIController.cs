/*
 * Runs the hangar scene between missions. Start prepares campaign data, picks up to three random
 * mission offers and an optional boss mission for the current campaign phase, spawns a display
 * mech, looks up UI panels and highlight particle systems by scene name, saves, and may start a
 * scripted tutorial coroutine. SwitchMainScreens and the tutorial only write shared state: the
 * transition timer and two bool arrays of wanted area visibility and wanted highlight state.
 * Update is where that state takes effect: it counts the timer down, then flips
 * CurrentlyOpenScreen, fades each area's opacity and starts or stops each highlight particle
 * system. Update reads arrays that InitUI creates, so InitUI must run first.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HangerUIController : MonoBehaviour
{
    /// <summary>
    /// Forwarded to DataUtils.InitDummyPlayerCampaignDataIfNotSetup at Start.
    /// </summary>
    public bool StartWithMidgameStats = false;

    /// <summary>
    /// Handle to the ambient loop started in Start. It is kept so TriggerAmbienceSoundFadeOut can
    /// fade that exact playback.
    /// </summary>
    private PlaySoundResult HangerAmbientLoopResults { get; set; }

    /// <summary>
    /// Seconds left in the current screen switch. SwitchMainScreens sets it to 0.8 and Update
    /// counts it down. While it is above zero, further switch requests are ignored.
    /// </summary>
    public float ScreenTransitionTimer { get; private set; }

    /// <summary>
    /// The values double as indices into MainScreenUIs. TotalNumScreens is the count used by
    /// InitUI's loop, so it must stay the last entry.
    /// </summary>
    public enum ScreenType
    {
        MechScreen = 0,
        MapScreen = 1,
        TotalNumScreens = 2,
    }
    /// <summary>
    /// This changes only when the transition timer reaches zero in Update. During the 0.8 second
    /// switch it still names the screen being left.
    /// </summary>
    public ScreenType CurrentlyOpenScreen { get; private set; }

    /// <summary>
    /// Indexed by ScreenType. The size 2 matches TotalNumScreens.
    /// </summary>
    private HangerUIMainScreenBase[] MainScreenUIs = new HangerUIMainScreenBase[2];

    private HangerUITopBar TopBarUI;

    /// <summary>
    /// The top-left bar, raised above the main screens after every switch.
    /// </summary>
    private dfControl TopLeftBarUI;

    /// <summary>
    /// The mission number returned through the out parameter of GetPhaseForCurrentMissionNumber. It
    /// is compared with NumMissionsInPhase and with the phase missions' spawn windows. The
    /// campaign-wide PlayerCampaignData number is what goes into each CurrentMissionDetails.
    /// </summary>
    public int CurrentCampaignMissionNumber { get; private set; }

    public CampaignPhases.CampaignPhase CurrentCampaignPhase { get; private set; }

    /// <summary>
    /// Holds exactly three slots after ChooseMissionsForPlayer. Slots stay unassigned when the
    /// mission or location pools run out, when this is the phase's final mission, or when no phase
    /// was found.
    /// </summary>
    public PlayerCampaignData.CurrentMissionDetails[] MissionsToChooseFrom { get; private set; }

    /// <summary>
    /// Assigned only when the phase has a usable final mission and it is either due now or the
    /// final mission path has more than two points. Otherwise it is left as it was.
    /// </summary>
    public PlayerCampaignData.CurrentMissionDetails BossMissionForPhase { get; private set; }

    /// <summary>
    /// Must equal the number of HangerUIAreaID entries. InitUI also hardcodes 7 for the controls
    /// array.
    /// </summary>
    private const int TotalHangerUIAreas = 7;

    /// <summary>
    /// Each value indexes both IsHangerUIAreaVisible and UIAreaControls.
    /// </summary>
    public enum HangerUIAreaID
    {
        EngineerPanel = 0,
        WorkshopButton = 1,
        SystemPanel = 2,
        PassiveAbilityPanel = 3,
        ActiveAbilityPanel = 4,
        BackAndSettingsPanel = 5,
        SelectMissionButton = 6,

    }
    /// <summary>
    /// Wanted visibility per area. Update fades each control's real opacity toward this value.
    /// </summary>
    private bool[] IsHangerUIAreaVisible;

    /// <summary>
    /// The dfControl faded for each HangerUIAreaID, filled in InitUI.
    /// </summary>
    private dfControl[] UIAreaControls;

    /// <summary>
    /// Must equal the number of HangerUITutorialHighlights entries, because both highlight arrays
    /// are sized by it.
    /// </summary>
    private const int TotalTutorialHighlightParticles = 21;

    /// <summary>
    /// Each value indexes both IsHighlightParticleVisible and HighlightParticleSystems.
    /// </summary>
    public enum HangerUITutorialHighlights
    {
        RepairButton = 0,
        WorkshopButton = 1,
        WeaponASystemEquip = 2,
        WeaponBSystemEquip = 3,
        ShieldSystemEquip = 4,
        MovementSystemEquip = 5,
        WeaponASystemAbility = 6,
        WeaponBSystemAbility = 7,
        ShieldSystemAbility = 8,
        MovementSystemAbility = 9,
        ScrapTotal = 10,
        XPTotal = 11,
        LevelUpGem = 12,
        PassiveAbilityA = 13,
        PassiveAbilityB = 14,
        PassiveAbilityC = 15,
        ActiveAbilityA = 16,
        ActiveAbilityB = 17,
        ActiveAbilityC = 18,
        SelectMissionButton = 19,
        QuitButton = 20,
    }

    /// <summary>
    /// Wanted on/off state per highlight. Update calls Play or Stop only when the particle system's
    /// actual state differs.
    /// </summary>
    private bool[] IsHighlightParticleVisible;

    private ParticleSystem[] HighlightParticleSystems;

    private TutorialDialogueUIController TutorialDialogueController;
    /// <summary>
    /// Must be assigned, because CreateWorldMech copies its position for the spawned mech.
    /// </summary>
    public GameObject WorldMechSpawnPos;
    private WorldMechManager WorldMech { get; set; }

    /// <summary>
    /// Portrait shown next to the foreman's lines in the tutorial. The commander's lines use the
    /// commander's own portrait.
    /// </summary>
    public Texture2D NPCTutorialTextImage;

    public DialogUIController DialogUIController { get; private set; }

    /// <summary>
    /// Toggles between the mech screen and the map screen. It hides one, shows the other, plays the
    /// matching sound, re-raises the top bars and starts a 0.8 second lock. CurrentlyOpenScreen is
    /// not changed here; Update flips it when the lock runs out, so repeated calls inside that
    /// window do nothing.
    /// </summary>
    public void SwitchMainScreens()
    {
        if(ScreenTransitionTimer <= 0f)
        {
            if(CurrentlyOpenScreen == ScreenType.MechScreen)
            {
                MainScreenUIs[(int)ScreenType.MechScreen].HideScreen();
                MainScreenUIs[(int)ScreenType.MapScreen].ShowScreen();

                SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMapScreenIn);
            }
            else
            {
                MainScreenUIs[(int)ScreenType.MechScreen].ShowScreen();
                MainScreenUIs[(int)ScreenType.MapScreen].HideScreen();

                SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMechScreenIn);
            }
            // Re-raises both top bars after the screens change so they draw above whichever screen
            // is now shown.
            TopLeftBarUI.BringToFront();
            TopBarUI.BringToFront();

            // Switching screens during the tutorial clears every highlight flag and hides the
            // dialogue panel. Area visibility flags are left as they are.
            if(TutorialDialogueController.DialogueUIInUse)
            {
                for (int i = 0; i < IsHighlightParticleVisible.Length; i++)
                {
                    IsHighlightParticleVisible[i] = false;
                }
                TutorialDialogueController.HideTutorialDialogueUI();
            }
            // Starts the lock that both blocks further switches and, when Update counts it to
            // zero, flips CurrentlyOpenScreen.
            ScreenTransitionTimer = 0.8f;
        }
    }

    /// <summary>
    /// One repair click heals the smallest of three values: missing health, available scrap, and
    /// 100. Example: max 500, current 320, scrap 150 gives min(180, 150) = 150, then min(150, 100)
    /// = 100. With scrap 40 it gives 40. At full health it gives 0.
    /// </summary>
    public int CalculateHealthToRepairOnClickRepair()
    {
        int repair = Mathf.Min(PlayerCampaignData.Instance.PlayerMechData.Mech_MaxHealth - PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth, PlayerCampaignData.Instance.CurrentScrap);
        repair = Mathf.Min(repair, 100);
        return repair;
    }

    /// <summary>
    /// Spends one scrap per health point restored, using the same amount the calculation above
    /// reports, then saves right away so the spend and the heal are stored together.
    /// </summary>
    public void RepairPlayerMech()
    {
        int repair = CalculateHealthToRepairOnClickRepair();
        PlayerCampaignData.Instance.PlayerMechData.Mech_CurrentHealth += repair;
        PlayerCampaignData.Instance.CurrentScrap -= repair;
        SaveSystem.Instance.SaveCampaignData();
    }

    /// <summary>
    /// Fades the ambient loop and drops the handle. Once the handle is null, later calls skip the
    /// fade.
    /// </summary>
    public void TriggerAmbienceSoundFadeOut()
    {
        if (HangerAmbientLoopResults != null)
        {
            HangerAmbientLoopResults.ActingVariation.FadeOutNow();
        }
        HangerAmbientLoopResults = null;
    }

    /// <summary>
    /// Order matters here: campaign data must exist before mission selection and mech creation read
    /// it. InitUI runs after the phase and mission properties are set, and hands this controller to
    /// the screens and the top bar.
    /// </summary>
    private void Start()
    {
        // Makes sure PlayerCampaignData is populated before anything below reads it.
        DataUtils.InitDummyPlayerCampaignDataIfNotSetup(StartWithMidgameStats);
        PlayerCampaignData.Instance.PlayerMechData.ResetMechSettingsBetweenMissions();

        // Must run before InitUI so the public mission and phase properties are filled when the
        // screens are initialised.
        ChooseMissionsForPlayer();
        CreateWorldMech();
        InitUI();

        //if coming from within the game (not title screen), change music
        if (LevelLoader.Instance.PriviousLevelLoaded != "Game_StartScreen")
        {
            SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.HangarPlaylist);
        }

        // Kept so the loop can be faded out later through TriggerAmbienceSoundFadeOut.
        HangerAmbientLoopResults = SoundSettings.PlaySound(SoundSettings.GameSFX.HangerAmbientSounds);

        // Saves after the between-mission mech reset.
        SaveSystem.Instance.SaveCampaignData();

        // The flag is cleared before the coroutine starts, so code that later reads it sees the
        // tutorial as already run.
        if(PlayerCampaignData.Instance.DoHangerBayTutorial)
        {
            PlayerCampaignData.Instance.DoHangerBayTutorial = false;
            StartCoroutine(DoHangerBayTutorial());
        }
    }

    /// <summary>
    /// Applies the shared state each frame: first the screen transition countdown, then area fades,
    /// then highlight particles.
    /// </summary>
    private void Update()
    {
        if(ScreenTransitionTimer > 0f)
        {
            ScreenTransitionTimer -= GlobalSystemsUpdater.ClampedDeltaTime;
            // The flip happens on the frame the timer crosses zero. With a 0.016 second delta, 0.8
            // seconds takes about 50 frames.
            if(ScreenTransitionTimer <= 0f)
            {
                if (CurrentlyOpenScreen == ScreenType.MechScreen)
                {
                    CurrentlyOpenScreen = ScreenType.MapScreen;
                }
                else
                {
                    CurrentlyOpenScreen = ScreenType.MechScreen;
                }
            }
        }

        // Each area moves 3 opacity units per second toward its target, so a full fade from 0 to 1
        // takes about a third of a second.
        for (int i = 0; i < IsHangerUIAreaVisible.Length; i++)
        {
            UpdateUIAreaOpacity(UIAreaControls[i], IsHangerUIAreaVisible[i]);
        }

        for (int i = 0; i < IsHighlightParticleVisible.Length; i++)
        {
            UpdateHightlightParticle(HighlightParticleSystems[i], IsHighlightParticleVisible[i]);
        }
    }

    /// <summary>
    /// Resets screen state and finds every UI object by its scene name. GameObject.Find returns
    /// null for a missing name, and the chained GetComponent call then throws, so renaming a scene
    /// object breaks startup. All arrays that Update reads are created here.
    /// </summary>
    private void InitUI()
    {
        // The hangar always opens on the mech screen with no transition running.
        ScreenTransitionTimer = 0f;
        CurrentlyOpenScreen = ScreenType.MechScreen;
        DialogUIController = GameObject.Find("DialogUIController").GetComponent<DialogUIController>();

        TopLeftBarUI =  GameObject.Find("HangarTopLeftUI").GetComponent<dfControl>();
        TopBarUI = GameObject.Find("HangarTopBarUI").GetComponent<HangerUITopBar>();
        // Gives the top bar this controller.
        TopBarUI.InitTopBar(this);

        // The same HangarTopLeftUI object as TopLeftBarUI. It is the search root for the
        // settings/back panel and the quit-button highlight.
        GameObject TopLeftBarHighlightParticleParent = GameObject.Find("HangarTopLeftUI");
          
        TutorialDialogueController = GameObject.Find("TutorialDialogueUI").GetComponent<TutorialDialogueUIController>();
        TutorialDialogueController.InitTutDialogueUIController();

        MainScreenUIs[(int)ScreenType.MechScreen] = GameObject.Find("HangarMainUI").GetComponent<HangerUIMainScreenBase>();
        MainScreenUIs[(int)ScreenType.MapScreen] = GameObject.Find("HangerMissionMapUI").GetComponent<HangerUIMainScreenBase>();

        // Only the mech screen is told it starts open, because CurrentlyOpenScreen was just set to
        // MechScreen.
        for (int i = 0; i < (int)ScreenType.TotalNumScreens; i++)
        {
            MainScreenUIs[i].InitScreen(this, i == (int)CurrentlyOpenScreen);
        }

        // All areas start fully visible. The tutorial hides them and reveals them step by step.
        IsHangerUIAreaVisible = new bool[TotalHangerUIAreas];
        for (int i = 0; i < IsHangerUIAreaVisible.Length; i++)
        {
            IsHangerUIAreaVisible[i] = true;
        }
        // Most areas are searched under the mech screen (MainScreenUIs[0]), and the settings/back
        // panel under the top-left bar. The scene names do not always match the enum names, for
        // example PassiveAbilityPanel is found as "CommanderPanel".
        UIAreaControls = new dfControl[7];
        UIAreaControls[(int)HangerUIAreaID.EngineerPanel] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "EngineerPanel").GetComponent<dfControl>();
        UIAreaControls[(int)HangerUIAreaID.WorkshopButton] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "WorkshopPanel").GetComponent<dfControl>();
        UIAreaControls[(int)HangerUIAreaID.SystemPanel] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "WeaponsAndSystemsPanel").GetComponent<dfControl>();
        UIAreaControls[(int)HangerUIAreaID.PassiveAbilityPanel] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "CommanderPanel").GetComponent<dfControl>();
        UIAreaControls[(int)HangerUIAreaID.ActiveAbilityPanel] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "IroncastPanel").GetComponent<dfControl>();
        UIAreaControls[(int)HangerUIAreaID.BackAndSettingsPanel] = GameUtils.FindChildOfTransformRecursive(TopLeftBarHighlightParticleParent.transform, "SettingsStatsBackPanel").GetComponent<dfControl>();
        UIAreaControls[(int)HangerUIAreaID.SelectMissionButton] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "ToMapScreenPanel").GetComponent<dfControl>();

        // All highlights start off until the tutorial turns them on.
        IsHighlightParticleVisible = new bool[TotalTutorialHighlightParticles];
        for(int i = 0; i < IsHighlightParticleVisible.Length; i++)
        {
            IsHighlightParticleVisible[i] = false;
        }
        HighlightParticleSystems = new ParticleSystem[TotalTutorialHighlightParticles];
        // Most highlights are children of the mech screen. Scrap, XP and the level-up gem are
        // children of the top bar, and the quit highlight is a child of the top-left bar.
        HighlightParticleSystems[(int)HangerUITutorialHighlights.RepairButton] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_RepairButton").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.WorkshopButton] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_WorkshopButton").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.WeaponASystemEquip] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_WeaponA").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.WeaponBSystemEquip] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_WeaponB").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.ShieldSystemEquip] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_Shield").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.MovementSystemEquip] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_Drive").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.WeaponASystemAbility] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_WeaponAAbility").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.WeaponBSystemAbility] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_WeaponBAbility").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.ShieldSystemAbility] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_ShieldAbility").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.MovementSystemAbility] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_DriveAbility").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.ScrapTotal] = GameUtils.FindChildOfTransformRecursive(TopBarUI.transform, "TutorialHighlightVFX_Scrap").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.XPTotal] = GameUtils.FindChildOfTransformRecursive(TopBarUI.transform, "TutorialHighlightVFX_LevelXPBar").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.LevelUpGem] = GameUtils.FindChildOfTransformRecursive(TopBarUI.transform, "TutorialHighlightVFX_LevelUpGem").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.PassiveAbilityA] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_Booster1").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.PassiveAbilityB] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_Booster2").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.PassiveAbilityC] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_Booster3").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.ActiveAbilityA] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_ActiveAbility1").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.ActiveAbilityB] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_ActiveAbility2").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.ActiveAbilityC] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_ActiveAbility3").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.SelectMissionButton] = GameUtils.FindChildOfTransformRecursive(MainScreenUIs[0].transform, "TutorialHighlightVFX_SelectMissionButton").GetComponent<ParticleSystem>();
        HighlightParticleSystems[(int)HangerUITutorialHighlights.QuitButton] = GameUtils.FindChildOfTransformRecursive(TopLeftBarHighlightParticleParent.transform, "TutorialHighlightVFX_QuitButton").GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Steps opacity toward 1 or 0 by 3 times the clamped delta, clamped to the 0..1 range.
    /// Example: 0.5 with a delta of 0.02 becomes 0.56 when visible and 0.44 when hidden.
    /// </summary>
    private void UpdateUIAreaOpacity(dfControl uiElement, bool isVisible)
    {
        if(isVisible)
        {
            uiElement.Opacity = Mathf.Clamp01(uiElement.Opacity + GlobalSystemsUpdater.ClampedDeltaTime * 3f);
        }
        else
        {
            uiElement.Opacity = Mathf.Clamp01(uiElement.Opacity - GlobalSystemsUpdater.ClampedDeltaTime * 3f);
        }
    }

    /// <summary>
    /// Calls Play or Stop only when the wanted state differs from IsAlive, which counts child
    /// systems too. Stop(true) stops emission while existing particles live out their lifetime, so
    /// a highlight turned back on replays only after those particles have died.
    /// </summary>
    private void UpdateHightlightParticle(ParticleSystem particleSystem, bool isVisible)
    {
        if(isVisible && !particleSystem.IsAlive(true))
        {
            particleSystem.Play(true);
        }
        else if(!isVisible && particleSystem.IsAlive(true))
        {
            particleSystem.Stop(true);
        }
    }

    /// <summary>
    /// Recomputed in ChooseMissionsForPlayer. It is true only when the phase's final mission is due
    /// now.
    /// </summary>
    [HideInInspector]
    public bool IsFinalMissionForPhase = false;
  
    /// <summary>
    /// Resolves the current phase and its mission number, decides on a boss mission, and, unless
    /// the final mission is due, fills up to three offers. Each offer pairs a random unplayed
    /// mission with a random phase location, and the same mission or location is never used twice.
    /// </summary>
    private void ChooseMissionsForPlayer()
    {
        MissionsToChooseFrom = new PlayerCampaignData.CurrentMissionDetails[3];

        // If the lookup yields no phase, everything below is skipped and all three offer slots
        // stay empty.
        CurrentCampaignPhase = null;
        int currentMissionNumberOut = 0;
        CampaignPhases.CampaignPhase newCurrentPhase = null;
        CampaignData.CurrentCampaign.CampaignPhases.GetPhaseForCurrentMissionNumber(PlayerCampaignData.Instance.CurrentMissionNumber, out currentMissionNumberOut, out newCurrentPhase);
        CurrentCampaignPhase = newCurrentPhase;
        CurrentCampaignMissionNumber = currentMissionNumberOut;

        IsFinalMissionForPhase = false;
        if (CurrentCampaignPhase != null)
        {
            // A boss is considered only for non-endless phases that have a final mission and a
            // PhaseFinalMissionDefinition set.
            if (!CurrentCampaignPhase.IsPhaseEndless && CurrentCampaignPhase.DoesPhaseHaveFinalMission &&
                CurrentCampaignPhase.PhaseFinalMissionDefinition)
            {
                // Example: with 5 missions in the phase, mission number 5 makes this true and
                // number 4 makes it false.
                IsFinalMissionForPhase = CurrentCampaignPhase.NumMissionsInPhase == CurrentCampaignMissionNumber;
                // The boss details are also built ahead of time when the final mission path has
                // more than two points. In that case BossMissionForPhase is set while
                // IsFinalMissionForPhase is false, and the normal offers are still drawn below.
                if (IsFinalMissionForPhase || CurrentCampaignPhase.FinalMissionPathPosList.Count > 2)
                {
                    BossMissionForPhase = new PlayerCampaignData.CurrentMissionDetails(
                        CurrentCampaignPhase.PhaseFinalMissionDefinition, CurrentCampaignPhase.FinalMissionLocationIndex,
                        PlayerCampaignData.Instance.CurrentMissionNumber)
                    {
                        IsBossMission = true
                    };
                }
            }

            // When the final mission is due, no normal offers are drawn.
            if (!IsFinalMissionForPhase)
            {
                List<MissionDefinition> missionDefs = new List<MissionDefinition>();
                List<CampaignPhases.CampaignPhaseMissionLocation> locationDefs =
                    new List<CampaignPhases.CampaignPhaseMissionLocation>();

                // Campaign-wide missions can appear in every phase; null entries are skipped.
                missionDefs.AddRange(CampaignData.CurrentCampaign.CampaignPhases.CampaignGlobalMissions.Where(x => x != null).ToList());

                // Phase missions without a spawn window are always included. Windowed ones are
                // included only when the phase mission number lies inside both bounds, which are
                // inclusive. Example: a 2..4 window admits mission 3 and 4 but not 5.
                missionDefs.AddRange(CurrentCampaignPhase.PhaseMissions.Where(x => !x.LimitMissionSpawnWindow ||
                           (x.SpawnWindowPhaseMissionNumberStart <= currentMissionNumberOut &&
                            x.SpawnWindowPhaseMissionNumberEnd >= currentMissionNumberOut))
                    .Select(x => x.PhaseMissionDefinition).ToList());
                // Removes nulls and duplicates, so a definition listed both globally and in the
                // phase is neither offered twice nor made more likely.
                missionDefs = missionDefs.Where(x => x != null).Distinct().ToList();

                // Missions already played this campaign are never offered again.
                missionDefs.RemoveAll(x => PlayerCampaignData.Instance.MissionsPlayedThisCampaign.Contains(x));
                locationDefs.AddRange(CurrentCampaignPhase.PhaseLocations.Where(x => x != null).ToList());

                // Stops as soon as either pool is empty, leaving the remaining slots unset.
                // Example: 2 eligible missions and 5 locations fill slots 0 and 1 only.
                for (int i = 0; i < MissionsToChooseFrom.Length; i++)
                {
                    if (locationDefs.Count == 0)
                    {
                        break;
                    }

                    if (missionDefs == null || missionDefs.Count == 0)
                    {
                        break;
                    }

                    // UnityEngine.Random's int overload excludes the upper bound, so both indices
                    // stay inside their lists.
                    int RandomIndex = Random.Range(0, missionDefs.Count);
                    int RandomLocationIndex = Random.Range(0, locationDefs.Count);
                    // The location is stored as its index in the full PhaseLocations list, not in
                    // the filtered copy, because removing nulls and used entries shifts positions
                    // in locationDefs.
                    MissionsToChooseFrom[i] = new PlayerCampaignData.CurrentMissionDetails(missionDefs[RandomIndex],
                        CurrentCampaignPhase.PhaseLocations.IndexOf(locationDefs[RandomLocationIndex]),
                        PlayerCampaignData.Instance.CurrentMissionNumber);
                    // Removing both picks keeps every offer's mission and location different from
                    // the others.
                    missionDefs.RemoveAt(RandomIndex);
                    locationDefs.RemoveAt(RandomLocationIndex);
                }
            }
        }
    }

    /// <summary>
    /// Replaces any existing display mech with a new one at the spawn point, turned 180 degrees
    /// about the vertical axis, and builds it from the player's mech data.
    /// </summary>
    private void CreateWorldMech()
    {
        // Relies on Unity's object truthiness, so a destroyed mech also counts as absent.
        if(WorldMech)
        {
            Destroy(WorldMech.gameObject);
        }

        GameObject MechGO = new GameObject("Mech");
        MechGO.transform.position = WorldMechSpawnPos.transform.position;
        WorldMech = MechGO.AddComponent<WorldMechManager>();
        WorldMech.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        WorldMech.InitWorldMech(null, PlayerCampaignData.Instance.PlayerMechData);
    }

    /// <summary>
    /// Hides every UI area, waits until loading is finished, then plays tutorial lines one by one.
    /// It waits each frame until the dialogue reports the current line done, revealing areas and
    /// toggling highlights between lines. By the end all seven areas are visible again and every
    /// highlight it turned on has been turned off. It writes only the flag arrays; Update does the
    /// actual fading and particle changes.
    /// </summary>
    private IEnumerator DoHangerBayTutorial()
    {
        // Stops the InBattleSounds bus and fades its volume to 1 over 0.2 seconds.
        MasterAudio.StopBus("InBattleSounds");
        MasterAudio.FadeBusToVolume("InBattleSounds", 1f, 0.2f);

        // Update fades these areas out over the next frames. They are revealed again as the
        // tutorial reaches them.
        for (int i = 0; i < IsHangerUIAreaVisible.Length; i++)
        {
            IsHangerUIAreaVisible[i] = false;
        }

        // The keys are 1-based, so list index i holds key "HangerTutorialPart" + (i + 1). For
        // example, index 0 is "HangerTutorialPart1" and index 29 is "HangerTutorialPart30".
        int NumTutorialSteps = 30;
        List<L11nId> TutorialTextIDs = new List<L11nId>();
        for(int i = 1; i <= NumTutorialSteps; i++)
        {
            TutorialTextIDs.Add(new L11nId("HangerTutorialPart" + i));
        }
        // Speaker names and the commander portrait are resolved once and reused for every line.
        string NPCSpeakerName = new L11nId("HangerTutorialForemanTitle").GetLocalisedString();
        string commanderSpeakerName = PlayerCampaignData.Instance.PlayerCommander.GetCommanderFullName();
        Texture2D CommanderSpeakerImage = PlayerCampaignData.Instance.PlayerCommander.CommanderDialoguePortrait;

        // Waits until the level loader reports loading finished, then half a second more before
        // the dialogue appears.
        while (LevelLoader.Instance.IsCurrentlyLoading)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        TutorialDialogueController.ShowTutorialDialogueUI(true);

        // Foreman lines use the foreman portrait on the right; commander lines use the commander's
        // name and portrait on the left. Each following loop yields one frame at a time until the
        // current line is marked done.
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[0].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[1].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(commanderSpeakerName, CommanderSpeakerImage, TutorialTextIDs[2].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Left, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(commanderSpeakerName, CommanderSpeakerImage, TutorialTextIDs[3].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Left, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[4].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }

        // First reveal: the engineer panel appears together with the repair-button highlight.
        IsHangerUIAreaVisible[(int)HangerUIAreaID.EngineerPanel] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.RepairButton] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[5].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[6].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.RepairButton] = false;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[7].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        // The workshop area and its highlight appear together. The highlight is turned off again
        // after the next line.
        IsHangerUIAreaVisible[(int)HangerUIAreaID.WorkshopButton] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WorkshopButton] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[8].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WorkshopButton] = false;
        TutorialDialogueController.SetNextTutorialDialogueText(commanderSpeakerName, CommanderSpeakerImage, TutorialTextIDs[9].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Left, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[10].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        // Only the scrap counter in the top bar is highlighted here; no area changes.
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ScrapTotal] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[11].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ScrapTotal] = false;
        TutorialDialogueController.SetNextTutorialDialogueText(commanderSpeakerName, CommanderSpeakerImage, TutorialTextIDs[12].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Left, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }

        // The systems panel appears with all four equip highlights, which stay on across three
        // lines.
        IsHangerUIAreaVisible[(int)HangerUIAreaID.SystemPanel] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponASystemEquip] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponBSystemEquip] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ShieldSystemEquip] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.MovementSystemEquip] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[13].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[14].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }

        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[15].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponASystemEquip] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponBSystemEquip] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ShieldSystemEquip] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.MovementSystemEquip] = false;

        TutorialDialogueController.SetNextTutorialDialogueText(commanderSpeakerName, CommanderSpeakerImage, TutorialTextIDs[16].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Left, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[17].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        // Highlights the XP bar for two lines, then passes the highlight to the level-up gem.
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.XPTotal] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[18].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[19].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.XPTotal] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.LevelUpGem] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[20].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.LevelUpGem] = false;
        // The passive ability panel appears with its three slot highlights.
        IsHangerUIAreaVisible[(int)HangerUIAreaID.PassiveAbilityPanel] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.PassiveAbilityA] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.PassiveAbilityB] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.PassiveAbilityC] = true;

        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[21].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.PassiveAbilityA] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.PassiveAbilityB] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.PassiveAbilityC] = false;

        // The four system ability highlights sit on the systems panel, which is already visible.
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponASystemAbility] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponBSystemAbility] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ShieldSystemAbility] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.MovementSystemAbility] = true;

        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[22].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponASystemAbility] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.WeaponBSystemAbility] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ShieldSystemAbility] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.MovementSystemAbility] = false;
        // The active ability panel appears with its three slot highlights.
        IsHangerUIAreaVisible[(int)HangerUIAreaID.ActiveAbilityPanel] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ActiveAbilityA] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ActiveAbilityB] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ActiveAbilityC] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[23].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ActiveAbilityA] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ActiveAbilityB] = false;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.ActiveAbilityC] = false;

        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[24].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }

        // Lines do not follow key order from here: indices 28 and 29 (parts 29 and 30) play before
        // indices 25, 26 and 27.
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.QuitButton] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[28].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }

        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.QuitButton] = false;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[29].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        TutorialDialogueController.SetNextTutorialDialogueText(commanderSpeakerName, CommanderSpeakerImage, TutorialTextIDs[25].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Left, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }

        // The last two areas appear, so all seven are visible from this point on.
        IsHangerUIAreaVisible[(int)HangerUIAreaID.BackAndSettingsPanel] = true;
        IsHangerUIAreaVisible[(int)HangerUIAreaID.SelectMissionButton] = true;
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.SelectMissionButton] = true;
        TutorialDialogueController.SetNextTutorialDialogueText(NPCSpeakerName, NPCTutorialTextImage, TutorialTextIDs[26].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Right, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }
        IsHighlightParticleVisible[(int)HangerUITutorialHighlights.SelectMissionButton] = false;
        TutorialDialogueController.SetNextTutorialDialogueText(commanderSpeakerName, CommanderSpeakerImage, TutorialTextIDs[27].GetLocalisedString(), DialogueFlowNode.MissionDialogueItem.DialogueSide.Left, true);
        while (!HasPlayerMovedOntoNextTutorialItem())
        {
            yield return null;
        }

        // Closes the dialogue once the last line is done.
        TutorialDialogueController.HideTutorialDialogueUI();
    }

    /// <summary>
    /// Polled once per frame by every wait loop in the tutorial.
    /// </summary>
    private bool HasPlayerMovedOntoNextTutorialItem()
    {
        return TutorialDialogueController.CurrentDialogueItemDone;
    }
}
