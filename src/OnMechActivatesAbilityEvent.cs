/*
 * Records a mech activating an ability. Unlike most mech events it validates nothing, so an empty
 * id or a null ability is stored. IdOfMechInBattle resolves the id through
 * MechBattleController.Instance on each read.
 */
using UnityEngine;
using System;

public class OnMechActivatesAbilityEvent : TorneroEventBase
{

    public OnMechActivatesAbilityEvent(Guid idOfMechActivatingAbility, AbilityDefinition abilityBeenActivated)
    {
        IdOfMechActivatingAbility = idOfMechActivatingAbility;
        AbilityBeenActivated = abilityBeenActivated;
    }

    public Guid IdOfMechActivatingAbility { get; private set; }
    public AbilityDefinition AbilityBeenActivated { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum IdOfMechInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechActivatingAbility);
        }
    }

}
