/*
 * Records a node leaving the match chain on a MatchGrid, mirroring the added-to-chain event with
 * the same fields: node type, cell coordinates and free-match flag. Only the grid is validated,
 * and a null grid throws ArgumentNullException.
 */
using UnityEngine;
using System;

public class OnMatchGridNodeRemovedFromMatchChainEvent : TorneroEventBase
{

    public OnMatchGridNodeRemovedFromMatchChainEvent(MatchGrid matchGridEventOwner, MatchGrid.NodeType removedNodeType, int removedNodeCoordX, int removedNodeCoordY, bool isAddedForFreeMatch)
    {
        if (matchGridEventOwner== null)
        {
            throw new ArgumentNullException("matchGridEventOwner");
        }
        MatchGridEventOwner = matchGridEventOwner;
        RemovedNodeType = removedNodeType;
        RemovedNodeCoordX = removedNodeCoordX;
        RemovedNodeCoordY = removedNodeCoordY;
        IsAddedForFreeMatch = isAddedForFreeMatch;
    }

    public MatchGrid MatchGridEventOwner { get; private set; }
    public MatchGrid.NodeType RemovedNodeType { get; private set; }
    public int RemovedNodeCoordX { get; private set; }
    public int RemovedNodeCoordY { get; private set; }
    public bool IsAddedForFreeMatch { get; private set; }
}
