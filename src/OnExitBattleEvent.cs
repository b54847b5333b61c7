using UnityEngine;

/// <summary>
/// This event carries no payload and is told apart from other events only by its type.
/// </summary>
public class OnExitBattleEvent : TorneroEventBase
{

    public OnExitBattleEvent()
    {
    }
}
