/*
 * Lets the player pick a mech from the current campaign's PlayableMechs on the start screen, then
 * starts a new game with it. Five slots show a window of that list; each slot keeps its own
 * itemIndex, and Prev and Next shift all five by one before RefreshIroncastSelectRow redraws
 * icons, names and locks. Picking a slot sets CurrentlySelectedMech, which UpdateDialog shows as
 * name, description and signature active ability, and RefreshPreviewMech builds as a model in
 * front of a preview camera. Hiding with saveChanges hands the mech to StartScreenController and
 * starts the game.
 */
using UnityEngine;

public class DialogUI_IroncastSelectionUI : DialogUIBase
{

	private StartScreenController StartScreenController { get; set; }

	private PlayerMechDefinition CurrentlySelectedMech { get; set; }

	private const int NumIroncastsToSelectPerPage = 5;

	private class IroncastSelectionItem
	{
		public dfButton			SelectionButton;
		public dfTextureSprite	IroncastImage;
		public dfLabel			IroncastName;
		public dfSprite			LockImage;
		/// <summary>
		/// Index into PlayableMechs that this slot shows; it starts at the slot's own number and
		/// may run past either end of the list, where the slot is hidden.
		/// </summary>
		public int				itemIndex;
	}
	
	private IroncastSelectionItem[] IroncastSelectionItems;

	private dfLabel SelectedIroncastName;
	private dfLabel SelectedIroncastDescription;
	private dfScrollPanel SelectedIroncastDesriptionScrollPanel;

	private dfTextureSprite SignatureAbilityIcon;
	private ActiveAbilityToolTipData SignatureAbilityToolTipData;
	private dfLabel SignatureAbilityDescription;

	private dfButton PrevButton;
	private dfButton NextButton;

	// the selected mech is built in front of this camera, sized by the mech's MechPreviewCameraSize
	private Camera PreviewCamera;
	private Transform PreviewMechSpawnPos;
	private WorldMechManager PreviewMech;

	private L11nId LockedTextLocText;

	protected override void InitDialogSpecific()
	{
		// An empty list is refused at once because OnBeforeShowDialog picks PlayableMechs[0] as
		// the default selection.
		if (CampaignData.CurrentCampaign.PlayableMechs.Count == 0) { throw new System.InvalidOperationException("No Ironcasts added to Campaign"); }

		StartScreenController = Object.FindObjectOfType<StartScreenController>();
		CurrentlySelectedMech = null;

		IroncastSelectionItems = new IroncastSelectionItem[NumIroncastsToSelectPerPage];
		LockedTextLocText = new L11nId("StartScreenPlayableCommanderMechLocked");

		for (int i = 0 ; i < NumIroncastsToSelectPerPage ; i++)
		{
			IroncastSelectionItems[i] = new IroncastSelectionItem();
			IroncastSelectionItems[i].itemIndex			= i;
			// Slot children are numbered from 1 ("IroncastButton1" for slot 0); a missing child
			// makes the lookup return null, and GetComponent on it throws a
			// NullReferenceException.
			IroncastSelectionItems[i].IroncastImage		= GameUtils.FindChildOfTransformRecursive(transform, "IroncastButton"+(i+1)).GetComponent<dfTextureSprite>();
			IroncastSelectionItems[i].IroncastName		= GameUtils.FindChildOfTransformRecursive(IroncastSelectionItems[i].IroncastImage.transform, "NameText").GetComponent<dfLabel>();
			IroncastSelectionItems[i].SelectionButton	= GameUtils.FindChildOfTransformRecursive(IroncastSelectionItems[i].IroncastImage.transform, "PortrateFrameButton").GetComponent<dfButton>();
			IroncastSelectionItems[i].LockImage			= GameUtils.FindChildOfTransformRecursive(IroncastSelectionItems[i].IroncastImage.transform, "LockSprite").GetComponent<dfSprite>();
			IroncastSelectionItems[i].SelectionButton.Click += OnIroncastSelectButtonClicked;
		}

		PrevButton = GameUtils.FindChildOfTransformRecursive(transform, "PrevIroncastsButton").GetComponent<dfButton>();
		NextButton = GameUtils.FindChildOfTransformRecursive(transform, "NextIroncastsButton").GetComponent<dfButton>();
		PrevButton.Click += OnPrevButtonClicked;
		NextButton.Click += OnNextButtonClicked;

		SelectedIroncastName					= GameUtils.FindChildOfTransformRecursive(transform, "IroncastName").GetComponent<dfLabel>();
		SelectedIroncastDescription				= GameUtils.FindChildOfTransformRecursive(transform, "IroncastDescriptionText").GetComponent<dfLabel>();
		SelectedIroncastDesriptionScrollPanel	= GameUtils.FindChildOfTransformRecursive(transform, "IroncastDescriptionScrollPanel").GetComponent<dfScrollPanel>();

		SignatureAbilityIcon				= GameUtils.FindChildOfTransformRecursive(transform, "SignatureAbility").GetComponent<dfTextureSprite>();
		SignatureAbilityDescription			= GameUtils.FindChildOfTransformRecursive(transform, "AbilityDescription").GetComponent<dfLabel>();
		SignatureAbilityToolTipData			= SignatureAbilityIcon.GetComponent<ActiveAbilityToolTipData>();

		PreviewCamera						= GameUtils.FindChildOfTransformRecursive(transform, "IroncastPreviewCamera").GetComponent<Camera>();
		PreviewMechSpawnPos					= GameUtils.FindChildOfTransformRecursive(PreviewCamera.transform, "IroncastPreviewMechSpawnPos");
		// Stays off until RefreshPreviewMech has a mech in front of it.
		PreviewCamera.enabled				= false;
		
		RefreshIroncastSelectRow();
	}

