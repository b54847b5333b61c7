/*
 * Records a level change on one of a mech's two defensive subsystems, Shield or Movement, and
 * derives the direction of the change at construction. An empty mech id or any other subsystem
 * throws ArgumentException.
 */
using UnityEngine;
using System;

public class OnMechDefensiveSubsystemLevelChangedEvent : TorneroEventBase
{

    public OnMechDefensiveSubsystemLevelChangedEvent(Guid mechID,MechData.MechSubsystem defensiveSystemChanged, int oldLevel, int newLevel)
    {
        if (mechID == System.Guid.Empty)
        {
            throw new ArgumentException("NullID passed in as mech ID, must be a valid ID", "mechID");
        }
        // Both inequalities must hold for the throw, so exactly Shield and Movement pass.
        if (defensiveSystemChanged != MechData.MechSubsystem.Shield && defensiveSystemChanged != MechData.MechSubsystem.Movement)
        {
            throw new ArgumentException("Non-Defensive System passed into event", "defensiveSystemChanged");
        }
        MechID = mechID;
        DefensiveSystemChanged = defensiveSystemChanged;
        OldLevel = oldLevel;
        NewLevel = newLevel;

        // The direction comes from comparing the two levels only: 3 to 5 gives Increased, 5 to 3
        // gives Decreased, and 4 to 4 gives Unchanged.
        if (NewLevel > OldLevel)
        {
            LevelChangeStatus = MechData.MechResourceChangeStatus.Increased;
        }
        else if (NewLevel < OldLevel)
        {
            LevelChangeStatus = MechData.MechResourceChangeStatus.Decreased;
        }
        else
        {
            LevelChangeStatus = MechData.MechResourceChangeStatus.Unchanged;
        }
    }

    public Guid MechID { get; private set; }
    public MechData.MechSubsystem DefensiveSystemChanged { get; private set; }
    public int OldLevel { get; private set; }
    public int NewLevel { get; private set; }
    public MechData.MechResourceChangeStatus LevelChangeStatus { get; private set; }
    /// <summary>
    /// This value is computed through MechBattleController.Instance at read time, not stored.
    /// </summary>
    public MechBattleController.IdOfMechInBattleEnum IdOfMechInBattle
    {
        get
        {
            return MechBattleController.Instance.GetIdOfMechInBattleFromID(MechID);
        }
    }
}
