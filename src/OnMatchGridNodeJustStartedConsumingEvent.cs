/*
 * Records the moment a node on a MatchGrid begins being consumed, carrying its type and cell. It
 * has the same checks as the consumed event, with a null grid and NullType both throwing, but it
 * has no free-match flag.
 */
using UnityEngine;
using System;

public class OnMatchGridNodeJustStartedConsumingEvent : TorneroEventBase
{

    public OnMatchGridNodeJustStartedConsumingEvent(MatchGrid matchGridEventOwner, MatchGrid.NodeType consumedNodeType, int consumedNodeCoordX, int consumedNodeCoordY)
    {
        if (matchGridEventOwner == null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        if (consumedNodeType == MatchGrid.NodeType.NullType)
        {
            throw new ArgumentException("NullType is not a valid node Type", "consumedNodeType");
        }
        // The coordinates are stored without bounds checks.
        MatchGridEventOwner = matchGridEventOwner;
        ConsumedNodeType = consumedNodeType;
        ConsumedNodeCoordX = consumedNodeCoordX;
        ConsumedNodeCoordY = consumedNodeCoordY;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }
    public MatchGrid.NodeType ConsumedNodeType { get; private set; }
    public int ConsumedNodeCoordX { get; private set; }
    public int ConsumedNodeCoordY { get; private set; }
}
