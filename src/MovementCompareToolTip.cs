/*
 * Builds a side-by-side comparison of a candidate movement subsystem and the one currently
 * equipped. Awake finds four child panels, a common and a rare layout for each side, and caches
 * each panel's labels and icon sprite in a ToolTipItems record. IsDataValidTypeForToolTip accepts
 * only MovementToolTipData that has a subsystem and asks for a comparison. SetDataForToolTip picks
 * a layout for each side by rarity, fills it with UpdateNormalText, UpdateMovementResourceUsage
 * and UpdateMovementStats, then shows that layout and hides its sibling. Awake has to run before
 * data is set, because the records hold no controls until then.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MovementCompareToolTip : ToolTipBase
{
	/// <summary>
	/// Groups the cached controls of one layout so the same fill methods can write into any of the
	/// four panels. The fields stay null until SetUpToolTipPanel assigns them.
	/// </summary>
	public class ToolTipItems
	{
		public dfPanel ToolTipBase;
        public dfLabel MovementName;
        public dfLabel MovementManufacturersName;
        public dfLabel MovementInfoStats;
        public dfLabel MaxEvasion;
	    public dfLabel CostTest;
        public dfTextureSprite SystemIcon;

        public ToolTipItems()
		{
		}
	}

	/// <summary>
	/// The panel this component sits on. The opacity, size and position overrides all act on it, so
	/// the four child layouts fade and move together.
	/// </summary>
	private dfPanel ToolTipRoot;

	/// <summary>
	/// The four layouts are the new item and the equipped item, each in a common and a rare
	/// variant. After SetDataForToolTip, exactly one layout of each pair is visible.
	/// </summary>
	private MovementCompareToolTip.ToolTipItems NewItemCommonTooltip;

	private MovementCompareToolTip.ToolTipItems NewItemRareTooltip;

	private MovementCompareToolTip.ToolTipItems CurrentlyEquippedCommonTooltip;

	private MovementCompareToolTip.ToolTipItems CurrentlyEquippedRareTooltip;


    public MovementCompareToolTip()
    {
    }

    private void Awake()
    {
        ToolTipRoot = base.GetComponent<dfPanel>();
        NewItemCommonTooltip = new MovementCompareToolTip.ToolTipItems();
        NewItemRareTooltip = new MovementCompareToolTip.ToolTipItems();
        CurrentlyEquippedCommonTooltip = new MovementCompareToolTip.ToolTipItems();
        CurrentlyEquippedRareTooltip = new MovementCompareToolTip.ToolTipItems();
        // Each lookup searches the whole subtree under this object by name, so these four panel
        // names have to exist in the hierarchy.
        this.SetUpToolTipPanel(GameUtils.FindChildOfTransformRecursive(base.transform, "NewDriveTooltopCommon").GetComponent<dfPanel>(), NewItemCommonTooltip);
        this.SetUpToolTipPanel(GameUtils.FindChildOfTransformRecursive(base.transform, "NewDriveTooltopRare").GetComponent<dfPanel>(), NewItemRareTooltip);
        this.SetUpToolTipPanel(GameUtils.FindChildOfTransformRecursive(base.transform, "EquippedDriveTooltopCommon").GetComponent<dfPanel>(), CurrentlyEquippedCommonTooltip);
        this.SetUpToolTipPanel(GameUtils.FindChildOfTransformRecursive(base.transform, "EquippedDriveTooltopRare").GetComponent<dfPanel>(), CurrentlyEquippedRareTooltip);
    }

    protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
    {
        // The direct cast depends on the data being a MovementToolTipData, which is the exact type
        // IsDataValidTypeForToolTip requires.
        MovementToolTipData driveToolTipData = (MovementToolTipData)ToolTipData;

        // Any rarity other than Common uses the rare layout.
        if (driveToolTipData.MovementSubsystemForTooltip.MovementRarity == MovementSubsystemDefinition.MovementSubsystemRarity.Common)
        {
            this.UpdateNormalText(driveToolTipData.MovementSubsystemForTooltip, this.NewItemCommonTooltip);
            this.UpdateMovementResourceUsage(driveToolTipData.MovementSubsystemForTooltip, this.NewItemCommonTooltip);
            this.UpdateMovementStats(driveToolTipData.MovementSubsystemForTooltip, this.NewItemCommonTooltip);
            // The hide is needed because the panels persist between calls. Without it, a rare item
            // shown after a common one would leave both layouts visible.
            NewItemCommonTooltip.ToolTipBase.IsVisible = true;
            NewItemRareTooltip.ToolTipBase.IsVisible = false;
        }
        else
        {
            this.UpdateNormalText(driveToolTipData.MovementSubsystemForTooltip, this.NewItemRareTooltip);
            this.UpdateMovementResourceUsage(driveToolTipData.MovementSubsystemForTooltip, this.NewItemRareTooltip);
            this.UpdateMovementStats(driveToolTipData.MovementSubsystemForTooltip, this.NewItemRareTooltip);
            NewItemRareTooltip.ToolTipBase.IsVisible = true;
            NewItemCommonTooltip.ToolTipBase.IsVisible = false;
        }

        // The equipped definition is dereferenced with no null test, while
        // IsDataValidTypeForToolTip only checks the new item's definition. SetEquippedMovementData
        // therefore has to have been called on the data.
        if (driveToolTipData.EquippedMovementSubsystemForTooltip.MovementRarity == MovementSubsystemDefinition.MovementSubsystemRarity.Common)
        {
            this.UpdateNormalText(driveToolTipData.EquippedMovementSubsystemForTooltip, this.CurrentlyEquippedCommonTooltip);
            this.UpdateMovementResourceUsage(driveToolTipData.EquippedMovementSubsystemForTooltip, CurrentlyEquippedCommonTooltip);
            this.UpdateMovementStats(driveToolTipData.EquippedMovementSubsystemForTooltip, CurrentlyEquippedCommonTooltip);
            CurrentlyEquippedCommonTooltip.ToolTipBase.IsVisible = true;
            CurrentlyEquippedRareTooltip.ToolTipBase.IsVisible = false;
        }
        else
        {
            this.UpdateNormalText(driveToolTipData.EquippedMovementSubsystemForTooltip, this.CurrentlyEquippedRareTooltip);
            this.UpdateMovementResourceUsage(driveToolTipData.EquippedMovementSubsystemForTooltip, CurrentlyEquippedRareTooltip);
            this.UpdateMovementStats(driveToolTipData.EquippedMovementSubsystemForTooltip, CurrentlyEquippedRareTooltip);
            CurrentlyEquippedRareTooltip.ToolTipBase.IsVisible = true;
            CurrentlyEquippedCommonTooltip.ToolTipBase.IsVisible = false;
        }
    }

    protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
    {
        // The exact type comparison rejects subclasses of MovementToolTipData.
        if (ToolTipData.GetType() == typeof(MovementToolTipData))
        {
            MovementToolTipData driveToolTipData = (MovementToolTipData)ToolTipData;
            if (driveToolTipData.MovementSubsystemForTooltip == null)
            {
                return false;
            }
            // Accepts only data that requests a comparison, which is the opposite of the flag test
            // in MovementToolTip. The two tooltips therefore split the same data type between
            // them.
            return driveToolTipData.ShowComparasonToCurrentlyEquippedMovement;
        }
        return false;
    }

    protected override void SetTooltipOpacity(float opacity)
    {
        ToolTipRoot.Opacity = opacity;
    }

    protected override float GetTooltipOpacity()
    {
        return this.ToolTipRoot.Opacity;
    }

    /// <summary>
    /// Width and height are those of the root panel, not of the visible child layouts.
    /// </summary>
    protected override float GetToolTipWidth()
    {
        return this.ToolTipRoot.Size.x;
    }

    protected override float GetToolTipHeight()
    {
        return this.ToolTipRoot.Size.y;
    }

    protected override void SetRelativePosition(Vector2 position)
    {
        this.ToolTipRoot.RelativePosition = position;
    }

    /// <summary>
    /// Left empty, since all content is written in SetDataForToolTip.
    /// </summary>
    protected override void UpdateTooltip(bool active)
    {
    }

    /// <summary>
    /// Searches start at panelRoot, so all four panels can reuse the same child names without
    /// picking up a sibling panel's controls.
    /// </summary>
    private void SetUpToolTipPanel(dfPanel panelRoot, MovementCompareToolTip.ToolTipItems toolTipItem)
    {
        toolTipItem.ToolTipBase = panelRoot;
        toolTipItem.MovementName = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "SystemName").GetComponent<dfLabel>();
        toolTipItem.MovementManufacturersName = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "Manufacturer").GetComponent<dfLabel>();
        toolTipItem.MovementInfoStats = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "StatsNumbers").GetComponent<dfLabel>();
        toolTipItem.MaxEvasion = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "MaxEvasion").GetComponent<dfLabel>();
        toolTipItem.CostTest = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "CostText").GetComponent<dfLabel>();
        toolTipItem.SystemIcon = GameUtils.FindChildOfTransformRecursive(panelRoot.transform, "SystemIcons").GetComponent<dfTextureSprite>();
    }

    /// <summary>
    /// Compares a shown value with its unmodified base. Equal values give #FFFFFF; otherwise
    /// higherIsBetter decides which of the other two strings marks a change. For example, base 10
    /// and adjusted 8 with higherIsBetter false return #71c321, the same string as base 10 and
    /// adjusted 12 with higherIsBetter true.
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
        else
        {
            return "#FFFFFF";
        }
    }

    private void UpdateNormalText(MovementSubsystemDefinition movementDef, MovementCompareToolTip.ToolTipItems toolTipItems)
    {
        toolTipItems.MovementName.Text = movementDef.MovementSystemName;
        toolTipItems.MovementManufacturersName.Text = movementDef.MovementManufacturerName;
        toolTipItems.SystemIcon.Texture = movementDef.MovementIcon;
    }

    private void UpdateMovementResourceUsage(MovementSubsystemDefinition movementDef, MovementCompareToolTip.ToolTipItems toolTipItems)
    {
        // Both the base and the shown figures come from the definition alone; no mech modifiers
        // are applied in this comparison view, unlike in MovementToolTip.
        int energyUsage = movementDef.EnergyUsage;
        int coolantUsed = movementDef.CoolantUsed;
        int driveEnergyUsed = energyUsage;
        int driveCoolantUsed = coolantUsed;

        // Writes energy and then coolant, each inside a colour tag and followed by a sprite tag.
        // Energy 3 and coolant 2 render as 3 and 2 in the colour for no change.
        toolTipItems.CostTest.Text =
            string.Format("[color {0}]{1}[/color] [sprite zap]    [color {2}]{3}[/color] [sprite thermo]",
            this.CalculateHexColourStringForValue(energyUsage, driveEnergyUsed, false),
            driveEnergyUsed,
            this.CalculateHexColourStringForValue(coolantUsed, driveCoolantUsed, false),
            driveCoolantUsed);
    }

    /// <summary>
    /// Fills two labels. MovementInfoStats gets health, then every level's evasion joined by "/",
    /// then the level count, one item per line. MaxEvasion gets the highest evasion. Levels [10,
    /// 20, 30] with health 50 give "50", "10%/20%/30%", "3" and a maximum of 30%.
    /// </summary>
    private void UpdateMovementStats(MovementSubsystemDefinition movementDef, MovementCompareToolTip.ToolTipItems toolTipItems)
    {
        int health = movementDef.MaxHealth;
        int driveHealth = health;

        List<int> defaultEvasionAmounts = new List<int>();

        // Reads the first NumMovementLevels entries, so EvasionPercentageAtLevel must hold at
        // least that many. A count of zero leaves the evasion line empty and shows 0 for both the
        // count and the maximum.
        for (int a = 0; a < movementDef.NumMovementLevels; a++)
        {
            defaultEvasionAmounts.Add(movementDef.EvasionPercentageAtLevel[a]);
        }

        List<int> evasionAmounts = new List<int>();
        for (int a = 0; a < defaultEvasionAmounts.Count; a++)
        {
            evasionAmounts.Add(defaultEvasionAmounts[a]);
        }

        StringBuilder builder = new StringBuilder();
        builder.Append(string.Format("[color {0}]{1}[/color]\n",
                this.CalculateHexColourStringForValue(health, driveHealth, true),
                driveHealth));

        // The maxima start at 0, so negative evasion values can never appear as the maximum.
        int maxSlotSpeed = 0;
        int maxModifiedSpeed = 0;
        
	    for (int a = 0; a < evasionAmounts.Count; a++)
	    {
            // The "/" is left off after the last level, which avoids a trailing separator.
            builder.Append(string.Format("[color {0}]{1}%[/color]{2}",
                this.CalculateHexColourStringForValue(defaultEvasionAmounts[a], evasionAmounts[a], true),
                evasionAmounts[a],
                (a != evasionAmounts.Count - 1 ? "/" : string.Empty)));

	      maxSlotSpeed = Mathf.Max(maxSlotSpeed, defaultEvasionAmounts[a]);
	      maxModifiedSpeed = Mathf.Max(maxModifiedSpeed, evasionAmounts[a]);
	    }

        builder.Append("\n");
        builder.Append(string.Format("{0}", evasionAmounts.Count));

        toolTipItems.MovementInfoStats.Text = builder.ToString();
        toolTipItems.MaxEvasion.Text = string.Format("[color {0}]{1}%[/color]", 
            this.CalculateHexColourStringForValue(maxSlotSpeed, maxModifiedSpeed, true), 
            maxModifiedSpeed);
    }
}
