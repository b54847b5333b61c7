/*
 * Fills a weapon tooltip panel from WeaponToolTipData. IsDataValidTypeForToolTip decides whether
 * this tooltip variant fits the data. SetDataForToolTip then writes the name, manufacturer, icon,
 * a localised type line, the resource cost and the stats. When the data names an owning mech,
 * resource usage and stats pass through AbilityController modifiers for that mech and weapon slot.
 * Each number is coloured by comparing it with its unmodified value. Child labels are looked up
 * once in Awake, so Awake must have run before any data is set.
 */
using UnityEngine;
using System.Text;

public class WeaponToolTip : ToolTipBase
{
	/// <summary>
	/// Each tooltip instance serves one rarity. Data for a weapon of another rarity is rejected,
	/// and the rarity also selects the type text.
	/// </summary>
	public WeaponSubsystemDefinition.WeaponSubsystemRarity WeaponToolTipRarity;
	/// <summary>
	/// Panel on this GameObject. Its opacity, size and relative position back the layout overrides
	/// below.
	/// </summary>
	dfPanel ToolTip;
	dfLabel WeaponName;
	dfLabel WeaponManufacturersName;
	dfLabel WeaponInfoStats;
	dfLabel AverageDamageNumber;
	dfLabel CostTest;
	dfLabel SystemType;
	dfTextureSprite SystemIcon;
    
    // Loc Variables
    L11nId CommonProjectileWeaponTypeLocID;
    /// <summary>
    /// Localisation ids for the type line, one per rarity and weapon type pair. Only Common versus
    /// any other rarity is distinguished.
    /// </summary>
    L11nId CommonEnergyWeaponTypeLocID;
    L11nId RareProjectileWeaponTypeLocID;
    L11nId RareEnergyWeaponTypeLocID;

	/// <summary>
	/// Finds each label by child name anywhere below this transform, so the names here must match
	/// the child names in the hierarchy.
	/// </summary>
	void Awake()
    {
        ToolTip = GetComponent<dfPanel>();

		WeaponName = GameUtils.FindChildOfTransformRecursive(transform, "SystemName").GetComponent<dfLabel>();
		WeaponManufacturersName = GameUtils.FindChildOfTransformRecursive(transform, "Manufacturer").GetComponent<dfLabel>();
		WeaponInfoStats = GameUtils.FindChildOfTransformRecursive(transform, "StatsNumbers").GetComponent<dfLabel>();
		AverageDamageNumber = GameUtils.FindChildOfTransformRecursive(transform, "AverageDamageNumber").GetComponent<dfLabel>();
		CostTest = GameUtils.FindChildOfTransformRecursive(transform, "CostText").GetComponent<dfLabel>();
		SystemType = GameUtils.FindChildOfTransformRecursive(transform, "SystemType").GetComponent<dfLabel>();
		SystemIcon = GameUtils.FindChildOfTransformRecursive(transform, "SystemIcons").GetComponent<dfTextureSprite>();
        // The ids are created once here and resolved to text each time data is set.
        CommonProjectileWeaponTypeLocID = new L11nId("CommonProjectileWeaponType");
        CommonEnergyWeaponTypeLocID = new L11nId("CommonEnergyWeaponType");
        RareProjectileWeaponTypeLocID = new L11nId("RareProjectileWeaponType");
        RareEnergyWeaponTypeLocID = new L11nId("RareEnergyWeaponType");
	}

	/// <summary>
	/// The cast assumes WeaponToolTipData. IsDataValidTypeForToolTip checks for exactly that type
	/// and for a non-null weapon.
	/// </summary>
	protected override void SetDataForToolTip(ToolTipDataBase ToolTipData)
	{
		WeaponToolTipData d = (WeaponToolTipData)ToolTipData;

		WeaponName.Text = d.WeaponSubsystemForTooltip.WeaponSystemName;
		WeaponManufacturersName.Text = d.WeaponSubsystemForTooltip.WeaponManufacturerName;
		SystemIcon.Texture = d.WeaponSubsystemForTooltip.WeaponIcon;

		// Only Energy and Projectile set the type line. Any other weapon type leaves the text from
		// the previous data in place.
		switch (d.WeaponSubsystemForTooltip.WeaponType)
		{
			case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
			{
				// Common rarity gets the common text, and every other rarity gets the rare text.
				SystemType.Text = WeaponToolTipRarity == WeaponSubsystemDefinition.WeaponSubsystemRarity.Common
					? CommonEnergyWeaponTypeLocID.GetLocalisedString()
                    : RareEnergyWeaponTypeLocID.GetLocalisedString();
				break;
			}
			case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
			{
                SystemType.Text = WeaponToolTipRarity == WeaponSubsystemDefinition.WeaponSubsystemRarity.Common
					? CommonProjectileWeaponTypeLocID.GetLocalisedString()
                    : RareProjectileWeaponTypeLocID.GetLocalisedString();
				break;
			}
		} // end switch

		// Both steps look up the owner mech's slot for this weapon and throw if neither slot holds
		// it.
		UpdateWeaponResourceUsage(d);
		UpdateWeaponStats(d);
	}

