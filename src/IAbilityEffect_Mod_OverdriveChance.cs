/*
 * An ability effect adjusts, by ref, the float overdrive chance of one mech subsystem.
 */
using System;

public interface IAbilityEffect_Mod_OverdriveChance : IAbilityEffectBase
{
    void ApplyOverdriveChanceModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystemCalculatingOverdriveChanceFor, ref float currentOverdriveChance);
}
