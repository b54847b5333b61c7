/*
 * Records a node joining the match chain on a given MatchGrid, with its type, its cell coordinates
 * and whether it was added as part of a free match. Only the owner grid is validated, so NullType
 * and any coordinates are accepted.
 */
using UnityEngine;
using System;

public class OnMatchGridNodeAddedToMatchChainEvent : TorneroEventBase
{

    public OnMatchGridNodeAddedToMatchChainEvent(MatchGrid matchGridEventOwner, MatchGrid.NodeType addedNodeType, int newNodeCoordX, int newNodeCoordY, bool isAddedForFreeMatch)
    {
        if (matchGridEventOwner == null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        MatchGridEventOwner = matchGridEventOwner;
        AddedNodeType = addedNodeType;
        NewNodeCoordX = newNodeCoordX;
        NewNodeCoordY = newNodeCoordY;
        IsAddedForFreeMatch = isAddedForFreeMatch;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }
    public MatchGrid.NodeType AddedNodeType { get; private set; }
    public int NewNodeCoordX { get; private set; }
    public int NewNodeCoordY { get; private set; }
    public bool IsAddedForFreeMatch { get; private set; }
}
