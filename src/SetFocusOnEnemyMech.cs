/*
 * Makes one enemy mech from a battle node the focused enemy. Before the mission starts, it sets
 * that battle node's NumMechsToPrecreate to the chosen 1-based index. On entry it passes the
 * precreated mech's data, controller, world mech and match grid to the battle UI, marks the world
 * mech as focus, and exits at once through its first output.
 */
using UnityEngine;

[System.Serializable]
public class SetFocusOnEnemyMech : MissionFlowNodeBase
{
    #region Serialized Variables
    
    [SerializeField]
    BattleFlowNode targetEnemyBattleFlowNode;

    /// <summary>
    /// 1-based, default 1. Setup uses it as the precreate count, and OnEnterNode subtracts one
    /// before indexing.
    /// </summary>
    [SerializeField]
    int targetEnemyMechIndex = 1;

    #endregion

    #region Properties

    public BattleFlowNode TargetEnemyBattleFlowNode
    {
        get
        {
            return targetEnemyBattleFlowNode;
        }

        set
        {
            targetEnemyBattleFlowNode = value;
        }
    }


    public int TargetEnemyMechIndex
    {
        get
        {
            return targetEnemyMechIndex;
        }

        set
        {
            targetEnemyMechIndex = value;
        }
    }

    #endregion


    #region Mission Flow Overrides

    protected override void OnSetupBeforeMissionStartSpecific()
    {
        // Skipped when no battle node is assigned, in which case nothing is precreated.
        if (TargetEnemyBattleFlowNode != null)
        {
            TargetEnemyBattleFlowNode.NumMechsToPrecreate = TargetEnemyMechIndex;
        }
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

    /// <summary>
    /// Example: index 3 makes setup precreate 3 mechs, and entry fetches element 2, the last one
    /// precreated. TargetEnemyBattleFlowNode must be set, since it is used here without a check.
    /// </summary>
    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        // -1 for 0 based array
        MissionFlowController.MechComponents enemyComponents = TargetEnemyBattleFlowNode.GetMechComponentsForPrecreatedMech(TargetEnemyMechIndex - 1);

        ParentController.BattleUIController.SetEnemyData(enemyComponents.MechData, enemyComponents.MechController, enemyComponents.WorldMech, enemyComponents.MatchGrid);

        // Runs after the UI has received the enemy data, so both refer to the same precreated
        // mech.
        enemyComponents.WorldMech.SetMechAsFocus();


    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {
    }

    public override void UpdateNode()
    {
    }

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        outputPointToExitWithOut = OutputPoints[0];

        return true;
    }

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        return currentMissionState;
    }

    #endregion

}
