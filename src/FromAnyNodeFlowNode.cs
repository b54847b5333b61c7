/*
 * Watches for mission-wide events and exits through the output whose index matches the
 * AnyNodeOutputType of the event. It uses output 0 when the player's mech is destroyed and output
 * 1 when the mission turn count reaches the turn limit.
 */
using System;

using UnityEngine;

[Serializable]
public class FromAnyNodeFlowNode : MissionFlowNodeBase
{
	public enum AnyNodeOutputType
	{
		OnPlayerMechDestroyed,
		OnMissionTurnLimitHit,
		/// <summary>
		/// Has the value 2, one past the last event kind.
		/// </summary>
		TotalOutputs
	}
	
	public FromAnyNodeFlowNode() : base()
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

     

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        // Mech destruction is checked first, so it wins when both events hold on the same check.
        if (ParentController.PlayerMechDestroyed)
	    {
	    	outputPointToExitWithOut = OutputPoints[(int)AnyNodeOutputType.OnPlayerMechDestroyed];
        	return true;
	    }
		
		// A turn limit of 0 or less means no limit. Otherwise the turn must equal the limit
		// exactly: with a limit of 10 this fires only while CurrentMissionTurn is 10.
		if(PlayerCampaignData.Instance.CurrentActiveMissionDetails.TurnLimit > 0
		&& ParentController.CurrentMissionTurn == PlayerCampaignData.Instance.CurrentActiveMissionDetails.TurnLimit)
		{
			outputPointToExitWithOut = OutputPoints[(int)AnyNodeOutputType.OnMissionTurnLimitHit];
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
