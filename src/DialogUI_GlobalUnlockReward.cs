/*
 * Shows the global unlock the player has just earned: its icon, a localised heading for its kind,
 * and its name or boost amount. A caller hands the item to SetItemBeenUnlocked, and
 * InitDialogSpecific finds the child widgets by name and builds the localisation keys.
 * UpdateDialog then reads the stored item to fill those widgets, so both the item and the widgets
 * must be in place before it runs. Each handled item type shows one icon, sets the heading and
 * sets the description.
 */
using UnityEngine;

public class DialogUI_GlobalUnlockReward : DialogUIBase
{
  /// <summary>
  /// Fixed textures for the boost rewards, whose item supplies an amount but no icon; UpdateDialog
  /// shows them on CommanderIroncastIcon.
  /// </summary>
  public Texture2D LevelUpHealthUnlockTexture;
  public Texture2D StartingHealthUnlockTexture;
  public Texture2D XPBoostUnlockTexture;
  public Texture2D ScrapBoostUnlockTexture;
  private dfTextureSprite EquipmentIcon;
  private dfTextureSprite ActiveAbilityIcon;
  private dfTextureSprite PassiveAbilityIcon;
  private dfTextureSprite CommanderIroncastIcon;
  private ActiveAbilityToolTipData ActiveAbilityToolTipData;
  private PassiveAbilityToolTipData PassiveAbilityToolTipData;
  private WeaponToolTipData WeaponToolTipData;
  private ShieldToolTipData ShieldToolTipData;
  private MovementToolTipData MovementToolTipData;
  /// <summary>
  /// Heading label that names the kind of reward, while ItemToUnlockDescription holds its name or
  /// amount.
  /// </summary>
  private dfLabel ItemToUnlockType;
  private dfLabel ItemToUnlockDescription;
  /// <summary>
  /// The item drawn by UpdateDialog; it is set only through SetItemBeenUnlocked.
  /// </summary>
  private GlobalUnlocks.UnlockItem ItemBeenUnlocked;
  /// <summary>
  /// The New... and PermStatsBoost keys give fixed headings; the Gain... keys give templates that
  /// take the boost amount in {0}.
  /// </summary>
  private L11nId GlobalUnlockRewardDialogNewWeaponLocText;
  private L11nId GlobalUnlockRewardDialogNewShieldLocText;
  private L11nId GlobalUnlockRewardDialogNewDrivesLocText;
  private L11nId GlobalUnlockRewardDialogNewEquipmentGroupLocText;
  private L11nId GlobalUnlockRewardDialogNewAbilityLocText;
  private L11nId GlobalUnlockRewardDialogNewAugmentationLocText;
  private L11nId GlobalUnlockRewardDialogPermStatsBoostLocText;
  private L11nId GlobalUnlockRewardDialogNewCommanderLocText;
  private L11nId GlobalUnlockRewardDialogNewIroncastLocText;
  private L11nId GlobalUnlockRewardDialogNewPermXPBoostLocText;
  private L11nId GlobalUnlockRewardDialogNewPermScrapBoostLocText;
  private L11nId GlobalUnlockRewardDialogGainedHPOnLevelUpLocText;
  private L11nId GlobalUnlockRewardDialogGainStartingHPLocText;
  private L11nId GlobalUnlockRewardDialogGainScrapLocText;
  private L11nId GlobalUnlockRewardDialogGainXPLocText;

  /// <summary>
  /// Only stores the item; the widgets change when UpdateDialog next runs. If UpdateDialog runs
  /// while this is still null, the switch on ItemType throws a NullReferenceException.
  /// </summary>
  public void SetItemBeenUnlocked(GlobalUnlocks.UnlockItem itemBeenUnlocked)
  {
    this.ItemBeenUnlocked = itemBeenUnlocked;
  }

