/*
 * An ability effect adjusts, by ref, the damage a fired weapon deals to each of the four areas
 * before shields, given the targeted subsystem and the overdrive flag.
 */
using System;

public interface IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields : IAbilityEffectBase
{
    void ApplyWeaponBaseDamageModifiers(Guid idOfWeaponOwnerMech, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot,
        ref int damageToWeaponAArea, ref int damageToWeaponBArea, ref int damageToShieldArea, ref int damageToMovementArea, bool isBeenCalculatedForUI);
}
