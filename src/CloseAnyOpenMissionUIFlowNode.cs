/*
 * Closes whatever mission UI is showing by setting the parent controller's active mission UI to
 * None, then exits at once through the first output.
 */
using UnityEngine;

[System.Serializable]
public class CloseAnyOpenMissionUIFlowNode : MissionFlowNodeBase
{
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

    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {

    }

    public override void UpdateNode()
    {
        // The close happens in UpdateNode rather than OnEnterNode, and is repeated on every update
        // call the node receives.
        ParentController.SetActiveMissionUI(MissionFlowController.MissionUIState.None);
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
}