  /// <summary>
  /// The keys are built first, then the widgets are looked up; the lookup strings must match the
  /// child object names in the dialog layout exactly.
  /// </summary>
  protected override void InitDialogSpecific()
  {
    this.GlobalUnlockRewardDialogNewWeaponLocText = new L11nId("GlobalUnlockRewardDialogNewWeapon");
    this.GlobalUnlockRewardDialogNewShieldLocText = new L11nId("GlobalUnlockRewardDialogNewShield");
    this.GlobalUnlockRewardDialogNewDrivesLocText = new L11nId("GlobalUnlockRewardDialogNewDrives");
    this.GlobalUnlockRewardDialogNewEquipmentGroupLocText = new L11nId("GlobalUnlockRewardDialogNewEquipmentGroup");
    this.GlobalUnlockRewardDialogNewAbilityLocText = new L11nId("GlobalUnlockRewardDialogNewAbility");
    this.GlobalUnlockRewardDialogNewAugmentationLocText = new L11nId("GlobalUnlockRewardDialogNewAugmentation");
    this.GlobalUnlockRewardDialogPermStatsBoostLocText = new L11nId("GlobalUnlockRewardDialogPermStatsBoost");
    this.GlobalUnlockRewardDialogNewCommanderLocText = new L11nId("GlobalUnlockRewardDialogNewCommander");
    this.GlobalUnlockRewardDialogNewIroncastLocText = new L11nId("GlobalUnlockRewardDialogNewIroncast");
    this.GlobalUnlockRewardDialogNewPermXPBoostLocText = new L11nId("GlobalUnlockRewardDialogNewPermXPBoost");
    this.GlobalUnlockRewardDialogNewPermScrapBoostLocText = new L11nId("GlobalUnlockRewardDialogNewPermScrapBoost");
    this.GlobalUnlockRewardDialogGainedHPOnLevelUpLocText = new L11nId("GlobalUnlockRewardDialogGainedHPOnLevelUp");
    this.GlobalUnlockRewardDialogGainStartingHPLocText = new L11nId("GlobalUnlockRewardDialogGainStartingHP");
    this.GlobalUnlockRewardDialogGainScrapLocText = new L11nId("GlobalUnlockRewardDialogGainScrap");
    this.GlobalUnlockRewardDialogGainXPLocText = new L11nId("GlobalUnlockRewardDialogGainXP");
    this.EquipmentIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "RewardEquipmentNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.ActiveAbilityIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "RewardActiveAbilityNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.PassiveAbilityIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "RewardPassiveAbilityNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.CommanderIroncastIcon = GameUtils.FindChildOfTransformRecursive(this.transform, "RewardCommanderAndIroncastNextUnlockIcon").GetComponent<dfTextureSprite>();
    this.ItemToUnlockType = GameUtils.FindChildOfTransformRecursive(this.transform, "UnlockItemType").GetComponent<dfLabel>();
    this.ItemToUnlockDescription = GameUtils.FindChildOfTransformRecursive(this.transform, "NewUnlockDescrption").GetComponent<dfLabel>();
    // Tooltip components are read from the icon objects, so these calls must follow the icon
    // lookups; all three equipment tooltip kinds come from EquipmentIcon's object.
    this.ActiveAbilityToolTipData = this.ActiveAbilityIcon.GetComponent<ActiveAbilityToolTipData>();
    this.PassiveAbilityToolTipData = this.PassiveAbilityIcon.GetComponent<PassiveAbilityToolTipData>();
    this.WeaponToolTipData = this.EquipmentIcon.GetComponent<WeaponToolTipData>();
    this.ShieldToolTipData = this.EquipmentIcon.GetComponent<ShieldToolTipData>();
    this.MovementToolTipData = this.EquipmentIcon.GetComponent<MovementToolTipData>();
  }

