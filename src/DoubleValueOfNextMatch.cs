/*
 * Doubles non-XP resources gained from node matches on the owner's match grid until the next match
 * on that grid ends. While active, the resource modifier doubles amounts in the multiplicative
 * pass. The match end listener registered at activation deactivates the ability after the first
 * match end on the owner grid, and deactivation removes that listener.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Double Match Value", "All resource gained from next match are doubled")]
public class DoubleValueOfNextMatch : AbilityLogicBase, IAbilityEffect_Mod_NodeMatchingCalculatingResourcesGained
{
    public DoubleValueOfNextMatch()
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
        EventManager.Instance.AddListener<OnMatchGridNodeMatchEndEvent>(OnMatchGridNodeMatchEnd);

        SoundSettings.PlaySound("special_node_multiplier");
    }


    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnMatchGridNodeMatchEndEvent>(OnMatchGridNodeMatchEnd);
    }


    protected override bool CheckAbilityActivationConditions()
    {
        return true;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    public void ApplyResourceGainedForNodeMatchModifiers(MatchGrid owningMatchGrid, AbilityFunctionPass abilityFunctionPass, NodeMatching_ResourceType resourceType, ref int resourceAmountGainedForNodeConsumed, bool isBeenCalculatedForUI)
    {
        // Matches on any other grid are left unchanged.
        if(owningMatchGrid != OwnerMatchGrid)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass && resourceType != NodeMatching_ResourceType.XP)
        {
            // XP is excluded; any other resource doubles, so 7 becomes 14.
            resourceAmountGainedForNodeConsumed = resourceAmountGainedForNodeConsumed * 2;
        }

    }

    private void OnMatchGridNodeMatchEnd(OnMatchGridNodeMatchEndEvent e)
    {
        // Deactivates only while running, so a match end received after the ability has stopped
        // triggers nothing.
        if(e.MatchGridEventOwner == OwnerMatchGrid && IsAbilityRunning == true)
        {
            DeactivateAbility();
        }
    }


}