	/// <summary>
	/// Accepts only an exact WeaponToolTipData, not a subclass. The weapon must be non-null, its
	/// rarity must equal this tooltip's rarity, and comparison display must be off. Everything else
	/// returns false.
	/// </summary>
	protected override bool IsDataValidTypeForToolTip(ToolTipDataBase ToolTipData)
	{
		if (ToolTipData.GetType() == typeof(WeaponToolTipData))
		{
			WeaponToolTipData weaponData = (WeaponToolTipData)ToolTipData;
	
			if (weaponData.WeaponSubsystemForTooltip == null)
			{
				return false;
			}

			// The ternary restates the boolean: the rarity must match and
			// ShowComparasonToCurrentlyEquippedWep must be false.
			return WeaponToolTipRarity == weaponData.WeaponSubsystemForTooltip.WeaponRarity 
					&& weaponData.ShowComparasonToCurrentlyEquippedWep == false ? true : false;
		}

		return false;
	}

	/// <summary>
	/// These overrides expose the panel's opacity, size and relative position to the base class.
	/// </summary>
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

	/// <summary>
	/// Nothing is refreshed on activation, because all content is written in SetDataForToolTip.
	/// </summary>
	protected override void UpdateTooltip(bool active)
	{
	}

    /// <summary>
    /// Returns #DC2D2D when the change is worse, #71c321 when it is better and #FFFFFF when
    /// unchanged. higherIsBetter decides which direction counts as worse. Example: ammo usage 4
    /// reduced to 3 with higherIsBetter false gives base &gt; adjusted, so the result is #71c321.
    /// </summary>
    string CalculateHexColourStringForSingleValue(int baseValue, int adjustedValue, bool higherIsBetter)
    {
        if(baseValue > adjustedValue)
        {
            return higherIsBetter ? "#DC2D2D" : "#71c321";
        }
        else if(baseValue < adjustedValue)
        {
            return higherIsBetter ? "#71c321" : "#DC2D2D";
        }
        return "#FFFFFF";
    }

    /// <summary>
    /// A drop at either end wins over a rise at the other, because the decrease test runs first.
    /// Example: base 10-15 adjusted to 9-18 with higherIsBetter true returns #DC2D2D even though
    /// the maximum rose.
    /// </summary>
    string CalculateHexColourStringForRangeValue(int baseMinValue, int adjustedMinValue, int baseMaxValue, int adjustedMaxValue, bool higherIsBetter)
    {
        if(baseMinValue > adjustedMinValue || baseMaxValue > adjustedMaxValue)
        {
            return higherIsBetter ? "#DC2D2D" : "#71c321";
        }
        else if(baseMinValue < adjustedMinValue || baseMaxValue < adjustedMaxValue)
        {
            return higherIsBetter ? "#71c321" : "#DC2D2D";
        }
        return "#FFFFFF";
    }

