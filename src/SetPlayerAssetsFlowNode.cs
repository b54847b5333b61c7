/*
 * Overwrites the player's current scrap or war assets when the flow enters this node. The operand
 * is resolved like a numeric reward in RewardFlowNode: a fixed value or a campaign int variable,
 * optionally scaled by the matching progression curve. It is then combined with the current amount
 * through the configured math operation. Unlike RewardFlowNode, it writes straight into
 * PlayerCampaignData instead of the controller's per-mission totals, and it exits instantly
 * through its first output.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SetPlayerAssetsFlowNode : MissionFlowNodeBase
{
    /// <summary>
    /// Selects which PlayerCampaignData amount is rewritten.
    /// </summary>
    public enum PlayerAssetsTypeEnum
    {
        CurrentScrap,
        CurrentWarAssets

    }

    /// <summary>
    /// Value uses valueTypeRewardValue; IntVariable reads the campaign int variable named by
    /// valueRewardVariableName.
    /// </summary>
    public enum AssetValueTypeEnum
    {
        Value,
        IntVariable,
    }


    #region Serialized Variables

    [SerializeField]
    PlayerAssetsTypeEnum playerAssetsType;

    [SerializeField]
    AssetValueTypeEnum assetsValueType;

    /// <summary>
    /// Passed to DoIntMathOperation with the current amount as the first operand and the resolved
    /// value as the second.
    /// </summary>
    [SerializeField]
    IroncastMathUtils.MathOperation setValueOperation;


    [SerializeField]
    string valueRewardVariableName = string.Empty;

    /// <summary>
    /// The curve is applied whatever operation is selected: the scrap curve for scrap and the war
    /// asset curve for war assets.
    /// </summary>
    [SerializeField]
    bool useProgressionCurvesOnValue = true;

    /// <summary>
    /// Default operand is 100, replaced in IntVariable mode.
    /// </summary>
    [SerializeField]
    int valueTypeRewardValue = 100;

    #endregion

    #region Properties

    public PlayerAssetsTypeEnum PlayerAssetsType
    {
        get
        {
            return playerAssetsType;
        }

        set
        {
            playerAssetsType = value;
        }
    }

    public AssetValueTypeEnum AssetsValueType
    {
        get
        {
            return assetsValueType;
        }

        set
        {
            assetsValueType = value;
        }
    }

    public string ValueRewardVariableName
    {
        get
        {
            return valueRewardVariableName;
        }

        set
        {
            valueRewardVariableName = value;
        }
    }

    public bool UseProgressionCurvesOnValue
    {
        get
        {
            return useProgressionCurvesOnValue;
        }

        set
        {
            useProgressionCurvesOnValue = value;
        }
    }

    public int ValueTypeRewardValue
    {
        get
        {
            return valueTypeRewardValue;
        }

        set
        {
            valueTypeRewardValue = value;
        }
    }
    public IroncastMathUtils.MathOperation SetValueOperation
    {
        get
        {
            return setValueOperation;
        }

        set
        {
            setValueOperation = value;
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
    /// Order per branch: base value, variable override, curve, then combine and store.
    /// </summary>
    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        switch(PlayerAssetsType)
        {
            case PlayerAssetsTypeEnum.CurrentScrap:

                // Example: with Value mode, curves off and operand 100,
                // DoIntMathOperation(currentScrap, 100, SetValueOperation) becomes the new scrap.
                // In IntVariable mode the variable's value replaces 100 before any curve runs.
                int scrapValue = ValueTypeRewardValue;

                if(AssetsValueType == AssetValueTypeEnum.IntVariable)
                {
                    scrapValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(ValueRewardVariableName);
                }

                if (UseProgressionCurvesOnValue)
                {
                    scrapValue = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapRewardAmountForMission(scrapValue, PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionDifficulty);
                }


                // Stored immediately, so later nodes in the same mission already see the new
                // amount.
                PlayerCampaignData.Instance.CurrentScrap = IroncastMathUtils.DoIntMathOperation(PlayerCampaignData.Instance.CurrentScrap, scrapValue, SetValueOperation);
   
                break;
            case PlayerAssetsTypeEnum.CurrentWarAssets:

                int warAssetsValue = ValueTypeRewardValue;

                if (AssetsValueType == AssetValueTypeEnum.IntVariable)
                {
                    warAssetsValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(ValueRewardVariableName);
                }

                if (UseProgressionCurvesOnValue)
                {
                    warAssetsValue = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetWarAssetRewardAmountForMission(warAssetsValue, PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionDifficulty);
                }
                   

                // Same combine-and-store as scrap, applied to war assets.
                PlayerCampaignData.Instance.CurrentWarAssets = IroncastMathUtils.DoIntMathOperation(PlayerCampaignData.Instance.CurrentWarAssets, warAssetsValue, SetValueOperation);

                break;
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
