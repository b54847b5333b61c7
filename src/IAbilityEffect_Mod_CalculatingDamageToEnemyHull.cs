/*
 * An ability effect receives the final damage to each of the four areas by value and may change
 * only the hull damage, which is passed by ref.
 */
using System;

public interface IAbilityEffect_Mod_CalculatingDamageToEnemyHull : IAbilityEffectBase
{
    void OnCalculateDamageToHull(Guid idOfMechFiring, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot,
        int finalDamageToWeaponAArea, int finalDamageToWeaponBArea, int finalDamageToShieldArea, int finalDamageToMovementArea, ref int damageDoneToHull);
}
