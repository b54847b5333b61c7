/*
 * Marks where a mission finishes. The node never reports that it can exit, and when asked for the
 * mission state it replaces the incoming result with the one chosen by MissionResult.
 */
using System;

using UnityEngine;

[Serializable]
public class EndFlowNode : MissionFlowNodeBase
{
    public enum MissionResultTypes
    {
        Win,
        Lost,
        GameOver
    }

    [SerializeField]
    private MissionResultTypes missionResult;
    public MissionResultTypes MissionResult
    {
        get { return this.missionResult; }
        set { this.missionResult = value; }
    }

    public EndFlowNode() : base()
    {
    }

    #region Abstract Member Functions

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
    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {
    }
    
    public override void UpdateNode()
    {
    }

    /// <summary>
    /// Always returns false with a null output, so the flow never leaves this node through it.
    /// </summary>
    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        outputPointToExitWithOut = null;
        return false;
    }

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        // Starts from the incoming state, so a MissionResult value outside the three cases leaves
        // the state unchanged.
        MissionFlowController.MissionResultState missionToReturn = currentMissionState;

        switch (this.MissionResult)
        {
            case MissionResultTypes.Win:
                missionToReturn = MissionFlowController.MissionResultState.Win;
                break;
            case MissionResultTypes.Lost:
                // Lost maps to the controller's Lose state; the names differ between the two
                // enums.
                missionToReturn = MissionFlowController.MissionResultState.Lose;
                break;
            case MissionResultTypes.GameOver:
                missionToReturn = MissionFlowController.MissionResultState.GameOver;
                break;
        }

        return missionToReturn;
    }

    #endregion
}
