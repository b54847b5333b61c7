/*
 * Records a change in the amount of one resource type held by a mech and derives whether it rose,
 * fell or stayed level. An empty mech id or NullResource throws ArgumentException, and amounts are
 * not range-checked.
 */
using UnityEngine;
using System;

public class OnMechResourceChangedEvent : TorneroEventBase
{
    public OnMechResourceChangedEvent(Guid mechID, MechData.MechResourceType mechResourceType, int oldAmount, int newAmount)
    {
        if (mechID == System.Guid.Empty)
        {
            throw new ArgumentException("NullID passed in as mech ID, must be a valid ID", "mechID");
        }
        // This check runs after the id check, so an empty id is reported even when the type is
        // also NullResource.
        if (mechResourceType == MechData.MechResourceType.NullResource)
        {
            throw new ArgumentException("NullResource passed in as mechResourceType, must be a valid resource type", "mechResourceType");
        }
        MechID = mechID;
        MechResourceType = mechResourceType;
        OldAmount = oldAmount;
        NewAmount = newAmount;
        // For example, 6 to 2 gives Decreased, 2 to 6 gives Increased, and 3 to 3 gives Unchanged.
        if (NewAmount > OldAmount)
        {
            ResourceChangeStatus = MechData.MechResourceChangeStatus.Increased;
        }
        else if (NewAmount < OldAmount)
        {
            ResourceChangeStatus = MechData.MechResourceChangeStatus.Decreased;
        }
        else
        {
            ResourceChangeStatus = MechData.MechResourceChangeStatus.Unchanged;
        }
    }

    public Guid MechID { get; private set; }
    public MechData.MechResourceType MechResourceType { get; private set; }
    public int OldAmount { get; private set; }
    public int NewAmount { get; private set; }
    public MechData.MechResourceChangeStatus ResourceChangeStatus { get; private set; }
    /// <summary>
    /// This value is not stored. Each read asks MechBattleController.Instance, so ToString triggers
    /// that lookup too.
    /// </summary>
    public MechBattleController.IdOfMechInBattleEnum IdOfMechInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(MechID);
        }
    }
}
