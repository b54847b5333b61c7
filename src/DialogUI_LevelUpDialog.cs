/*
 * Runs the level-up reward dialog, where the player picks one of up to three offered abilities.
 * InitDialogSpecific finds the child controls once and builds five slot records.
 * OnBeforeShowDialog clears the choice, places the offered abilities in centred slots and fills
 * the health-increase label. UpdateDialog then redraws each slot from its AbilityDef and the
 * shared CurrentAbilityChoice, which OnClickAbilityButton sets. OnBeforeHideDialog stores the
 * choice and saves the campaign when changes are kept.
 */
using System;
using UnityEngine;

public class DialogUI_LevelUpDialog : DialogUIBase
{
	/// <summary>
	/// One icon variant inside a slot, holding its texture, click button and selection highlight.
	/// </summary>
	private class AbilityItem
	{
		public dfTextureSprite AbilitySprite;

		public dfButton AbilityButton;

		public dfSprite AbilitySelectedSprite;
	}

	/// <summary>
	/// One of the five slots. Each slot holds both a passive and an active variant, and
	/// UpdateDialog shows the one that matches AbilityDef's type; a null AbilityDef hides the whole
	/// slot.
	/// </summary>
	private class AbilitySelectionItem
	{
		public dfPanel AbilityItemPanel;

		public AbilityItem PassiveAbilityItem;

		public AbilityItem ActiveAbilityItem;

		public dfLabel AbilityTypeLabel;

		public AbilityDefinition AbilityDef;

		public PassiveAbilityToolTipData PassiveAbilityData;

		public ActiveAbilityToolTipData ActiveAbilityData;
	}

	private dfButton OKButton;

	/// <summary>
	/// Stays null until an ability button is clicked, and the OK button is disabled while it is
	/// null.
	/// </summary>
	private AbilityDefinition CurrentAbilityChoice;

	private dfTextureSprite CommanderPortrait;

	private dfLabel MechHealthIncreaseLabel;

	/// <summary>
	/// The slots are indexed left to right, matching the child panels AbilityA to AbilityE.
	/// Elements stay null until InitDialogSpecific fills them.
	/// </summary>
	private AbilitySelectionItem[] AbilityItems = new AbilitySelectionItem[5];

	private L11nId GeneralActiveAbilityTypeLocText;

	private L11nId GeneralPassiveAbilityTypeLocText;

	private L11nId WeaponPassiveAbilityTypeLocText;

	private L11nId ShieldPassiveAbilityTypeLocText;

	private L11nId DrivePassiveAbilityTypeLocText;

	private L11nId LevelUpDialogHealthIncreaseText;

	protected override void InitDialogSpecific()
	{
		CurrentAbilityChoice = null;
		// Every slot has to be built here before UpdateDialog or OnBeforeShowDialog index into the
		// array.
		SetUpAbilityItem("AbilityA", out AbilityItems[0]);
		SetUpAbilityItem("AbilityB", out AbilityItems[1]);
		SetUpAbilityItem("AbilityC", out AbilityItems[2]);
		SetUpAbilityItem("AbilityD", out AbilityItems[3]);
		SetUpAbilityItem("AbilityE", out AbilityItems[4]);
		GeneralActiveAbilityTypeLocText = new L11nId("HangerActiveAbilityTypeText");
		GeneralPassiveAbilityTypeLocText = new L11nId("HangerGeneralPassiveAbilityTypeText");
		WeaponPassiveAbilityTypeLocText = new L11nId("HangerWeaponPassiveAbilityTypeText");
		ShieldPassiveAbilityTypeLocText = new L11nId("HangerShieldPassiveAbilityTypeText");
		DrivePassiveAbilityTypeLocText = new L11nId("HangerDrivePassiveAbilityTypeText");
		LevelUpDialogHealthIncreaseText = new L11nId("LevelUpDialogHealthIncreaseText");
		OKButton = GameUtils.FindChildOfTransformRecursive(base.transform, "OKButton").GetComponent<dfButton>();
		CommanderPortrait = GameUtils.FindChildOfTransformRecursive(base.transform, "CommanderPortrait").GetComponent<dfTextureSprite>();
		MechHealthIncreaseLabel = GameUtils.FindChildOfTransformRecursive(base.transform, "IroncastHealthIncrease").GetComponent<dfLabel>();
		CanQuitWithEscKey = false;
	}

