/*
 * Branches the mission flow on a campaign mission variable. When checked, it looks up the
 * variable's type by name, reads its value, and compares it either to a value stored on the node
 * or to a second named variable. Int variables are compared with the configured operator through
 * IroncastMathUtils, while string and bool variables are only tested for equality. A passing test
 * leaves through output point 0 and anything else through output point 1, so the node needs at
 * least two outputs.
 */
using UnityEngine;

[System.Serializable]
public class ConditionalFlowNode : MissionFlowNodeBase
{
	[SerializeField] private string variableName = string.Empty;

	/// <summary>
	/// Only consulted for int variables; string and bool comparisons ignore it and test equality
	/// instead.
	/// </summary>
	[SerializeField] private IroncastMathUtils.ComparisonOperator variableCompareOp;

	[SerializeField] private CompareToValueType variableCompareToValueType;

	/// <summary>
	/// Only one of the three compareValue fields is read, chosen by the type of the named variable
	/// at check time, not by any setting on the node.
	/// </summary>
	[SerializeField] private int compareValue_Int;

	[SerializeField] private string compareValue_String = string.Empty;

	[SerializeField] private bool compareValue_Bool;

	/// <summary>
	/// Read instead of the compareValue fields when VariableCompareToValueType is AnotherVariable;
	/// the second variable is read with the same typed accessor as the first.
	/// </summary>
	[SerializeField] private string compareVariable_VariableName = string.Empty;

	public enum CompareToValueType
	{
		Value,
		AnotherVariable
	}

	public string VariableName
	{
		get { return variableName; }
		set { variableName = value; }
	}
	public IroncastMathUtils.ComparisonOperator VariableCompareOp
	{
		get { return variableCompareOp; }
		set { variableCompareOp = value; }
	}
	public CompareToValueType VariableCompareToValueType
	{
		get { return variableCompareToValueType; }
		set { variableCompareToValueType = value; }
	}
	public int CompareValue_Int
	{
		get { return compareValue_Int; }
		set { compareValue_Int = value; }
	}
	public string CompareValue_String
	{
		get { return compareValue_String; }
		set { compareValue_String = value; }
	}
	public bool CompareValue_Bool
	{
		get { return compareValue_Bool; }
		set { compareValue_Bool = value; }
	}
	public string CompareVariable_VariableName
	{
		get { return compareVariable_VariableName; }
		set { compareVariable_VariableName = value; }
	}

	public ConditionalFlowNode() : base() { }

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

	/// <summary>
	/// Always reports that it can exit; the comparison only picks which output. A variable whose
	/// type is not int, string or bool leaves doesPass false and exits through output 1.
	/// </summary>
	public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
	{
		bool doesPass = false;

		System.Type varType = CampaignData.CurrentCampaign.CampaignMissionVariables.GetTypeOfVariableFromName(VariableName);

		if (varType == typeof(int))
		{
			int varValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(VariableName);
			// Stays 0 if the compare-to setting matches neither enum value, so the variable is
			// then compared with zero.
			int valueToCompareAgainst = 0;

			switch (VariableCompareToValueType)
			{
				case CompareToValueType.Value:
					valueToCompareAgainst = CompareValue_Int;
					break;
				case CompareToValueType.AnotherVariable:
					valueToCompareAgainst = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(CompareVariable_VariableName);
					break;
			}

			// For example, a variable holding 7 with CompareValue_Int 5 passes or fails depending
			// only on the operator handed to DoIntComparison.
			doesPass = IroncastMathUtils.DoIntComparison(varValue, valueToCompareAgainst, variableCompareOp);
		}
		else if (varType == typeof(string))
		{
			string varValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetStringVar(VariableName);

			switch (VariableCompareToValueType)
			{
				case CompareToValueType.Value:
					doesPass = varValue == CompareValue_String;
					break;
				case CompareToValueType.AnotherVariable:
					string varToCompareAgainstValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetStringVar(CompareVariable_VariableName);
					doesPass = varValue == varToCompareAgainstValue;
					break;
			}
		}
		else if (varType == typeof(bool))
		{
			bool varValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar(VariableName);

			switch (VariableCompareToValueType)
			{
				case CompareToValueType.Value:
					doesPass = varValue == CompareValue_Bool;
					break;
				case CompareToValueType.AnotherVariable:
					bool varToCompareAgainstValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar(CompareVariable_VariableName);
					doesPass = varValue == varToCompareAgainstValue;
					break;
			}
		}

		if (doesPass)
		{
			outputPointToExitWithOut = OutputPoints[0];
		}
		else
		{
			outputPointToExitWithOut = OutputPoints[1];
		}
		
		return true;
	}

	public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
	{
		return currentMissionState;
	}

	#endregion
}
