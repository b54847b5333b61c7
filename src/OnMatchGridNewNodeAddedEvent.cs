/*
 * Records that a node of a given type appeared at grid cell (X, Y) on a specific MatchGrid. The
 * owning grid must be non-null, while the type and coordinates are stored unchecked.
 */
using UnityEngine;
using System;

public class OnMatchGridNewNodeAddedEvent : TorneroEventBase
{

    public OnMatchGridNewNodeAddedEvent(MatchGrid matchGridEventOwner, MatchGrid.NodeType newNodeType, int newNodeCoordX, int newNodeCoordY)
    {
        if (matchGridEventOwner == null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        MatchGridEventOwner = matchGridEventOwner;
        NewNodeType = newNodeType;
        NewNodeCoordX = newNodeCoordX;
        NewNodeCoordY = newNodeCoordY;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }
    public MatchGrid.NodeType NewNodeType { get; private set; }

    public int NewNodeCoordX { get; private set; }
    public int NewNodeCoordY { get; private set; }
}
