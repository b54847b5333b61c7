/*
 * Fills a single-subsystem movement tooltip used when no comparison is requested, and only for the
 * rarity set in MovementToolTipRarity. Awake caches the labels and icon sprite found by name under
 * this object. SetDataForToolTip writes the name, manufacturer and icon, then the energy and
 * coolant line, then the health and evasion lines. When the data carries an owning mech, costs and
 * evasion pass through that mech's AbilityController modifiers. Each figure is coloured by whether
 * the modifier made it better or worse than the definition value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MovementToolTip : ToolTipBase
{
	/// <summary>
	/// The rarity this instance accepts; IsDataValidTypeForToolTip rejects data of any other
	/// rarity.
	/// </summary>
	public MovementSubsystemDefinition.MovementSubsystemRarity MovementToolTipRarity;

	private dfPanel ToolTip;

    private dfLabel MovementName;
    private dfLabel MovementManufacturersName;
    private dfLabel MovementInfoStats;
    private dfLabel MaxEvasion;
	private dfLabel CostTest;
    private dfTextureSprite SystemIcon;

    public MovementToolTip()
    {
    }

    private void Awake()
    {
        ToolTip = base.GetComponent<dfPanel>();
        MovementName = GameUtils.FindChildOfTransformRecursive(base.transform, "SystemName").GetComponent<dfLabel>();
        MovementManufacturersName = GameUtils.FindChildOfTransformRecursive(base.transform, "Manufacturer").GetComponent<dfLabel>();
        MovementInfoStats = GameUtils.FindChildOfTransformRecursive(base.transform, "StatsNumbers").GetComponent<dfLabel>();
        MaxEvasion = GameUtils.FindChildOfTransformRecursive(base.transform, "MaxEvasion").GetComponent<dfLabel>();
        CostTest = GameUtils.FindChildOfTransformRecursive(base.transform, "CostText").GetComponent<dfLabel>();
        SystemIcon = GameUtils.FindChildOfTransformRecursive(base.transform, "SystemIcons").GetComponent<dfTextureSprite>();
    }

    protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
    {
        MovementToolTipData driveData = (MovementToolTipData)ToolTipData;

        MovementName.Text = driveData.MovementSubsystemForTooltip.MovementSystemName;
        MovementManufacturersName.Text = driveData.MovementSubsystemForTooltip.MovementManufacturerName;
        SystemIcon.Texture = driveData.MovementSubsystemForTooltip.MovementIcon;
        UpdateMovementResourceUsage(driveData);
        UpdateMovementStats(driveData);
    }

    protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
    {
        if (ToolTipData.GetType() == typeof(MovementToolTipData))
        {
            MovementToolTipData driveToolTipData = (MovementToolTipData)ToolTipData;
            if (driveToolTipData.MovementSubsystemForTooltip == null)
            {
                return false;
            }

            // Both conditions must hold. Comparison data is what MovementCompareToolTip accepts
            // instead.
            return this.MovementToolTipRarity == driveToolTipData.MovementSubsystemForTooltip.MovementRarity && 
                !driveToolTipData.ShowComparasonToCurrentlyEquippedMovement;
        }

        return false;
    }

    protected override void SetTooltipOpacity(float opacity)
    {
        this.ToolTip.Opacity = opacity;
    }

    protected override float GetTooltipOpacity()
    {
        return this.ToolTip.Opacity;
    }

    protected override float GetToolTipWidth()
    {
        return this.ToolTip.Size.x;
    }

    protected override float GetToolTipHeight()
    {
        return this.ToolTip.Size.y;
    }

    protected override void SetRelativePosition(Vector2 position)
    {
        this.ToolTip.RelativePosition = position;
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
        else
        {
            return "#FFFFFF";
        }
    }

    private void UpdateMovementResourceUsage(MovementToolTipData toolTipData)
    {
        int energyUsage = toolTipData.MovementSubsystemForTooltip.EnergyUsage;
        int coolantUsed = toolTipData.MovementSubsystemForTooltip.CoolantUsed;
        int driveEnergyUsed = energyUsage;
        int driveCoolantUsed = coolantUsed;

        // Only data set through SetTooltipDataAsEquippedMovement has an owner mech. Unequipped
        // definitions keep their definition values, so their figures show the colour for no
        // change.
        if (toolTipData.MovementOwnerMechData != null)
        {
            // The modifiers change the copies by ref, which leaves energyUsage and coolantUsed as
            // the base for colouring. Because lower is better here, a cut from 4 to 3 yields
            // #71c321.
            AbilityController.Instance.ApplyAbilityEffects_EnergyUsageModifiers(toolTipData.MovementOwnerMechData.MechUniqueID, MechData.MechSubsystem.Movement, ref driveEnergyUsed, true);
            AbilityController.Instance.ApplyAbilityEffects_CoolantUsageModifiers(toolTipData.MovementOwnerMechData.MechUniqueID, MechData.MechSubsystem.Movement, ref driveCoolantUsed, true);
        }

		this.CostTest.Text =
            string.Format("[color {0}]{1}[/color] [sprite zap]    [color {2}]{3}[/color] [sprite thermo]",
            this.CalculateHexColourStringForValue(energyUsage, driveEnergyUsed, false),
            driveEnergyUsed,
            this.CalculateHexColourStringForValue(coolantUsed, driveCoolantUsed, false),
            driveCoolantUsed);
    }

    private void UpdateMovementStats(MovementToolTipData toolTipData)
    {
        int health = toolTipData.MovementSubsystemForTooltip.MaxHealth;
        int driveHealth = health;

        List<int> defaultEvasionAmounts = new List<int>();

        for (int a = 0; a < toolTipData.MovementSubsystemForTooltip.NumMovementLevels; a++)
        {
            defaultEvasionAmounts.Add(toolTipData.MovementSubsystemForTooltip.EvasionPercentageAtLevel[a]);
        }

        List<int> evasionAmounts = new List<int>();
        for (int a = 0; a < defaultEvasionAmounts.Count; a++)
        {
            evasionAmounts.Add(defaultEvasionAmounts[a]);
        }

        // Only an owned subsystem gets its evasion levels modified; otherwise every level matches
        // its default.
        if (toolTipData.MovementOwnerMechData != null)
        {
            for (int a = 0; a < defaultEvasionAmounts.Count; a++)
            {
                // Each level goes through a local variable because a List element cannot be passed
                // by ref.
                int currEvasionPercentage = evasionAmounts[a];

                AbilityController.Instance.ApplyAbilityEffects_EvasionPercentageModifiers(toolTipData.MovementOwnerMechData.MechUniqueID, ref currEvasionPercentage, true);

                evasionAmounts[a] = currEvasionPercentage;
            }
        }

        StringBuilder builder = new StringBuilder();
        builder.Append(string.Format("[color {0}]{1}[/color]\n",
                this.CalculateHexColourStringForValue(health, driveHealth, true),
                driveHealth));

        // The maxima start at 0, so negative evasion values never show as the maximum.
        int maxLevelSpeed = 0;
        int maxModifiedSpeed = 0;
        
	    for (int a = 0; a < evasionAmounts.Count; a++)
	    {
            builder.Append(string.Format("[color {0}]{1}%[/color]{2}",
                this.CalculateHexColourStringForValue(defaultEvasionAmounts[a], evasionAmounts[a], true),
                evasionAmounts[a],
                (a != evasionAmounts.Count - 1 ? "/" : string.Empty)));

	      // The colour of the maximum compares the highest base value with the highest modified
	      // value, not matching levels. Base [10, 30] modified to [15, 25] compares 30 with 25.
	      maxLevelSpeed = Mathf.Max(maxLevelSpeed, defaultEvasionAmounts[a]);
	       maxModifiedSpeed = Mathf.Max(maxModifiedSpeed, evasionAmounts[a]);
	    }

        builder.Append("\n");
        builder.Append(string.Format("{0}", evasionAmounts.Count));

        this.MovementInfoStats.Text = builder.ToString();
        this.MaxEvasion.Text = string.Format("[color {0}]{1}%[/color]", 
            this.CalculateHexColourStringForValue(maxLevelSpeed, maxModifiedSpeed, true), 
            maxModifiedSpeed);
    }

    
}
