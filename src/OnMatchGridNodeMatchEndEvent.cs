/*
 * Marks the end of a match on a MatchGrid and carries the list of consumed node types. Both the
 * grid and the list must be non-null, though an empty list is accepted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OnMatchGridNodeMatchEndEvent : TorneroEventBase
{

    public OnMatchGridNodeMatchEndEvent(MatchGrid matchGridEventOwner, List<MatchGrid.NodeType> consumedNodeTypes)
    {
        if (matchGridEventOwner == null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        if (consumedNodeTypes == null)
        {
            throw new ArgumentNullException("consumedNodeTypes");
        }
        MatchGridEventOwner = matchGridEventOwner;
        // The property keeps the caller's list object itself, so later changes to that list show
        // through this event.
        ConsumedNodeTypes = consumedNodeTypes;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }
    public List<MatchGrid.NodeType> ConsumedNodeTypes { get; private set; }
}
