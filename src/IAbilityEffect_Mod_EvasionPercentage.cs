/*
 * An ability effect adjusts a mech's evasion percentage in place through the ref value.
 */
using System;

public interface IAbilityEffect_Mod_EvasionPercentage : IAbilityEffectBase
{
    void ApplyEvasionPercentageModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, ref int currentEvasionPercentage, bool isBeenCalculatedForUI);
}
