/*
 * An ability effect adjusts a mech subsystem's energy usage in place through the ref value.
 */
using System;

public interface IAbilityEffect_Mod_EnergyUsage : IAbilityEffectBase
{
    void ApplyEnergyUsageModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentEnergyUsage, bool isBeenCalculatedForUI);
}
