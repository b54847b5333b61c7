/*
 * Picks one of its random branch outputs at random, weighted by each output's RandomChoiceWeight,
 * as soon as the flow checks for an exit; outputs of other types are skipped.
 */
using UnityEngine;

[System.Serializable]
public class RandomFlowNode : MissionFlowNodeBase
{
    public RandomFlowNode() : base() { }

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
        
	}

	public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
	{
        // Sums the weights of the random branch outputs only; other outputs add nothing.
        float randomWeightTotal = 0;

        for (int outputPointII = 0; outputPointII < OutputPoints.Count; ++outputPointII)
        {
            if(OutputPoints[outputPointII] is RandomNode_RandomBranchOutput)
            {
                RandomNode_RandomBranchOutput curNodeOutput = (RandomNode_RandomBranchOutput)OutputPoints[outputPointII];
                randomWeightTotal += curNodeOutput.RandomChoiceWeight;
            }
        }

        // Uses the float overload of Random.Range, which can return either end, so randomValue
        // lies from 0 to randomWeightTotal inclusive.
        float randomValue = Random.Range(0, randomWeightTotal);

        for (int outputPointII = 0; outputPointII < OutputPoints.Count; ++outputPointII)
        {
            if (OutputPoints[outputPointII] is RandomNode_RandomBranchOutput)
            {
                RandomNode_RandomBranchOutput curNodeOutput = (RandomNode_RandomBranchOutput)OutputPoints[outputPointII];

                // Walks the branches, subtracting each weight until one covers what is left. For
                // example, weights 2 and 3 give a total of 5, and a roll of 3.5 skips the first (2
                // < 3.5), leaves 1.5 and picks the second.
                if (curNodeOutput.RandomChoiceWeight >= randomValue)
                {
                    outputPointToExitWithOut = curNodeOutput;
                    return true;
                }

                randomValue -= curNodeOutput.RandomChoiceWeight;
            }
        }
		
        // Reached when there are no random branch outputs.
        outputPointToExitWithOut = null;
		return false;
	}

	public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
	{
        return currentMissionState;
    }

    #endregion
}
