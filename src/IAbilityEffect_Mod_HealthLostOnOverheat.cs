/*
 * An ability effect adjusts, by ref, the health value tied to a subsystem overheating.
 */
using System;

public interface IAbilityEffect_Mod_HealthLostOnOverheat : IAbilityEffectBase
{
    void ApplyHealthLostOnOverheatModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentHealthToRestore);
}
