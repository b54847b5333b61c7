/*
 * Checks that a language picked in the start screen's settings dialog takes effect at once and is
 * rolled back when the dialog's changes are discarded. A helper loads the start screen scene,
 * hangs blank controls under a UI root by the names the dialog looks up, adds the dialog
 * controller and runs one frame. The test then resets saved data, opens the dialog, clicks through
 * the language drop-down and discards the change.
 */
using UnityEngine;
using Xunit;
using static BattleScene;

public class SettingsTests
{
    /// The start screen's settings dialog, as blank controls named as its lookups name them
    static DialogUIController BuildSettingsDialog()
    {
        Application.LoadLevel(C.SceneName.Game_StartScreen);
        GameObject ui = new GameObject("UI Root");
        ui.AddComponent<dfGUIManager>();
        Add<dfSprite>(ui, "DarkenBackground", "FullScreenBlackResSprite");
        GameObject settings = Panel<DialogUI_SettingsDialog>(ui, "Dialog_SettingsScreenUI", "ShowDialog", "HideDialog");
        Add<dfLabel>(settings, "MusicVolumeLabel", "SoundVolumeLabel", "LanguageDisabledMsg");
        Add<dfScrollbar>(settings, "MusicScrollbar", "SoundScrollbar");
        // Each drop-down tab sits under its current-value button, so the test reaches it by the
        // path CurrentLanguage/DropDownTab.
        Add<dfButton>(Add<dfButton>(settings, "CurrentResolution"), "DropDownTab");
        Add<dfButton>(Add<dfButton>(settings, "CurrentLanguage"), "DropDownTab");
        // the drop-down lists stay closed until their tab is clicked
        Add<dfListbox>(settings, "ResolutionDropDownList").GetComponent<dfListbox>().IsVisible = false;
        Add<dfListbox>(settings, "LanguageDropDownList").GetComponent<dfListbox>().IsVisible = false;
        Add<dfCheckbox>(settings, "WindowedModeCheckbox");
        Add<dfButton>(settings, "ShowCredits");
        DialogUIController dialogs = new GameObject("DialogUIController").AddComponent<DialogUIController>();
        // One frame runs before the controller is returned, so the components just added get a
        // frame before the test drives them.
        EngineLoop.RunFrame();
        return dialogs;
    }

    [Fact]
    public void TheLanguagePickedInTheSettingsDialogShowsItsTextsUntilTheChangeIsDiscarded()
    {
        GameData.LoadCampaign();
        // Saved data is reset before the dialog is built so the language starts at English, as the
        // first assertion checks.
        IroncastPersistentData.Instance.ResetPersistantData();
        DialogUIController dialogs = BuildSettingsDialog();
        // One text from the base tables and one from the campaign, so both sources are seen to
        // switch language.
        L11nId baseText = new L11nId("HanagerMechRepairButtonOutOfScrap");
        L11nId campaignText = new L11nId("KAE01_Raiders_Name");
        Assert.Equal("Out of scrap", baseText.GetLocalisedString());

        // the language drop-down opened, French picked: the texts turn French at once
        dialogs.ShowSettingsScreenDialog();
        EngineLoop.RunFrame();
        dfButton language = GameObject.Find("CurrentLanguage").GetComponent<dfButton>();
        GameObject.Find("CurrentLanguage/DropDownTab").GetComponent<dfButton>().DoClick();
        // Item 1 of the list is French, as the assertions below show.
        GameObject.Find("LanguageDropDownList").GetComponent<dfListbox>().DoItemClicked(1);
        EngineLoop.RunFrame();
        Assert.Equal("Français", language.Text);
        Assert.Equal(SystemLanguage.French, IroncastPersistentData.Instance.CurrentLanguage);
        Assert.Equal("Plus de ferraille", baseText.GetLocalisedString());
        Assert.Equal("Pillards sur la crête", campaignText.GetLocalisedString());

        // closed without saving: back to English
        Object.FindObjectOfType<DialogUI_SettingsDialog>().OnCloseDialogButton_DiscardChangesClicked();
        Assert.Equal(SystemLanguage.English, IroncastPersistentData.Instance.CurrentLanguage);
        Assert.Equal("Raiders on the Ridge", campaignText.GetLocalisedString());
    }
}
