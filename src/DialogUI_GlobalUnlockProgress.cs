/*
 * Shows the player's global level progress and a preview of the next global unlock.
 * InitDialogSpecific finds the child bar, labels and icon sprites by name and builds the
 * localisation keys. UpdateDialog then reads level and XP from IroncastPersistentData and the
 * current campaign's progression settings and unlock list. It fills the bar and counters, then
 * picks one icon and one description from the next item's type. UpdateDialog reads every field
 * InitDialogSpecific sets, so InitDialogSpecific has to run first.
 */
using UnityEngine;

public class DialogUI_GlobalUnlockProgress : DialogUIBase
{
  /// <summary>
  /// Fixed textures for the unlock kinds that carry no icon of their own: starting HP, HP on level
  /// up, XP boost and scrap boost. UpdateDialog puts them on CommanderIroncastIcon.
  /// </summary>
  public Texture2D LevelUpHealthUnlockTexture;
  public Texture2D StartingHealthUnlockTexture;
  public Texture2D XPBoostUnlockTexture;
  public Texture2D ScrapBoostUnlockTexture;
  /// <summary>
  /// Widgets found by name in InitDialogSpecific; they stay null until it has run, and UpdateDialog
  /// uses them without checks.
  /// </summary>
  private dfProgressBar GlobalXPBar;
  private dfLabel GlobalXPLabel;
  private dfLabel XpEarnedLastCampaignLabel;
  private dfLabel NextUnlockAtLvlText;
  private dfLabel GlobalXPRemaining;
  private dfTextureSprite EquipmentIcon;
  private dfTextureSprite ActiveAbilityIcon;
  private dfTextureSprite PassiveAbilityIcon;
  private dfTextureSprite CommanderIroncastIcon;
  /// <summary>
  /// Tooltip components fetched from the icon objects, so the weapon, shield and movement data all
  /// sit on the same object as EquipmentIcon.
  /// </summary>
  private ActiveAbilityToolTipData ActiveAbilityToolTipData;
  private PassiveAbilityToolTipData PassiveAbilityToolTipData;
  private WeaponToolTipData WeaponToolTipData;
  private ShieldToolTipData ShieldToolTipData;
  private MovementToolTipData MovementToolTipData;
  private dfLabel ItemToUnlockDescription;
  /// <summary>
  /// Localisation keys built once in InitDialogSpecific and turned into text each time UpdateDialog
  /// runs; most resolve to templates with a single {0} slot.
  /// </summary>
  private L11nId XpEarnedLastCampaignLocID;
  private L11nId GlobalUnlockAllItemsUnlockedLocID;
  private L11nId GlobalUnlockItemUnlockedLocID;
  private L11nId GlobalUnlockUnlockDescriptionWeaponLocID;
  private L11nId GlobalUnlockUnlockDescriptionShieldLocID;
  private L11nId GlobalUnlockUnlockDescriptionDrivesLocID;
  private L11nId GlobalUnlockUnlockDescriptionEquipmentGroupLocID;
  private L11nId GlobalUnlockUnlockDescriptionAbilityLocID;
  private L11nId GlobalUnlockUnlockDescriptionAugmentationLocID;
  private L11nId GlobalUnlockUnlockDescriptionHpOnRankUpBoostLocID;
  private L11nId GlobalUnlockUnlockDescriptionStartingHPBoostLocID;
  private L11nId GlobalUnlockUnlockDescriptionCommanderLocID;
  private L11nId GlobalUnlockUnlockDescriptionIroncastLocID;
  private L11nId GlobalUnlockUnlockDescriptionXPBoostLocID;
  private L11nId GlobalUnlockUnlockDescriptionScrapBoostLocID;