	/// <summary>
	/// Adjusted values start at the base and change only when an owner mech is present, so an
	/// unequipped weapon shows its base cost in #FFFFFF.
	/// </summary>
	void UpdateWeaponResourceUsage(WeaponToolTipData toolTipData)
	{
        int baseAmmoUsage = toolTipData.WeaponSubsystemForTooltip.AmmoUsage;
        int baseCoolantUsage = toolTipData.WeaponSubsystemForTooltip.CoolantUsed;
        int adjustedAmmoUsage = baseAmmoUsage;
        int adjustedCoolantUsage = baseCoolantUsage;

        if(toolTipData.WeaponOwnerMechData != null)
        {
            // The slot is found by comparing the tooltip weapon with each equipped definition. The
            // modifiers are then looked up for that slot on the owner's MechUniqueID.
            if(toolTipData.WeaponOwnerMechData.WeaponASubsystem_Definition == toolTipData.WeaponSubsystemForTooltip)
            {
                AbilityController.Instance.ApplyAbilityEffects_AmmoUsageModifiers(toolTipData.WeaponOwnerMechData.MechUniqueID, MechData.MechSubsystem.WeaponA, ref adjustedAmmoUsage, true);
                AbilityController.Instance.ApplyAbilityEffects_CoolantUsageModifiers(toolTipData.WeaponOwnerMechData.MechUniqueID, MechData.MechSubsystem.WeaponA, ref adjustedCoolantUsage, true);
            }
            else if(toolTipData.WeaponOwnerMechData.WeaponBSubsystem_Definition == toolTipData.WeaponSubsystemForTooltip)
            {
                AbilityController.Instance.ApplyAbilityEffects_AmmoUsageModifiers(toolTipData.WeaponOwnerMechData.MechUniqueID, MechData.MechSubsystem.WeaponB, ref adjustedAmmoUsage, true);
                AbilityController.Instance.ApplyAbilityEffects_CoolantUsageModifiers(toolTipData.WeaponOwnerMechData.MechUniqueID, MechData.MechSubsystem.WeaponB, ref adjustedCoolantUsage, true);
            }
            else
            {
                throw new System.InvalidOperationException("Mech data is true, but unable to find weapon");
            }
        }

        // Writes the adjusted ammo and coolant numbers inside colour tags, each followed by its
        // sprite tag. Lower usage counts as better, so both comparisons pass higherIsBetter false.
        CostTest.Text = string.Format("[color {0}]{1}[/color] [sprite ammo]    [color {2}]{3}[/color] [sprite thermo]",
            CalculateHexColourStringForSingleValue(baseAmmoUsage, adjustedAmmoUsage, false),
            adjustedAmmoUsage,
            CalculateHexColourStringForSingleValue(baseCoolantUsage, adjustedCoolantUsage, false),
            adjustedCoolantUsage);
	}

