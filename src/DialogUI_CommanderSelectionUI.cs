/*
 * Shows a row of five commander slots that pages through the campaign's playable commanders one
 * entry per click, plus a detail area for the selected commander. Each slot stores its own
 * absolute itemIndex into PlayableCommanders. Prev and Next shift every index by one, and
 * RefreshCharacterSelectRow hides slots that fall out of range and shows either locked or unlocked
 * art. Clicking an unlocked slot sets CurrentlySelectedCommander, which UpdateDialog copies into
 * the detail widgets every frame and uses to enable the paging buttons. Closing with save passes
 * the commander to StartScreenController and, after half a second, asks ParentController for the
 * next dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogUI_CommanderSelectionUI : DialogUIBase
{

	private StartScreenController StartScreenController { get; set; }

	private CommanderDefinition CurrentlySelectedCommander { get; set; }

	/// <summary>
	/// The slot count; the hierarchy must contain children CommanderButton1 to CommanderButton5.
	/// </summary>
	private const int NumCharacterToSelectPerPage = 5;

	private class CharacterSelectionItem
	{
		public dfButton			SelectionButton;
		public dfTextureSprite	CharacterImage;
		public dfLabel			CharacterName;
		public dfSprite			LockImage;
		/// <summary>
		/// An absolute index into PlayableCommanders, not a slot position; it starts equal to the
		/// slot number and can leave the list's range after paging.
		/// </summary>
		public int				itemIndex;
	}
	
	private CharacterSelectionItem[] CharacterSelectionItems;

	private dfLabel SelectedCharacterName;
	private dfLabel SelectedCharacterDescription;
	private dfTextureSprite SelectedChracterLargePortrait;
	private dfScrollPanel SelectedCharacterDesriptionScrollPanel;

	private dfTextureSprite SignatureAbilityIcon;
	private PassiveAbilityToolTipData SignatureAbilityToolTipData;
	private dfLabel SignatureAbilityDescription;

	private dfButton PrevButton;
	private dfButton NextButton;

	private L11nId LockedTextLocText;

	protected override void InitDialogSpecific()
	{
		// OnBeforeShowDialog reads PlayableCommanders[0], so an empty list is rejected at init
		// instead.
		if (CampaignData.CurrentCampaign.PlayableCommanders.Count == 0) { throw new System.InvalidOperationException("No Commanders added to Campaign"); }

		StartScreenController = Object.FindObjectOfType<StartScreenController>();
		// The selection stays null until the first show, which picks the first commander.
		CurrentlySelectedCommander = null;

		CharacterSelectionItems = new CharacterSelectionItem[NumCharacterToSelectPerPage];
		LockedTextLocText = new L11nId("StartScreenPlayableCommanderMechLocked");

		for (int i = 0 ; i < NumCharacterToSelectPerPage ; i++)
		{
			CharacterSelectionItems[i] = new CharacterSelectionItem();
			CharacterSelectionItems[i].itemIndex		= i;
			// Child names are 1-based: slot 0 looks up "CommanderButton1". The name label, button
			// and lock sprite are then searched under that sprite's transform.
			CharacterSelectionItems[i].CharacterImage	= GameUtils.FindChildOfTransformRecursive(transform, "CommanderButton"+(i+1)).GetComponent<dfTextureSprite>();
			CharacterSelectionItems[i].CharacterName	= GameUtils.FindChildOfTransformRecursive(CharacterSelectionItems[i].CharacterImage.transform, "NameText").GetComponent<dfLabel>();
			CharacterSelectionItems[i].SelectionButton	= GameUtils.FindChildOfTransformRecursive(CharacterSelectionItems[i].CharacterImage.transform, "PortrateFrameButton").GetComponent<dfButton>();
			CharacterSelectionItems[i].LockImage		= GameUtils.FindChildOfTransformRecursive(CharacterSelectionItems[i].CharacterImage.transform, "LockSprite").GetComponent<dfSprite>();
			CharacterSelectionItems[i].SelectionButton.Click += OnCharacterSelectButtonClicked;
		}

		PrevButton = GameUtils.FindChildOfTransformRecursive(transform, "PrevCommandersButton").GetComponent<dfButton>();
		NextButton = GameUtils.FindChildOfTransformRecursive(transform, "NextCommandersButton").GetComponent<dfButton>();
		PrevButton.Click += OnPrevButtonClicked;
		NextButton.Click += OnNextButtonClicked;

		SelectedCharacterName				= GameUtils.FindChildOfTransformRecursive(transform, "CommanderName").GetComponent<dfLabel>();
		SelectedCharacterDescription		= GameUtils.FindChildOfTransformRecursive(transform, "CommanderDescriptionText").GetComponent<dfLabel>();
		SelectedChracterLargePortrait		= GameUtils.FindChildOfTransformRecursive(transform, "CharacterFullArt").GetComponent<dfTextureSprite>();
		SelectedCharacterDesriptionScrollPanel = GameUtils.FindChildOfTransformRecursive(transform, "CommanderDescriptionScrollPanel").GetComponent<dfScrollPanel>();

		SignatureAbilityIcon				= GameUtils.FindChildOfTransformRecursive(transform, "SignatureAbility").GetComponent<dfTextureSprite>();
		SignatureAbilityDescription			= GameUtils.FindChildOfTransformRecursive(transform, "AbilityDescription").GetComponent<dfLabel>();
		SignatureAbilityToolTipData			= SignatureAbilityIcon.GetComponent<PassiveAbilityToolTipData>();
		
		RefreshCharacterSelectRow();
	}

	protected override void UpdateDialog()
	{
		if (CurrentlySelectedCommander == null) { return; }

		SelectedCharacterName.Text				= CurrentlySelectedCommander.GetCommanderFullName();
		SelectedCharacterDescription.Text		= CurrentlySelectedCommander.CommanderDescription;
		SelectedChracterLargePortrait.Texture	= CurrentlySelectedCommander.CommanderLargeCharSelectPortrait;

		if (CurrentlySelectedCommander.CommanderSignaturePassiveAbility != null)
		{
			// A signature ability is displayed only if it is passive and unrestricted; anything
			// else gets an inline error text and no icon or tooltip.
			if (CurrentlySelectedCommander.CommanderSignaturePassiveAbility.AbilityType == AbilityDefinition.AbilityTypes.Passive && 
			    CurrentlySelectedCommander.CommanderSignaturePassiveAbility.PassiveAbilitySubsystemRestriction == AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction)
			{
				SignatureAbilityIcon.Texture			= CurrentlySelectedCommander.CommanderSignaturePassiveAbility.AbilityIcon;
				SignatureAbilityDescription.Text		= CurrentlySelectedCommander.CommanderSignaturePassiveAbility.AbilityDescription;
				SignatureAbilityToolTipData.AbilityData	= CurrentlySelectedCommander.CommanderSignaturePassiveAbility;
			}
			else
			{
				SignatureAbilityIcon.Texture			= null;
				SignatureAbilityToolTipData.AbilityData	= null;
				SignatureAbilityDescription.Text		= "Error: Skill invalid for commander (Needs to be a passive skill, not restricted to a mech subsystem)";
			}
		}
		else
		{
			SignatureAbilityIcon.Texture			= null;
			SignatureAbilityToolTipData.AbilityData	= null;
			SignatureAbilityDescription.Text		= "Error: No skill selected for commander";
		}

		// Example: with 7 commanders and two Next clicks, the slots hold indices 2 to 6; Prev is
		// enabled (2 > 0) and Next is disabled (6 < 6 is false).
		PrevButton.IsEnabled = CharacterSelectionItems[0].itemIndex > 0;
		// With 5 or fewer commanders the last slot's index, 4, is already at or past the end, so
		// Next starts disabled.
		NextButton.IsEnabled = CharacterSelectionItems[NumCharacterToSelectPerPage-1].itemIndex < CampaignData.CurrentCampaign.PlayableCommanders.Count - 1;
	}

	protected override void OnBeforeShowDialog()
	{
		if (CurrentlySelectedCommander == null)
		{
			// A previous selection is kept across reopenings; only the first show falls back to
			// index 0.
			CurrentlySelectedCommander = CampaignData.CurrentCampaign.PlayableCommanders[0];
		}
		RefreshCharacterSelectRow();
	}

	protected override void OnBeforeHideDialog(bool saveChanges)
	{
		if (saveChanges)
		{
			// Stopping before starting keeps repeated saves from queueing two follow-up dialogs.
			StopCoroutine("OnActivateIroncastSelectScreen");
			StartCoroutine("OnActivateIroncastSelectScreen");
			// The selection is handed over at once, while the next dialog opens only after the
			// coroutine's delay.
			StartScreenController.SetSelectedCommander(CurrentlySelectedCommander);
		}
	}


	private void RefreshCharacterSelectRow()
	{
		for (int i = 0 ; i < NumCharacterToSelectPerPage ; i++)
		{
			CharacterSelectionItem charItem = CharacterSelectionItems[i];
			// Slots outside the list are hidden instead of indexed, which covers the empty tail of
			// the last page.
			if (charItem.itemIndex >= CampaignData.CurrentCampaign.PlayableCommanders.Count || charItem.itemIndex < 0)
			{
				charItem.CharacterImage.IsVisible = false;
			}
			else
			{
				charItem.CharacterImage.IsVisible = true;
				CommanderDefinition characterDef = CampaignData.CurrentCampaign.PlayableCommanders[charItem.itemIndex];

				// Lock state depends on the player's persistent global level, so it is
				// re-evaluated on every refresh.
				bool Locked = CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsCommanderLocked(characterDef, IroncastPersistentData.Instance.CurrentGlobalLevel);

				if (Locked)
				{
					charItem.CharacterImage.Texture			= characterDef.CommanderSmallCharSelectLockedPortrait;
					charItem.LockImage.IsVisible = true;

					charItem.CharacterName.Text				= LockedTextLocText.GetLocalisedString();
					charItem.CharacterName.Color			= Color.white;
					// A locked slot shows the localised locked text, and its button is disabled so
					// OnCharacterSelectButtonClicked cannot select it.
					charItem.SelectionButton.IsEnabled		= false;
				}
				else
				{
					charItem.CharacterImage.Texture			= characterDef.CommanderSmallCharSelectPortrait;
					charItem.CharacterName.Text				= characterDef.GetCommanderFullName();
					charItem.LockImage.IsVisible = false;

					charItem.CharacterName.Color			= characterDef.CommanderSelectionNameTint;
					charItem.SelectionButton.IsEnabled		= true;
				}
			}
		}
	}

	/// <summary>
	/// This handler shifts the indices without a range check; the bounds come only from
	/// UpdateDialog enabling or disabling the paging buttons.
	/// </summary>
	void OnNextButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
	{
		for (int i = 0 ; i < NumCharacterToSelectPerPage ; i++)
		{
			CharacterSelectionItems[i].itemIndex++;
		}
		RefreshCharacterSelectRow();
	}

	void OnPrevButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
	{
		for (int i = 0 ; i < NumCharacterToSelectPerPage ; i++)
		{
			CharacterSelectionItems[i].itemIndex--;
		}
		RefreshCharacterSelectRow();
	}

	void OnCharacterSelectButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
	{
		for (int i = 0 ; i < NumCharacterToSelectPerPage ; i++)
		{
			// The clicked slot is found by comparing the sender with each stored button reference.
			if (control == CharacterSelectionItems[i].SelectionButton)
			{
				CurrentlySelectedCommander = CampaignData.CurrentCampaign.PlayableCommanders[CharacterSelectionItems[i].itemIndex];

				// ARGH LABLE SCROLL BUG WORKAROUND CHANGE EVEN LESS
				SelectedCharacterDescription.Text				= CurrentlySelectedCommander.CommanderDescription;
				// Zeroing the label position, forcing layout and resetting the scroll panel makes
				// the new description start at the top of the scroll area.
				SelectedCharacterDescription.RelativePosition	= Vector3.zero;
				SelectedCharacterDescription.PerformLayout();
				SelectedCharacterDesriptionScrollPanel.Reset();
				SoundSettings.PlaySound(SoundSettings.GameSFX.CommanderDialogue_CommanderButton);

			}
		}
	}

	IEnumerator OnActivateIroncastSelectScreen()
	{
		// This wait uses scaled time, so the delay stretches or stalls with Time.timeScale.
		yield return new WaitForSeconds(0.50f);
		ParentController.ShowIroncastSelectDialog();
	}



}
