/*
 * Records a turn starting for a battle side, along with a Guid. Passing MechNotInBattle throws
 * InvalidOperationException rather than an argument exception. The Guid, which may be empty, is
 * kept in IdOfPlayerStartingTurn.
 */
using UnityEngine;
using System;

public class OnTurnStartEvent : TorneroEventBase
{

    public OnTurnStartEvent(Guid idOfPlayerStartingTurn, MechBattleController.IdOfMechInBattleEnum sideStartTurn)
    {
        if (sideStartTurn == MechBattleController.IdOfMechInBattleEnum.MechNotInBattle)
        {
            throw new InvalidOperationException("trying to start turn of mech that isnt in battle!");
        }
        IdOfPlayerStartingTurn = idOfPlayerStartingTurn;
        SideStartTurn = sideStartTurn;
    }

    public Guid IdOfPlayerStartingTurn { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum SideStartTurn { get; private set; }


}
