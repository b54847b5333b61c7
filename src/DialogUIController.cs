/*
 * Holds one instance of each dialog panel found in the scene, indexed by DialogType, and tracks at
 * most one open dialog. The public Show methods first configure their dialog when it needs
 * arguments, then go through ShowDialogCommon, which hides any previous dialog and shows the new
 * one. HideCurrentDialog closes the open dialog and starts a short timer that keeps the background
 * darkened. Each frame, Update fades a shared darkening sprite up toward 0.9 opacity while the
 * open dialog asks for darkening or the timer runs, and fades it down to 0 otherwise. When a Steam
 * overlay opens, the pause menu is shown.
 */
using UnityEngine;

public class DialogUIController : MonoBehaviour
{
    public bool AreDialogsActive { 
        get
        {
            // This stays true while the darkening is still fading out after a close, not just
            // while a dialog is open.
            return DialogDarkenSprite.Opacity > 0 || CurrentDialogOpen != null;
        }
    }

    public enum DialogType
    {
        /// <summary>
        /// None is -1, so the real types start at 0 and TotalNumDialogs equals their count, which
        /// sizes DialogUIs.
        /// </summary>
        None = -1,

        StatsScreen,
        LevelUpSelection,
        GenericChoiceDialog,
        SettingsScreen,
        PassiveBoosterSelection,
        SystemSelectionScreen,
        ActiveAbilitySelection,
        WeaponSkillSelection,
        WorkshopScreen,
        CommanderSelectScreen,
        IroncastSelectScreen,
        GlobalUnlockStatusDialog,
        GlobalUnlockRewardDialog,
        BattlePauseMenu,
        CreditsDialog,

        TotalNumDialogs,
    }

    private dfSprite DialogDarkenSprite;
    public DialogUIBase CurrentDialogOpen { get; private set; }

    /// <summary>
    /// Slots stay null for dialogs whose scene object was not found.
    /// </summary>
    private DialogUIBase[] DialogUIs = new DialogUIBase[(int)DialogType.TotalNumDialogs];

    /// <summary>
    /// Counts down the seconds of forced darkening that remain after a dialog closes.
    /// </summary>
    private float DarkenBackgroundTimer { get; set; }

    public void ShowStatsScreenDialog()
    {
        ShowDialogCommon(DialogType.StatsScreen);
    }

    public void ShowLevelUpSelectionDialog()
    {
        ShowDialogCommon(DialogType.LevelUpSelection);
    }
    /// <summary>
    /// This only configures the generic dialog and does not show it, so the timeout applies the
    /// next time that dialog is shown.
    /// </summary>
    public void SetTimeoutForNextGenericChoiceDialog(float timeoutInSecs, DialogUI_GenericChoiceDialog.DialogChoice dialogChoiceToDoOnTimeout)
    {
        // The cast assumes this slot holds this subclass; a null slot, from a missing scene
        // object, fails on the next call.
        DialogUI_GenericChoiceDialog genericChoiceDialogUI = (DialogUI_GenericChoiceDialog)DialogUIs[(int)DialogType.GenericChoiceDialog];
        genericChoiceDialogUI.SetTimeoutForNextGenericDialog(timeoutInSecs, dialogChoiceToDoOnTimeout);
    }
    public void ShowGenericChoiceDialog_OKOnly(L11nId titleLocID, L11nId messageLocID, L11nId OkTextLocID, SoundSettings.GameSFX okSFX, SoundSettings.GameSFX cancelSFX, DialogUI_GenericChoiceDialog.OnDialogButtonPressed onDialogButtonPressedDelegate)
    {
        DialogUI_GenericChoiceDialog genericChoiceDialogUI = (DialogUI_GenericChoiceDialog)DialogUIs[(int)DialogType.GenericChoiceDialog];
        genericChoiceDialogUI.SetUpDialogForOkOnlyChoice(titleLocID, messageLocID, OkTextLocID, okSFX, cancelSFX, onDialogButtonPressedDelegate);
        ShowDialogCommon(DialogType.GenericChoiceDialog);
    }
    public void ShowGenericChoiceDialog_OKCancel(L11nId titleLocID, L11nId messageLocID, L11nId OkTextLocID, L11nId cancelTextLocID, SoundSettings.GameSFX okSFX, SoundSettings.GameSFX cancelSFX, DialogUI_GenericChoiceDialog.OnDialogButtonPressed onDialogButtonPressedDelegate)
    {
        DialogUI_GenericChoiceDialog genericChoiceDialogUI = (DialogUI_GenericChoiceDialog)DialogUIs[(int)DialogType.GenericChoiceDialog];
        genericChoiceDialogUI.SetUpDialogForOkCancelChoice(titleLocID, messageLocID, OkTextLocID, cancelTextLocID, okSFX, cancelSFX, onDialogButtonPressedDelegate);
        ShowDialogCommon(DialogType.GenericChoiceDialog);
    }

