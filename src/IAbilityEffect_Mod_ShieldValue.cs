/*
 * An ability effect adjusts a mech's shield value in place through the ref value.
 */
using System;

public interface IAbilityEffect_Mod_ShieldValue : IAbilityEffectBase
{
    void ApplyShieldValueModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, ref int currentShieldValue, bool isBeenCalculatedForUI);
}
