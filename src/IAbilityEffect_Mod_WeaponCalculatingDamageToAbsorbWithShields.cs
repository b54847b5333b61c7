/*
 * An ability effect adjusts, by ref, how much damage shields absorb in each of the four areas for
 * one weapon shot, knowing the weapon, the target and whether it overdrove.
 */
using System;

public interface IAbilityEffect_Mod_WeaponCalculatingDamageToAbsorbWithShields : IAbilityEffectBase
{
    void OnWeaponCalculatingDamageToAbsorbWithShields(Guid idOfMechFiring, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot,
        ref int damageAbsorbedByShieldsForWeaponAArea, ref int damageAbsorbedByShieldsForWeaponBArea, ref int damageAbsorbedByShieldsForShieldArea, ref int damageAbsorbedByShieldsForMovementArea);
}
