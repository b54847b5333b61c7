/*
 * Shows or hides one battle UI area when the flow enters this node. It passes the configured area
 * and visibility to the parent controller's BattleUIController, runs instantly and exits through
 * its first output.
 */
using UnityEngine;

[System.Serializable]
public class ToggleBattleUIElementsFlowNode : MissionFlowNodeBase
{
    #region Serialized Variables
    
    [SerializeField]
    BattleUIController.BattleUIAreaID areaToToggle;

    /// <summary>
    /// True shows the area and false hides it; the value is passed through unchanged.
    /// </summary>
    [SerializeField]
    bool isAreaVisible;
   
    #endregion

    #region Properties

    public BattleUIController.BattleUIAreaID AreaToToggle
    {
        get
        {
            return areaToToggle;
        }

        set
        {
            areaToToggle = value;
        }
    }
  
    public bool IsAreaVisible
    {
        get
        {
            return isAreaVisible;
        }

        set
        {
            isAreaVisible = value;
        }
    }
    
    #endregion

    #region Mission Flow Overrides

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

    /// <summary>
    /// A single call with no other state, so entering the node again reapplies the same visibility.
    /// </summary>
    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        ParentController.BattleUIController.ChangeBattleUIAreaVisibility(AreaToToggle, IsAreaVisible);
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
