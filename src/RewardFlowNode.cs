/*
 * Grants one configured reward when the mission flow enters this node. WarAssets, Scrap and XP
 * amounts come from a fixed value or a campaign int variable, can be scaled by the campaign's
 * progression settings, and are added to the parent controller's bonus totals. Weapon, shield and
 * movement subsystem rewards are queued into the controller's per-mission lists, as blueprints or
 * as owned subsystems, and are skipped if the player already has them or they were already earned
 * this mission. A LootTable reward collects what the player already holds, rolls one item from the
 * table and queues it the same way. The node runs instantly, leaves no state behind and exits
 * through its first output.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[System.Serializable]
public class RewardFlowNode : MissionFlowNodeBase
{
    /// <summary>
    /// Each value selects one branch of OnEnterNode. WarAssets, Scrap and XP are numeric amounts,
    /// the three subsystem kinds and Ability grant one set asset, and LootTable rolls one item from
    /// RewardLootTable.
    /// </summary>
    public enum RewardTypes
    {
        WarAssets,
        Scrap,
        XP,
        WeaponSubsystem,
        ShieldSubsystem,
        MovementSubsystem,
        Ability,

        LootTable
    }

    /// <summary>
    /// Chooses where a numeric reward's base amount comes from: Value uses valueTypeRewardValue,
    /// and IntVariable reads the campaign int variable named by valueRewardVariableName.
    /// </summary>
    public enum ValueRewardType
    {
        Value,
        IntVariable
    }


    #region Serialized Variables

    /// <summary>
    /// Defaults to Scrap, so a newly added node grants scrap until it is changed.
    /// </summary>
    [SerializeField]
    RewardTypes rewardType = RewardTypes.Scrap;

    /// <summary>
    /// Only read by the WarAssets, Scrap and XP branches.
    /// </summary>
    [SerializeField]
    ValueRewardType valueIntRewardType;


    /// <summary>
    /// Only read in IntVariable mode and ignored otherwise.
    /// </summary>
    [SerializeField]
    string valueRewardVariableName = string.Empty;

    /// <summary>
    /// When true, the base amount is passed to the campaign's progression settings together with
    /// the current mission number and the active mission's difficulty, and the returned amount
    /// replaces it.
    /// </summary>
    [SerializeField]
    bool useProgressionCurvesOnReward = true;
   
    /// <summary>
    /// Fixed base amount, 100 by default; IntVariable mode replaces it entirely.
    /// </summary>
    [SerializeField]
    int valueTypeRewardValue = 100;


    /// <summary>
    /// Used by the three subsystem branches and the LootTable branch. True checks unlocked
    /// blueprints and fills the controller's blueprint lists; false checks owned subsystems and
    /// fills the owned-subsystem lists. Ability rewards ignore it.
    /// </summary>
    [SerializeField]
    bool isSubsystemBlueprint;

    /// <summary>
    /// Read only when rewardType is WeaponSubsystem; a null value grants nothing.
    /// </summary>
    [SerializeField]
    WeaponSubsystemDefinition weaponSubsystemReward;

    [SerializeField]
    ShieldSubsystemDefinition shieldSubsystemReward;

    [SerializeField]
    MovementSubsystemDefinition movementSubsystemReward;

    /// <summary>
    /// Read only when rewardType is Ability.
    /// </summary>
    [SerializeField]
    AbilityDefinition abilityReward;


    /// <summary>
    /// Read only when rewardType is LootTable; a null table grants nothing.
    /// </summary>
    [SerializeField]
    LootTable rewardLootTable;

    #endregion

    #region Properties

    public RewardTypes RewardType 
    { 
        get
        {
            return rewardType;
        }

        set
        {
            rewardType = value;
        }
    }

    public ValueRewardType ValueIntRewardType
    {
        get
        {
            return valueIntRewardType;
        }

        set
        {
            valueIntRewardType = value;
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

    public bool UseProgressionCurvesOnReward
    {
        get
        {
            return useProgressionCurvesOnReward;
        }

        set
        {
            useProgressionCurvesOnReward = value;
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

    public bool IsSubsystemBlueprint
    {
        get
        {
            return isSubsystemBlueprint;
        }

        set
        {
            isSubsystemBlueprint = value;
        }
    }

    public WeaponSubsystemDefinition WeaponSubsystemReward
    {
        get
        {
            return weaponSubsystemReward;
        }

        set
        {
            weaponSubsystemReward = value;
        }
    }

    public ShieldSubsystemDefinition ShieldSubsystemReward
    {
        get
        {
            return shieldSubsystemReward;
        }

        set
        {
            shieldSubsystemReward = value;
        }
    }

    public MovementSubsystemDefinition MovementSubsystemReward
    {
        get
        {
            return movementSubsystemReward;
        }

        set
        {
            movementSubsystemReward = value;
        }
    }

    public AbilityDefinition AbilityReward
    {
        get
        {
            return abilityReward;
        }

        set
        {
            abilityReward = value;
        }
    }


    public LootTable RewardLootTable
    {
        get
        {
            return rewardLootTable;
        }

        set
        {
            rewardLootTable = value;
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

    /// <summary>
    /// Reports instant execution unconditionally, since all of the node's work happens in
    /// OnEnterNode.
    /// </summary>
    public override bool ShouldExecuteNodeInstantly()
    {
        return true;
    }

    /// <summary>
    /// Results go into ParentController's bonus totals and per-mission lists. PlayerCampaignData is
    /// only read here, for mission number, difficulty and what the player already owns. Each
    /// numeric branch resolves its amount in the same order: fixed value, then an optional variable
    /// override, then an optional curve.
    /// </summary>
    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        switch(RewardType)
        {
            case RewardTypes.WarAssets:

                // Example: with value 100, Value mode and curves off, 100 is added. In IntVariable
                // mode with the variable holding 40, the base becomes 40. Any curve then scales
                // that 40, because the variable lookup comes before the curve step.
                int warAssetReward = ValueTypeRewardValue;

                if (ValueIntRewardType == ValueRewardType.IntVariable)
                {
                    warAssetReward = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(ValueRewardVariableName);
                }

                if(UseProgressionCurvesOnReward)
                {
                    warAssetReward = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetWarAssetRewardAmountForMission(warAssetReward, PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionDifficulty);
                }


                // The amount is accumulated, not assigned, so several reward nodes, or this node
                // entered again, add their amounts together for the mission.
                ParentController.WarAssetsEarnedFromBonusRewards += warAssetReward;

                break;
            case RewardTypes.Scrap:

                // Same resolution as war assets, but scaled through the scrap curve.
                int scrapReward = ValueTypeRewardValue;

                if(ValueIntRewardType == ValueRewardType.IntVariable)
                {
                    scrapReward = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(ValueRewardVariableName);
                }

                if (UseProgressionCurvesOnReward)
                {
                    scrapReward = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapRewardAmountForMission(scrapReward, PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionDifficulty);
                }


                ParentController.ScrapEarnedFromBonusRewards += scrapReward;

                break;
            case RewardTypes.XP:

                // Same resolution again, using the XP curve.
                int xpReward = ValueTypeRewardValue;

                if (ValueIntRewardType == ValueRewardType.IntVariable)
                {
                    xpReward = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(ValueRewardVariableName);
                }

                if (UseProgressionCurvesOnReward)
                {
                    xpReward = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetXPRewardAmountForMission(xpReward, PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition.MissionDifficulty);
                }


                ParentController.XPEarnedFromBonusRewards += xpReward;

                break;

            case RewardTypes.WeaponSubsystem:

                if(WeaponSubsystemReward != null)
                {

                    if (IsSubsystemBlueprint)
                    {

                        // Two checks keep the list free of repeats: the blueprint must not be
                        // unlocked in the campaign yet, and it must not already be queued this
                        // mission. A second visit therefore adds nothing.
                        if (!PlayerCampaignData.Instance.CurentlyUnlockedWeaponBlueprintsToBuildList.Contains(WeaponSubsystemReward))
                        { 
                            if (!ParentController.WeaponBlueprintsEarnedThisMission.Contains(WeaponSubsystemReward))
                            {
                                ParentController.WeaponBlueprintsEarnedThisMission.Add(WeaponSubsystemReward);
                            }
                        }
                
                    }
                    else
                    {
                        // The non-blueprint path uses the same two checks against owned subsystems
                        // and the owned-subsystem list.
                        if (!PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Contains(WeaponSubsystemReward))
                        {
                            if (!ParentController.WeaponSubsystemsEarnedThisMission.Contains(WeaponSubsystemReward))
                            {
                                ParentController.WeaponSubsystemsEarnedThisMission.Add(WeaponSubsystemReward);
                            }
                        }
                    }

                }


                break;

            case RewardTypes.ShieldSubsystem:

                // Same pattern as the weapon branch, using the shield lists.
                if (ShieldSubsystemReward != null)
                {

                    if (IsSubsystemBlueprint)
                    {

                        if (!PlayerCampaignData.Instance.CurentlyUnlockedShieldBlueprintsToBuildList.Contains(ShieldSubsystemReward))
                        {
                            if (!ParentController.ShieldBlueprintsEarnedThisMission.Contains(ShieldSubsystemReward))
                            {
                                ParentController.ShieldBlueprintsEarnedThisMission.Add(ShieldSubsystemReward);
                            }
                        }

                    }
                    else
                    {
                        if (!PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList.Contains(ShieldSubsystemReward))
                        {
                            if (!ParentController.ShieldSubsystemsEarnedThisMission.Contains(ShieldSubsystemReward))
                            {
                                ParentController.ShieldSubsystemsEarnedThisMission.Add(ShieldSubsystemReward);
                            }
                        }
                    }

                }


                break;

            case RewardTypes.MovementSubsystem:

                // Same pattern as the weapon branch, using the movement lists.
                if (MovementSubsystemReward != null)
                {

                    if (IsSubsystemBlueprint)
                    {

                        if (!PlayerCampaignData.Instance.CurentlyUnlockedMovementBlueprintsToBuildList.Contains(MovementSubsystemReward))
                        {
                            if (!ParentController.MovementBlueprintsEarnedThisMission.Contains(MovementSubsystemReward))
                            {
                                ParentController.MovementBlueprintsEarnedThisMission.Add(MovementSubsystemReward);
                            }
                        }

                    }
                    else
                    {
                        if (!PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList.Contains(MovementSubsystemReward))
                        {
                            if (!ParentController.MovementSubsystemsEarnedThisMission.Contains(MovementSubsystemReward))
                            {
                                ParentController.MovementSubsystemsEarnedThisMission.Add(MovementSubsystemReward);
                            }
                        }
                    }

                }


                break;
            case RewardTypes.Ability:

                // Adds AbilityReward as is, with no ownership, duplicate or null check, so each
                // entry into the node appends it once more.
                ParentController.AbilitiesEarnedThisMission.Add(AbilityReward);

                break;
            case RewardTypes.LootTable:

                if (RewardLootTable != null)
                {
                    // Gathers everything of the matching kind that the player already has, across
                    // all three subsystem types, and passes it to the loot roll.
                    List<UnityEngine.Object> ownedObjects = new List<UnityEngine.Object>();

                    // Blueprint mode collects unlocked blueprints plus those already earned this
                    // mission; otherwise it collects owned subsystems plus those earned this
                    // mission. Including this mission's lists means items queued by earlier reward
                    // nodes count as held.
                    if(IsSubsystemBlueprint)
                    {
                        ownedObjects.AddRange(PlayerCampaignData.Instance.CurentlyUnlockedWeaponBlueprintsToBuildList.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(PlayerCampaignData.Instance.CurentlyUnlockedShieldBlueprintsToBuildList.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(PlayerCampaignData.Instance.CurentlyUnlockedMovementBlueprintsToBuildList.Cast<UnityEngine.Object>());

                        ownedObjects.AddRange(ParentController.WeaponBlueprintsEarnedThisMission.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(ParentController.MovementBlueprintsEarnedThisMission.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(ParentController.ShieldBlueprintsEarnedThisMission.Cast<UnityEngine.Object>());
                    }
                    else
                    {
                        ownedObjects.AddRange(PlayerCampaignData.Instance.CurentlyOwnedWeaponSubsystemList.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(PlayerCampaignData.Instance.CurentlyOwnedShieldSubsystemList.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(PlayerCampaignData.Instance.CurentlyOwnedMovementSubsystemList.Cast<UnityEngine.Object>());

                        ownedObjects.AddRange(ParentController.WeaponSubsystemsEarnedThisMission.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(ParentController.MovementSubsystemsEarnedThisMission.Cast<UnityEngine.Object>());
                        ownedObjects.AddRange(ParentController.ShieldSubsystemsEarnedThisMission.Cast<UnityEngine.Object>());
                    }
                    

                    // The roll uses the current mission number and the held set; a null result
                    // grants nothing.
                    LootTable.LootTableItem rewardItem = RewardLootTable.GetRandomLootItemFromTable(PlayerCampaignData.Instance.CurrentMissionNumber, ownedObjects);

                    if (rewardItem != null)
                    {
                        // LootItemType picks the target list. ObjectToGive must be the matching
                        // definition type or the cast throws InvalidCastException. Any other loot
                        // type falls through with nothing granted.
                        switch(rewardItem.LootItemType)
                        {
                            case LootTable.LootType.WeaponSubsystem:
                                

                                // The same IsSubsystemBlueprint flag chose which lists built
                                // ownedObjects, so the held set and the target list are of the
                                // same kind.
                                if (IsSubsystemBlueprint)
                                {
                                    ParentController.WeaponBlueprintsEarnedThisMission.Add((WeaponSubsystemDefinition)rewardItem.ObjectToGive);
                                }
                                else
                                {
                                    ParentController.WeaponSubsystemsEarnedThisMission.Add((WeaponSubsystemDefinition)rewardItem.ObjectToGive);
                                }
                                

                                break;
                            case LootTable.LootType.ShieldSubsystem:
                                if (IsSubsystemBlueprint)
                                {
                                    ParentController.ShieldBlueprintsEarnedThisMission.Add((ShieldSubsystemDefinition)rewardItem.ObjectToGive);
                                }
                                else
                                {
                                    ParentController.ShieldSubsystemsEarnedThisMission.Add((ShieldSubsystemDefinition)rewardItem.ObjectToGive);
                                }
                                break;
                            case LootTable.LootType.MovementSubsystem:
                                if (IsSubsystemBlueprint)
                                {
                                    ParentController.MovementBlueprintsEarnedThisMission.Add((MovementSubsystemDefinition)rewardItem.ObjectToGive);
                                }
                                else
                                {
                                    ParentController.MovementSubsystemsEarnedThisMission.Add((MovementSubsystemDefinition)rewardItem.ObjectToGive);
                                }
                                break;
                            // Ability loot goes to the abilities list whatever the blueprint flag
                            // says.
                            case LootTable.LootType.Ability:
                                ParentController.AbilitiesEarnedThisMission.Add((AbilityDefinition)rewardItem.ObjectToGive);
                                break;
                        }
                    }

                }

                
                break;
        }
    }

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {
    }

    public override void UpdateNode()
    {
    }

    /// <summary>
    /// Always leaves through the first output point and reports that it can exit at once, so at
    /// least one output point must exist.
    /// </summary>
    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        outputPointToExitWithOut = OutputPoints[0];

        return true;
    }

    /// <summary>
    /// Returns the incoming state unchanged; this node never alters the mission result.
    /// </summary>
    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        return currentMissionState;
    }

    #endregion

}
