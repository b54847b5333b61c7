/*
 * Records a node at grid cell (X, Y) on a MatchGrid switching from one type to another. Only a
 * null grid is rejected, so an old type equal to the new one, or out-of-grid coordinates, are
 * stored as given.
 */
using UnityEngine;
using System;

public class OnMatchGridNodeChangedEvent : TorneroEventBase
{

    public OnMatchGridNodeChangedEvent(MatchGrid matchGridEventOwner, MatchGrid.NodeType oldNodeType, MatchGrid.NodeType newNodeType, int nodeCoordX, int nodeCoordY)
    {
        if (matchGridEventOwner == null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        MatchGridEventOwner = matchGridEventOwner;
        OldNodeType = oldNodeType;
        NewNodeType = newNodeType;
        NodeCoordX = nodeCoordX;
        NodeCoordY = nodeCoordY;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }
    public MatchGrid.NodeType OldNodeType { get; private set; }
    public MatchGrid.NodeType NewNodeType { get; private set; }
    public int NodeCoordX { get; private set; }
    public int NodeCoordY { get; private set; }

}
