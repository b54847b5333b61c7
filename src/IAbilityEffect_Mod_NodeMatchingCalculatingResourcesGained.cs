/// <summary>
/// An ability effect adjusts, by ref, the amount of one resource type gained per matched node on a
/// grid.
/// </summary>
public interface IAbilityEffect_Mod_NodeMatchingCalculatingResourcesGained : IAbilityEffectBase
{
    void ApplyResourceGainedForNodeMatchModifiers(MatchGrid owningMatchGrid, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, NodeMatching_ResourceType resourceType,
        ref int resourceAmountGainedForNodeConsumed, bool isBeenCalculatedForUI);
}
