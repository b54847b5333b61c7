/*
 * An ability effect gets the grid and, by ref, its list of new node data to change or replace.
 */
using System.Collections.Generic;

public interface IAbilityEffect_Event_OnNodesSpawn : IAbilityEffectBase
{
    void OnBeforeSpawnNewNodes(MatchGrid owningMatchGrid, ref List<MatchGrid.NewNodeData> nodesToSpawn);
}
