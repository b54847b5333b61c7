/*
 * Ability that gathers every repair node on the owner's grid into one match chain and starts that
 * match at once, then ends itself within the same activation. It can activate only when at least
 * one repair node exists and the grid is not busy processing matched nodes.
 */
using UnityEngine;

[AbilityLogicEditorHelper("Active Abilities/Collect All Repair Nodes On Grid", "Instantly collects all the repair nodes on the grid as a free match (No XP gain)")]
public class CollectAllRepairNodesOnGrid : AbilityLogicBase
{
    protected override void OnAbilityInit()
    {
        
    }
    
    protected override void OnAbilityShutdown()
    {
        
    }
    
    protected override void OnAbilityActivated()
    {
        //Find any repair nodes and add them to the chain
        for (int x = 0; x < OwnerMatchGrid.GridSizeX; x++)
        {
            // Cells are scanned with x outer and y inner, so nodes join the chain in column order.
            for (int y = 0; y < OwnerMatchGrid.GridSizeY; y++)
            {
                if (OwnerMatchGrid.GetNodeTypeAtCell(x, y) == MatchGrid.NodeType.Repair)
                {
                    OwnerMatchGrid.TryAddNodeToMatchChain(x, y, true);
                }
            }
        }

        // If no node reached the chain, no match is begun, but the ability is still deactivated
        // below.
        if (OwnerMatchGrid.GetMatchChainLength() > 0)
        {
            //Begin the match (with no gain counting (which ultimatly counts towards XP and getting new abilities)
            OwnerMatchGrid.TryBeginMatch(true);
        }

        //Need to deactivate
        DeactivateAbility();
    }
    
    protected override void OnAbilityDeactivated()
    {
        
    }
    
    protected override bool CheckAbilityActivationConditions()
    {
        for (int x = 0; x < OwnerMatchGrid.GridSizeX; x++)
        {
            for (int y = 0; y < OwnerMatchGrid.GridSizeY; y++)
            {
                if (OwnerMatchGrid.GetNodeTypeAtCell(x, y) == MatchGrid.NodeType.Repair)
                {
                    // Returns at the first repair node found, so the grid state matters only once
                    // one exists; with none, or a zero-sized grid, the loops fall through to
                    // false.
                    return OwnerMatchGrid.GridState != MatchGrid.MatchGridState.ProcessingMatchedNodes;
                }
            }
        }

        return false;
    }
    
    protected override void OnAbilityUpdate()
    {
        
    }
}
