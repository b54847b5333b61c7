/*
 * Shows a shield subsystem next to the currently equipped one, each in one of eight cached panels.
 * Awake finds the panels by child name, and SetDataForToolTip later fills them, so Awake must run
 * first. For each side, new item and equipped, the shield type picks shield panels (EnergyShield)
 * or armour panels (any other type), and the rarity picks common or rare. The chosen panel is
 * filled and the other three on that side are hidden. IsDataValidTypeForToolTip limits this to
 * ShieldToolTipData with a subsystem and the comparison flag set.
 */
using System.Text;
using UnityEngine;

public class ShieldCompareToolTip : ToolTipBase
{
    /// <summary>
    /// Cached widget references for one armour-style panel, filled by SetUpToolTipArmourPanel and
    /// written by UpdateNormalArmourText and UpdateArmourStats.
    /// </summary>
    public class ToolTipArmourItems
    {
        public dfPanel ToolTipBase;
        public dfLabel ArmourName;
        public dfLabel ArmourManufacturersName;
        public dfLabel ArmourInfoStats;
        public dfLabel ArmourDamageReductionPercentage;
        public dfTextureSprite SystemIcon;
    }
    /// <summary>
    /// Cached widget references for one shield-style panel; CostTest holds the label found under
    /// the child named "CostText".
    /// </summary>
    public class ToolTipShieldItems
    {
        public dfPanel ToolTipBase;
        public dfLabel ShieldName;
        public dfLabel ShieldManufacturersName;
        public dfLabel ShieldInfoStats;
        public dfLabel MaxShieldDefense;
        public dfLabel CostTest;
        public dfTextureSprite SystemIcon;
    }

    // Maintain a data object specifically for displaying tooltip
    private dfPanel ToolTipRoot;
    /// <summary>
    /// There is one holder for each mix of new or equipped, armour or shield, and common or rare.
    /// After SetDataForToolTip, at most one of the four holders on each side is visible.
    /// </summary>
    private ToolTipArmourItems NewItemArmourCommonTooltip;
    private ToolTipArmourItems NewItemArmourRareTooltip;
    private ToolTipShieldItems NewItemShieldCommonTooltip;
    private ToolTipShieldItems NewItemShieldRareTooltip;
    private ToolTipArmourItems CurrentlyEquippedArmourCommonTooltip;
    private ToolTipArmourItems CurrentlyEquippedArmourRareTooltip;
    private ToolTipShieldItems CurrentlyEquippedShieldCommonTooltip;
    private ToolTipShieldItems CurrentlyEquippedShieldRareTooltip;

    private void Awake()
    {
        // The base class drives this root panel's opacity, size and position through the overrides
        // below, so the dfPanel must sit on this same GameObject.
        ToolTipRoot = GetComponent<dfPanel>();

        // The holders are created first because the SetUp methods fill existing objects rather
        // than returning new ones.
        NewItemArmourCommonTooltip = new ToolTipArmourItems();
        NewItemArmourRareTooltip = new ToolTipArmourItems();
        NewItemShieldCommonTooltip = new ToolTipShieldItems();
        NewItemShieldRareTooltip = new ToolTipShieldItems();
        CurrentlyEquippedArmourCommonTooltip = new ToolTipArmourItems();
        CurrentlyEquippedArmourRareTooltip = new ToolTipArmourItems();
        CurrentlyEquippedShieldCommonTooltip = new ToolTipShieldItems();
        CurrentlyEquippedShieldRareTooltip = new ToolTipShieldItems();

        // Panels are looked up by exact child name anywhere under this transform, so the hierarchy
        // must contain children with these names and each needs a dfPanel.
        SetUpToolTipArmourPanel(GameUtils.FindChildOfTransformRecursive(transform, "NewArmourTooltipCommon").GetComponent<dfPanel>(), NewItemArmourCommonTooltip);
        SetUpToolTipArmourPanel(GameUtils.FindChildOfTransformRecursive(transform, "NewArmourTooltipRare").GetComponent<dfPanel>(), NewItemArmourRareTooltip);
        SetUpToolTipArmourPanel(GameUtils.FindChildOfTransformRecursive(transform, "EquippedArmourTooltipCommon").GetComponent<dfPanel>(), CurrentlyEquippedArmourCommonTooltip);
        SetUpToolTipArmourPanel(GameUtils.FindChildOfTransformRecursive(transform, "EquippedArmourTooltipRare").GetComponent<dfPanel>(), CurrentlyEquippedArmourRareTooltip);

        SetUpToolTipShieldPanel(GameUtils.FindChildOfTransformRecursive(transform, "NewShieldTooltipCommon").GetComponent<dfPanel>(), NewItemShieldCommonTooltip);
        SetUpToolTipShieldPanel(GameUtils.FindChildOfTransformRecursive(transform, "NewShieldTooltipRare").GetComponent<dfPanel>(), NewItemShieldRareTooltip);
        SetUpToolTipShieldPanel(GameUtils.FindChildOfTransformRecursive(transform, "EquippedShieldTooltipCommon").GetComponent<dfPanel>(), CurrentlyEquippedShieldCommonTooltip);
        SetUpToolTipShieldPanel(GameUtils.FindChildOfTransformRecursive(transform, "EquippedShieldTooltipRare").GetComponent<dfPanel>(), CurrentlyEquippedShieldRareTooltip);
    }

    protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
    {
        // The direct cast relies on the data being ShieldToolTipData, which
        // IsDataValidTypeForToolTip checks.
        ShieldToolTipData shieldData = (ShieldToolTipData)ToolTipData;

        // NOTE:: Only show valid tooltip windows
        // NEW ITEM
        if (shieldData.ShieldSubsystemForTooltip.ShieldSystemType == ShieldSubsystemDefinition.ShieldType.EnergyShield)
        {
            // An energy shield uses a shield panel, so both new-item armour panels are hidden
            // before one shield panel is chosen.
            NewItemArmourCommonTooltip.ToolTipBase.IsVisible = false;
            NewItemArmourRareTooltip.ToolTipBase.IsVisible = false;
            // Any rarity other than Common falls through to the rare panel.
            if (shieldData.ShieldSubsystemForTooltip.ShieldRarity == ShieldSubsystemDefinition.ShieldSubsystemRarity.Common)
            {
                UpdateNormaShieldText(shieldData.ShieldSubsystemForTooltip, NewItemShieldCommonTooltip);
                UpdateShieldResourceUsage(shieldData.ShieldSubsystemForTooltip, NewItemShieldCommonTooltip);
                UpdateShieldStats(shieldData.ShieldSubsystemForTooltip, NewItemShieldCommonTooltip);

                // The sibling is hidden and this panel shown, so exactly one new-item panel ends
                // up visible.
                NewItemShieldRareTooltip.ToolTipBase.IsVisible = false;
                NewItemShieldCommonTooltip.ToolTipBase.IsVisible = true;
            }
            else
            {
                UpdateNormaShieldText(shieldData.ShieldSubsystemForTooltip, NewItemShieldRareTooltip);
                UpdateShieldResourceUsage(shieldData.ShieldSubsystemForTooltip, NewItemShieldRareTooltip);
                UpdateShieldStats(shieldData.ShieldSubsystemForTooltip, NewItemShieldRareTooltip);

                NewItemShieldCommonTooltip.ToolTipBase.IsVisible = false;
                NewItemShieldRareTooltip.ToolTipBase.IsVisible = true;
            }
        }
        else
        {
            // Any type other than EnergyShield is shown with the armour panels, so both new-item
            // shield panels are hidden.
            NewItemShieldCommonTooltip.ToolTipBase.IsVisible = false;
            NewItemShieldRareTooltip.ToolTipBase.IsVisible = false;
            if (shieldData.ShieldSubsystemForTooltip.ShieldRarity == ShieldSubsystemDefinition.ShieldSubsystemRarity.Common)
            {
                UpdateNormalArmourText(shieldData.ShieldSubsystemForTooltip, NewItemArmourCommonTooltip);
                UpdateArmourStats(shieldData.ShieldSubsystemForTooltip, NewItemArmourCommonTooltip);

                NewItemArmourRareTooltip.ToolTipBase.IsVisible = false;
                NewItemArmourCommonTooltip.ToolTipBase.IsVisible = true;
            }
            else
            {
                UpdateNormalArmourText(shieldData.ShieldSubsystemForTooltip, NewItemArmourRareTooltip);
                UpdateArmourStats(shieldData.ShieldSubsystemForTooltip, NewItemArmourRareTooltip);

                NewItemArmourCommonTooltip.ToolTipBase.IsVisible = false;
                NewItemArmourRareTooltip.ToolTipBase.IsVisible = true;
            }
        }

        // CURRENTLY EQUIPPED
        if (shieldData.CurrentlyEquippedShieldSystem.ShieldSystemType == ShieldSubsystemDefinition.ShieldType.EnergyShield)
        {
            CurrentlyEquippedArmourCommonTooltip.ToolTipBase.IsVisible = false;
            CurrentlyEquippedArmourRareTooltip.ToolTipBase.IsVisible = false;
            if (shieldData.CurrentlyEquippedShieldSystem.ShieldRarity == ShieldSubsystemDefinition.ShieldSubsystemRarity.Common)
            {
                UpdateNormaShieldText(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedShieldCommonTooltip);
                UpdateShieldResourceUsage(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedShieldCommonTooltip);
                UpdateShieldStats(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedShieldCommonTooltip);

                CurrentlyEquippedShieldRareTooltip.ToolTipBase.IsVisible = false;
                CurrentlyEquippedShieldCommonTooltip.ToolTipBase.IsVisible = true;
            }
            else
            {
                UpdateNormaShieldText(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedShieldRareTooltip);
                UpdateShieldResourceUsage(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedShieldRareTooltip);
                UpdateShieldStats(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedShieldRareTooltip);

                CurrentlyEquippedShieldCommonTooltip.ToolTipBase.IsVisible = false;
                CurrentlyEquippedShieldRareTooltip.ToolTipBase.IsVisible = true;
            }
        }
        else
        {
            CurrentlyEquippedShieldCommonTooltip.ToolTipBase.IsVisible = false;
            CurrentlyEquippedShieldRareTooltip.ToolTipBase.IsVisible = false;
            if (shieldData.CurrentlyEquippedShieldSystem.ShieldRarity == ShieldSubsystemDefinition.ShieldSubsystemRarity.Common)
            {
                UpdateNormalArmourText(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedArmourCommonTooltip);
                UpdateArmourStats(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedArmourCommonTooltip);

                CurrentlyEquippedArmourRareTooltip.ToolTipBase.IsVisible = false;
                CurrentlyEquippedArmourCommonTooltip.ToolTipBase.IsVisible = true;
            }
            else
            {
                UpdateNormalArmourText(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedArmourRareTooltip);
                UpdateArmourStats(shieldData.CurrentlyEquippedShieldSystem, CurrentlyEquippedArmourRareTooltip);

                CurrentlyEquippedArmourCommonTooltip.ToolTipBase.IsVisible = false;
                CurrentlyEquippedArmourRareTooltip.ToolTipBase.IsVisible = true;
            }
        }
    }

