/*
 * Applies one configured change to the player mech's match grid when the mission flow enters this
 * node, then lets the flow continue at once through its first output. The inspector-set
 * DataToChange picks which grid setting is touched, and the other serialized fields supply the
 * value: BoolValue for on/off flags, NodesToChange for per-cell replacements, NodeTypeToDisable
 * for the affected node type and NodeMultiplier for spawn weighting. The mission lifecycle hooks
 * are empty, so all work happens in OnEnterNode and nothing is undone on exit.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChangeMatchGridDataFlowNode : MissionFlowNodeBase
{
    public enum DataToChangeEnum
    {
        DisableMatchLimit = 0,
        NodeTypeOfCell,
        DisableMatchingOfNodeType,
        DisableTurnTimer,
        ChangeNodeSpawnMultiplier,
        ForceOverdriveNodeSpawnForTutorial,
        ForceLinkNodeSpawnForTutorial,
        ForceScrapNodesSpawnForTutorial,
        DisableNodeHighlightOverride,
        ScrapHighlightOverride,
        OverdriveHighlightOverride,
        LinkHighlightOverride,
    }

    [System.Serializable]
    public class NodeToChangeData
    {
        public int CellXPos;
        public int CellYPos;
        public MatchGrid.NodeType NewNodeTypeOfCell = MatchGrid.NodeType.Ammo;
    }


    [SerializeField] private DataToChangeEnum dataToChange = DataToChangeEnum.NodeTypeOfCell;
    /// <summary>
    /// Shared flag read by several cases; its meaning depends on DataToChange, and for
    /// DisableMatchingOfNodeType it is inverted before use.
    /// </summary>
    [SerializeField] private bool boolValue;
    [SerializeField] private List<NodeToChangeData> nodesToChange;
    /// <summary>
    /// Node type used both by DisableMatchingOfNodeType and by ChangeNodeSpawnMultiplier, despite
    /// its name.
    /// </summary>
    [SerializeField] private MatchGrid.NodeType nodeTypeToDisable = MatchGrid.NodeType.Ammo;
    [SerializeField] private float nodeMultiplier = 1.0f;



    public DataToChangeEnum DataToChange
    {
        get { return dataToChange; }
        set { dataToChange = value; }
    }

    public bool BoolValue
    {
        get { return boolValue; }
        set { boolValue = value; }
    }

    public List<NodeToChangeData> NodesToChange
    {
        get { return nodesToChange; }
        set { nodesToChange = value; }
    }

    public MatchGrid.NodeType NodeTypeToDisable
    {
        get { return nodeTypeToDisable; }
        set { nodeTypeToDisable = value; }
    }

    public float NodeMultiplier
    {
        get { return nodeMultiplier; }
        set { nodeMultiplier = value; }
    }

    protected override void OnSetupBeforeMissionStartSpecific()
    {

    }

    public override void OnMissionStart()
    {

    }

    public override void OnMissionEnd()
    {

    }

    public override bool ShouldExecuteNodeInstantly()
    {
        return true;
    }

    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        // The grid is reached through the parent controller's player mech components; if no grid
        // is present the node changes nothing and still exits normally through CheckIfCanExitNode.
        MatchGrid currentMatchGrid = ParentController.PlayerMechComponents.MatchGrid;
        if (currentMatchGrid == null)
        {
            return;
        }

        switch(DataToChange)
        {
            case DataToChangeEnum.DisableMatchLimit:
            {
                currentMatchGrid.MatchLimitDisabled = BoolValue;
            }
            break;

            case DataToChangeEnum.NodeTypeOfCell:
            {
                // Cells are changed in list order, so if two entries name the same cell the later
                // entry's type is the one left in the grid; an empty list changes nothing.
                for (int nodeIndexNum = 0; nodeIndexNum < NodesToChange.Count; nodeIndexNum++)
                {
                    currentMatchGrid.ChangeNode(NodesToChange[nodeIndexNum].CellXPos, NodesToChange[nodeIndexNum].CellYPos, 
                                NodesToChange[nodeIndexNum].NewNodeTypeOfCell);
                }
            }
            break;

            case DataToChangeEnum.DisableMatchingOfNodeType:
            {
                //BoolValue is actually an inverted boolean here... set to false to disable, true to re-enable
                currentMatchGrid.SetIfCanMatchNodeOfType(NodeTypeToDisable, !BoolValue);
            }
            break;
            
            case DataToChangeEnum.DisableTurnTimer:
            {
            }
            break;

            case DataToChangeEnum.ChangeNodeSpawnMultiplier:
            {
                // Spawn weighting is set for NodeTypeToDisable, the same field the disable case
                // reads, with NodeMultiplier as the new value.
                currentMatchGrid.ChangeNodeSpawnMultipliyer(NodeTypeToDisable, NodeMultiplier);
            }
            break;

            case DataToChangeEnum.ForceOverdriveNodeSpawnForTutorial:
            {
                currentMatchGrid.tutorialForceOverdriveNodeSpawn = BoolValue;
            }
            break;

            case DataToChangeEnum.ForceLinkNodeSpawnForTutorial:
            {
                currentMatchGrid.tutorialForceLinkNodeSpawn = BoolValue;
            }
            break;

            case DataToChangeEnum.ForceScrapNodesSpawnForTutorial:
            {
                currentMatchGrid.tutorialForceScrapNodesSpawn = BoolValue;
            }
            break;

            case DataToChangeEnum.DisableNodeHighlightOverride:
            {
                // NullType is written as the override to turn highlight overriding off, while the
                // three cases below set a specific type instead; none of these four cases reads
                // BoolValue.
                currentMatchGrid.NodeHighlightOverrideType = MatchGrid.NodeType.NullType;
            }
            break;

            case DataToChangeEnum.ScrapHighlightOverride:
            {
                currentMatchGrid.NodeHighlightOverrideType = MatchGrid.NodeType.Scrap;
            }
            break;

            case DataToChangeEnum.OverdriveHighlightOverride:
            {
                currentMatchGrid.NodeHighlightOverrideType = MatchGrid.NodeType.Overdrive;
            }
            break;

            case DataToChangeEnum.LinkHighlightOverride:
            {
                currentMatchGrid.NodeHighlightOverrideType = MatchGrid.NodeType.Link;
            }
            break;
        }
    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {

    }

    public override void UpdateNode()
    {

    }

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        // Always leaves through the first output point without waiting, which fits
        // ShouldExecuteNodeInstantly returning true.
        outputPointToExitWithOut = OutputPoints[0];
        return true;
    }

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        return currentMissionState;
    }
}
