/*
 * Holds an immutable record of an attack that missed a mech: the target id, the firing weapon slot
 * and definition, the subsystem aimed at, and whether it was an overdrive shot. Validation matches
 * the hit event: an empty id, Movement or Shield as the weapon slot, a null weapon and a
 * NullSystem target all throw.
 */
using UnityEngine;
using System;

public class OnAttackMissedMechEvent : TorneroEventBase
{
    public OnAttackMissedMechEvent(Guid idOfMechMissed, MechData.MechSubsystem idOfWeaponSubsystemFiredAtMech, WeaponSubsystemDefinition weaponFiredAtMech, MechData.MechSubsystem subsystemMissed, bool overdriveShot)
    {
        if (idOfMechMissed == System.Guid.Empty)
        {
            throw new ArgumentException("NullID is not a valid mechID", "idOfMechThatFired");
        }
        if (idOfWeaponSubsystemFiredAtMech == MechData.MechSubsystem.Movement || idOfWeaponSubsystemFiredAtMech == MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("Is not a valid weapon subsystem ID", "idOfWeaponSubsystemFiredAtMech");
        }
        if (weaponFiredAtMech == null)
        {
            throw new ArgumentNullException("weaponFired");
        }
        if (subsystemMissed == MechData.MechSubsystem.NullSystem)
        {
            throw new ArgumentException("NullSystem is not a valid target", "targetSubsystemOnEnemyMech");
        }
        IdOfMechMissed = idOfMechMissed;
        WeaponFiredAtMech = weaponFiredAtMech;
        SubsystemMissed = subsystemMissed;
        OverdriveShot = overdriveShot;
        IDOfWeaponSubsystemFiredAtMech = idOfWeaponSubsystemFiredAtMech;
    }

    public Guid IdOfMechMissed { get; private set; }
    public MechData.MechSubsystem IDOfWeaponSubsystemFiredAtMech { get; private set; }
    public WeaponSubsystemDefinition WeaponFiredAtMech { get; private set; }
    public MechData.MechSubsystem SubsystemMissed { get; private set; }
    public bool OverdriveShot { get; private set; }
    /// <summary>
    /// The value is resolved through MechBattleController.Instance on each read, including when
    /// ToString reflects over the properties.
    /// </summary>
    public MechBattleController.IdOfMechInBattleEnum IdOfMechMissedInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechMissed);
        }
    }
}
