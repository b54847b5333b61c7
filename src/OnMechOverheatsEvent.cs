/*
 * Records that a mech overheated, carrying only its id, which must not be Guid.Empty. The
 * battle-side id is looked up from MechBattleController.Instance each time
 * IdOfMechOverheatingInBattle is read.
 */
using UnityEngine;
using System;

public class OnMechOverheatsEvent : TorneroEventBase
{
    public OnMechOverheatsEvent(Guid idOfMechOverheating)
    {
        if (idOfMechOverheating == Guid.Empty)
        {
            throw new ArgumentException("NullID is not a valid mechID", "idOfMechThatFired");
        }
        IdOfMechOverheating = idOfMechOverheating;

    }

    public Guid IdOfMechOverheating { get; private set; }

    public MechBattleController.IdOfMechInBattleEnum IdOfMechOverheatingInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechOverheating);
        }
    }
}
