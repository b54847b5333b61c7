/*
 * Records a mech's movement subsystem finishing its activation, with the definition used and the
 * overdrive flag. A null definition throws ArgumentNullException, and a subsystem id other than
 * Movement throws ArgumentException. The mech id is not checked.
 */
using UnityEngine;
using System;

public class OnMechMovementSubsystemFinishedActivatingEvent : TorneroEventBase
{

    public OnMechMovementSubsystemFinishedActivatingEvent(Guid idOfMechFinishedFiring, MechData.MechSubsystem idOfSubsystemThatFired, MovementSubsystemDefinition movementFired, bool activatedWithOverdrive)
    {
        if (movementFired == null)
        {
            throw new ArgumentNullException("weaponFired");
        }
        // This check runs after the null test, so a null definition is reported first. Since only
        // Movement passes, IdOfSubsystemThatFired always reads Movement.
        if (idOfSubsystemThatFired != MechData.MechSubsystem.Movement)
        {
            throw new ArgumentException("idOfSubsystemThatFired is not a movement subsystem ID", "idOfSubsystemThatFired");
        }
        IdOfMechFinishedFiring = idOfMechFinishedFiring;
        IdOfSubsystemThatFired = idOfSubsystemThatFired;
        MovementFired = movementFired;
        ActivatedWithOverdrive = activatedWithOverdrive;
    }

    public Guid IdOfMechFinishedFiring { get; private set; }
    public MechData.MechSubsystem IdOfSubsystemThatFired { get; private set; }
    public MovementSubsystemDefinition MovementFired { get; private set; }
    public bool ActivatedWithOverdrive { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum IdOfMechFinishedFiringInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechFinishedFiring);
        }
    }
}
