/*
 * Shows a hover tooltip that compares a candidate weapon with two equipped weapons, A and B. Awake
 * must run first: it finds six child panels (common and rare variants for the new weapon and for
 * each equipped slot) and caches their labels. Each frame the base class calls UpdateTooltip, then
 * fades the root panel's opacity and places it at the mouse through the size and position
 * overrides. Once the hover delay has passed and IsDataValidTypeForToolTip has accepted a data
 * component, SetDataForToolTip fills in the new, A and B panels, showing for each the variant that
 * matches the weapon's rarity. The equipped A and B pairs then take turns in front, with a fade
 * between them.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Tool tip class that handles the share gun comopare tool tip being shown. 
/// </summary>
public class WeaponCompareToolTip : ToolTipBase
{
    /// <summary>
    /// Holds the label, sprite and panel references for one tooltip panel variant.
    /// SetUpToolTipPanel fills it once, so later updates never have to search the hierarchy again.
    /// </summary>
    public class ToolTipItems
    {
        /// <summary>
        /// Visibility of this panel picks the rarity variant; its Opacity drives the A/B
        /// alternation in UpdateTooltip.
        /// </summary>
        public dfPanel ToolTipBase; // Reference to base panel object (used for opacity controls and movement)
        public dfLabel WeaponName; // Reference to label that displays gun name
        public dfLabel WeaponManufacturersName; // Reference to label that displays gun manufacturer name
        public dfLabel WeaponInfoStats; // Reference to label that displays info on damage, accuracy, clip size etc
        public dfLabel AverageDamageNumber;
        public dfLabel CostTest;
        public dfLabel SystemType;
        public dfTextureSprite SystemIcon;
    }

    /// <summary>
    /// Panel on this same GameObject. The base class's opacity, size and position all read or write
    /// this panel, so it fades and moves every sub-panel together.
    /// </summary>
    dfPanel ToolTipRoot;

    // Our tooltips, stored in classes for ease of reference
    ToolTipItems NewItemCommonTooltip;
    ToolTipItems NewItemRareTooltip;


    /// <summary>
    /// Equipped slots A and B each have a common and a rare variant. Both variants of a slot are
    /// raised to the front together, so whichever one is visible ends up on top.
    /// </summary>
    ToolTipItems CurrentlyEquippedACommonTooltip;
    ToolTipItems CurrentlyEquippedARareTooltip;
    ToolTipItems CurrentlyEquippedBCommonTooltip;
    ToolTipItems CurrentlyEquippedBRareTooltip;

    /// <summary>
    /// Countdown in seconds to the next A/B swap. It is reset to 3.5 while the tooltip is fully
    /// transparent and after each swap.
    /// </summary>
    float WeaponSwitchTime = 3.5f;

    /// <summary>
    /// True when the slot A panels are in front. Starts false, so the first transparent frame
    /// brings A to the front.
    /// </summary>
    bool ShowingWeaponA = false;

    private L11nId CommonProjectileWeaponTypeLocID;
    private L11nId CommonEnergyWeaponTypeLocID;
    private L11nId RareProjectileWeaponTypeLocID;
    private L11nId RareEnergyWeaponTypeLocID;

    void Awake( )
    {
        // The panel lookups below need exact child names under this transform. A name that does
        // not match gives a null from the search, and the GetComponent call on it then fails.
        ToolTipRoot = GetComponent<dfPanel>();

        NewItemCommonTooltip = new ToolTipItems();
        NewItemRareTooltip = new ToolTipItems();
        CurrentlyEquippedACommonTooltip = new ToolTipItems();
        CurrentlyEquippedARareTooltip = new ToolTipItems();
        CurrentlyEquippedBCommonTooltip = new ToolTipItems();
        CurrentlyEquippedBRareTooltip = new ToolTipItems();


        // Set the items that we need to acces in a consistent order, so that the macro's that call into this don't care about the hierarchy
        SetUpToolTipPanel( GameUtils.FindChildOfTransformRecursive( transform, "NewWeaponToolTipCommon" ).GetComponent<dfPanel>(), NewItemCommonTooltip );
        SetUpToolTipPanel( GameUtils.FindChildOfTransformRecursive( transform, "NewWeaponToolTipRare" ).GetComponent<dfPanel>(), NewItemRareTooltip );

        SetUpToolTipPanel( GameUtils.FindChildOfTransformRecursive( transform, "EquippedWeaponAToolTipCommon" ).GetComponent<dfPanel>(), CurrentlyEquippedACommonTooltip );
        SetUpToolTipPanel( GameUtils.FindChildOfTransformRecursive( transform, "EquippedWeaponAToolTipRare" ).GetComponent<dfPanel>(), CurrentlyEquippedARareTooltip );

        SetUpToolTipPanel( GameUtils.FindChildOfTransformRecursive( transform, "EquippedWeaponBToolTipCommon" ).GetComponent<dfPanel>(), CurrentlyEquippedBCommonTooltip );
        SetUpToolTipPanel( GameUtils.FindChildOfTransformRecursive( transform, "EquippedWeaponBToolTipRare" ).GetComponent<dfPanel>(), CurrentlyEquippedBRareTooltip );
    
        // Localisation ids for the type label, one for each rarity and weapon type pair that
        // UpdateNormalText can produce.
        CommonProjectileWeaponTypeLocID = new L11nId( "CommonProjectileWeaponType" );
        CommonEnergyWeaponTypeLocID = new L11nId( "CommonEnergyWeaponType" );
        RareProjectileWeaponTypeLocID = new L11nId( "RareProjectileWeaponType" );
        RareEnergyWeaponTypeLocID = new L11nId( "RareEnergyWeaponType" );
    }

    // Update the data for the tool tip based on what is in the WeaponSubsystemDefinition.
    protected override void SetDataForToolTip( ToolTipDataBase ToolTipData )
    {
        // Direct cast. The base class passes only data that IsDataValidTypeForToolTip has
        // accepted, and that method allows only the exact WeaponToolTipData type. The base calls
        // this every frame once the delay has passed, so all three panels are rebuilt each frame
        // the tooltip is active.
        WeaponToolTipData WeaponInfo = (WeaponToolTipData)ToolTipData;
        #region set the potentialy new weapon
        // Set tool tips for potentially new gun, we need to show it with the relevant Rarity
        if( WeaponInfo.WeaponSubsystemForTooltip.WeaponRarity == WeaponSubsystemDefinition.WeaponSubsystemRarity.Common )
        {
            // Any rarity other than Common goes to the rare panel. Text, cost line and stats are
            // filled before the matching variant is shown and the other one hidden.
            UpdateNormalText( WeaponInfo.WeaponSubsystemForTooltip, NewItemCommonTooltip );
            UpdateWeaponResourceUsage( WeaponInfo.WeaponSubsystemForTooltip, NewItemCommonTooltip );
            UpdateWeaponStats( WeaponInfo.WeaponSubsystemForTooltip, NewItemCommonTooltip );

            NewItemCommonTooltip.ToolTipBase.IsVisible = true;
            NewItemRareTooltip.ToolTipBase.IsVisible = false;
        }
        else
        {
            UpdateNormalText( WeaponInfo.WeaponSubsystemForTooltip, NewItemRareTooltip );
            UpdateWeaponResourceUsage( WeaponInfo.WeaponSubsystemForTooltip, NewItemRareTooltip );
            UpdateWeaponStats( WeaponInfo.WeaponSubsystemForTooltip, NewItemRareTooltip );

            NewItemRareTooltip.ToolTipBase.IsVisible = true;
            NewItemCommonTooltip.ToolTipBase.IsVisible = false;
        }
        #endregion

        #region Update Weapon A
        // Slot A and slot B below follow the same pattern as the new weapon, but read the equipped
        // subsystems from the same data component.
        if( WeaponInfo.EquippedWeaponASubsystemForTooltip.WeaponRarity == WeaponSubsystemDefinition.WeaponSubsystemRarity.Common )
        {
            UpdateNormalText( WeaponInfo.EquippedWeaponASubsystemForTooltip, CurrentlyEquippedACommonTooltip );
            UpdateWeaponResourceUsage( WeaponInfo.EquippedWeaponASubsystemForTooltip, CurrentlyEquippedACommonTooltip );
            UpdateWeaponStats( WeaponInfo.EquippedWeaponASubsystemForTooltip, CurrentlyEquippedACommonTooltip );

            CurrentlyEquippedACommonTooltip.ToolTipBase.IsVisible = true;
            CurrentlyEquippedARareTooltip.ToolTipBase.IsVisible = false;
        }
        else
        {
            UpdateNormalText( WeaponInfo.EquippedWeaponASubsystemForTooltip, CurrentlyEquippedARareTooltip );
            UpdateWeaponResourceUsage( WeaponInfo.EquippedWeaponASubsystemForTooltip, CurrentlyEquippedARareTooltip );
            UpdateWeaponStats( WeaponInfo.EquippedWeaponASubsystemForTooltip, CurrentlyEquippedARareTooltip );

            CurrentlyEquippedARareTooltip.ToolTipBase.IsVisible = true;
            CurrentlyEquippedACommonTooltip.ToolTipBase.IsVisible = false;
        }
        #endregion

        #region Update Weapon B
        if( WeaponInfo.EquippedWeaponBSubsystemForTooltip.WeaponRarity == WeaponSubsystemDefinition.WeaponSubsystemRarity.Common )
        {
            UpdateNormalText( WeaponInfo.EquippedWeaponBSubsystemForTooltip, CurrentlyEquippedBCommonTooltip );
            UpdateWeaponResourceUsage( WeaponInfo.EquippedWeaponBSubsystemForTooltip, CurrentlyEquippedBCommonTooltip );
            UpdateWeaponStats( WeaponInfo.EquippedWeaponBSubsystemForTooltip, CurrentlyEquippedBCommonTooltip );

            CurrentlyEquippedBCommonTooltip.ToolTipBase.IsVisible = true;
            CurrentlyEquippedBRareTooltip.ToolTipBase.IsVisible = false;
        }
        else
        {
            UpdateNormalText( WeaponInfo.EquippedWeaponBSubsystemForTooltip, CurrentlyEquippedBRareTooltip );
            UpdateWeaponResourceUsage( WeaponInfo.EquippedWeaponBSubsystemForTooltip, CurrentlyEquippedBRareTooltip );
            UpdateWeaponStats( WeaponInfo.EquippedWeaponBSubsystemForTooltip, CurrentlyEquippedBRareTooltip );

            CurrentlyEquippedBRareTooltip.ToolTipBase.IsVisible = true;
            CurrentlyEquippedBCommonTooltip.ToolTipBase.IsVisible = false;
        }
        #endregion
    }

    protected override bool IsDataValidTypeForToolTip( ToolTipDataBase ToolTipData )
    {
        // Type equality rather than an is-check, so subclasses of WeaponToolTipData are rejected.
        // The base loop then goes on to the next component on the control.
        if( ToolTipData.GetType() == typeof( WeaponToolTipData ) )
        {
            WeaponToolTipData WepData = (WeaponToolTipData)ToolTipData;

            // A missing candidate weapon rejects the data, so the hover delay never completes on
            // it.
            if( WepData.WeaponSubsystemForTooltip == null )
            {
                return false;
            }

           // Only data flagged for comparison shows this tooltip. Other weapon data is left for
           // other tooltip types.
           return WepData.ShowComparasonToCurrentlyEquippedWep;
        }
        return false;
    }

    protected override void SetTooltipOpacity( float opacity )
    {
        ToolTipRoot.Opacity = opacity;
    }

    protected override float GetTooltipOpacity()
    {
        return ToolTipRoot.Opacity;
    }

    /// <summary>
    /// Width and height are the root panel's size. The base class uses them for corner offsets and
    /// to keep the tooltip inside the screen bounds.
    /// </summary>
    protected override float GetToolTipWidth()
    {
        return ToolTipRoot.Size.x;
    }

    protected override float GetToolTipHeight()
    {
        return ToolTipRoot.Size.y;
    }

    protected override void SetRelativePosition( Vector2 position )
    {
        ToolTipRoot.RelativePosition = position;
    }

    protected override void UpdateTooltip( bool active )
    {
        // If the tool tip is not on display, reset to showing "wep A" first
        if( ToolTipRoot.Opacity <= 0.0f )
        {
            // While the tooltip is invisible, the timer is held at 3.5 and slot A is brought in
            // front, so each new showing starts on A with a full interval. The timer is still
            // decremented this same frame.
            WeaponSwitchTime = 3.5f;

            if( ShowingWeaponA == false )
            {
                ShowingWeaponA = true;
                CurrentlyEquippedARareTooltip.ToolTipBase.BringToFront();
                CurrentlyEquippedACommonTooltip.ToolTipBase.BringToFront();
            }
        }

        // Uses Time.deltaTime, not the clamped delta the base class uses for fading. This runs
        // every frame, even when the tooltip is not active.
        WeaponSwitchTime -= Time.deltaTime;

        // On expiry the front pair switches. Example: after 3.5 s with A in front, the B panels
        // are raised and the timer restarts at 3.5.
        if( WeaponSwitchTime <= 0.0f )
        {
            WeaponSwitchTime = 3.5f;
            ShowingWeaponA = !ShowingWeaponA;

            if(ShowingWeaponA)
            {
                CurrentlyEquippedARareTooltip.ToolTipBase.BringToFront();
                CurrentlyEquippedACommonTooltip.ToolTipBase.BringToFront();
            }
            else
            {
                CurrentlyEquippedBRareTooltip.ToolTipBase.BringToFront();
                CurrentlyEquippedBCommonTooltip.ToolTipBase.BringToFront();
            }
        }

        // Fades the front pair out only during the last half second of the interval. At 2.0 s left
        // the value is 1. At 0.25 s left it is 0.5. At 0 it is 0, just before the swap. The pair
        // behind stays at 1, so it shows through as the front pair fades.
        float WeaponFadeForTime = Mathf.Clamp01( WeaponSwitchTime / 0.5f );
        CurrentlyEquippedARareTooltip.ToolTipBase.Opacity = ShowingWeaponA ? WeaponFadeForTime : 1.0f;
        CurrentlyEquippedACommonTooltip.ToolTipBase.Opacity = ShowingWeaponA ? WeaponFadeForTime : 1.0f;

        CurrentlyEquippedBRareTooltip.ToolTipBase.Opacity = ShowingWeaponA ? 1.0f : WeaponFadeForTime;
        CurrentlyEquippedBCommonTooltip.ToolTipBase.Opacity = ShowingWeaponA ? 1.0f : WeaponFadeForTime;
    }

    // Set up the tooltip with important references (saves having to get non-hierarchical )
    void SetUpToolTipPanel( dfPanel panelRoot, ToolTipItems toolTipItem )
    {
        // Child names are searched under each variant panel, so every variant must contain all
        // seven named children.
        toolTipItem.ToolTipBase = panelRoot;
        toolTipItem.WeaponName = GameUtils.FindChildOfTransformRecursive( panelRoot.transform, "SystemName" ).GetComponent<dfLabel>();
        toolTipItem.WeaponManufacturersName = GameUtils.FindChildOfTransformRecursive( panelRoot.transform, "Manufacturer" ).GetComponent<dfLabel>();
        toolTipItem.WeaponInfoStats = GameUtils.FindChildOfTransformRecursive( panelRoot.transform, "StatsNumbers" ).GetComponent<dfLabel>();
        toolTipItem.AverageDamageNumber = GameUtils.FindChildOfTransformRecursive( panelRoot.transform, "AverageDamageNumber" ).GetComponent<dfLabel>();
        toolTipItem.CostTest = GameUtils.FindChildOfTransformRecursive( panelRoot.transform, "CostText" ).GetComponent<dfLabel>();
        toolTipItem.SystemIcon = GameUtils.FindChildOfTransformRecursive( panelRoot.transform, "SystemIcons" ).GetComponent<dfTextureSprite>();
        toolTipItem.SystemType = GameUtils.FindChildOfTransformRecursive( panelRoot.transform, "SystemType" ).GetComponent<dfLabel>();
    }

    /// <summary>
    /// Returns a colour tag for a single stat. It is red when the adjusted value is worse than the
    /// base and green when better, where "better" means higher if higherIsBetter is set and lower
    /// otherwise. Equal values give white.
    /// </summary>
    private string CalculateHexColourStringForSingleValue( int baseValue, int adjustedValue, bool higherIsBetter )
    {
        // If the base is larger than adjusted Value, and we want higher values lets highlight in RED
        if( baseValue > adjustedValue )
        {
            return higherIsBetter ? "#DC2D2D" : "#71c321";
        }

        // If the base is smaller than adjusted Value, and we want higher values lets highlight in GREEN
        if( baseValue < adjustedValue )
        {
            return higherIsBetter ? "#71c321" : "#DC2D2D";
        }
        // if the values are the same return white
        return "#FFFFFF";
    }

    /// <summary>
    /// Red is checked first, so a range where either end got worse shows red even if the other end
    /// improved. Example: base 5-10, adjusted 6-9, higherIsBetter: the max fell, so the result is
    /// red.
    /// </summary>
    private string CalculateHexColourStringForRangeValue( int baseMinValue, int adjustedMinValue, int baseMaxValue, int adjustedMaxValue, bool higherIsBetter )
    {
        // If one or the other value is smaller return red
        if( baseMinValue > adjustedMinValue || baseMaxValue > adjustedMaxValue )
        {
            return higherIsBetter ? "#DC2D2D" : "#71c321";
        }

        if( baseMinValue < adjustedMinValue || baseMaxValue < adjustedMaxValue )
        {
            return higherIsBetter ? "#71c321" : "#DC2D2D";
        }

        // if the values are the same return white
        return "#FFFFFF";
    }

    /// <summary>
    /// Sets name, manufacturer, icon and type label. A weapon type other than Energy or Projectile
    /// leaves SystemType holding whatever text it had before.
    /// </summary>
    private void UpdateNormalText( WeaponSubsystemDefinition weaponDef, ToolTipItems toolTipItems )
    {
        toolTipItems.WeaponName.Text = weaponDef.WeaponSystemName;
        toolTipItems.WeaponManufacturersName.Text = weaponDef.WeaponManufacturerName;
        toolTipItems.SystemIcon.Texture = weaponDef.WeaponIcon;

        // Choose the type based on the rarity __and__ the weapons type.
        switch( weaponDef.WeaponType )
        {
            case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
                // The type label depends on both rarity and weapon type. Any rarity other than
                // Common uses the rare string.
                toolTipItems.SystemType.Text = ( weaponDef.WeaponRarity == WeaponSubsystemDefinition.WeaponSubsystemRarity.Common ) ? CommonEnergyWeaponTypeLocID.GetLocalisedString() : RareEnergyWeaponTypeLocID.GetLocalisedString();
                break;

            case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
                toolTipItems.SystemType.Text = ( weaponDef.WeaponRarity == WeaponSubsystemDefinition.WeaponSubsystemRarity.Common ) ? CommonProjectileWeaponTypeLocID.GetLocalisedString() : RareProjectileWeaponTypeLocID.GetLocalisedString();
                break;
        }
        
    }

    /// <summary>
    /// Builds the cost line: ammo, then coolant, each followed by an inline sprite tag. Lower usage
    /// counts as better, so higherIsBetter is false.
    /// </summary>
    private void UpdateWeaponResourceUsage( WeaponSubsystemDefinition weaponDef, ToolTipItems toolTipItems )
    {
        // Get base values
        int baseAmmoUsage = weaponDef.AmmoUsage;
        int baseCoolantUsage = weaponDef.CoolantUsed;

        // Adjusted values default to the base values.
        int adjustedAmmoUsage = baseAmmoUsage;
        int adjustedCoolantUsage = baseCoolantUsage;


        toolTipItems.CostTest.Text = string.Format( "[color {0}]{1}[/color] [sprite ammo]    [color {2}]{3}[/color] [sprite thermo]", 
                                                    CalculateHexColourStringForSingleValue( baseAmmoUsage, adjustedAmmoUsage, false ),
                                                    adjustedAmmoUsage,
                                                    CalculateHexColourStringForSingleValue( baseCoolantUsage, adjustedCoolantUsage, false ),
                                                    adjustedCoolantUsage );
    }

    private void UpdateWeaponStats( WeaponSubsystemDefinition weaponDef, ToolTipItems toolTipItems )
    {
        // The clip size row shown first in the stats label is read from MaxHealth.
        int baseClipSize = weaponDef.MaxHealth;
        // Per-shot damage adds the all-areas part to the base damage at each end of the range. The
        // crit range below is the all-areas part alone.
        int baseProjMinDamage = weaponDef.DamagePerShot.MinVal + weaponDef.DamagePerShotToAllAreas.MinVal;
        int baseProjMaxDamage = weaponDef.DamagePerShot.MaxVal + weaponDef.DamagePerShotToAllAreas.MaxVal;
        int baseCritMinDamage = weaponDef.DamagePerShotToAllAreas.MinVal;
        int baseCritMaxDamage = weaponDef.DamagePerShotToAllAreas.MaxVal;

        int baseProjMinCount = weaponDef.NumberOfShots.MinVal;
        int baseProjMaxCount = weaponDef.NumberOfShots.MaxVal;

        // Get the raw un-altered data
        int adjustedClipSize = baseClipSize;
        int adjustedProjMinDamage = baseProjMinDamage;
        int adjustedProjMaxDamage = baseProjMaxDamage;
        int adjustedCritMinDamage = baseCritMinDamage;
        int adjustedCritMaxDamage = baseCritMaxDamage;
        int adjustedProjMinCount = baseProjMinCount;
        int adjustedProjMaxCount = baseProjMaxCount;

        // Builds one stats line each for clip, damage, shot count and crit, in that order. Only
        // the last line has no trailing newline. A range where min equals max prints as a single
        // number.
        StringBuilder WeaponStatsStringBuilder = new StringBuilder();
        WeaponStatsStringBuilder.Append(  string.Format( "[color {0}]{1}[/color]\n", CalculateHexColourStringForSingleValue( baseClipSize, adjustedClipSize, true ), adjustedClipSize ) );

        if( adjustedProjMinDamage == adjustedProjMaxDamage )
        {
            WeaponStatsStringBuilder.Append( string.Format( "[color {0}]{1}[/color]\n", CalculateHexColourStringForSingleValue( baseProjMaxDamage, adjustedProjMaxDamage, true ), adjustedProjMaxDamage ) );
        }
        else
        {
            WeaponStatsStringBuilder.Append( string.Format( "[color {0}]{1}-{2}[/color]\n", CalculateHexColourStringForRangeValue( baseProjMinDamage, adjustedProjMinDamage, baseProjMaxDamage, adjustedProjMaxDamage, true ), adjustedProjMinDamage, adjustedProjMaxDamage ) );
        }

        if( adjustedProjMinCount == adjustedProjMaxCount )
        {
            WeaponStatsStringBuilder.Append( string.Format( "[color {0}]{1}[/color]\n", CalculateHexColourStringForSingleValue( baseProjMaxCount, adjustedProjMaxCount, true ), adjustedProjMaxCount ) );
        }
        else
        {
            WeaponStatsStringBuilder.Append( string.Format( "[color {0}]{1}-{2}[/color]\n", CalculateHexColourStringForRangeValue( baseProjMinCount, adjustedProjMinCount, baseProjMaxCount, adjustedProjMaxCount, true ), adjustedProjMinCount, adjustedProjMaxCount ) );
        }

        if( adjustedCritMinDamage == adjustedCritMaxDamage )
        {
            // Crit single-value colour compares the adjusted crit maximum against itself.
            WeaponStatsStringBuilder.Append( string.Format( "[color {0}]{1}[/color]\n", CalculateHexColourStringForSingleValue( adjustedCritMaxDamage, adjustedCritMaxDamage, true ), adjustedCritMaxDamage ) );
        }
        else
        {
            WeaponStatsStringBuilder.Append( string.Format( "[color {0}]{1}-{2}[/color]", CalculateHexColourStringForRangeValue( baseCritMinDamage, adjustedCritMinDamage, baseCritMaxDamage, adjustedCritMaxDamage, true ), adjustedCritMinDamage, adjustedCritMaxDamage ) );
        }

        toolTipItems.WeaponInfoStats.Text = WeaponStatsStringBuilder.ToString();

        // Calculate average hit damage.
        int avgBaseProjDamage = ( baseProjMinDamage + baseProjMaxDamage ) / 2;
        int avgAdjustedProjDamage = ( adjustedProjMinDamage + adjustedProjMaxDamage ) / 2;
        int avgBaseCritDamage = ( baseCritMinDamage + baseCritMaxDamage ) / 2;
        int avgAdjustedCritDamage = ( adjustedCritMinDamage + adjustedCritMaxDamage ) / 2;
        int avgProjCount = ( baseProjMinCount + baseProjMaxCount ) / 2;
        int avgAdjustedProjCount = ( adjustedProjMinCount + adjustedProjMaxCount ) / 2;
        // Dmg proj = (avgProjDmg + 3*avgCritDmg )*avgProjCount
        int totalBaseDamage = ( avgBaseProjDamage + 3 * avgBaseCritDamage ) * avgProjCount;
        int totalAdjustedDamage = ( avgAdjustedProjDamage + 3 * avgAdjustedCritDamage ) * avgAdjustedProjCount;
        toolTipItems.AverageDamageNumber.Text = string.Format("[color {0}]{1}[/color]", CalculateHexColourStringForSingleValue( totalBaseDamage, totalAdjustedDamage, true ), totalAdjustedDamage);
    }
}