	protected override void UpdateDialog()
	{
		if (CurrentlySelectedMech == null) { return; }

		SelectedIroncastName.Text				= CurrentlySelectedMech.MechName;
		SelectedIroncastName.Color				= CurrentlySelectedMech.MechSelectionNameTint;
		SelectedIroncastDescription.Text		= CurrentlySelectedMech.MechDescription;

		// The mech's signature ability must be Active; a passive one or none clears the icon and
		// tooltip and puts an error text in the description instead.
		if (CurrentlySelectedMech.MechSignatureActiveAbility != null)
		{
			if (CurrentlySelectedMech.MechSignatureActiveAbility.AbilityType == AbilityDefinition.AbilityTypes.Active)
			{
				SignatureAbilityIcon.Texture			= CurrentlySelectedMech.MechSignatureActiveAbility.AbilityIcon;
				SignatureAbilityDescription.Text		= CurrentlySelectedMech.MechSignatureActiveAbility.AbilityDescription;
				SignatureAbilityToolTipData.AbilityData	= CurrentlySelectedMech.MechSignatureActiveAbility;
			}
			else
			{
				SignatureAbilityIcon.Texture			= null;
				SignatureAbilityToolTipData.AbilityData	= null;
				SignatureAbilityDescription.Text		= "Error: Skill invalid for ironcast (Needs to be an active skill)";
			}
		}
		else
		{
			SignatureAbilityIcon.Texture			= null;
			SignatureAbilityToolTipData.AbilityData	= null;
			SignatureAbilityDescription.Text		= "Error: No skill selected for ironcast";
		}

		// Paging moves one mech at a time: with 7 mechs and slots on 0 to 4, Prev is off and Next
		// on (4 < 6); after two Next clicks the slots hold 2 to 6 and Next turns off (6 < 6 is
		// false).
		PrevButton.IsEnabled = IroncastSelectionItems[0].itemIndex > 0;
		NextButton.IsEnabled = IroncastSelectionItems[NumIroncastsToSelectPerPage-1].itemIndex < CampaignData.CurrentCampaign.PlayableMechs.Count - 1;
	}

	protected override void OnBeforeShowDialog()
	{
		if (CurrentlySelectedMech == null)
		{
			// A mech chosen earlier is kept when the dialog is shown again.
			CurrentlySelectedMech = CampaignData.CurrentCampaign.PlayableMechs[0];
		}
		RefreshIroncastSelectRow();
		RefreshPreviewMech();
	}

	protected override void OnBeforeHideDialog(bool saveChanges)
	{
		PreviewCamera.enabled = false;
		// The preview model goes on every hide, whether or not the choice is kept.
		if (PreviewMech)
		{
			Destroy(PreviewMech.gameObject);
		}

		if (saveChanges)
		{
			// The mech must be handed over before StartNewGame so the new game uses it.
			StartScreenController.SetSelectedMech(CurrentlySelectedMech);
			StartScreenController.StartNewGame();
		}
	}