    /// <summary>
    /// Only the exact type matches, because this compares with GetType rather than testing for
    /// subclasses. The data also needs a subsystem and the comparison flag set; ShieldToolTip takes
    /// the case where the flag is off.
    /// </summary>
    protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
    {
        if (ToolTipData.GetType() == typeof(ShieldToolTipData))
        {
            ShieldToolTipData shieldData = (ShieldToolTipData)ToolTipData;

            if (shieldData.ShieldSubsystemForTooltip == null)
            {
                return false;
            }

            return shieldData.ShowComparasonToCurrentlyEquippedShield;
        }

        return false;
    }

    protected override void SetTooltipOpacity(float opacity)
    {
        ToolTipRoot.Opacity = opacity;
    }

    protected override float GetTooltipOpacity()
    {
        return ToolTipRoot.Opacity;
    }

    protected override float GetToolTipWidth()
    {
        return ToolTipRoot.Size.x;
    }

    protected override float GetToolTipHeight()
    {
        return ToolTipRoot.Size.y;
    }

    protected override void SetRelativePosition(Vector2 position)
    {
        ToolTipRoot.RelativePosition = position;
    }

    protected override void UpdateTooltip(bool active)
    {
    }

    /// <summary>
    /// Each widget is looked up by a fixed child name under panelRoot. Shield and armour panels
    /// share SystemName, Manufacturer, StatsNumbers and SystemIcons, and differ only in their
    /// remaining labels.
    /// </summary>
    private void SetUpToolTipShieldPanel(dfPanel panelRoot, ToolTipShieldItems toolTipItem)
    {
        toolTipItem.ToolTipBase = panelRoot;
        toolTipItem.ShieldName = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "SystemName").GetComponent<dfLabel>();
        toolTipItem.ShieldManufacturersName = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "Manufacturer").GetComponent<dfLabel>();
        toolTipItem.ShieldInfoStats = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "StatsNumbers").GetComponent<dfLabel>();
        toolTipItem.MaxShieldDefense = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "MaxShieldDefense").GetComponent<dfLabel>();
        toolTipItem.CostTest = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "CostText").GetComponent<dfLabel>();
        toolTipItem.SystemIcon = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "SystemIcons").GetComponent<dfTextureSprite>();
    }

    private void SetUpToolTipArmourPanel(dfPanel panelRoot, ToolTipArmourItems toolTipItem)
    {
        toolTipItem.ToolTipBase = panelRoot;
        toolTipItem.ArmourName = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "SystemName").GetComponent<dfLabel>();
        toolTipItem.ArmourManufacturersName = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "Manufacturer").GetComponent<dfLabel>();
        toolTipItem.ArmourInfoStats = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "StatsNumbers").GetComponent<dfLabel>();
        toolTipItem.ArmourDamageReductionPercentage = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "ArmourDamageReductionPercentage").GetComponent<dfLabel>();
        toolTipItem.SystemIcon = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "SystemIcons").GetComponent<dfTextureSprite>();
    }

    /// <summary>
    /// Compares the two values to pick a colour. With higherIsBetter true, a rise gives "#71c321"
    /// and a drop gives "#DC2D2D"; false swaps the two; equal values give "#FFFFFF". Example: base
    /// 10, adjusted 12, higherIsBetter false gives "#DC2D2D".
    /// </summary>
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

    /// <summary>
    /// Writes the same three fields as UpdateNormalArmourText, but into the shield panel's labels.
    /// </summary>
    private void UpdateNormaShieldText(ShieldSubsystemDefinition shieldDef, ToolTipShieldItems toolTipItems)
    {
        toolTipItems.ShieldName.Text = shieldDef.ShieldSystemName;
        toolTipItems.ShieldManufacturersName.Text = shieldDef.ShieldManufacturerName;
        toolTipItems.SystemIcon.Texture = shieldDef.ShieldIcon;
    }

    private void UpdateShieldResourceUsage(ShieldSubsystemDefinition shieldDef, ToolTipShieldItems toolTipItems)
    {
        int baseValueEnergyUsage = shieldDef.EnergyUsage;
        int baseValueCoolUsage = shieldDef.CoolantUsed;

        // The adjusted values start equal to the base values and are not changed here, so both
        // colour calls below get equal numbers and return "#FFFFFF".
        int adjustedValueEnergyUsage = baseValueEnergyUsage;
        int adjustedValueCoolUsage = baseValueCoolUsage;

        // The text is the energy number and zap sprite, then a gap, then the coolant number and
        // thermo sprite. Each number is wrapped in the label's colour markup, and lower usage
        // counts as better.
        toolTipItems.CostTest.Text = string.Format("[color {0}]{1}[/color] [sprite zap]    [color {2}]{3}[/color] [sprite thermo]",
                                                   CalculateHexColourStringForValue(baseValueEnergyUsage, adjustedValueEnergyUsage, false), adjustedValueEnergyUsage,
                                                   CalculateHexColourStringForValue(baseValueCoolUsage, adjustedValueCoolUsage, false), adjustedValueCoolUsage);
    }

    private void UpdateShieldStats(ShieldSubsystemDefinition shieldDef, ToolTipShieldItems toolTipItems)
    {
        // First are the health values
        int baseMechHealth = shieldDef.MaxHealth;
        // Mech health is not adjusted, so its colour is always "#FFFFFF".
        int adjustedMechHealth = baseMechHealth;

        // ShieldValueAtLevel must hold at least NumShieldLevels entries, because every index below
        // that count is read.
        int[] baseShieldHealthValue = new int[shieldDef.NumShieldLevels];

        for (int curShieldLevel = 0; curShieldLevel < shieldDef.NumShieldLevels; curShieldLevel++)
        {
            baseShieldHealthValue[curShieldLevel] = shieldDef.ShieldValueAtLevel[curShieldLevel];
        }

        // The adjusted copy matches the base element by element, so each level's colour comparison
        // comes out equal.
        int[] adjustedShieldHealthValue = new int[baseShieldHealthValue.Length];

        for (int curShieldLevel = 0; curShieldLevel < baseShieldHealthValue.Length; curShieldLevel++)
        {
            adjustedShieldHealthValue[curShieldLevel] = baseShieldHealthValue[curShieldLevel];
        }

        // Now do the text
        StringBuilder textBuilder = new StringBuilder();

        // The first line is mech health, the second is the shield levels joined by "/", and the
        // third is the level count. Example: levels {40, 60, 80} give "40/60/80", with no slash
        // after the last level.
        textBuilder.Append(string.Format("[color {0}]{1}[/color]\n", CalculateHexColourStringForValue(baseMechHealth, adjustedMechHealth, true), adjustedMechHealth));
        // Both peaks start at 0, so with no levels, or only negative ones, the max label shows 0.
        int baseShieldAtMax = 0;
        int adjustedShieldAtMax = 0;
        for (int curShieldLevel = 0; curShieldLevel < adjustedShieldHealthValue.Length; curShieldLevel++)
        {
            textBuilder.Append(string.Format("[color {0}]{1}[/color]{2}",
                                    CalculateHexColourStringForValue(baseShieldHealthValue[curShieldLevel], adjustedShieldHealthValue[curShieldLevel], true),
                                    adjustedShieldHealthValue[curShieldLevel],
                                    curShieldLevel != adjustedShieldHealthValue.Length - 1 ? "/" : string.Empty));
            // Base and adjusted peaks are tracked separately so MaxShieldDefense can colour the
            // adjusted peak against the base peak.
            baseShieldAtMax = Mathf.Max(baseShieldAtMax, baseShieldHealthValue[curShieldLevel]);
            adjustedShieldAtMax = Mathf.Max(adjustedShieldAtMax, adjustedShieldHealthValue[curShieldLevel]);
        }
        textBuilder.Append("\n");
        // The third line is the number of shield levels, shown plainly without colour markup.
        textBuilder.Append(string.Format("{0}", adjustedShieldHealthValue.Length));
        toolTipItems.ShieldInfoStats.Text = textBuilder.ToString();
        toolTipItems.MaxShieldDefense.Text = string.Format("[color {0}]{1}[/color]", CalculateHexColourStringForValue(baseShieldAtMax, adjustedShieldAtMax, true), adjustedShieldAtMax);
    }

    /// <summary>
    /// Armour panels show the same name, manufacturer and icon fields that a shield definition
    /// carries.
    /// </summary>
    private void UpdateNormalArmourText(ShieldSubsystemDefinition shieldDef, ToolTipArmourItems toolTipItems)
    {
        toolTipItems.ArmourName.Text = shieldDef.ShieldSystemName;
        toolTipItems.ArmourManufacturersName.Text = shieldDef.ShieldManufacturerName;
        toolTipItems.SystemIcon.Texture = shieldDef.ShieldIcon;
    }

    /// <summary>
    /// ArmorPercentageRating is shown with "%" appended, e.g. 25 becomes "25%". It appears both as
    /// the second line of the stats label and in its own label, so both places show the same
    /// number.
    /// </summary>
    private void UpdateArmourStats(ShieldSubsystemDefinition shieldDef, ToolTipArmourItems toolTipItems)
    {
        // First are the health values
        int baseMechHealth = shieldDef.MaxHealth;
        int adjustedMechHealth = baseMechHealth;

        int baseArmourValue = shieldDef.ArmorPercentageRating;
        int adjustedArmourValue = baseArmourValue;

        // Now do the text
        StringBuilder textBuilder = new StringBuilder();

        // Unlike the shield stats, the armour stats label has only two lines, health and
        // percentage, and no level count.
        textBuilder.Append(string.Format("[color {0}]{1}[/color]\n", CalculateHexColourStringForValue(baseMechHealth, adjustedMechHealth, true), adjustedMechHealth));
        textBuilder.Append(string.Format("[color {0}]{1}%[/color]", CalculateHexColourStringForValue(baseArmourValue, adjustedArmourValue, true), adjustedArmourValue));
        toolTipItems.ArmourInfoStats.Text = textBuilder.ToString();
        // This is the same coloured percentage string as the stats label's second line, put into
        // the separate damage-reduction label.
        toolTipItems.ArmourDamageReductionPercentage.Text = string.Format("[color {0}]{1}%[/color]", CalculateHexColourStringForValue(baseArmourValue, adjustedArmourValue, true), adjustedArmourValue);
    }
}
