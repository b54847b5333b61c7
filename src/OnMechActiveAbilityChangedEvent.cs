/*
 * Records the ability in one slot index of a mech being replaced, keeping the old and new
 * definitions. Only the mech id is checked, and an empty Guid throws. The index is unchecked, and
 * either ability may be null.
 */
using UnityEngine;
using System;

public class OnMechActiveAbilityChangedEvent : TorneroEventBase
{

    public OnMechActiveAbilityChangedEvent(Guid mechID, int abilityIndex, AbilityDefinition oldActiveAbility, AbilityDefinition newActiveAbility)
    {
        if (mechID == System.Guid.Empty)
        {
            throw new ArgumentException("NullID passed in as mech ID, must be a valid ID", "mechID");
        }
        MechID = mechID;
        AbilityIndex = abilityIndex;
        OldActiveAbility = oldActiveAbility;
        NewActiveAbility = newActiveAbility;
    }

    public Guid MechID { get; private set; }
    public int AbilityIndex { get; private set; }
    public AbilityDefinition OldActiveAbility { get; private set; }
    public AbilityDefinition NewActiveAbility { get; private set; }
}