	protected override void UpdateDialog()
	{
		for (int i = 0; i < AbilityItems.Length; i++)
		{
			// A slot with no offered ability is hidden and made non-interactive, so its buttons
			// cannot set a choice.
			if (AbilityItems[i].AbilityDef == null)
			{
				AbilityItems[i].AbilityItemPanel.IsVisible = false;
				AbilityItems[i].AbilityItemPanel.IsInteractive = false;
				continue;
			}
			AbilityItems[i].AbilityItemPanel.IsVisible = true;
			AbilityItems[i].AbilityItemPanel.IsInteractive = true;
			switch (AbilityItems[i].AbilityDef.AbilityType)
			{
			case AbilityDefinition.AbilityTypes.Active:
				AbilityItems[i].AbilityTypeLabel.Text = GeneralActiveAbilityTypeLocText.GetLocalisedString();
				AbilityItems[i].PassiveAbilityItem.AbilitySprite.IsVisible = false;
				AbilityItems[i].PassiveAbilityItem.AbilitySprite.IsInteractive = false;
				AbilityItems[i].ActiveAbilityItem.AbilitySprite.IsVisible = true;
				AbilityItems[i].ActiveAbilityItem.AbilitySprite.IsInteractive = true;
				break;
			case AbilityDefinition.AbilityTypes.Passive:
				// The type label tells which subsystems a passive ability is limited to.
				switch (AbilityItems[i].AbilityDef.PassiveAbilitySubsystemRestriction)
				{
				case AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction:
					AbilityItems[i].AbilityTypeLabel.Text = GeneralPassiveAbilityTypeLocText.GetLocalisedString();
					break;
				case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems:
					AbilityItems[i].AbilityTypeLabel.Text = WeaponPassiveAbilityTypeLocText.GetLocalisedString();
					break;
				case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems:
					AbilityItems[i].AbilityTypeLabel.Text = ShieldPassiveAbilityTypeLocText.GetLocalisedString();
					break;
				case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems:
					AbilityItems[i].AbilityTypeLabel.Text = DrivePassiveAbilityTypeLocText.GetLocalisedString();
					break;
				}
				AbilityItems[i].PassiveAbilityItem.AbilitySprite.IsVisible = true;
				AbilityItems[i].PassiveAbilityItem.AbilitySprite.IsInteractive = true;
				AbilityItems[i].ActiveAbilityItem.AbilitySprite.IsVisible = false;
				AbilityItems[i].ActiveAbilityItem.AbilitySprite.IsInteractive = false;
				break;
			}
			// Both variants get the icon and tooltip data, so the right data shows whichever
			// variant is visible.
			AbilityItems[i].ActiveAbilityItem.AbilitySprite.Texture = AbilityItems[i].AbilityDef.AbilityIcon;
			AbilityItems[i].PassiveAbilityItem.AbilitySprite.Texture = AbilityItems[i].AbilityDef.AbilityIcon;
			// The highlight is shown on any slot whose definition equals the current choice,
			// compared with ==.
			AbilityItems[i].ActiveAbilityItem.AbilitySelectedSprite.IsVisible = AbilityItems[i].AbilityDef == CurrentAbilityChoice;
			AbilityItems[i].PassiveAbilityItem.AbilitySelectedSprite.IsVisible = AbilityItems[i].AbilityDef == CurrentAbilityChoice;
			AbilityItems[i].ActiveAbilityData.AbilityData = AbilityItems[i].AbilityDef;
			AbilityItems[i].PassiveAbilityData.AbilityData = AbilityItems[i].AbilityDef;
		}
		OKButton.IsEnabled = CurrentAbilityChoice != null;
		// The portrait is read from campaign data on every update, not cached at show time.
		CommanderPortrait.Texture = PlayerCampaignData.Instance.PlayerCommander.CommanderSmallCharSelectPortrait;
	}

	protected override void OnBeforeShowDialog()
	{
		// The choice is reset each time the dialog opens, so an earlier pick does not carry over.
		CurrentAbilityChoice = null;
		AbilityDefinition[] abilitiesOfferedForCurrentLevelUp = PlayerCampaignData.Instance.AbilitiesOfferedForCurrentLevelUp;
		for (int i = 0; i < AbilityItems.Length; i++)
		{
			AbilityItems[i].AbilityDef = null;
		}
		// Offered abilities are centred across the five slots. One ability goes to slot 2. Two go
		// to slots 1 and 3. Three go to slots 0, 2 and 4. Zero leaves every slot empty, and more
		// than three throws.
		switch (abilitiesOfferedForCurrentLevelUp.Length)
		{
		case 0:
			break;
		case 1:
			AbilityItems[2].AbilityDef = abilitiesOfferedForCurrentLevelUp[0];
			break;
		case 2:
			AbilityItems[1].AbilityDef = abilitiesOfferedForCurrentLevelUp[0];
			AbilityItems[3].AbilityDef = abilitiesOfferedForCurrentLevelUp[1];
			break;
		case 3:
			AbilityItems[0].AbilityDef = abilitiesOfferedForCurrentLevelUp[0];
			AbilityItems[2].AbilityDef = abilitiesOfferedForCurrentLevelUp[1];
			AbilityItems[4].AbilityDef = abilitiesOfferedForCurrentLevelUp[2];
			break;
		default:
			throw new InvalidOperationException("Unhandled num abilities");
		}
		// The figure is the bonus for the level about to be claimed plus the global unlock boost,
		// passed into the localised format string. For example, with 3 levels claimed, the bonus
		// is asked for level 4 using the mech's base max health.
		MechHealthIncreaseLabel.Text = string.Format(LevelUpDialogHealthIncreaseText.GetLocalisedString(), CampaignData.CurrentCampaign.CampaignProgressionSettings.GetMaxHealthBonusForLevelUp(PlayerCampaignData.Instance.NumLevelsClaimed + 1, PlayerCampaignData.Instance.PlayerMechData.Mech_BaseMaxHealth) + CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetTotalLevelUpHPBoost(IroncastPersistentData.Instance.CurrentGlobalLevel));
		SoundSettings.PlaySound(SoundSettings.GameSFX.PlayerLevelUpRewardDialogOpen);
	}

