/*
 * Drives the hangar's top bar. InitTopBar must run first: it stores the parent controller and
 * finds the child widgets by name. After that, each Update refreshes the scrap and war asset
 * counts, the XP bar, the level label and the level-up claim indicator from PlayerCampaignData,
 * and sends the Escape key to the back handler. The button handlers hand their work to the
 * parent's DialogUIController. Backing out of the mech screen asks for confirmation, then saves
 * and loads the start screen.
 */
using UnityEngine;
using System.Collections;

public class HangerUITopBar : MonoBehaviour
{
	/// <summary>
	/// Localisation IDs for the back-to-title confirmation dialog, created in InitTopBar and passed
	/// together to the OK/Cancel dialog.
	/// </summary>
	private L11nId BackToTitleDialogTitleLocID;
	private L11nId BackToTitleDialogMessageLocID;
	private L11nId BackToTitleDialogOkTextLocID;
	private L11nId BackToTitleDialogCancelLocID;

	private HangerUIController ParentController { get; set; }
	private DialogUIController DialogUIController { get; set; }

	private dfControl TopBarControl { get; set; }

	private dfLabel CurrentScrapLabel { get; set; }
	private dfLabel CurrentWarAssetsLabel { get; set; }

	private dfProgressBar XPBar { get; set; }
	private dfLabel PlayerLevelLabel { get; set; }
	private dfButton LevelUpButton { get; set; }
	private ParticleSystem LevelUpParticleSystem { get; set; }
	private dfLabel NumLevelsToClaim { get; set; }

	public void InitTopBar(HangerUIController parentController)
	{
		ParentController = parentController;

		TopBarControl = GetComponent<dfControl>();

		DialogUIController = GameObject.Find("DialogUIController").GetComponent<DialogUIController>();

		BackToTitleDialogTitleLocID = new L11nId("GenericDialogueBackToTitleTitle");
		BackToTitleDialogMessageLocID = new L11nId("GenericDialogueBackToTitleMessage");
		BackToTitleDialogOkTextLocID = new L11nId("GenericDialogueBackToTitleOkText");
		BackToTitleDialogCancelLocID = new L11nId("GenericDialogueBackToTitleCancelText");

		// Each lookup searches the whole hierarchy below this object by child name, so a renamed
		// child in the scene is no longer found.
		CurrentScrapLabel = GameUtils.FindChildOfTransformRecursive(transform, "ScrapMaterialsText").GetComponent<dfLabel>();
		CurrentWarAssetsLabel = GameUtils.FindChildOfTransformRecursive(transform, "WarAssetsText").GetComponent<dfLabel>();
		XPBar = GameUtils.FindChildOfTransformRecursive(transform, "XPBar").GetComponent<dfProgressBar>();
		PlayerLevelLabel = GameUtils.FindChildOfTransformRecursive(transform, "LevelLabel").GetComponent<dfLabel>();
		LevelUpButton = GameUtils.FindChildOfTransformRecursive(transform, "LevelUpButton").GetComponent<dfButton>();
		LevelUpParticleSystem = GameUtils.FindChildOfTransformRecursive(transform, "LevelUpRewardParticleSystem").GetComponent<ParticleSystem>();
		NumLevelsToClaim = GameUtils.FindChildOfTransformRecursive(transform, "NumLevelsToClaim").GetComponent<dfLabel>();
	}

