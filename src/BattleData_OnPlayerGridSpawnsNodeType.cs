/*
 * Stores one serialized grid node type for an output tied to the player's grid spawning nodes. The
 * type defaults to NullType.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnPlayerGridSpawnsNodeType : BattleData_CommonOutputBase
{
    #region Member Variables
    [SerializeField]
    private MatchGrid.NodeType nodeTypeToCheckFor = MatchGrid.NodeType.NullType;
    #endregion

    #region Properties
    public MatchGrid.NodeType NodeTypeToCheckFor
    {
        get { return nodeTypeToCheckFor; }
        set { nodeTypeToCheckFor = value; }

    }
    #endregion
}
