/*
 * Shows an armour subsystem in a tooltip, with stats coloured against their base values. Awake
 * caches the child controls. IsDataValidTypeForToolTip accepts ShieldToolTipData only for armour
 * of this instance's rarity when no comparison is requested. SetDataForToolTip fills the name,
 * maker and icon, then UpdateArmourStats applies the owner mech's ability modifiers to the armour
 * percentage and writes the coloured text.
 */
using UnityEngine;
using System.Text;

public class ArmourToolTip : ToolTipBase 
{
  /// <summary>
  /// Compared with the shield's rarity, so separate instances of this tooltip can each serve one
  /// rarity.
  /// </summary>
  public ShieldSubsystemDefinition.ShieldSubsystemRarity ArmourToolTipRarity;

  private dfPanel ToolTip;
  private dfLabel ArmourName;
  private dfLabel ArmourManufacturersName;
  private dfLabel ArmourInfoStats;
  private dfLabel ArmourDamageReductionPercentage;
  private dfTextureSprite SystemIcon;

  private void Awake()
  {
    ToolTip = GetComponent<dfPanel>();

    ArmourName = GameUtils.FindChildOfTransformRecursive(transform, "SystemName").GetComponent<dfLabel>();
    ArmourManufacturersName = GameUtils.FindChildOfTransformRecursive(transform, "Manufacturer").GetComponent<dfLabel>();
    ArmourInfoStats = GameUtils.FindChildOfTransformRecursive(transform, "StatsNumbers").GetComponent<dfLabel>();
    ArmourDamageReductionPercentage = GameUtils.FindChildOfTransformRecursive(transform, "ArmourDamageReductionPercentage").GetComponent<dfLabel>();
    SystemIcon = GameUtils.FindChildOfTransformRecursive(transform, "SystemIcons").GetComponent<dfTextureSprite>();
  }

  protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
  {
    ShieldToolTipData shieldTooltipData = ((ShieldToolTipData)ToolTipData);

    ArmourName.Text = shieldTooltipData.ShieldSubsystemForTooltip.ShieldSystemName;
    ArmourManufacturersName.Text = shieldTooltipData.ShieldSubsystemForTooltip.ShieldManufacturerName;

    SystemIcon.Texture = shieldTooltipData.ShieldSubsystemForTooltip.ShieldIcon;

    UpdateArmourStats(shieldTooltipData);
  }

  /// <summary>
  /// All three conditions must hold; data asking for a comparison with the equipped shield, or a
  /// shield that is not armour, is rejected.
  /// </summary>
  protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
  {
    if(ToolTipData.GetType() == typeof(ShieldToolTipData))
    {
      ShieldToolTipData shieldTooltipData = ((ShieldToolTipData)ToolTipData);

      if(shieldTooltipData.ShieldSubsystemForTooltip == null)
      {
        return false;
      }
      else
      {
        return (ArmourToolTipRarity == shieldTooltipData.ShieldSubsystemForTooltip.ShieldRarity && shieldTooltipData.ShowComparasonToCurrentlyEquippedShield == false && shieldTooltipData.ShieldSubsystemForTooltip.ShieldSystemType == ShieldSubsystemDefinition.ShieldType.Armor);
      }
    }
    else
    {
      return false;
    }
  }

  protected override void SetTooltipOpacity(float opacity)
  {
    ToolTip.Opacity = opacity;
  }

  protected override float GetTooltipOpacity()
  {
    return ToolTip.Opacity;
  }

  protected override float GetToolTipWidth()
  {
    return ToolTip.Size.x;
  }

  protected override float GetToolTipHeight()
  {
    return ToolTip.Size.y;
  }

  protected override void SetRelativePosition(Vector2 position)
  {
    ToolTip.RelativePosition = position;
  }

  protected override void UpdateTooltip(bool active)
  {

  }

  /// <summary>
  /// Calculates the hexadecimal color for a value: red if the value is worse than the target value, green if better
  /// </summary>
  /// <param name="baseValue">Target value</param>
  /// <param name="adjustedValue">Value to compare</param>
  /// <param name="higherIsBetter">Is higher better? (Or lower?)</param>
  private string CalculateHexColourStringForValue(int baseValue, int adjustedValue, bool higherIsBetter)
  {
    // Equal values give the neutral string; otherwise the direction of the difference, combined
    // with higherIsBetter, picks one of the other two. For example, base 20 and adjusted 25 with
    // higherIsBetter true returns the string from the second branch.
    if(baseValue > adjustedValue)
    {
      return higherIsBetter ? "#DC2D2D" : "#71c321";
    }
    else if(baseValue < adjustedValue)
    {
      return higherIsBetter ? "#71c321" : "#DC2D2D";
    }
    else
    {
      return "#FFFFFF";
    }
  }

  private void UpdateArmourStats(ShieldToolTipData toolTipData)
  {
    // Adjusted values start equal to their base, so a stat that no modifier touches is coloured
    // with the neutral string.
    int baseArmourHealth = toolTipData.ShieldSubsystemForTooltip.MaxHealth;
    int armourHealthAdjusted = baseArmourHealth;
    int baseArmourPercentage = toolTipData.ShieldSubsystemForTooltip.ArmorPercentageRating;
    int armourPercentageAdjusted = baseArmourPercentage;

    // Modifiers apply only when the shield has an owner mech; they change the percentage in place
    // through the ref argument, keyed by the mech's unique id.
    if(toolTipData.ShieldOwnerMechData != null)
    {
      AbilityController.Instance.ApplyAbilityEffects_ArmourPercentageModifiers(toolTipData.ShieldOwnerMechData.MechUniqueID, ref armourPercentageAdjusted, true);
    }

    // There's a set position for displaying stats here...
    StringBuilder sb = new StringBuilder();
    // The text carries [color] markup tags, with health on the first line and the percentage on
    // the second; a base of 20 raised to 25 prints 25% in the colour for a better value.
    sb.Append(string.Format("[color {0}]{1}[/color]\n", CalculateHexColourStringForValue(baseArmourHealth, armourHealthAdjusted, true), armourHealthAdjusted));
    sb.Append(string.Format("[color {0}]{1}%[/color]", CalculateHexColourStringForValue(baseArmourPercentage, armourPercentageAdjusted, true), armourPercentageAdjusted));
    ArmourInfoStats.Text = sb.ToString();
    // The same coloured percentage is also written to its own label.
    ArmourDamageReductionPercentage.Text = string.Format("[color {0}]{1}%[/color]", CalculateHexColourStringForValue(baseArmourPercentage, armourPercentageAdjusted, true), armourPercentageAdjusted);
  }
}