    /// <summary>
    /// Despite its name, this also shows the dialog.
    /// </summary>
    public void SetUpDialogForQuiting(L11nId titleLocID, L11nId messageLocID)
    {
        DialogUI_GenericChoiceDialog genericChoiceDialogUI = (DialogUI_GenericChoiceDialog)DialogUIs[(int)DialogType.GenericChoiceDialog];
        genericChoiceDialogUI.SetUpDialogForQuiting(titleLocID, messageLocID);
        ShowDialogCommon(DialogType.GenericChoiceDialog);
    }

    public void ShowSettingsScreenDialog()
    {
        ShowDialogCommon(DialogType.SettingsScreen);
    }
    
	public void ShowPassiveBoosterSelectionDialog()
    {
        ShowDialogCommon(DialogType.PassiveBoosterSelection);
    }

    public void ShowSystemSelectionScreenDialog(DialogUI_SystemSelectDialog.EquipmentTabID equipmentSlot)
    {
        DialogUI_SystemSelectDialog systemsDialogUI = (DialogUI_SystemSelectDialog)DialogUIs[(int)DialogType.SystemSelectionScreen];
        systemsDialogUI.SetOpenEquipmentTab(equipmentSlot);
        ShowDialogCommon(DialogType.SystemSelectionScreen);
    }

	public void ShowActiveAbilitySelectionDialog()
    {
        ShowDialogCommon(DialogType.ActiveAbilitySelection);
    }

    public void ShowWorkshopScreenDialog(DialogUI_WorkshopDialog.EquipmentTabID equipmentSlot)
    {
        DialogUI_WorkshopDialog workshopDialogUI = (DialogUI_WorkshopDialog)DialogUIs[(int)DialogType.WorkshopScreen];
        workshopDialogUI.SetOpenEquipmentTab(equipmentSlot);
        ShowDialogCommon(DialogType.WorkshopScreen);
    }

	public void ShowCommanderSelectDialog()
    {
        ShowDialogCommon(DialogType.CommanderSelectScreen);
    }
    public void ShowIroncastSelectDialog()
    {
        ShowDialogCommon(DialogType.IroncastSelectScreen);
    }

	public void ShowGlobalUnlockStatusDialog()
    {
        ShowDialogCommon(DialogType.GlobalUnlockStatusDialog);
    }

    public void ShowGlobalUnlockRewardDialog(GlobalUnlocks.UnlockItem itemBeenUnlocked)
    {
        DialogUI_GlobalUnlockReward dialogUI = (DialogUI_GlobalUnlockReward)DialogUIs[(int)DialogType.GlobalUnlockRewardDialog];
        dialogUI.SetItemBeenUnlocked(itemBeenUnlocked);
        ShowDialogCommon(DialogType.GlobalUnlockRewardDialog);
    }

    public void ShowBattlePauseMenu()
    {
        ShowDialogCommon(DialogType.BattlePauseMenu);
    }

    public void ShowCredits()
    {
        ShowDialogCommon(DialogType.CreditsDialog);
    }
    public void ShowWeaponSkillSelectionScreenDialog(DialogUI_WeaponSkillSelectDialog.AbilityTabID abilityTab)
    {
        DialogUI_WeaponSkillSelectDialog dialogUI = (DialogUI_WeaponSkillSelectDialog)DialogUIs[(int)DialogType.WeaponSkillSelection];
        dialogUI.SetOpenAbilityTab(abilityTab);
        ShowDialogCommon(DialogType.WeaponSkillSelection);
    }

    public void HideCurrentDialog()
    {
        if (CurrentDialogOpen)
        {
            CurrentDialogOpen.HideDialog();
            CurrentDialogOpen = null;

            // With 0.51 s of forced darkening, Update keeps raising the opacity, so a dialog
            // opened soon after a close finds the background still dark.
            DarkenBackgroundTimer = 0.51f;
        }
    }

	// Use this for initialization
	void Start()
    {
        InitUI();
    }

