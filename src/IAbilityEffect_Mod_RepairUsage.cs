/*
 * An ability effect adjusts a subsystem's repair usage in place through the ref value.
 */
using System;

public interface IAbilityEffect_Mod_RepairUsage : IAbilityEffectBase
{
    void ApplyRepairUsageModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystemToRepair, ref int currentRepairValue);
}
