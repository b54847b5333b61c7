/*
 * Output point carrying a float weight for random choice, which defaults to 100 and is not
 * range-checked.
 */
using UnityEngine;

public class RandomNode_RandomBranchOutput : MissionFlowNodeOutputPoint
{
	[SerializeField] private float randomChoiceWeight = 100;
	
	public float RandomChoiceWeight
	{
		get{ return randomChoiceWeight; }
		set{ randomChoiceWeight = value; }
	}
}
