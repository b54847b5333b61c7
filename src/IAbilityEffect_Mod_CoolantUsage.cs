/*
 * An ability effect adjusts a mech subsystem's coolant usage in place through the ref value.
 */
using System;

public interface IAbilityEffect_Mod_CoolantUsage : IAbilityEffectBase
{
    void ApplyCoolantUsageModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentCoolantUsage, bool isBeenCalculatedForUI);
}