  protected override void UpdateDialog()
  {
    // Reset every icon and tooltip first, so only the matching branch's icon shows and an item of
    // another type shown earlier leaves no icon or tooltip behind.
    this.EquipmentIcon.IsVisible = false;
    this.ActiveAbilityIcon.IsVisible = false;
    this.PassiveAbilityIcon.IsVisible = false;
    this.CommanderIroncastIcon.IsVisible = false;
    this.ActiveAbilityToolTipData.AbilityData = null;
    this.PassiveAbilityToolTipData.AbilityData = null;
    this.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
    this.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
    this.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
    switch (this.ItemBeenUnlocked.ItemType)
    {
      // Equipment rewards show the item's own icon and plain name, with the heading taken from the
      // matching New... text.
      case GlobalUnlocks.UnlockItem.UnlockItemType.WeaponSubsystem:
        this.EquipmentIcon.IsVisible = true;
        this.EquipmentIcon.Texture = this.ItemBeenUnlocked.WeaponSubsystemToUnlock.WeaponIcon;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewWeaponLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = this.ItemBeenUnlocked.WeaponSubsystemToUnlock.WeaponSystemName;
        break;
      case GlobalUnlocks.UnlockItem.UnlockItemType.ShieldSubsystem:
        this.EquipmentIcon.IsVisible = true;
        this.EquipmentIcon.Texture = this.ItemBeenUnlocked.ShieldSubsystemToUnlock.ShieldIcon;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewShieldLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = this.ItemBeenUnlocked.ShieldSubsystemToUnlock.ShieldSystemName;
        break;
      case GlobalUnlocks.UnlockItem.UnlockItemType.MovementSubsystem:
        this.EquipmentIcon.IsVisible = true;
        this.EquipmentIcon.Texture = this.ItemBeenUnlocked.MovementSubsystemToUnlock.MovementIcon;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewDrivesLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = this.ItemBeenUnlocked.MovementSubsystemToUnlock.MovementSystemName;
        break;
      case GlobalUnlocks.UnlockItem.UnlockItemType.EquipmentCategory:
        this.EquipmentIcon.IsVisible = true;
        this.EquipmentIcon.Texture = this.ItemBeenUnlocked.EquipmentCategoryUnlockIcon;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewEquipmentGroupLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = this.ItemBeenUnlocked.EquipmentCategoryName;
        break;
      // Active abilities take the ability heading and ActiveAbilityIcon; passive ones take the
      // augmentation heading and PassiveAbilityIcon. Any other type changes no widget, so both
      // labels keep their earlier text.
      case GlobalUnlocks.UnlockItem.UnlockItemType.Ability:
        switch (this.ItemBeenUnlocked.AbilityToUnlock.AbilityType)
        {
          case AbilityDefinition.AbilityTypes.Active:
            this.ActiveAbilityIcon.IsVisible = true;
            this.ActiveAbilityIcon.Texture = this.ItemBeenUnlocked.AbilityToUnlock.AbilityIcon;
            this.ActiveAbilityToolTipData.AbilityData = this.ItemBeenUnlocked.AbilityToUnlock;
            this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewAbilityLocText.GetLocalisedString();
            this.ItemToUnlockDescription.Text = this.ItemBeenUnlocked.AbilityToUnlock.AbilityName;
            break;
          case AbilityDefinition.AbilityTypes.Passive:
            this.PassiveAbilityIcon.IsVisible = true;
            this.PassiveAbilityIcon.Texture = this.ItemBeenUnlocked.AbilityToUnlock.AbilityIcon;
            this.PassiveAbilityToolTipData.AbilityData = this.ItemBeenUnlocked.AbilityToUnlock;
            this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewAugmentationLocText.GetLocalisedString();
            this.ItemToUnlockDescription.Text = this.ItemBeenUnlocked.AbilityToUnlock.AbilityName;
            break;
        }
        break;
      // Both HP boosts share the PermStatsBoost heading; only the texture and the Gain template
      // differ, with HpStatBoostAmount filling {0}.
      case GlobalUnlocks.UnlockItem.UnlockItemType.StartingHPBoost:
        this.CommanderIroncastIcon.IsVisible = true;
        this.CommanderIroncastIcon.Texture = this.StartingHealthUnlockTexture;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogPermStatsBoostLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockRewardDialogGainStartingHPLocText.GetLocalisedString(), this.ItemBeenUnlocked.HpStatBoostAmount);
        break;
      case GlobalUnlocks.UnlockItem.UnlockItemType.LevelUpHPBoost:
        this.CommanderIroncastIcon.IsVisible = true;
        this.CommanderIroncastIcon.Texture = this.LevelUpHealthUnlockTexture;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogPermStatsBoostLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockRewardDialogGainedHPOnLevelUpLocText.GetLocalisedString(), this.ItemBeenUnlocked.HpStatBoostAmount);
        break;
      case GlobalUnlocks.UnlockItem.UnlockItemType.Commander:
        this.CommanderIroncastIcon.IsVisible = true;
        this.CommanderIroncastIcon.Texture = this.ItemBeenUnlocked.CommanderToUnlock.CommanderSmallCharSelectPortrait;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewCommanderLocText.GetLocalisedString();
        // Formatting with "{0}" writes the commander's full name as the whole description.
        this.ItemToUnlockDescription.Text = string.Format("{0}", this.ItemBeenUnlocked.CommanderToUnlock.GetCommanderFullName());
        break;
      case GlobalUnlocks.UnlockItem.UnlockItemType.Ironcast:
        this.CommanderIroncastIcon.IsVisible = true;
        // The icon comes from the first chassis in the blueprint, so ChassisToChooseFrom must have
        // at least one entry.
        this.CommanderIroncastIcon.Texture = this.ItemBeenUnlocked.IroncastToUnlock.MechBlueprint.ChassisToChooseFrom[0].MechIcon;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewIroncastLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = string.Format("{0}", this.ItemBeenUnlocked.IroncastToUnlock.MechName);
        break;
      // XP and scrap boosts both read XPScrapPercentageBoost into their Gain template; only the
      // heading, the texture and the template differ.
      case GlobalUnlocks.UnlockItem.UnlockItemType.XPBoost:
        this.CommanderIroncastIcon.IsVisible = true;
        this.CommanderIroncastIcon.Texture = this.XPBoostUnlockTexture;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewPermXPBoostLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockRewardDialogGainXPLocText.GetLocalisedString(), this.ItemBeenUnlocked.XPScrapPercentageBoost);
        break;
      case GlobalUnlocks.UnlockItem.UnlockItemType.ScrapBoost:
        this.CommanderIroncastIcon.IsVisible = true;
        this.CommanderIroncastIcon.Texture = this.ScrapBoostUnlockTexture;
        this.ItemToUnlockType.Text = this.GlobalUnlockRewardDialogNewPermScrapBoostLocText.GetLocalisedString();
        this.ItemToUnlockDescription.Text = string.Format(this.GlobalUnlockRewardDialogGainScrapLocText.GetLocalisedString(), this.ItemBeenUnlocked.XPScrapPercentageBoost);
        break;
    }
  }

  /// <summary>
  /// Nothing extra is prepared before showing; the content comes from UpdateDialog and the stored
  /// item.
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
