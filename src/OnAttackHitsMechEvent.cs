/*
 * Holds an immutable record of an attack that hit a mech: the target's id, the firing weapon
 * subsystem and its definition, the subsystem struck, the damage dealt, and flags for shield
 * absorption, splash and non-damage attacks. Before storing anything, the constructor rejects an
 * empty mech id, a weapon slot of Movement or Shield, a null weapon definition and a NullSystem
 * target.
 */
using UnityEngine;
using System;

public class OnAttackHitsMechEvent : TorneroEventBase
{

    public OnAttackHitsMechEvent(Guid idOfMechHit, MechData.MechSubsystem idOfWeaponSubsystemFiredAtMech, WeaponSubsystemDefinition weaponFiredAtMech, MechData.MechSubsystem subsystemHit, int damageDoneToSubsystem, bool anyDamagedAsorbedByShields, bool isSplashDamage, bool isNonDamageAttack)
    {
        if (idOfMechHit == Guid.Empty)
        {
            throw new ArgumentException("NullID is not a valid mechID", "idOfMechThatFired");
        }
        // Only Movement and Shield are rejected as the firing slot. Any other value passes,
        // NullSystem included.
        if (idOfWeaponSubsystemFiredAtMech == MechData.MechSubsystem.Movement || idOfWeaponSubsystemFiredAtMech == MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("Is not a valid weapon subsystem ID", "idOfWeaponSubsystemFiredAtMech");
        }
        if (weaponFiredAtMech == null)
        {
            throw new ArgumentNullException("weaponFired");
        }
        if (subsystemHit == MechData.MechSubsystem.NullSystem)
        {
            throw new ArgumentException("NullSystem is not a valid target", "targetSubsystemOnEnemyMech");
        }
        IdOfMechHit = idOfMechHit;
        WeaponFiredAtMech = weaponFiredAtMech;
        SubsystemHit = subsystemHit;
        IDOfWeaponSubsystemFiredAtMech = idOfWeaponSubsystemFiredAtMech;
        AnyDamagedAsorbedByShields = anyDamagedAsorbedByShields;
        IsSplashDamage = isSplashDamage;
        IsNonDamageAttack = isNonDamageAttack;
        // Damage is not range-checked, so zero or negative values are stored as given.
        DamageDoneToSubsystem = damageDoneToSubsystem;
    }

    public Guid IdOfMechHit { get; private set; }
    public MechData.MechSubsystem IDOfWeaponSubsystemFiredAtMech { get; private set; }
    public WeaponSubsystemDefinition WeaponFiredAtMech { get; private set; }
    public MechData.MechSubsystem SubsystemHit { get; private set; }
    /// <summary>
    /// The value is recomputed from MechBattleController.Instance on every read, so it follows the
    /// controller's current state rather than its state when the event was built.
    /// </summary>
    public MechBattleController.IdOfMechInBattleEnum IdOfMechHitInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechHit);
        }
    }
    public bool IsSplashDamage { get; private set; }
    public bool IsNonDamageAttack { get; private set; }
    public int DamageDoneToSubsystem { get; private set; }
    public bool AnyDamagedAsorbedByShields { get; private set; }
}
