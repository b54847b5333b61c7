/*
 * Builds the start screen from blank controls named as the dialogs look them up, then plays a new
 * game through its two selection dialogs. The commander dialog is saved unchanged, which leads to
 * the ironcast dialog. There the second ironcast is picked and saved. The test then checks the
 * resulting campaign data and that a level load has begun. The singletons and the level loader are
 * set up before the scene objects are built, and one frame runs before any dialog is shown.
 */
using UnityEngine;
using Xunit;

public class IroncastSelectionTests
{
    [Fact]
    public void SavingTheIroncastDialogAfterTheCommanderDialogStartsACampaignWithBoth()
    {
        GameData.LoadCampaign();
        IroncastPersistentData.Instance = new IroncastPersistentData();
        IroncastPersistentData.Instance.ResetPersistantData();
        Player.LoadLoadingScreen();
        LevelLoader.Instance.InitLevelLoader();
        DialogUIController dialogs = BuildStartScreen();
        // One frame runs before the first dialog opens, so the components built just above have
        // been through a frame.
        EngineLoop.RunFrame();

        // New game with the tutorial played and no save: StartScreenController.OnNewGameButtonClicked opens the commander dialog
        dialogs.ShowCommanderSelectDialog();
        // No commander portrait is clicked, so the commander that is selected when the dialog
        // opens is the one saved.
        Object.FindObjectOfType<DialogUI_CommanderSelectionUI>().OnCloseDialogButton_SaveChangedClicked();
        // Thirty frames give the commander dialog's hide and the next dialog's show time to run,
        // after which the ironcast dialog must be the controller's open dialog.
        for (int frame = 0; frame < 30; frame++) { EngineLoop.RunFrame(); }

        var ironcastDialog = Object.FindObjectOfType<DialogUI_IroncastSelectionUI>();
        Assert.Same(ironcastDialog, dialogs.CurrentDialogOpen);
        // Buttons are numbered from 1, so IroncastButton2 is the second ironcast, which is
        // PlayableMechs[1] in the asserts below.
        GameObject.Find("IroncastButton2/PortrateFrameButton").GetComponent<dfButton>().DoClick();
        EngineLoop.RunFrame();
        Assert.Equal("Warwick", GameObject.Find("IroncastName").GetComponent<dfLabel>().Text);
        ironcastDialog.OnCloseDialogButton_SaveChangedClicked();

        PlayerCampaignData campaign = PlayerCampaignData.Instance;
        // With no commander clicked, the first playable commander is the one the campaign gets.
        Assert.Same(CampaignData.CurrentCampaign.PlayableCommanders[0], campaign.PlayerCommander);
        Assert.Same(CampaignData.CurrentCampaign.PlayableMechs[1], campaign.PlayerMech);
        // The new mech starts with its signature active ability in its first equipped slot.
        Assert.Same(campaign.PlayerMech.MechSignatureActiveAbility, campaign.PlayerMechData.Mech_EquippedActiveAbilities[0]);
        Assert.True(LevelLoader.Instance.IsCurrentlyLoading);
    }

    /// The objects of the scene "Game_StartScreen" that the start screen and the two selection dialogs look up, as blank controls
    static DialogUIController BuildStartScreen()
    {
        new GameObject("StartScreenController").AddComponent<StartScreenController>();
        new GameObject("ButtonLoadGame").AddComponent<dfButton>();
        new GameObject("TutorialCheckbox").AddComponent<dfCheckbox>();
        new GameObject("DarkenBackground").AddComponent<dfSprite>();

        GameObject commanderDialog = BuildSelectionDialog<DialogUI_CommanderSelectionUI, PassiveAbilityToolTipData>("CommanderSelectionScreenUI", "Commander");
        AddChild<dfTextureSprite>(commanderDialog, "CharacterFullArt");

        GameObject ironcastDialog = BuildSelectionDialog<DialogUI_IroncastSelectionUI, ActiveAbilityToolTipData>("IroncastSelectionScreenUI", "Ironcast");
        Camera previewCamera = AddChild<Camera>(ironcastDialog, "IroncastPreviewCamera");
        AddChild<Transform>(previewCamera.gameObject, "IroncastPreviewMechSpawnPos");

        // The dialog controller is created last, once both dialog hierarchies exist in the scene.
        return new GameObject("DialogUIController").AddComponent<DialogUIController>();
    }

    /// <summary>
    /// Builds one dialog's hierarchy, with child names formed from the item. For example, item
    /// "Ironcast" gives IroncastButton1 to IroncastButton5, PrevIroncastsButton,
    /// NextIroncastsButton, IroncastName and IroncastDescriptionText. TDialog is added last, after
    /// every child it may look up already exists. TToolTip sits on the SignatureAbility sprite.
    /// </summary>
    static GameObject BuildSelectionDialog<TDialog, TToolTip>(string name, string item) where TDialog : DialogUIBase where TToolTip : ToolTipDataBase
    {
        GameObject dialog = new GameObject(name);
        dialog.AddComponent<dfPanel>();
        // Each tween group's TweenName matches its object's name: ShowDialog or HideDialog.
        AddChild<dfTweenGroup>(dialog, "ShowDialog").TweenName = "ShowDialog";
        AddChild<dfTweenGroup>(dialog, "HideDialog").TweenName = "HideDialog";
        for (int i = 1; i <= 5; i++)
        {
            GameObject button = AddChild<dfTextureSprite>(dialog, item + "Button" + i).gameObject;
            AddChild<dfLabel>(button, "NameText");
            AddChild<dfButton>(button, "PortrateFrameButton");
            AddChild<dfSprite>(button, "LockSprite");
        }
        AddChild<dfButton>(dialog, "Prev" + item + "sButton");
        AddChild<dfButton>(dialog, "Next" + item + "sButton");
        AddChild<dfLabel>(dialog, item + "Name");
        AddChild<dfScrollPanel>(dialog, item + "DescriptionScrollPanel");
        AddChild<dfLabel>(dialog, item + "DescriptionText");
        AddChild<dfTextureSprite>(dialog, "SignatureAbility").gameObject.AddComponent<TToolTip>();
        AddChild<dfLabel>(dialog, "AbilityDescription");
        dialog.AddComponent<TDialog>();
        return dialog;
    }

    static T AddChild<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        // A new GameObject always carries a Transform, so AddChild<Transform> returns that
        // existing one instead of adding a second.
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }
}
