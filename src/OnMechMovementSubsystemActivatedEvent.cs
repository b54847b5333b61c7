/*
 * Records a mech activating its movement subsystem, with the movement definition, the energy spent
 * and whether overdrive was used. Only the definition is checked: null throws
 * ArgumentNullException, while the mech id and energy amount are stored as given.
 */
using UnityEngine;
using System;

public class OnMechMovementSubsystemActivatedEvent : TorneroEventBase
{

    public OnMechMovementSubsystemActivatedEvent(Guid idOfMechActivatingMovement, MovementSubsystemDefinition movementSystemActivated, int energyUsedToActivate, bool activatedWithOverdrive)
    {
        if (movementSystemActivated == null)
        {
            throw new ArgumentNullException("weaponFired");
        }
        IdOfMechActivatingMovement = idOfMechActivatingMovement;
        MovementSystemActivated = movementSystemActivated;
        ActivatedWithOverdrive = activatedWithOverdrive;
        // The amount is stored in EnergyUsedToActive, so listeners and the ToString output see
        // that property name.
        EnergyUsedToActive = energyUsedToActivate;
    }

    public Guid IdOfMechActivatingMovement { get; private set; }
    public MovementSubsystemDefinition MovementSystemActivated { get; private set; }
    public int EnergyUsedToActive { get; private set; }
    public bool ActivatedWithOverdrive { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum IdOfMechActivatingMovementInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechActivatingMovement);
        }
    }
}