	void Update()
	{
		// Nothing is refreshed until InitTopBar has stored the parent controller, so the bar stays
		// inert before initialisation.
		if(ParentController == null)
			return;

		// The n0 format groups thousands and drops decimals, e.g. 12345 shows as 12,345 under a
		// culture that uses commas.
		CurrentScrapLabel.Text = string.Format("{0:n0}", PlayerCampaignData.Instance.CurrentScrap);
		CurrentWarAssetsLabel.Text = string.Format("{0:n0}", PlayerCampaignData.Instance.CurrentWarAssets);

		// The range is fixed at 0 to 1, so ProgressToNextLevel is shown directly as a fraction.
		XPBar.MinValue = 0.0f;
		XPBar.MaxValue = 1.0f;
		XPBar.Value = PlayerCampaignData.Instance.ProgressToNextLevel;

		PlayerLevelLabel.Text = PlayerCampaignData.Instance.CurrentLevel.ToString();

		// The button and particles change only when the claim state flips, so Play and Stop are
		// not restarted every frame while unclaimed levels remain.
		if(PlayerCampaignData.Instance.NumLevelsClaimed < PlayerCampaignData.Instance.CurrentLevel)
		{
			if(!LevelUpButton.IsEnabled)
			{
				LevelUpButton.IsEnabled = true;
				LevelUpParticleSystem.Play(true);
			}
		}
		else
		{
			if(LevelUpButton.IsEnabled)
			{
				LevelUpButton.IsEnabled = false;
				LevelUpParticleSystem.Stop(true);
			}
		}

		// E.g. CurrentLevel 5 with 3 levels claimed gives 2, so the badge shows "2"; it is hidden
		// once the count reaches 0.
		int numLevelsToClaim = PlayerCampaignData.Instance.CurrentLevel - PlayerCampaignData.Instance.NumLevelsClaimed;

		NumLevelsToClaim.IsVisible = numLevelsToClaim > 0;
		NumLevelsToClaim.Text = numLevelsToClaim.ToString();

		// Escape acts only while no dialog is active, so it is not taken as a back press while a
		// dialog is open.
		if(Input.GetKeyDown(KeyCode.Escape) && !DialogUIController.AreDialogsActive)
		{
			OnBackButtonClicked();
		}
	}

	public void OnBackButtonClicked()
	{
		// Clicks are ignored while a screen transition is still running.
		if(ParentController.ScreenTransitionTimer > 0.0f)
			return;

		// On the mech screen a back press asks for confirmation before leaving, on the map screen
		// it switches main screens, and on any other screen it does nothing.
		if(ParentController.CurrentlyOpenScreen == HangerUIController.ScreenType.MechScreen)
		{
			ParentController.DialogUIController.ShowGenericChoiceDialog_OKCancel(BackToTitleDialogTitleLocID, BackToTitleDialogMessageLocID, BackToTitleDialogOkTextLocID, BackToTitleDialogCancelLocID, SoundSettings.GameSFX.BackToTitleDialogue_Quit, SoundSettings.GameSFX.BackToTitleDialogue_CancelButton, BackDialogCallback);

		}
		else if(ParentController.CurrentlyOpenScreen == HangerUIController.ScreenType.MapScreen)
		{
			ParentController.SwitchMainScreens();
		}
	}

	void BackDialogCallback(DialogUI_GenericChoiceDialog.DialogChoice dialogChoice)
	{
		// Cancel does nothing. On OK the ambience fade starts, campaign data is saved, and only
		// then is the start screen loaded.
		if(dialogChoice == DialogUI_GenericChoiceDialog.DialogChoice.OK)
		{
			ParentController.TriggerAmbienceSoundFadeOut();

			SaveSystem.Instance.SaveCampaignData();

			LevelLoader.Instance.LoadLevel("Game_StartScreen");
		}
	}

	public void OnStatsButtonClicked()
	{
		ParentController.DialogUIController.ShowStatsScreenDialog();
	}

	public void OnSettingsButtonClicked()
	{
		ParentController.DialogUIController.ShowSettingsScreenDialog();
	}

	public void OnLevelUpButtonClicked()
	{
		// Pressing again while the level-up dialog is already showing does nothing.
		if(ParentController.DialogUIController.CurrentDialogOpen != null && ParentController.DialogUIController.CurrentDialogOpen.GetType() == typeof(DialogUI_LevelUpDialog))
			return;

		// Cancels any pending delayed open, so repeated clicks while a dialog is closing cannot
		// open the level-up dialog twice.
		StopCoroutine("OnWaitForOpenDialogToCloseForLevelUpScreen");

		// Another open dialog is hidden first, and the level-up dialog opens half a second later
		// so the hide can finish.
		if(ParentController.DialogUIController.CurrentDialogOpen)
		{
			ParentController.DialogUIController.HideCurrentDialog();
			StartCoroutine("OnWaitForOpenDialogToCloseForLevelUpScreen");
		}
		else
		{
			ParentController.DialogUIController.ShowLevelUpSelectionDialog();
		}
	}

	IEnumerator OnWaitForOpenDialogToCloseForLevelUpScreen()
	{
		yield return new WaitForSeconds(0.5f);

		ParentController.DialogUIController.ShowLevelUpSelectionDialog();
	}

	public void BringToFront()
	{
		TopBarControl.BringToFront();
	}
}
