/*
 * An ability effect adjusts a mech subsystem's ammo usage in place through the ref value.
 */
using System;

public interface IAbilityEffect_Mod_AmmoUsage : IAbilityEffectBase
{
    void ApplyAmmoUsageModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentAmmoUsage, bool isBeenCalculatedForUI);
}