  /// <summary>
  /// Each lookup searches the whole child hierarchy by name, so renaming a child object in the
  /// dialog layout needs the matching string changed here.
  /// </summary>
  protected override void InitDialogSpecific()
  {
    this.GlobalXPBar = GameUtils.FindChildOfTransformRecursive(this.transform, "GlobalXPBar").GetComponent<dfProgressBar>();
    this.GlobalXPLabel = GameUtils.FindChildOfTransformRecursive(this.transform, "GlobalLevelLabel").GetComponent<dfLabel>();
    this.XpEarnedLastCampaignLabel = GameUtils.FindChildOfTransformRecursive(this.transform, "XPLastCampaignText").GetComponent<dfLabel>();
    this.NextUnlockAtLvlText = GameUtils.FindChildOfTransformRecursive(this.transform, "NextUnlockAtLvlText").GetComponent<dfLabel>();
    this.GlobalXPRemaining = GameUtils.FindChildOfTransformRecursive(this.transform, "GlobalXPRemaining").GetComponent<dfLabel>();
    this.EquipmentIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "EquipmentNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.ActiveAbilityIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "ActiveAbilityNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.PassiveAbilityIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "PassiveAbilityNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.CommanderIroncastIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "CommanderAndIroncastNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.ItemToUnlockDescription = GameUtils.FindChildOfTransformRecursive(this.transform, "NextUnlockDescription").GetComponent<dfLabel>();
    // These GetComponent calls read from the icon objects, so they must come after the icon
    // lookups above.
    this.ActiveAbilityToolTipData = this.ActiveAbilityIcon.GetComponent<ActiveAbilityToolTipData>();
    this.PassiveAbilityToolTipData = this.PassiveAbilityIcon.GetComponent<PassiveAbilityToolTipData>();
    this.WeaponToolTipData = this.EquipmentIcon.GetComponent<WeaponToolTipData>();
    this.ShieldToolTipData = this.EquipmentIcon.GetComponent<ShieldToolTipData>();
    this.MovementToolTipData = this.EquipmentIcon.GetComponent<MovementToolTipData>();
    this.XpEarnedLastCampaignLocID = new L11nId("GlobalUnlockXPEarnedLastCampaign");
    this.GlobalUnlockAllItemsUnlockedLocID = new L11nId("GlobalUnlockAllItemsUnlocked");
    this.GlobalUnlockItemUnlockedLocID = new L11nId("GlobalUnlockItemUnlocked");
    this.GlobalUnlockUnlockDescriptionWeaponLocID = new L11nId("GlobalUnlockUnlockDescriptionWeapon");
    this.GlobalUnlockUnlockDescriptionShieldLocID = new L11nId("GlobalUnlockUnlockDescriptionShield");
    this.GlobalUnlockUnlockDescriptionDrivesLocID = new L11nId("GlobalUnlockUnlockDescriptionDrives");
    this.GlobalUnlockUnlockDescriptionEquipmentGroupLocID = new L11nId("GlobalUnlockUnlockDescriptionEquipmentGroup");
    this.GlobalUnlockUnlockDescriptionAbilityLocID = new L11nId("GlobalUnlockUnlockDescriptionAbility");
    this.GlobalUnlockUnlockDescriptionAugmentationLocID = new L11nId("GlobalUnlockUnlockDescriptionAugmentation");
    this.GlobalUnlockUnlockDescriptionHpOnRankUpBoostLocID = new L11nId("GlobalUnlockUnlockDescriptionHpOnRankUpBoost");
    this.GlobalUnlockUnlockDescriptionStartingHPBoostLocID = new L11nId("GlobalUnlockUnlockDescriptionStartingHPBoost");
    this.GlobalUnlockUnlockDescriptionCommanderLocID = new L11nId("GlobalUnlockUnlockDescriptionCommander");
    this.GlobalUnlockUnlockDescriptionIroncastLocID = new L11nId("GlobalUnlockUnlockDescriptionIroncast");
    this.GlobalUnlockUnlockDescriptionXPBoostLocID = new L11nId("GlobalUnlockUnlockDescriptionXPBoost");
    this.GlobalUnlockUnlockDescriptionScrapBoostLocID = new L11nId("GlobalUnlockUnlockDescriptionScrapBoost");
  }

