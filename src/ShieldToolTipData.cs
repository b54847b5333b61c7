/*
 * Carries the inputs for shield tooltips: the shield shown, its owner mech (only when equipped)
 * and the equipped shield used for comparison.
 */
using UnityEngine;

public class ShieldToolTipData : ToolTipDataBase
{
    public bool ShowComparasonToCurrentlyEquippedShield = false;

    public ShieldSubsystemDefinition ShieldSubsystemForTooltip { get; private set; }
    public MechData ShieldOwnerMechData { get; private set; }
    public ShieldSubsystemDefinition CurrentlyEquippedShieldSystem { get; private set; }

    /// <summary>
    /// Keeping the owner lets ShieldToolTip apply ability modifiers.
    /// </summary>
    public void SetTooltipDataAsEquippedShield(MechData shieldOwnerMechData)
    {
        ShieldOwnerMechData = shieldOwnerMechData;
        ShieldSubsystemForTooltip = ShieldOwnerMechData.ShieldSubsystem_Definition;
    }

    /// <summary>
    /// Clearing the owner means the shield is shown with unmodified values.
    /// </summary>
    public void SetTooltipDataAsUnequippedShield(ShieldSubsystemDefinition shieldData)
    {
        ShieldSubsystemForTooltip = shieldData;
        ShieldOwnerMechData = null;
    }

    public void SetEquippedShieldData(ShieldSubsystemDefinition shieldData)
    {
        CurrentlyEquippedShieldSystem = shieldData;
    }

    /// <summary>
    /// All three references are reset here, but ShowComparasonToCurrentlyEquippedShield keeps its
    /// value.
    /// </summary>
    protected override void OnStartImpl()
    {
        ShieldSubsystemForTooltip = null;
        ShieldOwnerMechData = null;
        CurrentlyEquippedShieldSystem = null;
    }

    public override bool CanActivateToolTip()
    {
        return (ShieldSubsystemForTooltip != null);
    }
}
