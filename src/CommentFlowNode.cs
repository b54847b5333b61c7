/*
 * Holds free text for the mission flow graph and does no work at runtime: it does not ask to
 * execute instantly, and its entry, exit, update and exit-check methods each throw
 * InvalidOperationException.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CommentFlowNode : MissionFlowNodeBase
{
    /// <summary>
    /// Text of the note; nothing in this class reads it at runtime.
    /// </summary>
    [SerializeField] private string commentText;

    public string CommentText
    {
        get { return commentText; }
        set { commentText = value; }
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
        return false;
    }

    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        throw new InvalidOperationException("This node should never be entered at runtime");
    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {
        throw new InvalidOperationException("This node should never be entered at runtime");
    }

    public override void UpdateNode()
    {
        throw new InvalidOperationException("This node should never be entered at runtime");
    }

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        throw new InvalidOperationException("This node should never be entered at runtime");
    }

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        // Unlike the other runtime methods this one does not throw; it hands the mission state
        // back unchanged.
        return currentMissionState;
    }
}