	protected override void OnBeforeHideDialog(bool saveChanges)
	{
		// The chosen ability is added, and then campaign data is saved straight away. When
		// saveChanges is false, nothing is stored, but the closing sound still plays.
		if (saveChanges)
		{
			PlayerCampaignData.Instance.AddLevelUpAbility(CurrentAbilityChoice);
			SaveSystem.Instance.SaveCampaignData();
		}
		SoundSettings.PlaySound(SoundSettings.GameSFX.HangerUIMenuOut);
	}

	/// <summary>
	/// The slot's panel is found by name under the dialog, and every other control is searched for
	/// inside that panel. Each variant's highlight and button are found under that variant's
	/// sprite. The button names differ: BoosterButton for passive, ActiveAbilityButton for active.
	/// The tooltip data components are read from those buttons.
	/// </summary>
	private void SetUpAbilityItem(string abilityItemGOName, out AbilitySelectionItem newItem)
	{
		newItem = new AbilitySelectionItem();
		newItem.AbilityDef = null;
		newItem.AbilityItemPanel = GameUtils.FindChildOfTransformRecursive(base.transform, abilityItemGOName).GetComponent<dfPanel>();
		newItem.AbilityTypeLabel = GameUtils.FindChildOfTransformRecursive(newItem.AbilityItemPanel.transform, "Text").GetComponent<dfLabel>();
		newItem.AbilityDef = null;
		newItem.PassiveAbilityItem = new AbilityItem();
		newItem.PassiveAbilityItem.AbilitySprite = GameUtils.FindChildOfTransformRecursive(newItem.AbilityItemPanel.transform, "PassiveAbility").GetComponent<dfTextureSprite>();
		newItem.PassiveAbilityItem.AbilitySelectedSprite = GameUtils.FindChildOfTransformRecursive(newItem.PassiveAbilityItem.AbilitySprite.transform, "SelectedSprite").GetComponent<dfSprite>();
		newItem.PassiveAbilityItem.AbilityButton = GameUtils.FindChildOfTransformRecursive(newItem.PassiveAbilityItem.AbilitySprite.transform, "BoosterButton").GetComponent<dfButton>();
		// Both variants of every slot share one click handler, which tells them apart by comparing
		// the sender.
		newItem.PassiveAbilityItem.AbilityButton.Click += OnClickAbilityButton;
		newItem.ActiveAbilityItem = new AbilityItem();
		newItem.ActiveAbilityItem.AbilitySprite = GameUtils.FindChildOfTransformRecursive(newItem.AbilityItemPanel.transform, "ActiveAbility").GetComponent<dfTextureSprite>();
		newItem.ActiveAbilityItem.AbilitySelectedSprite = GameUtils.FindChildOfTransformRecursive(newItem.ActiveAbilityItem.AbilitySprite.transform, "SelectedSprite").GetComponent<dfSprite>();
		newItem.ActiveAbilityItem.AbilityButton = GameUtils.FindChildOfTransformRecursive(newItem.ActiveAbilityItem.AbilitySprite.transform, "ActiveAbilityButton").GetComponent<dfButton>();
		newItem.ActiveAbilityItem.AbilityButton.Click += OnClickAbilityButton;
		newItem.PassiveAbilityData = newItem.PassiveAbilityItem.AbilityButton.GetComponent<PassiveAbilityToolTipData>();
		newItem.ActiveAbilityData = newItem.ActiveAbilityItem.AbilityButton.GetComponent<ActiveAbilityToolTipData>();
	}

	/// <summary>
	/// The handler finds which slot owns the clicked button and records that slot's AbilityDef,
	/// stopping at the first match. It only records the choice; the highlight and the OK button
	/// change when UpdateDialog next runs.
	/// </summary>
	private void OnClickAbilityButton(dfControl control, dfMouseEventArgs mouseEvent)
	{
		for (int i = 0; i < AbilityItems.Length; i++)
		{
			if (AbilityItems[i].PassiveAbilityItem.AbilityButton == control || AbilityItems[i].ActiveAbilityItem.AbilityButton == control)
			{
				CurrentAbilityChoice = AbilityItems[i].AbilityDef;
				break;
			}
		}
	}
}