	private void RefreshIroncastSelectRow()
	{
		for (int i = 0 ; i < NumIroncastsToSelectPerPage ; i++)
		{
			IroncastSelectionItem ironcastItem = IroncastSelectionItems[i];
			// Out-of-range slots are hidden; with 3 mechs, slots 3 and 4 (while unshifted)
			// disappear.
			if (ironcastItem.itemIndex >= CampaignData.CurrentCampaign.PlayableMechs.Count || ironcastItem.itemIndex < 0)
			{
				ironcastItem.IroncastImage.IsVisible = false;
			}
			else
			{
				ironcastItem.IroncastImage.IsVisible = true;
				PlayerMechDefinition mechDef = CampaignData.CurrentCampaign.PlayableMechs[ironcastItem.itemIndex];
				// The icons come from the blueprint's first chassis, so every playable mech needs
				// at least one.
				MechChassisDefinition chassis = mechDef.MechBlueprint.ChassisToChooseFrom[0];

				// Whether a mech is locked depends on the player's current global level, so the
				// row can change between showings.
				bool Locked = CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsIroncastLocked(mechDef, IroncastPersistentData.Instance.CurrentGlobalLevel);

				if (Locked)
				{
					ironcastItem.IroncastImage.Texture		= chassis.MechLockedIcon;
					ironcastItem.LockImage.IsVisible = true;

					ironcastItem.IroncastName.Text			= LockedTextLocText.GetLocalisedString();
					ironcastItem.IroncastName.Color			= Color.white;
					// A locked slot shows the lock sprite and the localised locked text in white,
					// and its button is disabled so it can't become the selection.
					ironcastItem.SelectionButton.IsEnabled	= false;
				}
				else
				{
					ironcastItem.IroncastImage.Texture		= chassis.MechIcon;
					ironcastItem.IroncastName.Text			= mechDef.MechName;
					ironcastItem.LockImage.IsVisible = false;

					ironcastItem.IroncastName.Color			= mechDef.MechSelectionNameTint;
					ironcastItem.SelectionButton.IsEnabled	= true;
				}
			}
		}
	}

	/// <summary>
	/// Builds the selected mech in front of the preview camera (as the hangar builds the player's), framed by its camera size
	/// </summary>
	private void RefreshPreviewMech()
	{
		if (PreviewMech)
		{
			// The old model is destroyed first so only one preview exists at a time.
			Destroy(PreviewMech.gameObject);
		}

		GameObject mechGO = new GameObject("Mech");
		mechGO.transform.position = PreviewMechSpawnPos.position;
		PreviewMech = mechGO.AddComponent<WorldMechManager>();
		PreviewMech.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		PreviewMech.InitWorldMech(null, MechData.CreateNewMechFromMechBlueprint(CurrentlySelectedMech.MechBlueprint));

		// Each mech sets its own orthographic size, so the preview frame fits that mech.
		PreviewCamera.orthographicSize = CurrentlySelectedMech.MechPreviewCameraSize;
		PreviewCamera.enabled = true;
	}

	void OnNextButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// No bound is checked here; the range is kept by UpdateDialog enabling Next only while the
		// last slot is before the last mech.
		for (int i = 0 ; i < NumIroncastsToSelectPerPage ; i++)
		{
			IroncastSelectionItems[i].itemIndex++;
		}
		RefreshIroncastSelectRow();
	}

	void OnPrevButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
	{
		for (int i = 0 ; i < NumIroncastsToSelectPerPage ; i++)
		{
			IroncastSelectionItems[i].itemIndex--;
		}
		RefreshIroncastSelectRow();
	}

	void OnIroncastSelectButtonClicked(dfControl control, dfMouseEventArgs mouseEvent)
	{
		for (int i = 0 ; i < NumIroncastsToSelectPerPage ; i++)
		{
			// The clicked control is matched against each slot's button to find which mech in the
			// window was chosen.
			if (control == IroncastSelectionItems[i].SelectionButton)
			{
				CurrentlySelectedMech = CampaignData.CurrentCampaign.PlayableMechs[IroncastSelectionItems[i].itemIndex];

				// same label scroll workaround as the commander select
				SelectedIroncastDescription.Text				= CurrentlySelectedMech.MechDescription;
				// Moving the label back, laying it out again and resetting the panel makes the new
				// description start at its top rather than where the previous one was scrolled.
				SelectedIroncastDescription.RelativePosition	= Vector3.zero;
				SelectedIroncastDescription.PerformLayout();
				SelectedIroncastDesriptionScrollPanel.Reset();
				RefreshPreviewMech();
				SoundSettings.PlaySound(SoundSettings.GameSFX.IroncastDialogue_IroncastButton);
			}
		}
	}



}
