/*
 * Ability that, when activated, turns one randomly chosen grid cell into a Link node, plays a
 * sound and then deactivates itself in the same call. It can only be activated while the grid is
 * not processing matched nodes.
 */
using UnityEngine;


[AbilityLogicEditorHelperAttribute("Active Abilities/Replace Random Node With Link", "Swaps out a random node for a link node")]
public class ReplaceRandomNodeWithLinkNode : AbilityLogicBase
{
	public ReplaceRandomNodeWithLinkNode()
	{
	}

    protected override void OnAbilityInit()
    {
        
    }

    protected override void OnAbilityShutdown()
    {
        
    }

    protected override void OnAbilityActivated()
    {
        //Activate ability  
        OwnerMatchGrid.ChangeNode(Random.Range(0, OwnerMatchGrid.GridSizeX), Random.Range(0, OwnerMatchGrid.GridSizeY), MatchGrid.NodeType.Link);
        SoundSettings.PlaySound("special_link_integration");
        DeactivateAbility();
    }

    protected override void OnAbilityDeactivated()
    {
        //Deactivate Ability
        
    }

    protected override bool CheckAbilityActivationConditions()
    {
        //return false if you don't want this ability to be avaliable
        return OwnerMatchGrid.GridState != MatchGrid.MatchGridState.ProcessingMatchedNodes;
        
    }

    protected override void OnAbilityUpdate()
    {
        
    }
}
