/*
 * Records a turn ending, with a Guid and the battle side whose turn ends. MechNotInBattle as the
 * side throws InvalidOperationException, and the Guid is stored unchecked in IdOfMechEndingTurn.
 */
using UnityEngine;
using System;

public class OnTurnEndEvent : TorneroEventBase
{

    public OnTurnEndEvent(Guid idOfPlayerEndingTurn, MechBattleController.IdOfMechInBattleEnum sideEndingTurn)
    {
        if (sideEndingTurn == MechBattleController.IdOfMechInBattleEnum.MechNotInBattle)
        {
            throw new InvalidOperationException("trying to end turn of mech that isnt in battle!");
        }
        IdOfMechEndingTurn = idOfPlayerEndingTurn;
        SideEndingTurn = sideEndingTurn;
    }

    public Guid IdOfMechEndingTurn { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum SideEndingTurn { get; private set; }
}
