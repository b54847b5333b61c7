/*
 * Map screen: at init it clones a template marker for each mission on offer, places it on the
 * phase map, and sets up an optional boss marker and a curved boss path drawn partway along the
 * phase's path points. Clicking a marker or the boss sets CurrentMissionFocus. Each frame
 * UpdateScreen refreshes the campaign text and, from that focus, opens or closes the mission
 * details panel through TryShowMissionInfo and TryHideMissionInfo. MissionInfoPanelOpen and
 * MissionInfoTweenPlaying gate those calls on the panel's state and on whether a panel tween is
 * still playing. Accept stores the focused mission in PlayerCampaignData and loads the battle
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HangerUIMainScreen_MapScreen : HangerUIMainScreenBase
{
    protected dfTweenGroup ShowMissionInfoTween { get; set; }
    protected dfTweenGroup HideMissionInfoTween { get; set; }

    private dfPanel CountDownPanel;
    private dfLabel CountdownText;
    private dfLabel CampaignInfoText;
    private dfLabel MissionInfoText;
    private dfLabel MissionNameTitle;
    private dfLabel MissionDescriptionTextBox;

    private dfPanel MissionMarkerBase;
    private List<dfButton> MissionMarkerButtons;

    private dfPanel MissionInformation;
    private dfTextureSprite MissionIconLarge;

    private dfButton BackButton;
    private dfButton AcceptButton;
    private UIParticleSystem AcceptButtonParticleSystem;

    private dfTextureSprite MapTexture;
    private dfLineSprite BossLineTexture;
    private dfPanel BossMarkerBase;
    
    /// <summary>
    /// Set when a show tween starts and cleared when a hide tween starts, before either tween
    /// finishes.
    /// </summary>
    private bool MissionInfoPanelOpen;
    /// <summary>
    /// Set when a panel tween starts and cleared by its completion handler; while set, both Try
    /// methods and the back button do nothing.
    /// </summary>
    private bool MissionInfoTweenPlaying;

    /// <summary>
    /// The mission the player has picked, or null; UpdateScreen turns a change here into a panel
    /// show or hide on the next frame.
    /// </summary>
    private PlayerCampaignData.CurrentMissionDetails CurrentMissionFocus;

    private L11nId MissionEasyLocText;
    private L11nId MissionMediumLocText;
    private L11nId MissionHardLocText;
    private L11nId MissionNumTurnsLocText;
    private L11nId MissionAcceptMissionLocText;
    private L11nId MissionBossDaysLeftLocText;

    protected override void InitScreenSpecific()
    {
        MissionEasyLocText = new L11nId("HangerMapMissionDifficultyEasy");
        MissionMediumLocText = new L11nId("HangerMapMissionDifficultyMedium");
        MissionHardLocText = new L11nId("HangerMapMissionDifficultyHard");
        MissionNumTurnsLocText = new L11nId("HangerMapMissionNumTurns");

        MissionAcceptMissionLocText = new L11nId("HangerMapMissionAcceptMissionButtonText");
        MissionBossDaysLeftLocText = new L11nId("HangerMapMissionBossDaysRemainButtonText");

        CountDownPanel = GameUtils.FindChildOfTransformRecursive(transform, "TimeLimitInfo").GetComponent<dfPanel>();
        CountdownText = GameUtils.FindChildOfTransformRecursive(transform, "CountdownText").GetComponent<dfLabel>();
        CampaignInfoText = GameUtils.FindChildOfTransformRecursive(transform, "CampaignInfoText").GetComponent<dfLabel>();

        MissionInfoText = GameUtils.FindChildOfTransformRecursive(transform, "MissionInfoText").GetComponent<dfLabel>();
        MissionIconLarge = GameUtils.FindChildOfTransformRecursive(transform, "MissionIconLarge").GetComponent<dfTextureSprite>();
        MissionDescriptionTextBox = GameUtils.FindChildOfTransformRecursive(transform, "MissionDescriptionTextBox").GetComponent<dfLabel>();
        MissionNameTitle = GameUtils.FindChildOfTransformRecursive(transform, "MissionNameTitle").GetComponent<dfLabel>();

        MissionMarkerBase = GameUtils.FindChildOfTransformRecursive(transform, "MissionMarker").GetComponent<dfPanel>();
        BossMarkerBase = GameUtils.FindChildOfTransformRecursive(transform, "BossMarker").GetComponent<dfPanel>();

        MissionInformation = GameUtils.FindChildOfTransformRecursive(transform, "MissionInformation").GetComponent<dfPanel>();

        BackButton = GameUtils.FindChildOfTransformRecursive(transform, "BackButton").GetComponent<dfButton>();
        AcceptButton = GameUtils.FindChildOfTransformRecursive(transform, "AcceptButton").GetComponent<dfButton>();
        AcceptButtonParticleSystem = GameUtils.FindChildOfTransformRecursive(AcceptButton.transform, "MapButtonActiveParticleSystem").GetComponent<UIParticleSystem>();

        MapTexture = GameUtils.FindChildOfTransformRecursive(transform, "MapTexture").GetComponent<dfTextureSprite>();
        BossLineTexture = GameUtils.FindChildOfTransformRecursive(transform, "BossPathLine").GetComponent<dfLineSprite>();

        BackButton.Click += OnBackButtonClick;
        AcceptButton.Click += OnAcceptButtonClick;
        // Clicking the bare map counts as back and clears the current selection.
        MapTexture.Click += OnBackButtonClick;

        List<dfTweenGroup> tweens = new List<dfTweenGroup>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(MainScreenControl.transform, tweens);
        // Single requires exactly one child tween group with each name, unlike the base class's
        // optional lookup.
        ShowMissionInfoTween = tweens.Where(x => x.TweenName == "ShowMissionDetails").Single();
        HideMissionInfoTween = tweens.Where(x => x.TweenName == "HideMissionDetails").Single();

        if (ShowMissionInfoTween)
        {
            ShowMissionInfoTween.TweenCompleted += OnShowMissionInfoPanelTweenDone;
        }

        if (HideMissionInfoTween)
        {
            HideMissionInfoTween.TweenCompleted += OnHideMissionInfoPanelTweenDone;
        }

        MissionMarkerButtons = new List<dfButton>();

        // Markers are built in order and the loop stops at the first null entry, so
        // MissionMarkerButtons[k] belongs to MissionsToChooseFrom[k], which the click handler
        // relies on.
        for (int i = 0; i < ParentController.MissionsToChooseFrom.Length; i++)
        {
            if (ParentController.MissionsToChooseFrom[i] == null)
            {
                break;
            }

            GameObject missionMarker = (GameObject) GameObject.Instantiate(MissionMarkerBase.gameObject);
            missionMarker.name = string.Format("{0}({1})", MissionMarkerBase.name, i);
            missionMarker.transform.parent = MissionMarkerBase.transform.parent;

            dfPanel markerPanel = missionMarker.GetComponent<dfPanel>();
            MissionMarkerBase.Parent.AddControl(markerPanel);

            CampaignPhases.CampaignPhaseMissionLocation location = CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(
                PlayerCampaignData.Instance.CurrentMissionNumber, 
                ParentController.MissionsToChooseFrom[i].MissionLocationIndex);
            // Puts the marker's bottom centre on the map point: a location at (400, 300) with a
            // 40x60 template gives (380, 240).
            markerPanel.RelativePosition = new Vector3(location.LocationPosOnMap.x - (MissionMarkerBase.Width * 0.5f), location.LocationPosOnMap.y - MissionMarkerBase.Height, MissionMarkerBase.RelativePosition.z);

            dfButton easyButton = GameUtils.FindChildOfTransformRecursive(markerPanel.transform, "EasyButton").GetComponent<dfButton>();
            dfButton mediumButton = GameUtils.FindChildOfTransformRecursive(markerPanel.transform, "MediumButton").GetComponent<dfButton>();
            dfButton hardButton = GameUtils.FindChildOfTransformRecursive(markerPanel.transform, "HardButton").GetComponent<dfButton>();

            dfButton currentButton = null;
            // The chosen button is the one that gets the click handler and goes into
            // MissionMarkerButtons.
            switch (ParentController.MissionsToChooseFrom[i].MissionDefinition.MissionDifficulty)
            {
                case MissionDefinition.MissionDifficultyLevel.Easy:
                    currentButton = easyButton;
                    break;
                case MissionDefinition.MissionDifficultyLevel.Medium:
                    currentButton = mediumButton;
                    break;
                case MissionDefinition.MissionDifficultyLevel.Hard:
                    currentButton = hardButton;
                    break;
            }

            // Disable the other ones.
            easyButton.IsVisible = easyButton == currentButton;
            easyButton.IsInteractive = easyButton == currentButton;

            mediumButton.IsVisible = mediumButton == currentButton;
            mediumButton.IsInteractive = mediumButton == currentButton;

            hardButton.IsVisible = hardButton == currentButton;
            hardButton.IsInteractive = hardButton == currentButton;

            currentButton.Click += OnMarkerButtonClicked;
            MissionMarkerButtons.Add(currentButton);
        }

        // The template itself is hidden once all clones exist.
        MissionMarkerBase.gameObject.SetActive(false);

        MapTexture.Texture = ParentController.CurrentCampaignPhase.PhaseHangerBayMap;

        // Runs before the boss marker setup, which may read the last point of the line built here.
        SetUpBossPath();

        if (ParentController.BossMissionForPhase == null)
        {
            BossMarkerBase.IsVisible = false;
        }
        else
        {
            BossMarkerBase.IsVisible = true;

            bool canShowButton = true;
            Vector2 bossLocation = Vector2.zero;

            // Boss position order: the boss mission's own location once it is the phase's final
            // mission, otherwise the tip of the drawn path, otherwise the first path point; with
            // none of these the marker stays hidden.
            if (ParentController.IsFinalMissionForPhase)
            {
                CampaignPhases.CampaignPhaseMissionLocation bossLocatino = CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(
                    PlayerCampaignData.Instance.CurrentMissionNumber, 
                    ParentController.BossMissionForPhase.MissionLocationIndex);
                bossLocation = bossLocatino.LocationPosOnMap;
            }
            else if (BossLineTexture.LinePoints.Count > 0)
            {
                bossLocation = BossLineTexture.LinePoints[BossLineTexture.LinePoints.Count - 1];
            }
            else if (ParentController.CurrentCampaignPhase.FinalMissionPathPosList.Count > 0)
            {
                bossLocation = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[0];
            }
            else
            {
                BossMarkerBase.IsVisible = false;
                canShowButton = false;
            }

            if (canShowButton)
            {
                // Uses the mission template's size, so the boss marker is anchored by its bottom
                // centre like the mission markers.
                BossMarkerBase.RelativePosition = new Vector3(bossLocation.x - (MissionMarkerBase.Width * 0.5f), bossLocation.y - MissionMarkerBase.Height, MissionMarkerBase.RelativePosition.z);

                dfButton SmallBossButton = GameUtils.FindChildOfTransformRecursive(BossMarkerBase.transform, "SmallBossButton").GetComponent<dfButton>();
                dfButton LargeBossButton = GameUtils.FindChildOfTransformRecursive(BossMarkerBase.transform, "LargeBossButton").GetComponent<dfButton>();

                dfButton currentBossButton = null;
                // BossIcon picks the small or large boss button; the other one is hidden and made
                // non-interactive.
                switch (ParentController.CurrentCampaignPhase.BossIcon)
                {
                    case (CampaignPhases.BossIconType.SubBoss):
                        currentBossButton = SmallBossButton;
                        break;
                    case (CampaignPhases.BossIconType.MainBoss):
                        currentBossButton = LargeBossButton;
                        break;
                }

                SmallBossButton.IsVisible = SmallBossButton == currentBossButton;
                SmallBossButton.IsInteractive = SmallBossButton == currentBossButton;

                LargeBossButton.IsVisible = LargeBossButton == currentBossButton;
                LargeBossButton.IsInteractive = LargeBossButton == currentBossButton;

                currentBossButton.Click += OnBossButtonClicked;
            }
        }
    }

    private void OnBackButtonClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Back only clears a selection, and not while a panel tween runs; the panel itself closes
        // on the next UpdateScreen.
        if (CurrentMissionFocus != null)
        {
            if (MissionInfoTweenPlaying)
            {
                return;
            }

            CurrentMissionFocus = null;
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMap_CloseSelectedMission);
        }
    }

    private void OnAcceptButtonClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Acts only while the details panel is open.
        if (MissionInfoPanelOpen)
        {
            ParentController.TriggerAmbienceSoundFadeOut();
            // The focused mission becomes the active one, non-repeatable missions are recorded as
            // played, campaign save data is deleted, then the Game_Battle level loads.
            PlayerCampaignData.Instance.CurrentActiveMissionDetails = CurrentMissionFocus;
            if (!CurrentMissionFocus.MissionDefinition.IsMissionRepeatable)
            {
                PlayerCampaignData.Instance.MissionsPlayedThisCampaign.Add(CurrentMissionFocus.MissionDefinition);
            }
            SaveSystem.Instance.DeleteCampaignData();

            LevelLoader.Instance.LoadLevel("Game_Battle");
        }
    }

    private void OnShowMissionInfoPanelTweenDone(dfTweenPlayableBase sender)
    {
        MissionInfoTweenPlaying = false;
    }

    private void OnHideMissionInfoPanelTweenDone(dfTweenPlayableBase sender)
    {
        // The panel is hidden only after its hide animation ends, and clearing the flag lets the
        // next show start.
        MissionInformation.IsVisible = false;
        MissionInformation.IsInteractive = false;
        MissionInfoTweenPlaying = false;
    }

    private void OnMarkerButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // The button index equals the mission index because markers were added in
        // MissionsToChooseFrom order.
        int missionButtonIndex = MissionMarkerButtons.FindIndex(x => x == control);

        // If we are already focused on the selected mission, do nothing.
        if (CurrentMissionFocus == ParentController.MissionsToChooseFrom[missionButtonIndex])
        {
            return;
        }

        if (CurrentMissionFocus != null)
        {
            // Switching missions first closes the open panel; if that can't start (a tween still
            // running, or the panel not yet open) the click is ignored and the old focus stays.
            // The new panel then opens on a later UpdateScreen once the hide tween finishes.
            if (!TryHideMissionInfo())
            {
                return;
            }
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMap_SwapSelectedMission);
        }
        else
        {
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMap_SelectMissionFromMap);
        }

        CurrentMissionFocus = ParentController.MissionsToChooseFrom[missionButtonIndex];
    }

    private void OnBossButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // If we are already focused on the selected mission, do nothing.
        if (CurrentMissionFocus == ParentController.BossMissionForPhase)
        {
            return;
        }

        if (CurrentMissionFocus != null)
        {
            // Same swap rule as for mission markers: the click is dropped unless the open panel
            // can start hiding.
            if (!TryHideMissionInfo())
            {
                return;
            }
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMap_SwapSelectedMission);
        }
        else
        {
            SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMap_SelectMissionFromMap);
        }

        CurrentMissionFocus = ParentController.BossMissionForPhase;
    }

    /// <summary>
    /// Draws the boss path from FinalMissionPathPosList as far as the phase has progressed. The
    /// path is walked in steps of one ninth of each segment until the share already covered is
    /// reached, giving a point count; that many Catmull-Rom points are then generated along the
    /// path. Example: two segments of length 90 at mission 5 of 10 give distToComplete 90 and steps
    /// of 10, so 9 points, all on the first segment.
    /// </summary>
    private void SetUpBossPath()
    {
        // Endless phases, phases without a final mission, or an empty point list get no line.
        if (ParentController.CurrentCampaignPhase.IsPhaseEndless || !ParentController.CurrentCampaignPhase.DoesPhaseHaveFinalMission || ParentController.CurrentCampaignPhase.FinalMissionPathPosList.Count < 1)
        {
            BossLineTexture.IsVisible = false;
            return;
        }
        else
        {
            BossLineTexture.IsVisible = true;
        }

        // Share of the phase done, e.g. mission 3 of 10 gives 0.3.
        float percentComplete = (float) ParentController.CurrentCampaignMissionNumber / (float) ParentController.CurrentCampaignPhase.NumMissionsInPhase;

        // First get the distance from start to finish.
        float totalDist = 0.0f;
        for (int i = 0; i < ParentController.CurrentCampaignPhase.FinalMissionPathPosList.Count - 1; i++)
        {
            Vector2 dataDiff = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i + 1] -
                ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i];
            totalDist += dataDiff.magnitude;
        }
        float distToComplete = totalDist * percentComplete;

        totalDist = 0.0f;

        int LinesPerSegment = 9;

        // Upper bound on the number of steps counted below.
        int estimatedTotalNumLines = LinesPerSegment * ParentController.CurrentCampaignPhase.FinalMissionPathPosList.Count;
        int numLines = 0;

        bool finishedPath = false;
        for (int i = 0; i < ParentController.CurrentCampaignPhase.FinalMissionPathPosList.Count - 1; i++)
        {
            Vector2 dataDiff = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i + 1] -
                ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i];

            float iterativeLength = dataDiff.magnitude / LinesPerSegment;

            for (int j = 0; j < LinesPerSegment; j++)
            {
                totalDist += iterativeLength;
                numLines++;
                // Stops at the first step whose running length reaches the target; at zero
                // progress that is the very first step, giving one line.
                if (totalDist >= distToComplete || numLines == estimatedTotalNumLines)
                {
                    finishedPath = true;
                    break;
                }
            }

            if (finishedPath)
            {
                break;
            }
        }

        // With fewer than two steps the existing LinePoints are left as they are.
        if (numLines >= 2)
        {
            // The line render wants at least two points in its points list.
            BossLineTexture.LinePoints.Clear();
            for (int i = 0; i < ParentController.CurrentCampaignPhase.FinalMissionPathPosList.Count - 1; i++)
            {
                for (int j = 0; j < LinesPerSegment; j++)
                {
                    // t runs 0, 1/9 up to 8/9 per segment, so each segment contributes its start
                    // point but never its end point.
                    float bez_t = (float) j / (float) LinesPerSegment;

                    Vector2 pos1 = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i];
                    Vector2 pos2 = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i + 1];

                    Vector2 pos0;

                    // If we're on the first vertex, the front faux vertex must be the same.
                    if (i == 0)
                    {
                        pos0 = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i];
                    }
                    else
                    {
                        pos0 = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i - 1];
                    }

                    // If we're on the last vertex, the trailing faux vertex must be the same.
                    Vector2 pos3;
                    if (i == ParentController.CurrentCampaignPhase.FinalMissionPathPosList.Count - 2)
                    {
                        pos3 = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i + 1];
                    }
                    else
                    {
                        pos3 = ParentController.CurrentCampaignPhase.FinalMissionPathPosList[i + 2];
                    }

                    // Get the catmull rom curve point for this bezier_t.
                    Vector2 bezierLocation = IroncastMathUtils.PointOnCatmullRomCurve(pos0, pos1, pos2, pos3, bez_t);
                    BossLineTexture.LinePoints.Add(bezierLocation);
                    // Stops once exactly numLines points exist, so the line ends near
                    // distToComplete along the path.
                    if (BossLineTexture.LinePoints.Count >= numLines)
                    {
                        break;
                    }
                }

                if (BossLineTexture.LinePoints.Count >= numLines)
                {
                    break;
                }
            }
        }
    }

    protected override void UpdateScreen()
    {
        // TimeSpan.Hours is only the hours part (0 to 23), so whole days are not shown.
        TimeSpan campaignTime = PlayerCampaignData.Instance.TotalCampaignTime();
        // Shows missions won over missions finished so far (CurrentMissionNumber - 1), then
        // elapsed time, e.g. "4/6" over "01:05:09".
        CampaignInfoText.Text = string.Format("{0}/{1}\n{2:00}:{3:00}:{4:00}",
            PlayerCampaignData.Instance.NumMissionsWon,
            PlayerCampaignData.Instance.CurrentMissionNumber - 1,
            campaignTime.Hours,
            campaignTime.Minutes,
            campaignTime.Seconds);

        if (CurrentMissionFocus != null)
        {
            CampaignPhases.CampaignPhaseMissionLocation location = CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(
                PlayerCampaignData.Instance.CurrentMissionNumber,
                CurrentMissionFocus.MissionLocationIndex);

            // The details text is rebuilt every frame while the panel is open, so it follows a
            // change of focused mission.
            if (CurrentMissionFocus != null && MissionInfoPanelOpen)
            {
                // Colour stays white and the difficulty text empty for a level outside the three
                // cases.
                string difficultyColour = "ffffff";
                string difficulty = string.Empty;
                switch (CurrentMissionFocus.MissionDefinition.MissionDifficulty)
                {
                    case MissionDefinition.MissionDifficultyLevel.Easy:
                        difficulty = MissionEasyLocText.GetLocalisedString();
                        difficultyColour = "85ea3c";
                        break;
                    case MissionDefinition.MissionDifficultyLevel.Medium:
                        difficulty = MissionMediumLocText.GetLocalisedString();
                        difficultyColour = "E8A95F";
                        break;
                    case MissionDefinition.MissionDifficultyLevel.Hard:
                        difficulty = MissionHardLocText.GetLocalisedString();
                        difficultyColour = "b63614";
                        break;
                }

                // Colour and sprite tags style each line and put an icon before the three reward
                // values; a TurnLimit of 0 or below shows as N/A.
                MissionInfoText.Text = string.Format("[color #ffe3a8]{0}[/color]\n[color #{1}]{2}[/color]\n[color #ffe3a8]{3}[/color]\n[sprite fist][color #cacccc]{4}[/color]\n[sprite ScrapIcon][color #bbb733]{5}[/color]\n[sprite XP_plaque][color #9c8ebd]{6}[/color]\n[color #ffe3a8]{7}[/color]\n",
                    CurrentMissionFocus.MissionDefinition.MissionCategory,
                    difficultyColour,
                    difficulty,
                    location.LocationName,
                    CurrentMissionFocus.WarAssetGainOnWin,
                    CurrentMissionFocus.ScrapAssetGainOnWin,
                    CurrentMissionFocus.XPAssetGainOnWin,
                    CurrentMissionFocus.TurnLimit > 0 ? string.Format(MissionNumTurnsLocText.GetLocalisedString(), CurrentMissionFocus.TurnLimit) : "N/A");

                MissionIconLarge.Texture = CurrentMissionFocus.MissionDefinition.MissionIcon;

                MissionNameTitle.Text = CurrentMissionFocus.MissionDefinition.MissionName;
                MissionDescriptionTextBox.Text = CurrentMissionFocus.MissionDefinition.MissionDescription;
            }
        }

        // Called every frame, but the panel flags make these act only on a change: a new focus
        // opens the panel, a cleared one closes it.
        if (CurrentMissionFocus != null)
        {
            TryShowMissionInfo();
        }
        else
        {
            TryHideMissionInfo();
        }
    }

    protected bool TryShowMissionInfo()
    {
        // Refuses while the panel is already open or a panel tween is playing, so a swap waits for
        // the previous hide to finish.
        if (!MissionInfoPanelOpen && !MissionInfoTweenPlaying)
        {
            MissionInfoPanelOpen = true;

            ShowMissionInfoTween.Reset();
            ShowMissionInfoTween.Play();

            MissionInformation.IsVisible = true;
            MissionInformation.IsInteractive = true;
            MissionInfoTweenPlaying = true;

            // A boss that is not yet the phase's final mission can be viewed but not accepted: the
            // button is disabled, shows missions remaining (e.g. 10 - 7 = 3) and its particles
            // fade out.
            if (CurrentMissionFocus == ParentController.BossMissionForPhase && !ParentController.IsFinalMissionForPhase)
            {
                int remainingMissions = ParentController.CurrentCampaignPhase.NumMissionsInPhase - ParentController.CurrentCampaignMissionNumber;

                AcceptButton.IsEnabled = false;
                AcceptButton.Text = string.Format(MissionBossDaysLeftLocText.GetLocalisedString(), remainingMissions);
                AcceptButtonParticleSystem.ParticleOpacity = 0;
            }
            else
            {
                AcceptButton.IsEnabled = true;
                AcceptButton.Text = MissionAcceptMissionLocText.GetLocalisedString();
                AcceptButtonParticleSystem.ParticleOpacity = 1;
            }

            return true;
        }

        return false;
    }

    protected bool TryHideMissionInfo()
    {
        // Refuses when the panel is closed or a tween is playing; MissionInfoPanelOpen clears now,
        // but the panel only hides when the tween completes.
        if (MissionInfoPanelOpen && !MissionInfoTweenPlaying)
        {
            MissionInfoPanelOpen = false;
            
            HideMissionInfoTween.Reset();
            HideMissionInfoTween.Play();
            MissionInfoTweenPlaying = true;

            return true;
        }

        return false;
    }

    protected override void OnBeforeShowScreen()
    {
        // Countdown only for non-endless phases that ask for it.
        bool showCountdown = !ParentController.CurrentCampaignPhase.IsPhaseEndless && ParentController.CurrentCampaignPhase.ShowCountdown;

        CountDownPanel.IsVisible = showCountdown;
        CountDownPanel.IsInteractive = showCountdown;

        if (showCountdown)
        {
            int numMissionsLeft = ParentController.CurrentCampaignPhase.NumMissionsInPhase - ParentController.CurrentCampaignMissionNumber;
            // The remaining count turns red at 3 or fewer missions left: 4 shows white, 3 shows
            // red.
            CountdownText.Text = string.Format("{0}:   [color #{1}]{2} {3}[/color]",
                ParentController.CurrentCampaignPhase.CountdownUIPhrase,
                numMissionsLeft > 3 ? "ffffff" : "b63614",
                numMissionsLeft,
                ParentController.CurrentCampaignPhase.CountdownUIUnit);

            // The panel widens to fit the label plus 40 units of padding.
            CountDownPanel.Width = CountdownText.Width + 40.0f;
        }

        // Each showing starts with no selection and the panel closed at once, without a tween.
        CurrentMissionFocus = null;
        MissionInformation.IsVisible = false;
        MissionInformation.IsInteractive = false;
        MissionInfoPanelOpen = false;
        MissionInfoTweenPlaying = false;
    }

    protected override void OnBeforeHideScreen()
    {
        // Clearing the focus and starting the hide tween closes any open panel while the screen
        // animates away.
        CurrentMissionFocus = null;
        TryHideMissionInfo();
    }
}