    void Update()
    {
        if ((CurrentDialogOpen != null && CurrentDialogOpen.DarkenUIUnderDialog)
            || DarkenBackgroundTimer > 0f)
        {
            // Opacity changes by 5 per second: from 0 it reaches the 0.9 cap in 0.18 s, and it
            // returns from 0.9 to 0 in 0.18 s. It uses time-scale-independent delta, so fading
            // continues while game time is scaled.
            DialogDarkenSprite.Opacity = Mathf.Min(DialogDarkenSprite.Opacity + (TimeScaleIndependantDeltaTime.Instance.DeltaTime * 5f), 0.9f);
        }
        else
        {
            DialogDarkenSprite.Opacity = Mathf.Max(DialogDarkenSprite.Opacity - (TimeScaleIndependantDeltaTime.Instance.DeltaTime * 5f), 0f);
        }

        if (DarkenBackgroundTimer > 0f)
        {
            // The timer counts down with a different delta than the fade, so its half-second is
            // measured on that clock.
            DarkenBackgroundTimer -= GlobalSystemsUpdater.ClampedDeltaTime;
        }
    }

    private void InitUI()
    {
        CurrentDialogOpen = null;
        DarkenBackgroundTimer = 0f;

        // Each name must match a GameObject in the scene, otherwise that dialog's slot stays null.
        SetUpDialog(DialogType.StatsScreen, "Dialog_StatsScreenUI");
        SetUpDialog(DialogType.LevelUpSelection, "Dialog_LevelUpSelectionUI");
        SetUpDialog(DialogType.GenericChoiceDialog, "Dialog_GenericChoiceDialog");
        SetUpDialog(DialogType.SettingsScreen, "Dialog_SettingsScreenUI");
        SetUpDialog(DialogType.PassiveBoosterSelection, "Dialog_PassiveBoosterSelectionUI");
        SetUpDialog(DialogType.SystemSelectionScreen, "Dialog_SystemSelectionScreenUI");
        SetUpDialog(DialogType.ActiveAbilitySelection, "Dialog_ActiveAbilitySelectionUI");
        SetUpDialog(DialogType.WeaponSkillSelection, "Dialog_WeaponBoosterSelectionUI");
        SetUpDialog(DialogType.WorkshopScreen, "Dialog_WorkshopScreenUI");
        SetUpDialog(DialogType.CommanderSelectScreen, "CommanderSelectionScreenUI");
        SetUpDialog(DialogType.IroncastSelectScreen, "IroncastSelectionScreenUI");
        SetUpDialog(DialogType.GlobalUnlockStatusDialog, "GlobalUnlockScreenUI");
        SetUpDialog(DialogType.GlobalUnlockRewardDialog, "Dialog_GlobalUnlockReward");
        SetUpDialog(DialogType.BattlePauseMenu, "Dialog_PauseMenu");
        SetUpDialog(DialogType.CreditsDialog, "Dialog_Credits");

        // This requires a scene object named DarkenBackground that carries a dfSprite.
        DialogDarkenSprite = GameObject.Find("DarkenBackground").GetComponent<dfSprite>();
        DialogDarkenSprite.Opacity = 0f;

        if (SteamManager.Initialized)
        {
            // The callback object is kept in a property so that it stays referenced while the
            // controller lives.
            SteamOverlayActivated = Steamworks.Callback<Steamworks.GameOverlayActivated_t>.Create(OnSteamGameOverlayActivated);
        }
    }
    
    private void SetUpDialog(DialogType dialogType, string dialogName)
    {
        GameObject statsScreenUI = GameObject.Find(dialogName);
        // Unity's object-to-bool conversion is false for a missing object.
        if (statsScreenUI)
        {
            DialogUIs[(int)dialogType] = statsScreenUI.GetComponent<DialogUIBase>();
            DialogUIs[(int)dialogType].InitDialog(this);
        }
        else
        {
            DialogUIs[(int)dialogType] = null;
        }
    }

    private void ShowDialogCommon(DialogType dialogType)
    {
        // Showing the dialog that is already open is a no-op, so its show tween is not restarted.
        // This also returns when nothing is open and the requested slot is null.
        if (CurrentDialogOpen == DialogUIs[(int)dialogType])
            return; // already open

        if (CurrentDialogOpen)
            CurrentDialogOpen.HideDialog();

        CurrentDialogOpen = DialogUIs[(int)dialogType];
        CurrentDialogOpen.ShowDialog();
    }

    private void OnSteamGameOverlayActivated(Steamworks.GameOverlayActivated_t pCallback)
    {
        // A nonzero m_bActive means the overlay opened; closing the overlay does not close the
        // pause menu.
        if (pCallback.m_bActive != 0)
        {
            if (DialogUIs[(int)DialogType.BattlePauseMenu] != null)
            {
                ShowBattlePauseMenu();
            }
        }
    }

    private Steamworks.Callback<Steamworks.GameOverlayActivated_t> SteamOverlayActivated { get; set; }
}
