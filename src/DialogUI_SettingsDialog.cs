/*
 * Runs a settings dialog for music and sound volume, language, screen resolution and windowed
 * mode. Each frame, volume and language edits are copied from the controls into a working
 * SettingsData and pushed into IroncastPersistentData, so they take effect while the dialog is
 * open. A snapshot taken when the dialog opens lets a discard restore the earlier values. A
 * resolution change is applied only on save, through a chain of coroutines: the screen is blacked
 * out, the new mode is set, the window is recentred through user32 calls, and a timed OK/Cancel
 * dialog is shown whose Cancel restores the old mode and reopens this dialog. The loaded scene
 * decides whether credits and language changes are offered and whether closing returns to the
 * battle pause menu.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Linq;

public class DialogUI_SettingsDialog : DialogUIBase
{
    /// <summary>
    /// Display modes at least 720 pixels high, tallest first; list indexes from
    /// ResolutionDropDownList_ItemClicked map straight into this array.
    /// </summary>
    private Resolution[] SupportedScreenResolutions;
    /// <summary>
    /// Index-aligned with SupportedScreenResolutions, holding the "WxH" text shown in the dropdown
    /// list.
    /// </summary>
    private string[] SupportedScreenResolutionsAsStrings;
    /// <summary>
    /// Resolution picked in the dialog but not yet applied; SetResolutionAfterClickingSave applies
    /// it after save.
    /// </summary>
    private int newResolutionWidth;
    private int newResolutionHeight;
    /// <summary>
    /// Screen size and mode captured just before SetResolution, so
    /// ResetResolutionAfterCancelingDialog can revert to them.
    /// </summary>
    private int oldResolutionWidth;
    private int oldResolutionHeight;
    private bool OldFullScreenModeBeforeChange;
    /// <summary>
    /// True while a saved resolution change awaits confirmation, so OnBeforeHideDialog does not
    /// send the player to the pause menu; reset at the end of each hide and on each show.
    /// </summary>
    private bool isShowingResolutionConfirmDialogue;

    /// <summary>
    /// Languages offered in the dropdown, index-aligned with SupportedLanguagesAsStrings, which
    /// holds their display names.
    /// </summary>
    private SystemLanguage[] SupportedLanguages;
    private string[] SupportedLanguagesAsStrings;
    /// <summary>
    /// Every dfControl found when the dialog last opened; each gets OnLocalize when an applied
    /// language differs from the stored one.
    /// </summary>
    private dfControl[] allControls;

    private L11nId KeepResolutionChnagesTitleLocId;
    private L11nId KeepResolutionChnagesMessageLocId;
    private L11nId KeepResolutionChnagesOkLocId;
    private L11nId KeepResolutionChnagesCancelLocId;

    private dfLabel LangugageChangeDisabledLabel;

    /// <summary>
    /// Handle to the pending SetWindowPosCorouteen run, kept so a later resolution change can stop
    /// it before starting its own; set to null when the run finishes.
    /// </summary>
    IEnumerator WindowPosCorouteen;

    /// <summary>
    /// Volume and language values only; one instance is a snapshot from when the dialog opened, the
    /// other tracks live edits.
    /// </summary>
    class SettingsData
    {
        public float MusicVolume { get; set; }
        public float SoundVolume { get; set; }
        public SystemLanguage Language { get; set; }
    }

    /// <summary>
    /// Reapplied by OnBeforeHideDialog when changes are discarded.
    /// </summary>
    private readonly SettingsData beforeDialogOpenedData = new SettingsData();
    /// <summary>
    /// Filled from the scrollbars every frame and from the language list, then applied to
    /// persistent data.
    /// </summary>
    private readonly SettingsData currentData = new SettingsData();

   

    private dfLabel MusicVolumeLabel { get; set; }
    private dfLabel SoundVolumeLabel { get; set; }
    private dfScrollbar MusicVolumeScrollBar { get; set; }
    private dfScrollbar SoundVolumeScrollBar { get; set; }
    private dfButton ResolutionDropDownButton { get; set; }
    private dfButton ResolutionDropDownTab { get; set; }
    private dfListbox ResolutionDropDownList { get; set; }
    private dfCheckbox WindowedModeCheckBox { get; set; }
    private dfButton LanguageDropDownButton { get; set; }
    private dfButton LanguageDropDownTab { get; set; }
    private dfListbox LanguageDropDownList { get; set; }

    private dfButton ShowCreditsButton { get; set; }

    /// <summary>
    /// Win32 call that SetPosition uses to move the game window.
    /// </summary>
    [DllImport("user32.dll")]
    static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

    /// <summary>
    /// Looks up a top-level window by its title; SetPosition passes null for the class name.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, String windowName);


    /// <summary>
    /// Full-screen overlay found by its scene object name; shown for two frames before and after
    /// each SetResolution call to cover the mode switch.
    /// </summary>
    private dfControl BlackSprite;

    /// <summary>
    /// Caches controls by child name, wires the credits and dropdown events, and builds the
    /// resolution and language arrays that the handlers and OnBeforeShowDialog read.
    /// </summary>
    protected override void InitDialogSpecific()
    {
        KeepResolutionChnagesTitleLocId = new L11nId("GenericDialogueKeepResolutionChangesTitle");
        KeepResolutionChnagesMessageLocId = new L11nId("GenericDialogueKeepResolutionChangesMessage");
        KeepResolutionChnagesOkLocId = new L11nId("GenericDialogueKeepResolutionChangesOkText");
        KeepResolutionChnagesCancelLocId = new L11nId("GenericDialogueKeepResolutionChangesCancelText");

        MusicVolumeLabel = GameUtils.FindChildOfTransformRecursive(transform, "MusicVolumeLabel").GetComponent<dfLabel>();
        SoundVolumeLabel = GameUtils.FindChildOfTransformRecursive(transform, "SoundVolumeLabel").GetComponent<dfLabel>();
        MusicVolumeScrollBar = GameUtils.FindChildOfTransformRecursive(transform, "MusicScrollbar").GetComponent<dfScrollbar>();
        SoundVolumeScrollBar = GameUtils.FindChildOfTransformRecursive(transform, "SoundScrollbar").GetComponent<dfScrollbar>();

        ShowCreditsButton = GameUtils.FindChildOfTransformRecursive(transform, "ShowCredits").GetComponent<dfButton>();
        ShowCreditsButton.Click += ShowCreditsButton_Click;

        ResolutionDropDownButton = GameUtils.FindChildOfTransformRecursive(transform, "CurrentResolution").GetComponent<dfButton>();
        ResolutionDropDownTab = GameUtils.FindChildOfTransformRecursive(ResolutionDropDownButton.transform, "DropDownTab").GetComponent<dfButton>();
        ResolutionDropDownList = GameUtils.FindChildOfTransformRecursive(transform, "ResolutionDropDownList").GetComponent<dfListbox>();
        WindowedModeCheckBox = GameUtils.FindChildOfTransformRecursive(transform, "WindowedModeCheckbox").GetComponent<dfCheckbox>();

        // The tab inside each dropdown button opens its list, and the LostFocus handlers check
        // this same tab.
        ResolutionDropDownTab.Click += ResolutionDropDownButton_Click;
        ResolutionDropDownList.ItemClicked += ResolutionDropDownList_ItemClicked;
        ResolutionDropDownList.LeaveFocus += ResolutionDropDownList_LostFocus;


        LanguageDropDownButton = GameUtils.FindChildOfTransformRecursive(transform, "CurrentLanguage").GetComponent<dfButton>();
        LanguageDropDownTab = GameUtils.FindChildOfTransformRecursive(LanguageDropDownButton.transform, "DropDownTab").GetComponent<dfButton>();
        LanguageDropDownList = GameUtils.FindChildOfTransformRecursive(transform, "LanguageDropDownList").GetComponent<dfListbox>();

        LangugageChangeDisabledLabel = GameUtils.FindChildOfTransformRecursive(transform, "LanguageDisabledMsg").GetComponent<dfLabel>();

        BlackSprite = GameObject.Find("FullScreenBlackResSprite").GetComponent<dfControl>();

        LanguageDropDownTab.Click += LanguageDropDownButton_Click;
        LanguageDropDownList.ItemClicked += LanguageDropDownList_ItemClicked;
        LanguageDropDownList.LeaveFocus += LanguageDropDownList_LostFocus;

        // Example: modes 1920x1080, 1280x720, 1024x768 and 800x600 become 1920x1080, 1024x768,
        // 1280x720; 800x600 is dropped because it is under 720 high.
        SupportedScreenResolutions = Screen.resolutions.Where(x => x.height >= 720).OrderByDescending(x => x.height).ToArray();
        SupportedScreenResolutionsAsStrings = new string[SupportedScreenResolutions.Length];


        SupportedLanguages = new SystemLanguage[]
        {
            SystemLanguage.English,
            SystemLanguage.French,
            SystemLanguage.German,
            SystemLanguage.Italian,
            SystemLanguage.Spanish
        };
        SupportedLanguagesAsStrings = new string[]
        {
            "English",
            "Français",
            "Deutsch",
            "Italiano",
            "Español"
        };

        // Only the counts are compared with the localization database, not the entries; a mismatch
        // just logs both lists joined with "/".
        if (SupportedLanguages.Length != L11nDatabase.Current.SupportedLanguages.Length)
        {
            Debug.LogWarning("Languages in Settings menu out of sync with supported Languages!");

            string s1 = string.Empty, s2 = string.Empty;
            foreach (var lang in SupportedLanguages)
                s1 += lang.ToString() + "/";
            foreach (var lang in L11nDatabase.Current.SupportedLanguages)
                s2 += lang.ToString() + "/";

            Debug.LogWarning("Lang In Settings:" + s1);
            Debug.LogWarning("Supported Langs" + s2);
        }

        // Uses the same "WxH" format as the dropdown button text, so SelectedValue can match the
        // button text, e.g. width 1920 and height 1080 give "1920x1080".
        for (int i = 0; i < SupportedScreenResolutions.Length; i++)
            SupportedScreenResolutionsAsStrings[i] = string.Format("{0}x{1}", SupportedScreenResolutions[i].width, SupportedScreenResolutions[i].height);
    }

    /// <summary>
    /// Toggles the list. When opening, it selects the entry whose text matches the button, scrolls
    /// it into view and takes focus so that leaving the list closes it again.
    /// </summary>
    private void ResolutionDropDownButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (ResolutionDropDownList.IsVisible)
        {
            ResolutionDropDownList.IsVisible = false;
            ResolutionDropDownList.IsInteractive = false;
        }
        else
        {
            ResolutionDropDownList.IsVisible = true;
            ResolutionDropDownList.IsInteractive = true;
            ResolutionDropDownList.SelectedValue = ResolutionDropDownButton.Text;
            ResolutionDropDownList.Focus();
            ResolutionDropDownList.EnsureVisible(ResolutionDropDownList.SelectedIndex);
        }
    }
    /// <summary>
    /// The list stays open when focus moved to the tab itself; the tab's own Click then toggles it,
    /// so hiding it here first would make that click reopen it.
    /// </summary>
    private void ResolutionDropDownList_LostFocus(dfControl control, dfFocusEventArgs args)
    {
        if (!dfGUIManager.HasFocus(ResolutionDropDownTab))
        {
            ResolutionDropDownList.IsVisible = false;
            ResolutionDropDownList.IsInteractive = false;
        }
    }
    /// <summary>
    /// Hides the list and stores the chosen mode by index without touching the screen. An index
    /// outside the array, such as -1, leaves the pending resolution and button text as they were.
    /// </summary>
    private void ResolutionDropDownList_ItemClicked(dfControl control, int value)
    {
        ResolutionDropDownList.IsVisible = false;
        ResolutionDropDownList.IsInteractive = false;

        if (value >= 0 && value < SupportedScreenResolutions.Length)
        {
            newResolutionWidth = SupportedScreenResolutions[value].width;
            newResolutionHeight = SupportedScreenResolutions[value].height;
            ResolutionDropDownButton.Text = ResolutionDropDownList.SelectedValue;
        }
    }

    /// <summary>
    /// Same toggle as the resolution dropdown, applied to the language list.
    /// </summary>
    private void LanguageDropDownButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (LanguageDropDownList.IsVisible)
        {
            LanguageDropDownList.IsVisible = false;
            LanguageDropDownList.IsInteractive = false;
        }
        else
        {
            LanguageDropDownList.IsVisible = true;
            LanguageDropDownList.IsInteractive = true;
            LanguageDropDownList.SelectedValue = LanguageDropDownButton.Text;
            LanguageDropDownList.Focus();
            LanguageDropDownList.EnsureVisible(LanguageDropDownList.SelectedIndex);
        }
    }
    /// <summary>
    /// As with the resolution list, closing is skipped when focus went to the language tab, which
    /// handles the toggle itself.
    /// </summary>
    private void LanguageDropDownList_LostFocus(dfControl control, dfFocusEventArgs args)
    {
        if (!dfGUIManager.HasFocus(LanguageDropDownTab))
        {
            LanguageDropDownList.IsVisible = false;
            LanguageDropDownList.IsInteractive = false;
        }
    }
    /// <summary>
    /// The index is used on SupportedLanguages without a range check; the chosen language reaches
    /// persistent data on the next UpdateDialog.
    /// </summary>
    private void LanguageDropDownList_ItemClicked(dfControl control, int value)
    {
        LanguageDropDownList.IsVisible = false;
        LanguageDropDownList.IsInteractive = false;

        currentData.Language = SupportedLanguages[value];
        LanguageDropDownButton.Text = LanguageDropDownList.SelectedValue;
    }

    /// <summary>
    /// Discards pending edits and closes the dialog, then shows credits after half a second;
    /// stopping first keeps at most one pending ShowCredits run.
    /// </summary>
    void ShowCreditsButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        OnCloseDialogButton_DiscardChangesClicked();

        StopCoroutine("ShowCredits");
        StartCoroutine("ShowCredits");
    }

    /// <summary>
    /// Runs every frame, so volume moves are applied and heard while dragging. Labels show the
    /// floored percentage, e.g. 0.857 gives "85%" and the 1.15 maximum gives "115%".
    /// </summary>
    protected override void UpdateDialog()
    {
        currentData.MusicVolume = MusicVolumeScrollBar.Value;
        currentData.SoundVolume = SoundVolumeScrollBar.Value;

        // while the exit tween is playing, we do not want to apply any settings, this would override the settings
        // after the save button has been clicked
        bool isPlayingTween = HideTween != null && HideTween.IsPlaying;
        if (!isPlayingTween)
            ApplySettingsDataToPersistentData(currentData);

        MusicVolumeLabel.Text = string.Format("{0}%", Mathf.FloorToInt(IroncastPersistentData.Instance.MusicVolume * 100));
        SoundVolumeLabel.Text = string.Format("{0}%", Mathf.FloorToInt(IroncastPersistentData.Instance.SoundVolume * 100));

        // The button is rewritten from the pending resolution every frame, so it always shows what
        // save would apply.
        ResolutionDropDownButton.Text = string.Format("{0}x{1}", newResolutionWidth, newResolutionHeight);
    }

    /// <summary>
    /// Writes both volumes and the language into persistent data and calls ApplySettings. Controls
    /// are relocalized only when the language differs from the value stored before this call, which
    /// avoids relocalizing every frame.
    /// </summary>
    private void ApplySettingsDataToPersistentData(SettingsData settingsData)
    {
        var oldLanguage = IroncastPersistentData.Instance.CurrentLanguage;

        IroncastPersistentData.Instance.MusicVolume = settingsData.MusicVolume;
        IroncastPersistentData.Instance.SoundVolume = settingsData.SoundVolume;
        IroncastPersistentData.Instance.CurrentLanguage = settingsData.Language;

        IroncastPersistentData.Instance.ApplySettings();
        // we only need to localize everything when the language changed
        if (settingsData.Language != oldLanguage)
        {
            foreach (var control in allControls)
                control.OnLocalize();
        }
    }

    /// <summary>
    /// Loads the persisted values twice, once as the discard snapshot and once as the working copy,
    /// then resets every control to match the current state.
    /// </summary>
    protected override void OnBeforeShowDialog()
    {
        SetSettingsValuesFromPersistentData(beforeDialogOpenedData);
        SetSettingsValuesFromPersistentData(currentData);

        // Range 0 to 1.15 in steps of 0.01, so volume can be set above 100%.
        MusicVolumeScrollBar.MinValue = 0;
        MusicVolumeScrollBar.MaxValue = 1.15f;
        MusicVolumeScrollBar.StepSize = .01f;
        MusicVolumeScrollBar.ScrollSize = .15f;
        MusicVolumeScrollBar.Value = currentData.MusicVolume;

        SoundVolumeScrollBar.MinValue = 0;
        SoundVolumeScrollBar.MaxValue = 1.15f;
        SoundVolumeScrollBar.StepSize = .01f;
        SoundVolumeScrollBar.ScrollSize = .15f;
        SoundVolumeScrollBar.Value = currentData.SoundVolume;

        // Collected again on each open, so controls created since the last open are relocalized as
        // well.
        allControls = FindObjectsOfType<dfControl>();

        // Credits are offered only on the start screen.
        ShowCreditsButton.IsVisible = Application.loadedLevelName == C.SceneName.Game_StartScreen;

        // for resolution, we simply check if the current resolution is in the list of supported screen resolutions
        // if so, nothing else, if not we set it to the closest supported litle rez
        newResolutionWidth = Screen.width;
        newResolutionHeight = Screen.height;

        // Picks the supported mode with the smallest width-plus-height distance from the current
        // screen. Example: 1366x768 is 134 away from 1280x720 and 866 away from 1920x1080, so
        // 1280x720 is chosen. An exact match stops the search early. With an empty list the index
        // stays -1 and the current size is kept.
        int smallestDiff = int.MaxValue;
        int biggestDiffIndex = -1;
        for (int i = 0; i < SupportedScreenResolutions.Length; i++)
        {
            int currResDiff = Math.Abs(SupportedScreenResolutions[i].width - newResolutionWidth) + Math.Abs(SupportedScreenResolutions[i].height - newResolutionHeight);
            if (currResDiff < smallestDiff)
            {
                biggestDiffIndex = i;
                smallestDiff = currResDiff;
                if (smallestDiff == 0)
                    break;
            }
        }
        // should never be null because closest resoltuion has the smallest res diff
        if (biggestDiffIndex != -1)
        {
            newResolutionWidth = SupportedScreenResolutions[biggestDiffIndex].width;
            newResolutionHeight = SupportedScreenResolutions[biggestDiffIndex].height;
        }

        ResolutionDropDownButton.Text = string.Format("{0}x{1}", newResolutionWidth, newResolutionHeight);
        ResolutionDropDownList.Items = SupportedScreenResolutionsAsStrings;
        ResolutionDropDownList.SelectedValue = ResolutionDropDownButton.Text;

        // The checkbox means windowed, so it is the inverse of Screen.fullScreen.
        WindowedModeCheckBox.IsChecked = !Screen.fullScreen;

        // When the stored language is not offered, the database's closest supported language is
        // shown and placed in currentData, so the next UpdateDialog applies it.
        if (!SupportedLanguages.ToList().Contains(IroncastPersistentData.Instance.CurrentLanguage))
        {
            var closestSupportedLanguage = L11nDatabase.Current.GetClosestSupportedLanguage(IroncastPersistentData.Instance.CurrentLanguage);
            LanguageDropDownButton.Text = SupportedLanguagesAsStrings[SupportedLanguages.ToList().IndexOf(closestSupportedLanguage)];
            currentData.Language = closestSupportedLanguage;
        }
        else
            LanguageDropDownButton.Text = SupportedLanguagesAsStrings[SupportedLanguages.ToList().IndexOf(IroncastPersistentData.Instance.CurrentLanguage)];
            
        LanguageDropDownList.Items = SupportedLanguagesAsStrings;
        LanguageDropDownList.SelectedValue = LanguageDropDownButton.Text;

        ResolutionDropDownList.IsVisible = false;
        ResolutionDropDownList.IsInteractive = false;

        isShowingResolutionConfirmDialogue = false;

        // The language can be changed only on the start screen; elsewhere a message takes the
        // place of the dropdown.
        if (Application.loadedLevelName == C.SceneName.Game_StartScreen)
        {
            LangugageChangeDisabledLabel.IsVisible = false;
            LanguageDropDownButton.IsVisible = true;
        }
        else
        {
            LangugageChangeDisabledLabel.IsVisible = true;
            LanguageDropDownButton.IsVisible = false;
        }
    }
    /// <summary>
    /// Copies the three persisted values into the given instance.
    /// </summary>
    private void SetSettingsValuesFromPersistentData(SettingsData settingsData)
    {
        settingsData.Language = IroncastPersistentData.Instance.CurrentLanguage;
        settingsData.MusicVolume = IroncastPersistentData.Instance.MusicVolume;
        settingsData.SoundVolume = IroncastPersistentData.Instance.SoundVolume;
    }

    /// <summary>
    /// Starts the resolution coroutine only if the size or windowed mode differs from the current
    /// screen. StartCoroutine runs the coroutine up to its first yield at once, so
    /// isShowingResolutionConfirmDialogue is already true when the dialog starts closing.
    /// </summary>
    public void OnSaveSettingsButtonClicked()
    {
        // only if we changed to values do we need to show this cancel/ok dialogue with a timeout
        if (newResolutionWidth != Screen.width || newResolutionHeight != Screen.height || WindowedModeCheckBox.IsChecked != !Screen.fullScreen)
        {
            StopCoroutine("SetResolutionAfterClickingSave");
            StartCoroutine("SetResolutionAfterClickingSave");
        }

        OnCloseDialogButton_SaveChangedClicked();
    }

    /// <summary>
    /// Saving writes persistent data through SaveSystem. Discarding reapplies the snapshot, which
    /// also relocalizes if the language had changed.
    /// </summary>
    protected override void OnBeforeHideDialog(bool saveChanges)
    {
        if (saveChanges)
            SaveSystem.Instance.SavePersistentData();
        else
            ApplySettingsDataToPersistentData(beforeDialogOpenedData); // discard the changes

        // if this is true, we need to return to this dialog after resolution change, so we do not return
        if (!isShowingResolutionConfirmDialogue)
        {
            // In battle, closing normally returns to the pause menu after a short delay.
            if (Application.loadedLevelName == C.SceneName.Game_Battle)
            {
                StopCoroutine("GoToPauseMenu");
                StartCoroutine("GoToPauseMenu");
            }
        }
        isShowingResolutionConfirmDialogue = false;
    }
    /// <summary>
    /// Waits half a second using TimeScaleIndependant_WaitForSeconds, then reopens the battle pause
    /// menu.
    /// </summary>
    IEnumerator GoToPauseMenu()
    {
        yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(.5f));

        ParentController.ShowBattlePauseMenu();
    }
    /// <summary>
    /// Waits half a second, then asks the parent controller to show credits.
    /// </summary>
    IEnumerator ShowCredits()
    {
        yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(.5f));

        ParentController.ShowCredits();
    }

    /// <summary>
    /// After half a second, shows the keep-resolution dialog. It has a 10 second timeout that picks
    /// Cancel, so a mode the player cannot confirm reverts on its own.
    /// </summary>
    IEnumerator ShowResolutionConfirmation()
    {
        yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(.5f));

        // timeout 10 seconds, by default the return means cancel, we dont want to break the audio of this dialogue
        ParentController.SetTimeoutForNextGenericChoiceDialog(10, DialogUI_GenericChoiceDialog.DialogChoice.Cancel);

        ParentController.ShowGenericChoiceDialog_OKCancel(KeepResolutionChnagesTitleLocId, 
                                                                KeepResolutionChnagesMessageLocId, 
                                                                KeepResolutionChnagesOkLocId, 
                                                                KeepResolutionChnagesCancelLocId,
                                                                SoundSettings.GameSFX.QuitGameDialogue_QuitButton,
                                                                SoundSettings.GameSFX.QuitGameDialogue_CancelButton,
                                                                OnResultionConfirmationDialogDone);
    }

    /// <summary>
    /// Reopens this dialog after half a second; its OnBeforeShowDialog reads the restored screen
    /// size again.
    /// </summary>
    IEnumerator ReturnToSettingsAfterResolutionConfirmation()
    {
        yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(.5f));

        ParentController.ShowSettingsScreenDialog();
    }

    /// <summary>
    /// Cancel, chosen by the player or by the timeout, reverts the resolution. OK returns to the
    /// pause menu in battle and does nothing further elsewhere.
    /// </summary>
    private void OnResultionConfirmationDialogDone(DialogUI_GenericChoiceDialog.DialogChoice dialogChoice)
    {
        // if user said do not keep changes, change back resolution
        if (dialogChoice == DialogUI_GenericChoiceDialog.DialogChoice.Cancel)
        {
            StopCoroutine("ResetResolutionAfterCancelingDialog");
            StartCoroutine("ResetResolutionAfterCancelingDialog");
        }
        // else we just go back to game or pause menu
        else
        {
            if (Application.loadedLevelName == C.SceneName.Game_Battle)
            {
                StopCoroutine("GoToPauseMenu");
                StartCoroutine("GoToPauseMenu");
            }
        }
    }

    /// <summary>
    /// Only in windowed mode, centres the window on the desktop, with each coordinate clamped at 0;
    /// e.g. a 1280x720 window on a 1920x1080 desktop goes to (320, 180).
    /// </summary>
    private void SetWindowPositionWhenGoToWindowedMode(int newWidth, int newHeight, bool isfullscreen)
    {
        if (!isfullscreen)
            SetPosition(Mathf.Max(Screen.currentResolution.width / 2 - (newWidth / 2), 0),
                        Mathf.Max(Screen.currentResolution.height / 2 - (newHeight / 2), 0));
    }

    /// <summary>
    /// Finds the game window by its title "Ironcast" and moves it to (x, y).
    /// </summary>
    private void SetPosition(int x, int y)
    {
        SetWindowPos(FindWindow(null, "Ironcast"), 0, x, y, 0, 0, 1); //0x1 is SWP_NOSIZE. So the function will ignore the "cx" and "cy" parameters.
    }

    /// <summary>
    /// Waits one frame after starting before moving the window, then clears the stored handle.
    /// </summary>
    IEnumerator SetWindowPosCorouteen(int newWidth, int newHeight, bool isfullscreen)
    {
        yield return null;
        SetWindowPositionWhenGoToWindowedMode(newWidth, newHeight, isfullscreen);
        WindowPosCorouteen = null;
    }
    /// <summary>
    /// Order: black out and mark the confirmation as pending, wait two frames, record the old mode,
    /// set the new one, wait two more frames, remove the overlay, then queue the window move and
    /// the confirmation dialog.
    /// </summary>
    IEnumerator SetResolutionAfterClickingSave()
    {
        BlackSprite.IsVisible = true;
        isShowingResolutionConfirmDialogue = true;
        yield return null;
        yield return null;

        // Recorded after the waits and right before SetResolution, so a revert returns to the mode
        // in effect just before the change.
        oldResolutionWidth = Screen.width;
        oldResolutionHeight = Screen.height;
        OldFullScreenModeBeforeChange = Screen.fullScreen;

        // it is very important to wait 2 frames here or the game somehow does not return for some reason
        Screen.SetResolution(
            newResolutionWidth,
            newResolutionHeight,
            !WindowedModeCheckBox.IsChecked);
        yield return null;
        yield return null;
        BlackSprite.IsVisible = false;

        // Stops a previous window move that is still pending, so only the latest target position
        // is applied.
        if (WindowPosCorouteen != null)
            StopCoroutine(WindowPosCorouteen);
        WindowPosCorouteen = SetWindowPosCorouteen(
               newResolutionWidth,
               newResolutionHeight,
               !WindowedModeCheckBox.IsChecked);
        StartCoroutine(WindowPosCorouteen);

        StopCoroutine("ShowResolutionConfirmation");
        StartCoroutine("ShowResolutionConfirmation");
    }

    /// <summary>
    /// Mirrors the save path: black out, wait two frames, restore the recorded mode, wait two
    /// frames, remove the overlay, recentre the window, then return to this dialog.
    /// </summary>
    IEnumerator ResetResolutionAfterCancelingDialog()
    {
        BlackSprite.IsVisible = true;
        yield return null;
        yield return null;

        Screen.SetResolution(
            oldResolutionWidth,
            oldResolutionHeight,
            OldFullScreenModeBeforeChange);

        yield return null;
        yield return null;

        BlackSprite.IsVisible = false;

        if (WindowPosCorouteen != null)
            StopCoroutine(WindowPosCorouteen);
        WindowPosCorouteen = SetWindowPosCorouteen(
                oldResolutionWidth,
                oldResolutionHeight,
                OldFullScreenModeBeforeChange);
        StartCoroutine(WindowPosCorouteen);
        // when going back to game or pause menu from res change make sure to wait a bit before it appears again
        StopCoroutine("ReturnToSettingsAfterResolutionConfirmation");
        StartCoroutine("ReturnToSettingsAfterResolutionConfirmation");
    }
}
