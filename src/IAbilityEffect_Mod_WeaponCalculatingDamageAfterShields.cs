/*
 * An ability effect sees what shields absorbed in each of the four areas, passed by value, and may
 * change the damage left for each area, passed by ref, for one weapon shot.
 */
using System;

public interface IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields : IAbilityEffectBase
{
    void OnWeaponCalculatingDamageAfterShields(Guid idOfMechFiring, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot,
        int damageAbsorbedByShieldsForWeaponAArea, int damageAbsorbedByShieldsForWeaponBArea, int damageAbsorbedByShieldsForShieldArea, int damageAbsorbedByShieldsForMovementArea,
        ref int finalDamageToWeaponAArea, ref int finalDamageToWeaponBArea, ref int finalDamageToShieldArea, ref int finalDamageToMovementArea);
}
