/// <summary>
/// An ability effect reweights node spawning on a grid: each of the seven node weightings is passed
/// by ref and may be changed.
/// </summary>
public interface IAbilityEffect_Mod_NodeSpawnRates : IAbilityEffectBase
{
    void ApplyNodeSpawnModifiers(MatchGrid owningMatchGrid, AbilityLogicBase.AbilityFunctionPass abilityFunctionPass, ref float energyNodeWeighting, ref float coolantNodeWeighting, ref float ammoNodeWeighting,
        ref float repairNodeWeighting, ref float linkNodeWeighting, ref float overdriveNodeWeighting, ref float scrapNodeWeighting);
}
