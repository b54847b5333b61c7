/*
 * Records a mech's health moving from an old to a new value against a maximum. It derives both the
 * change direction and whether the new value is exactly zero. Only an empty mech id is rejected.
 */
using UnityEngine;
using System;

public class OnMechHealthChangedEvent : TorneroEventBase
{

    public OnMechHealthChangedEvent(Guid mechID, int oldHealth, int newHealth, int maxHealth)
    {
        if (mechID == System.Guid.Empty)
        {
            throw new ArgumentException("NullID passed in as mech ID, must be a valid ID", "mechID");
        }
        MechID = mechID;
        OldHealth = oldHealth;
        NewHealth = newHealth;
        MaxHealth = maxHealth;
        // For example, old 40 and new 25 give Decreased, old 25 and new 40 give Increased, and
        // equal values give Unchanged.
        if (NewHealth > OldHealth)
        {
            HealthChangeStatus = MechData.MechResourceChangeStatus.Increased;
        }
        else if (NewHealth < OldHealth)
        {
            HealthChangeStatus = MechData.MechResourceChangeStatus.Decreased;
        }
        else
        {
            HealthChangeStatus = MechData.MechResourceChangeStatus.Unchanged;
        }
        // This tests equality only, so a negative new health leaves the flag false.
        NewHealthAtZero = NewHealth == 0;
    }

    public Guid MechID { get; private set; }
    public int OldHealth { get; private set; }
    public int NewHealth { get; private set; }
    public int MaxHealth { get; private set; }
    public MechData.MechResourceChangeStatus HealthChangeStatus { get; private set; }
    public bool NewHealthAtZero { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum IdOfMechInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(MechID);
        }
    }
}
