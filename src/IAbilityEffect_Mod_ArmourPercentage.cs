/*
 * An ability effect adjusts a mech's armour percentage in place through the ref value.
 */
using System;

public interface IAbilityEffect_Mod_ArmourPercentage : IAbilityEffectBase
{
    void ApplyArmourPercentageModifiers(Guid owningMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, ref int currentArmourPercentage, bool isBeenCalculatedForUI);
}
