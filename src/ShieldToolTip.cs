/*
 * Shows a single energy-shield tooltip for one rarity, used when no comparison is asked for. Awake
 * caches the labels; SetDataForToolTip writes the name, manufacturer and icon, then resource usage
 * and stats. When the data carries an owner mech, AbilityController modifiers change energy,
 * coolant and each shield level. Colour markup then shows each change against the unmodified
 * value.
 */
using System.Text;
using UnityEngine;

public class ShieldToolTip : ToolTipBase
{
    /// <summary>
    /// Only data whose subsystem rarity equals this value is accepted, so each rarity needs its own
    /// instance.
    /// </summary>
    public ShieldSubsystemDefinition.ShieldSubsystemRarity ShieldToolTipRarity;

    // Maintain a data object specifically for displaying tooltip
    private dfPanel ToolTip;
    private dfLabel ShieldName;
    private dfLabel ShieldManufacturersName;
    private dfLabel ShieldInfoStats;
    private dfLabel MaxShieldDefense;
    private dfLabel CostTest;
    private dfTextureSprite SystemIcon;

    /// <summary>
    /// Widgets are found by the same child names that ShieldCompareToolTip looks for inside each
    /// shield panel.
    /// </summary>
    private void Awake()
    {
        ToolTip = GetComponent<dfPanel>();

        ShieldName = GameUtils.FindChildOfTransformRecursive(transform, "SystemName").GetComponent<dfLabel>();
        ShieldManufacturersName = GameUtils.FindChildOfTransformRecursive(transform, "Manufacturer").GetComponent<dfLabel>();
        ShieldInfoStats = GameUtils.FindChildOfTransformRecursive(transform, "StatsNumbers").GetComponent<dfLabel>();
        MaxShieldDefense = GameUtils.FindChildOfTransformRecursive(transform, "MaxShieldDefense").GetComponent<dfLabel>();
        CostTest = GameUtils.FindChildOfTransformRecursive(transform, "CostText").GetComponent<dfLabel>();
        SystemIcon = GameUtils.FindChildOfTransformRecursive(transform, "SystemIcons").GetComponent<dfTextureSprite>();
    }

    protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
    {
        // This cast relies on IsDataValidTypeForToolTip having accepted the data, which requires a
        // non-null subsystem.
        ShieldToolTipData shieldData = (ShieldToolTipData)ToolTipData;

        ShieldName.Text = shieldData.ShieldSubsystemForTooltip.ShieldSystemName;
        ShieldManufacturersName.Text = shieldData.ShieldSubsystemForTooltip.ShieldManufacturerName;
        SystemIcon.Texture = shieldData.ShieldSubsystemForTooltip.ShieldIcon;

        // Both helpers read ShieldOwnerMechData to decide whether ability modifiers apply.
        UpdateShieldResourceUsage(shieldData);
        UpdateShieldStats(shieldData);
    }

    protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
    {
        if (ToolTipData.GetType() == typeof(ShieldToolTipData))
        {
            ShieldToolTipData shieldData = (ShieldToolTipData)ToolTipData;

            if (shieldData.ShieldSubsystemForTooltip == null)
            {
                return false;
            }

            // All three must hold: matching rarity, comparison flag off, and EnergyShield type.
            // Data with the flag on is left to ShieldCompareToolTip.
            return ShieldToolTipRarity == shieldData.ShieldSubsystemForTooltip.ShieldRarity
                   && shieldData.ShowComparasonToCurrentlyEquippedShield == false
                   && shieldData.ShieldSubsystemForTooltip.ShieldSystemType == ShieldSubsystemDefinition.ShieldType.EnergyShield;
        }

        return false;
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

    private string CalculateHexColourStringForValue(int baseValue, int adjustedValue, bool higherIsBetter)
    {
        if (baseValue > adjustedValue)
        {
            return higherIsBetter ? "#DC2D2D" : "#71c321";
        }
        else if (baseValue < adjustedValue)
        {
            return higherIsBetter ? "#71c321" : "#DC2D2D";
        }

        return "#FFFFFF";
    }

    private void UpdateShieldResourceUsage(ShieldToolTipData toolTipData)
    {
        int baseValueEnergyUsage = toolTipData.ShieldSubsystemForTooltip.EnergyUsage;
        // The base values are kept apart from the adjusted copies so the colour helper can compare
        // before and after.
        int baseValueCoolUsage = toolTipData.ShieldSubsystemForTooltip.CoolantUsed;

        int adjustedValueEnergyUsage = baseValueEnergyUsage;
        int adjustedValueCoolUsage = baseValueCoolUsage;

        // Effects from abilities 
        if (toolTipData.ShieldOwnerMechData != null)
        {
            AbilityController.Instance.ApplyAbilityEffects_EnergyUsageModifiers(toolTipData.ShieldOwnerMechData.MechUniqueID, MechData.MechSubsystem.Shield, ref adjustedValueEnergyUsage, true);
            AbilityController.Instance.ApplyAbilityEffects_CoolantUsageModifiers(toolTipData.ShieldOwnerMechData.MechUniqueID, MechData.MechSubsystem.Shield, ref adjustedValueCoolUsage, true);
        }

        CostTest.Text = string.Format("[color {0}]{1}[/color] [sprite zap]    [color {2}]{3}[/color] [sprite thermo]",
                                      CalculateHexColourStringForValue(baseValueEnergyUsage, adjustedValueEnergyUsage, false), adjustedValueEnergyUsage,
                                      CalculateHexColourStringForValue(baseValueCoolUsage, adjustedValueCoolUsage, false), adjustedValueCoolUsage);
    }

    private void UpdateShieldStats(ShieldToolTipData toolTipData)
    {
        // First are the health values
        int baseMechHealth = toolTipData.ShieldSubsystemForTooltip.MaxHealth;
        int adjustedMechHealth = baseMechHealth;

        // ShieldValueAtLevel must hold at least NumShieldLevels entries.
        int[] baseShieldHealthValue = new int[toolTipData.ShieldSubsystemForTooltip.NumShieldLevels];

        for (int curShieldLevel = 0; curShieldLevel < toolTipData.ShieldSubsystemForTooltip.NumShieldLevels; curShieldLevel++)
        {
            baseShieldHealthValue[curShieldLevel] = toolTipData.ShieldSubsystemForTooltip.ShieldValueAtLevel[curShieldLevel];
        }

        int[] adjustedShieldHealthValue = new int[baseShieldHealthValue.Length];

        for (int curShieldLevel = 0; curShieldLevel < baseShieldHealthValue.Length; curShieldLevel++)
        {
            adjustedShieldHealthValue[curShieldLevel] = baseShieldHealthValue[curShieldLevel];
        }

        // Effects from abilities
        if (toolTipData.ShieldOwnerMechData != null)
        {
            // Each level is passed through the shield-value modifier on its own, using a local
            // that is written back to the adjusted array.
            for (int curShieldLevel = 0; curShieldLevel < baseShieldHealthValue.Length; curShieldLevel++)
            {
                int shieldValueAtLevel = adjustedShieldHealthValue[curShieldLevel];
                AbilityController.Instance.ApplyAbilityEffects_ShieldValueModifiers(toolTipData.ShieldOwnerMechData.MechUniqueID, ref shieldValueAtLevel, true);

                adjustedShieldHealthValue[curShieldLevel] = shieldValueAtLevel;
            }
        }

        // Now do the text
        StringBuilder textBuilder = new StringBuilder();

        // Mech health gets no modifier, so its colour stays "#FFFFFF".
        textBuilder.Append(string.Format("[color {0}]{1}[/color]\n", CalculateHexColourStringForValue(baseMechHealth, adjustedMechHealth, true), adjustedMechHealth));
        int baseShieldAtMax = 0;
        int adjustedShieldAtMax = 0;
        for (int curShieldLevel = 0; curShieldLevel < adjustedShieldHealthValue.Length; curShieldLevel++)
        {
            textBuilder.Append(string.Format("[color {0}]{1}[/color]{2}",
                                    CalculateHexColourStringForValue(baseShieldHealthValue[curShieldLevel], adjustedShieldHealthValue[curShieldLevel], true),
                                    adjustedShieldHealthValue[curShieldLevel],
                                    curShieldLevel != adjustedShieldHealthValue.Length - 1 ? "/" : string.Empty));
            // The peaks are taken separately, so MaxShieldDefense compares the largest adjusted
            // level against the largest base level. Both start at 0.
            baseShieldAtMax = Mathf.Max(baseShieldAtMax, baseShieldHealthValue[curShieldLevel]);
            adjustedShieldAtMax = Mathf.Max(adjustedShieldAtMax, adjustedShieldHealthValue[curShieldLevel]);
        }
        textBuilder.Append("\n");
        textBuilder.Append(string.Format("{0}", adjustedShieldHealthValue.Length));
        ShieldInfoStats.Text = textBuilder.ToString();
        MaxShieldDefense.Text = string.Format("[color {0}]{1}[/color]", CalculateHexColourStringForValue(baseShieldAtMax, adjustedShieldAtMax, true), adjustedShieldAtMax);
    }
}
