/*
 * Two node-spawn abilities each raise one node type's spawn weighting by 5% for the grid that owns
 * them, and leave the other weightings as they are. Both act only in the multiplicative pass of
 * the node-spawn-rate modifier interface. Their lifecycle hooks are empty and activation has no
 * condition.
 */
using UnityEngine;

//repairs
[AbilityLogicEditorHelper("Node Spawn Bonuses/Five Percent Repair Bonus", "Gives the player an extra 5% bonus chance of spawning an Repair Node")]
public class FivePercentRepairNodeBonus : AbilityLogicBase, IAbilityEffect_Mod_NodeSpawnRates
{
    /// <summary>
    /// There is nothing to set up or tear down here: the ability holds no state and registers no
    /// listeners, so the lifecycle overrides are empty.
    /// </summary>
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        // Activation has no condition. The grid check in ApplyNodeSpawnModifiers is what limits
        // the effect to one grid.
        return true;
    }

    protected override void OnAbilityUpdate()
    {
    }

    public void ApplyNodeSpawnModifiers(MatchGrid owningMatchGrid, AbilityFunctionPass abilityFunctionPass, ref float energyNodeWeighting, ref float coolantNodeWeighting, ref float ammoNodeWeighting, ref float repairNodeWeighting, ref float linkNodeWeighting, ref float overdriveNodeWeighting, ref float scrapNodeWeighting)
    {
        //is this ability for this grid?
        if (owningMatchGrid != OwnerMatchGrid)
            return;

        //are we in the multiplicative pass
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // This scales the weighting rather than adding to it, so the gain depends on the
            // current value: a weighting of 20 becomes 21, and a weighting of 0 stays 0.
            repairNodeWeighting *= 1.05f;
        }
    }
}


//scrap
[AbilityLogicEditorHelper("Node Spawn Bonuses/Five Percent Scrap Bonus", "Gives the player an extra 5% bonus chance of spawning an Scrap Node")]
public class FivePercentScrapNodeBonus : AbilityLogicBase, IAbilityEffect_Mod_NodeSpawnRates
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return true;
    }

    protected override void OnAbilityUpdate()
    {
    }

    public void ApplyNodeSpawnModifiers(MatchGrid owningMatchGrid, AbilityFunctionPass abilityFunctionPass, ref float energyNodeWeighting, ref float coolantNodeWeighting, ref float ammoNodeWeighting, ref float repairNodeWeighting, ref float linkNodeWeighting, ref float overdriveNodeWeighting, ref float scrapNodeWeighting)
    {
        //is this ability for this grid?
        if (owningMatchGrid != OwnerMatchGrid)
            return;

        //are we in the multiplicative pass
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // This is the same 5% scaling as the repair bonus, applied only to the scrap
            // weighting; for example, 40 becomes 42.
            scrapNodeWeighting *= 1.05f;
        }
    }
}
