/*
 * An ability effect adjusts, by ref, the percent of max health restored when a subsystem is
 * repaired.
 */
using System;

public interface IAbilityEffect_Mod_HealthGainedOnRepair : IAbilityEffectBase
{
    void ApplyHealthPercentageGainedOnRepairModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystemToRepair, ref int percentOfMaxHealthToHeal);
}
