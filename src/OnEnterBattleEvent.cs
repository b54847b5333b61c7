/*
 * This event carries no data, so listeners react only to its type being fired.
 */
using UnityEngine;

public class OnEnterBattleEvent : TorneroEventBase
{

    public OnEnterBattleEvent()
    {
    }
}
