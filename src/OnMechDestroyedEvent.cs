/*
 * Records that a mech was destroyed. The id is stored without checks, and IdOfMechInBattle maps it
 * through MechBattleController.Instance on each read.
 */
using UnityEngine;
using System;

public class OnMechDestroyedEvent : TorneroEventBase
{

    public OnMechDestroyedEvent(Guid idOfMechDestroyed)
    {
        IdOfMechDestroyed = idOfMechDestroyed;
    }

    public Guid IdOfMechDestroyed { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum IdOfMechInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechDestroyed);
        }
    }
}
