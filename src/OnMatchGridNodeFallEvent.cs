/*
 * Records a node of one type moving from an old grid cell to a new one on a MatchGrid. The
 * constructor requires a non-null grid and an actual move, so identical old and new coordinates
 * throw.
 */
using UnityEngine;
using System;

public class OnMatchGridNodeFallEvent : TorneroEventBase
{

    public OnMatchGridNodeFallEvent(MatchGrid matchGridEventOwner, MatchGrid.NodeType nodeType, int oldNodeCoordX, int oldNodeCoordY, int newNodeCoordX, int newNodeCoordY)
    {
        if (matchGridEventOwner == null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        // Only the coordinate pairs are compared: (2,5)->(2,3) passes and (2,5)->(2,5) throws.
        // Neither the direction of movement nor the node type is checked.
        if (oldNodeCoordX == newNodeCoordX && oldNodeCoordY == newNodeCoordY)
        {
            throw new ArgumentException("old and new pos should not be equal");
        }
        MatchGridEventOwner = matchGridEventOwner;
        NodeType = nodeType;
        OldNodeCoordX = oldNodeCoordX;
        OldNodeCoordY = oldNodeCoordY;
        NewNodeCoordX = newNodeCoordX;
        NewNodeCoordY = newNodeCoordY;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }
    public MatchGrid.NodeType NodeType { get; private set; }
    public int OldNodeCoordX { get; private set; }
    public int OldNodeCoordY { get; private set; }
    public int NewNodeCoordX { get; private set; }
    public int NewNodeCoordY { get; private set; }
}
