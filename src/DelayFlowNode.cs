/*
 * Holds the mission flow for a set number of seconds. Entering the node zeroes a timer, each
 * update adds the clamped frame time to it, and the node exits through its first output once the
 * timer reaches SecondsToDelay.
 */
using System;

using UnityEngine;

[Serializable]
public class DelayFlowNode : MissionFlowNodeBase
{
    [SerializeField]
    private float secondsToDelay = 5.0f;
    public float SecondsToDelay
    {
        get { return this.secondsToDelay; }
        set { this.secondsToDelay = value; }
    }

    /// <summary>
    /// Runtime only and not serialized; reset in OnEnterNode so a node entered again starts a fresh
    /// delay.
    /// </summary>
    private float delayTimer;

    public DelayFlowNode() : base()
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
        this.delayTimer = 0.0f;
    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {
    }

    public override void UpdateNode()
    {
        this.delayTimer += GlobalSystemsUpdater.ClampedDeltaTime;
    }

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        // With the default 5 seconds and a 0.02 s clamped delta this passes after about 250
        // updates; a zero or negative delay passes on the first check.
        if (this.delayTimer >= this.SecondsToDelay)
        {
            outputPointToExitWithOut = this.OutputPoints[0];
            return true;
        }

        outputPointToExitWithOut = null;
        return false;
    }

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        return currentMissionState;
    }

    #endregion
}
