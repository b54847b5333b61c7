/*
 * An ability effect adjusts, by ref, the integer number of shots a weapon fires at an enemy
 * subsystem.
 */
using System;

public interface IAbilityEffect_Mod_WeaponCalculatingNumShots : IAbilityEffectBase
{
    void ApplyNumberOfShotsModifiers(Guid weaponOwnerMechID, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired,
        MechData.MechSubsystem targetSubsystemOnEnemyMech, ref int numOfShots, bool isBeenCalculatedForUI);
}