  protected override void UpdateDialog()
  {
    // The bar is set to a 0 to 1 range, so ProgressToNextGlobalLevel is shown as a fraction of the
    // current level; for example 0.4 fills 40 percent of the bar.
    this.GlobalXPBar.MinValue = 0.0f;
    this.GlobalXPBar.MaxValue = 1f;
    this.GlobalXPBar.Value = IroncastPersistentData.Instance.ProgressToNextGlobalLevel;
    this.GlobalXPLabel.Text = IroncastPersistentData.Instance.CurrentGlobalLevel.ToString();
    // The counter is relative to the current level. If level 3 needs a running total of 1000 XP
    // and level 4 needs 1500, and TotalGlobalXP is 1200, then gXpAboveCurrentLevel is 200 and
    // gAmountOfXpNeededForNextGlobalUnlock is 500, giving "200/500".
    int gXpForCurrentLevel = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(IroncastPersistentData.Instance.CurrentGlobalLevel);
    int gAmountOfXpNeededForNextGlobalUnlock = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(IroncastPersistentData.Instance.CurrentGlobalLevel + 1) - gXpForCurrentLevel;
    int gXpAboveCurrentLevel = IroncastPersistentData.Instance.TotalGlobalXP - gXpForCurrentLevel;
    // The counter is hidden once the current level reaches MaxGlobalLevel, though its text is
    // still written on the next line.
    this.GlobalXPRemaining.IsVisible = IroncastPersistentData.Instance.CurrentGlobalLevel < CampaignData.CurrentCampaign.CampaignProgressionSettings.MaxGlobalLevel;
    this.GlobalXPRemaining.Text = string.Format("{0}/{1}", gXpAboveCurrentLevel, gAmountOfXpNeededForNextGlobalUnlock);
    // The colour and sprite tags are markup for the label. {1:n0} prints the XP with group
    // separators and no decimals, e.g. 12345 as "12,345" under an English culture.
    this.XpEarnedLastCampaignLabel.Text = string.Format("[color #ffe3a8]{0} [/color][sprite XP_plaque][color #afaaba]{1:n0}[/color]", this.XpEarnedLastCampaignLocID.GetLocalisedString(), IroncastPersistentData.Instance.XPEarnedLastCampaign);
    // Start with every icon hidden and every tooltip cleared. Only the branch chosen below then
    // shows an icon, and no tooltip is left over from an earlier item of a different type.
    this.EquipmentIcon.IsVisible = false;
    this.ActiveAbilityIcon.IsVisible = false;
    this.PassiveAbilityIcon.IsVisible = false;
    this.CommanderIroncastIcon.IsVisible = false;
    this.ActiveAbilityToolTipData.AbilityData = null;
    this.PassiveAbilityToolTipData.AbilityData = null;
    this.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
    this.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
    this.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
    int LevelForNextItem;
    // LevelForNextItem is filled through the out parameter and is only read when an item is
    // returned.
    GlobalUnlocks.UnlockItem nextUnlockItem = CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetNextUnlockItem(IroncastPersistentData.Instance.CurrentGlobalLevel, out LevelForNextItem);
    // A null item is treated as everything unlocked: the level line is blanked, the all-unlocked
    // text is shown and all icons stay hidden from the reset above.
    if (nextUnlockItem == null)
    {
      this.NextUnlockAtLvlText.Text = string.Empty;
      this.ItemToUnlockDescription.Text = this.GlobalUnlockAllItemsUnlockedLocID.GetLocalisedString();
    }
    else
    {
      // The localised template's {0} takes the level at which the next item unlocks.
      this.NextUnlockAtLvlText.Text = string.Format(this.GlobalUnlockItemUnlockedLocID.GetLocalisedString(), LevelForNextItem);
      switch (nextUnlockItem.ItemType)
      {
        // Subsystem and equipment-category items share EquipmentIcon; the texture and the name put
        // into the template come from the item's own definitions.
        case GlobalUnlocks.UnlockItem.UnlockItemType.WeaponSubsystem:
          this.EquipmentIcon.IsVisible = true;
          this.EquipmentIcon.Texture = nextUnlockItem.WeaponSubsystemToUnlock.WeaponIcon;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionWeaponLocID.GetLocalisedString(), nextUnlockItem.WeaponSubsystemToUnlock.WeaponSystemName);
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.ShieldSubsystem:
          this.EquipmentIcon.IsVisible = true;
          this.EquipmentIcon.Texture = nextUnlockItem.ShieldSubsystemToUnlock.ShieldIcon;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionShieldLocID.GetLocalisedString(), nextUnlockItem.ShieldSubsystemToUnlock.ShieldSystemName);
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.MovementSubsystem:
          this.EquipmentIcon.IsVisible = true;
          this.EquipmentIcon.Texture = nextUnlockItem.MovementSubsystemToUnlock.MovementIcon;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionDrivesLocID.GetLocalisedString(), nextUnlockItem.MovementSubsystemToUnlock.MovementSystemName);
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.EquipmentCategory:
          this.EquipmentIcon.IsVisible = true;
          this.EquipmentIcon.Texture = nextUnlockItem.EquipmentCategoryUnlockIcon;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionEquipmentGroupLocID.GetLocalisedString(), nextUnlockItem.EquipmentCategoryName);
          break;
        // Abilities are split by type: active ones get ActiveAbilityIcon, their tooltip and the
        // ability text; passive ones get PassiveAbilityIcon, their tooltip and the augmentation
        // text. Any other type shows no icon and leaves the description label as it was.
        case GlobalUnlocks.UnlockItem.UnlockItemType.Ability:
          switch (nextUnlockItem.AbilityToUnlock.AbilityType)
          {
            case AbilityDefinition.AbilityTypes.Active:
              this.ActiveAbilityIcon.IsVisible = true;
              this.ActiveAbilityIcon.Texture = nextUnlockItem.AbilityToUnlock.AbilityIcon;
              this.ActiveAbilityToolTipData.AbilityData = nextUnlockItem.AbilityToUnlock;
              this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionAbilityLocID.GetLocalisedString(), nextUnlockItem.AbilityToUnlock.AbilityName);
              break;
            case AbilityDefinition.AbilityTypes.Passive:
              this.PassiveAbilityIcon.IsVisible = true;
              this.PassiveAbilityIcon.Texture = nextUnlockItem.AbilityToUnlock.AbilityIcon;
              this.PassiveAbilityToolTipData.AbilityData = nextUnlockItem.AbilityToUnlock;
              this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionAugmentationLocID.GetLocalisedString(), nextUnlockItem.AbilityToUnlock.AbilityName);
              break;
          }
          break;
        // Stat boosts, commanders, Ironcasts and XP or scrap boosts all share
        // CommanderIroncastIcon. The boost kinds use the fixed textures from the public fields and
        // pass their numeric amount into the template's {0}.
        case GlobalUnlocks.UnlockItem.UnlockItemType.StartingHPBoost:
          this.CommanderIroncastIcon.IsVisible = true;
          this.CommanderIroncastIcon.Texture = this.StartingHealthUnlockTexture;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionStartingHPBoostLocID.GetLocalisedString(), nextUnlockItem.HpStatBoostAmount);
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.LevelUpHPBoost:
          this.CommanderIroncastIcon.IsVisible = true;
          this.CommanderIroncastIcon.Texture = this.LevelUpHealthUnlockTexture;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionHpOnRankUpBoostLocID.GetLocalisedString(), nextUnlockItem.HpStatBoostAmount);
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.Commander:
          this.CommanderIroncastIcon.IsVisible = true;
          this.CommanderIroncastIcon.Texture = nextUnlockItem.CommanderToUnlock.CommanderSmallCharSelectPortrait;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionCommanderLocID.GetLocalisedString(), nextUnlockItem.CommanderToUnlock.GetCommanderFullName());
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.Ironcast:
          this.CommanderIroncastIcon.IsVisible = true;
          // The icon comes from the first chassis in the blueprint, so ChassisToChooseFrom needs
          // at least one entry.
          this.CommanderIroncastIcon.Texture = nextUnlockItem.IroncastToUnlock.MechBlueprint.ChassisToChooseFrom[0].MechIcon;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionIroncastLocID.GetLocalisedString(), nextUnlockItem.IroncastToUnlock.MechName);
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.XPBoost:
          this.CommanderIroncastIcon.IsVisible = true;
          this.CommanderIroncastIcon.Texture = this.XPBoostUnlockTexture;
          // XP and scrap boosts both read XPScrapPercentageBoost; only the template and the
          // texture differ between them.
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionXPBoostLocID.GetLocalisedString(), nextUnlockItem.XPScrapPercentageBoost);
          break;
        case GlobalUnlocks.UnlockItem.UnlockItemType.ScrapBoost:
          this.CommanderIroncastIcon.IsVisible = true;
          this.CommanderIroncastIcon.Texture = this.ScrapBoostUnlockTexture;
          this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockUnlockDescriptionScrapBoostLocID.GetLocalisedString(), nextUnlockItem.XPScrapPercentageBoost);
          break;
      }
    }
  }

  /// <summary>
  /// Nothing extra is prepared before showing; all content is built in UpdateDialog.
  /// </summary>
  protected override void OnBeforeShowDialog()
  {
  }

  /// <summary>
  /// Nothing is stored on closing, whatever the value of saveChanges.
  /// </summary>
  protected override void OnBeforeHideDialog(bool saveChanges)
  {
  }
}