    /// <summary>
    /// Computes the displayed ranges for damage, to-all damage and shot count. Without an owner,
    /// the base values are shown. With an owner, each modifier pass starts from a base extreme and
    /// widens the range with Min and Max. Modifiers can stretch the shown range but never narrow
    /// it.
    /// </summary>
    void UpdateWeaponStats(WeaponToolTipData toolTipData)
    {
        int BaseHealthValue = toolTipData.WeaponSubsystemForTooltip.MaxHealth;
        // Combined damage adds per-shot damage and to-all damage at each end. Example: per-shot
        // 8-12 and to-all 2-3 give BaseMinDamageValue 10 and BaseMaxDamageValue 15.
        int BaseMinDamageValue = toolTipData.WeaponSubsystemForTooltip.DamagePerShot.MinVal + toolTipData.WeaponSubsystemForTooltip.DamagePerShotToAllAreas.MinVal;
        int BaseMaxDamageValue = toolTipData.WeaponSubsystemForTooltip.DamagePerShot.MaxVal + toolTipData.WeaponSubsystemForTooltip.DamagePerShotToAllAreas.MaxVal;
        int BaseMinToAllValue = toolTipData.WeaponSubsystemForTooltip.DamagePerShotToAllAreas.MinVal;
        int BaseMaxToAllValue = toolTipData.WeaponSubsystemForTooltip.DamagePerShotToAllAreas.MaxVal;
        int BaseMinNumShotsValue = toolTipData.WeaponSubsystemForTooltip.NumberOfShots.MinVal;
        int BaseMaxNumShotsValue = toolTipData.WeaponSubsystemForTooltip.NumberOfShots.MaxVal;

        // Adjusted values start equal to the base, so every colour is #FFFFFF when no modifier
        // applies.
        int adjustedHealthValue = BaseHealthValue;
        int adjustedMinDamageValue = BaseMinDamageValue;
        int adjustedMaxDamageValue = BaseMaxDamageValue;
        int adjustedMinToAllValue = BaseMinToAllValue;
        int adjustedMaxToAllValue = BaseMaxToAllValue;
        int adjustedMinNumShotsValue = BaseMinNumShotsValue;
        int adjustedMaxNumShotsValue = BaseMaxNumShotsValue;
        
        if(toolTipData.WeaponOwnerMechData != null)
        {
            // NullSystem is replaced in both matching branches, and the else throws, so no call
            // below ever receives it.
            MechData.MechSubsystem TargetSubsystem = MechData.MechSubsystem.NullSystem;
            if(toolTipData.WeaponOwnerMechData.WeaponASubsystem_Definition == toolTipData.WeaponSubsystemForTooltip)
            {
                TargetSubsystem = MechData.MechSubsystem.WeaponA;
            }
            else if(toolTipData.WeaponOwnerMechData.WeaponBSubsystem_Definition == toolTipData.WeaponSubsystemForTooltip)
            {
                TargetSubsystem = MechData.MechSubsystem.WeaponB;
            }
            else
            {
                // Uses the same slot match as resource usage. A weapon in neither slot of its
                // owner throws before any modifier runs.
                throw new System.InvalidOperationException("Mech data is true, but unable to find weapon");
            }
            // Scratch copies passed by ref. They are reset from the base before every pass, so one
            // pass's output is never the next pass's input.
            int AdjustedCombinedSingleTargetDamageValue = BaseMinDamageValue;
            int AdjustedMinToAllDamageValue = BaseMinToAllValue;
            int AreaEffect1Dummy = BaseMinToAllValue;
            int AreaEffect2Dummy = BaseMinToAllValue;
            int TempAdjustedNumShotsValue = BaseMinNumShotsValue;
            // Eight passes follow: four start from the base minimums and four from the base
            // maximums. Each pass sends WeaponA, WeaponB, Shield or Movement as the third
            // argument. The combined-damage variable takes the first, second, third or fourth ref
            // position respectively, and the other three positions hold the to-all scratch values.
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponA, 
                false, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                ref AdjustedMinToAllDamageValue, 
                ref AreaEffect1Dummy, 
                ref AreaEffect2Dummy, 
                true);
            // Folds the pass into the range. Example: with base 10-15, if this pass turns 10 into
            // 12, the minimum stays Min(10,12)=10 and the maximum stays Max(15,12)=15.
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            // All three to-all scratch values feed the to-all range, whatever ref position each
            // occupied.
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            // Shot count is modified in each pass from the same base extreme as damage.
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponA, 
                ref TempAdjustedNumShotsValue, 
                true);
            // Shots widen the same way: the minimum only falls and the maximum only rises.
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);

            // Reset before the WeaponB pass, so that pass starts from the base minimum again
            // instead of the WeaponA result.
            AdjustedCombinedSingleTargetDamageValue = BaseMinDamageValue;
            AdjustedMinToAllDamageValue = BaseMinToAllValue;
            AreaEffect1Dummy = BaseMinToAllValue;
            AreaEffect2Dummy = BaseMinToAllValue;
            TempAdjustedNumShotsValue = BaseMinNumShotsValue;
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponB, 
                false, 
                ref AdjustedMinToAllDamageValue, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                ref AreaEffect1Dummy, 
                ref AreaEffect2Dummy, 
                true);
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponB, 
                ref TempAdjustedNumShotsValue, 
                true);
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);

            AdjustedCombinedSingleTargetDamageValue = BaseMinDamageValue;
            AdjustedMinToAllDamageValue = BaseMinToAllValue;
            AreaEffect1Dummy = BaseMinToAllValue;
            AreaEffect2Dummy = BaseMinToAllValue;
            TempAdjustedNumShotsValue = BaseMinNumShotsValue;
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.Shield, 
                false, 
                ref AdjustedMinToAllDamageValue, 
                ref AreaEffect1Dummy, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                ref AreaEffect2Dummy,
                true);
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.Shield, 
                ref TempAdjustedNumShotsValue, 
                true);
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);

            AdjustedCombinedSingleTargetDamageValue = BaseMinDamageValue;
            AdjustedMinToAllDamageValue = BaseMinToAllValue;
            AreaEffect1Dummy = BaseMinToAllValue;
            AreaEffect2Dummy = BaseMinToAllValue;
            TempAdjustedNumShotsValue = BaseMinNumShotsValue;
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.Movement, 
                false, 
                ref AdjustedMinToAllDamageValue, 
                ref AreaEffect1Dummy, 
                ref AreaEffect2Dummy, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                true);
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.Movement, 
                ref TempAdjustedNumShotsValue, 
                true);
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);

            // The four passes now repeat from the base maximums. Example: if the WeaponA pass
            // turns 15 into 18, the maximum becomes Max(15,18)=18, so base 10-15 is shown as
            // 10-18.
            AdjustedCombinedSingleTargetDamageValue = BaseMaxDamageValue;
            AdjustedMinToAllDamageValue = BaseMaxToAllValue;
            AreaEffect1Dummy = BaseMaxToAllValue;
            AreaEffect2Dummy = BaseMaxToAllValue;
            TempAdjustedNumShotsValue = BaseMaxNumShotsValue;
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponA, 
                false, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                ref AdjustedMinToAllDamageValue, 
                ref AreaEffect1Dummy, 
                ref AreaEffect2Dummy, 
                true);
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponA, 
                ref TempAdjustedNumShotsValue, 
                true);
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);

            AdjustedCombinedSingleTargetDamageValue = BaseMaxDamageValue;
            AdjustedMinToAllDamageValue = BaseMaxToAllValue;
            AreaEffect1Dummy = BaseMaxToAllValue;
            AreaEffect2Dummy = BaseMaxToAllValue;
            TempAdjustedNumShotsValue = BaseMaxNumShotsValue;
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponB, 
                false, 
                ref AdjustedMinToAllDamageValue, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                ref AreaEffect1Dummy, 
                ref AreaEffect2Dummy, 
                true);
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.WeaponB, 
                ref TempAdjustedNumShotsValue, 
                true);
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);

            AdjustedCombinedSingleTargetDamageValue = BaseMaxDamageValue;
            AdjustedMinToAllDamageValue = BaseMaxToAllValue;
            AreaEffect1Dummy = BaseMaxToAllValue;
            AreaEffect2Dummy = BaseMaxToAllValue;
            TempAdjustedNumShotsValue = BaseMaxNumShotsValue;
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID,
                TargetSubsystem, 
                MechData.MechSubsystem.Shield, 
                false, 
                ref AdjustedMinToAllDamageValue, 
                ref AreaEffect1Dummy, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                ref AreaEffect2Dummy,
                true);
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.Shield, 
                ref TempAdjustedNumShotsValue, 
                true);
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);

            AdjustedCombinedSingleTargetDamageValue = BaseMaxDamageValue;
            AdjustedMinToAllDamageValue = BaseMaxToAllValue;
            AreaEffect1Dummy = BaseMaxToAllValue;
            AreaEffect2Dummy = BaseMaxToAllValue;
            TempAdjustedNumShotsValue = BaseMaxNumShotsValue;
            AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.Movement, 
                false, 
                ref AdjustedMinToAllDamageValue, 
                ref AreaEffect1Dummy, 
                ref AreaEffect2Dummy, 
                ref AdjustedCombinedSingleTargetDamageValue, 
                true);
            adjustedMinDamageValue = Mathf.Min(adjustedMinDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMinToAllValue = Mathf.Min(
                new int[]{adjustedMinToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            adjustedMaxDamageValue = Mathf.Max(adjustedMaxDamageValue, AdjustedCombinedSingleTargetDamageValue);
            adjustedMaxToAllValue = Mathf.Max(
                new int[]{adjustedMaxToAllValue, AdjustedMinToAllDamageValue, AreaEffect1Dummy, AreaEffect2Dummy});
            AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(
                toolTipData.WeaponOwnerMechData.MechUniqueID, 
                TargetSubsystem, 
                MechData.MechSubsystem.Movement, 
                ref TempAdjustedNumShotsValue, 
                true);
            adjustedMinNumShotsValue = Mathf.Min(adjustedMinNumShotsValue, TempAdjustedNumShotsValue);
            adjustedMaxNumShotsValue = Mathf.Max(adjustedMaxNumShotsValue, TempAdjustedNumShotsValue);
        }

        // Builds one line per stat, each wrapped in a colour tag, for the stats label. The last
        // line has no trailing newline.
        StringBuilder statsWithColourString = new StringBuilder();
        // adjustedHealthValue is not changed above, so this line shows base health in #FFFFFF.
        statsWithColourString.Append(string.Format("[color {0}]{1}[/color]\n", 
            CalculateHexColourStringForSingleValue(BaseHealthValue, adjustedHealthValue, true),
            adjustedHealthValue));
        // Equal ends show a single number, compared against the base maximum. Otherwise a range is
        // shown. Continuing the example, 10-18 takes the range branch and gets #71c321, since the
        // minimum is unchanged and the maximum rose.
        if(adjustedMinDamageValue == adjustedMaxDamageValue)
        {
            statsWithColourString.Append(string.Format("[color {0}]{1}[/color]\n", 
            CalculateHexColourStringForSingleValue(BaseMaxDamageValue, adjustedMaxDamageValue, true), 
            adjustedMaxDamageValue));
        }
        else
        {
            statsWithColourString.Append(string.Format("[color {0}]{1}-{2}[/color]\n", 
            CalculateHexColourStringForRangeValue(BaseMinDamageValue, adjustedMinDamageValue, BaseMaxDamageValue, adjustedMaxDamageValue, true),
            adjustedMinDamageValue, 
            adjustedMaxDamageValue));
        }
        // Shot count uses the same single-or-range rule.
        if(adjustedMinNumShotsValue == adjustedMaxNumShotsValue)
        {
            statsWithColourString.Append(string.Format("[color {0}]{1}[/color]\n", 
            CalculateHexColourStringForSingleValue(BaseMaxNumShotsValue, adjustedMaxNumShotsValue, true), 
            adjustedMaxNumShotsValue));
        }
        else
        {
            statsWithColourString.Append(string.Format("[color {0}]{1}-{2}[/color]\n", 
            CalculateHexColourStringForRangeValue(BaseMinNumShotsValue, adjustedMinNumShotsValue, BaseMaxNumShotsValue, adjustedMaxNumShotsValue, true),
            adjustedMinNumShotsValue, 
            adjustedMaxNumShotsValue));
        }
        // To-all damage uses the same rule, and this final entry ends without a newline.
        if(adjustedMinToAllValue == adjustedMaxToAllValue)
        {
            statsWithColourString.Append(string.Format("[color {0}]{1}[/color]\n", 
            CalculateHexColourStringForSingleValue(BaseMaxToAllValue, adjustedMaxToAllValue, true), 
            adjustedMaxToAllValue));
        }
        else
        {
            statsWithColourString.Append(string.Format("[color {0}]{1}-{2}[/color]", 
            CalculateHexColourStringForRangeValue(BaseMinToAllValue, adjustedMinToAllValue, BaseMaxToAllValue, adjustedMaxToAllValue, true),
            adjustedMinToAllValue, 
            adjustedMaxToAllValue));
        }
        WeaponInfoStats.Text = statsWithColourString.ToString();
        
        // Averages use integer division, so a 10-15 range averages to 12.
        int baseAvgDamageValue = (BaseMinDamageValue + BaseMaxDamageValue) / 2;
        int adjustedAvgDamageValue = (adjustedMinDamageValue + adjustedMaxDamageValue) / 2;
        int baseAvgAllDamageValue = (BaseMinToAllValue + BaseMaxToAllValue) / 2;
        int adjustedAvgAllDamageValue = (adjustedMinToAllValue + adjustedMaxToAllValue) / 2;
        int baseAvgNumShotsValue = (BaseMinNumShotsValue + BaseMaxNumShotsValue) / 2;
        int adjustedAvgNumShotsValue = (adjustedMinNumShotsValue + adjustedMaxNumShotsValue) / 2;

        // Average combined damage plus three times average to-all damage, multiplied by average
        // shots. Example: damage average 12, to-all (2+3)/2=2 and shots (1+3)/2=2 give
        // (12+3*2)*2=36.
        int baseAvgAverageDamageValue = (baseAvgDamageValue + 3 * baseAvgAllDamageValue) * baseAvgNumShotsValue;
        int adjustedAvgAverageDamageValue = (adjustedAvgDamageValue + 3 * adjustedAvgAllDamageValue) * adjustedAvgNumShotsValue;
        // The colour compares the adjusted result with the unmodified one, with higher counting as
        // better.
        AverageDamageNumber.Text = string.Format("[color {0}]{1}[/color]",
            CalculateHexColourStringForSingleValue(baseAvgAverageDamageValue, adjustedAvgAverageDamageValue, true),
            adjustedAvgAverageDamageValue);
    }
}
