/*
 * An ability effect adjusts, by ref, the float miss percentage of a weapon shot at one enemy
 * subsystem.
 */
using System;

public interface IAbilityEffect_Mod_WeaponCalculatingIfMiss : IAbilityEffectBase
{
    void ApplyWeaponMissPercentModifiers(Guid idOfMechFiringWeapon, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired,
        MechData.MechSubsystem targetSubsystemOnEnemyMech, ref float missPercentage);
}
