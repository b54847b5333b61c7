/*
 * Writes a named campaign mission variable when the flow enters this node. The variable's
 * registered type picks the branch. Ints are combined with their current value through a math
 * operation; strings and bools are replaced outright. The new value comes either from this node's
 * own field of that type or from another variable read with the same typed getter. The node exits
 * instantly through its first output.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SetVariableFlowNode : MissionFlowNodeBase
{
    /// <summary>
    /// Value uses this node's intValue, stringValue or boolValue; Variable reads the variable named
    /// by setValueVariableName instead.
    /// </summary>
    public enum SetValueTypeEnum
    {
        Value,
        Variable
    }

    #region Serialized Variables

    /// <summary>
    /// Target variable; its type in CampaignMissionVariables decides which of the three value
    /// fields is read.
    /// </summary>
    [SerializeField]
    string variableName = string.Empty;

    /// <summary>
    /// Only the value field that matches the target's type is read; the other two are ignored.
    /// </summary>
    [SerializeField]
    int intValue;

    [SerializeField]
    string stringValue = string.Empty;

    [SerializeField]
    bool boolValue;

    /// <summary>
    /// Applies only to int targets; string and bool targets ignore it.
    /// </summary>
    [SerializeField]
    IroncastMathUtils.MathOperation setValueOp;

    [SerializeField]
    SetValueTypeEnum setValueType;

    /// <summary>
    /// Source variable for Variable mode, read with the getter matching the target's type.
    /// </summary>
    [SerializeField]
    string setValueVariableName = string.Empty;

    #endregion

    #region Properties

    public string VariableName
    {
        get
        {
            return variableName;
        }

        set
        {
            variableName = value;
        }
    }

    public int IntValue
    {
        get
        {
            return intValue;
        }

        set
        {
            intValue = value;
        }
    }

    public string StringValue
    {
        get
        {
            return stringValue;
        }

        set
        {
            stringValue = value;
        }
    }

    public bool BoolValue
    {
        get
        {
            return boolValue;
        }

        set
        {
            boolValue = value;
        }
    }
    
    public IroncastMathUtils.MathOperation SetValueOp
    {
        get
        {
            return setValueOp;
        }

        set
        {
            setValueOp = value;
        }
    }


    public SetValueTypeEnum SetValueType
    {
        get
        {
            return setValueType;
        }

        set
        {
            setValueType = value;
        }
    }

    public string SetValueVariableName
    {
        get
        {
            return setValueVariableName;
        }

        set
        {
            setValueVariableName = value;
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
    /// If the type lookup matches none of int, string or bool, no branch runs and nothing is
    /// written.
    /// </summary>
    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        Type typeofVar = CampaignData.CurrentCampaign.CampaignMissionVariables.GetTypeOfVariableFromName(VariableName);

        if(typeofVar == typeof(int))
        {
            // The current value is read first so it can serve as the left operand. Example: with
            // Value mode, the result is DoIntMathOperation(current, IntValue, SetValueOp) written
            // back to the same name.
            int intVarCurrValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(VariableName);
            int intNewValue = IntValue;

            if (SetValueType == SetValueTypeEnum.Variable)
            {
                intNewValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(SetValueVariableName);
            }

            CampaignData.CurrentCampaign.CampaignMissionVariables.SetIntVar(VariableName, IroncastMathUtils.DoIntMathOperation(intVarCurrValue, intNewValue, SetValueOp));
        }
        else if(typeofVar == typeof(string))
        {
            // The string is replaced wholesale; SetValueOp plays no part.
            string stringNewVale = StringValue;

            if (SetValueType == SetValueTypeEnum.Variable)
            {
                stringNewVale = CampaignData.CurrentCampaign.CampaignMissionVariables.GetStringVar(SetValueVariableName);
            }

            CampaignData.CurrentCampaign.CampaignMissionVariables.SetStringVar(VariableName, stringNewVale);
        }
        else if(typeofVar == typeof(bool))
        {
            // The bool is replaced the same way, also ignoring SetValueOp.
            bool boolNewValue = BoolValue;

            if (SetValueType == SetValueTypeEnum.Variable)
            {
                boolNewValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar(SetValueVariableName);
            }

            CampaignData.CurrentCampaign.CampaignMissionVariables.SetBoolVar(VariableName, boolNewValue);
        }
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
