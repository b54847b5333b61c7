/*
 * Records an amount of damage done to one subsystem of a mech. Only an empty mech id throws; the
 * subsystem, NullSystem included, and the amount are stored unchecked. Unlike most mech events, it
 * has no battle-id property.
 */
using UnityEngine;
using System;

public class OnMechOtherDamageDoneEvent : TorneroEventBase
{

    public OnMechOtherDamageDoneEvent(Guid idOfMechGettingDamaged, MechData.MechSubsystem subsystemBeenDamaged, int damageDoneToSubsystem)
    {
        if (idOfMechGettingDamaged == Guid.Empty)
        {
            throw new ArgumentException("NullID is not a valid mechID", "idOfMechThatFired");
        }
        IdOfMechGettingDamaged = idOfMechGettingDamaged;
        SubsystemBeenDamaged = subsystemBeenDamaged;
        DamageDoneToSubsystem = damageDoneToSubsystem;
    }

    public Guid IdOfMechGettingDamaged { get; private set; }
    public MechData.MechSubsystem SubsystemBeenDamaged { get; private set; }
    public int DamageDoneToSubsystem { get; private set; }
}
