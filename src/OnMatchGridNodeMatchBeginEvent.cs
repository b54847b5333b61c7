/*
 * Marks the start of a match on a MatchGrid. It holds only the owning grid, which must not be
 * null.
 */
using UnityEngine;
using System;

public class OnMatchGridNodeMatchBeginEvent : TorneroEventBase
{

    public OnMatchGridNodeMatchBeginEvent(MatchGrid matchGridEventOwner)
    {
        if (matchGridEventOwner == null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        MatchGridEventOwner = matchGridEventOwner;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }

}
