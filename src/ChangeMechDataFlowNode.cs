/*
 * Changes one value on the player's or an enemy's mech data when the mission flow enters this
 * node, then continues at once through the first output. The target mech comes from
 * TargetMechDataToChange; for enemies, setup before the mission asks the chosen battle node to
 * precreate enough mechs so that OnEnterNode can fetch the mech at the 1-based
 * TargetEnemyMechIndex. OnEnterNode then dispatches on DataToChange to one of three helpers:
 * integer values with a max, integer values without one, and booleans. ValueChangeType picks where
 * the operand comes from: an explicit value, a percentage of the max, or a named campaign mission
 * variable. GetTypeForData reports the same int or bool split the helpers use.
 */
using UnityEngine;
using System;


/// <summary>
/// Purpose of node: Change data of player or enemy MechData
/// </summary>
[System.Serializable]
public class ChangeMechDataFlowNode : MissionFlowNodeBase
{
    /// <summary>
    /// Every member except TotalDataItems has a case in OnEnterNode and in GetTypeForData;
    /// TotalDataItems has neither, so GetTypeForData throws for it and OnEnterNode leaves the mech
    /// unchanged.
    /// </summary>
    public enum DataToChangeEnum
    {
        MechHealth = 0,
        MechMaxHealth,
        ShieldLevel,
        MovementLevel,
        MechEnergyStorage,
        MechMaxEnergyStorage,
        MechAmmoStorage,
        MechMaxAmmoStorage,
        MechCoolantStorage,
        MechMaxCoolantStorage,
        MechRepairStorage,
        MechMaxRepairStorage,
        MechCurrentOverdriveAmount,
        MechCurrentMissionResourceAmount,
        MechTurnsChargingWeapons,
        WeaponAHealth,
        WeaponBHealth,
        ShieldHealth,
        MovementHealth,
        NumTurnsWeaponADisabled,
        NumTurnsWeaponBDisabled,
        NumTurnsShieldDisabled,
        NumTurnsMovementDisabled,
        NumTurnsWeaponARepairDisabled,
        NumTurnsWeaponBRepairDisabled,
        NumTurnsShieldRepairDisabled,
        NumTurnsMovementRepairDisabled,
        PreventWeaponAActivationForTutorial,
        PreventWeaponBActivationForTutorial,
        PreventShieldActivationForTutorial,
        PreventMovementActivationForTutorial,
        DisableOverdrive,

        TotalDataItems
    }

    /// <summary>
    /// PercentageOfMax is only usable for integer data that has a max; the no-max and boolean
    /// helpers throw InvalidOperationException when it is selected.
    /// </summary>
    public enum ValueChangeTypeEnum
    {
        Value = 0,
        PercentageOfMax,
        FromVariable,

    }

    public enum TargetMechData
    {
        Player = 0,
        Enemy,
    }


    /// <summary>
    /// Which mech field OnEnterNode rewrites; defaults to current health.
    /// </summary>
    [SerializeField] DataToChangeEnum dataToChange = DataToChangeEnum.MechHealth;
    [SerializeField] ValueChangeTypeEnum valueChangeType = ValueChangeTypeEnum.Value;
    /// <summary>
    /// Operator combining the current value with the operand in both integer helpers; boolean data
    /// ignores it.
    /// </summary>
    [SerializeField] IroncastMathUtils.MathOperation intValueOperator = IroncastMathUtils.MathOperation.Add;
    /// <summary>
    /// Whole percent, scaled by 0.01 before being applied to the max, so 25 means a quarter of the
    /// max.
    /// </summary>
    [SerializeField] int percentageValue = 0;
    [SerializeField] int intExplictValue = 0;
    /// <summary>
    /// Read only for the boolean data kinds when ValueChangeType is Value.
    /// </summary>
    [SerializeField] bool boolExplicitValue = false;
    /// <summary>
    /// Name looked up in the current campaign's mission variables when ValueChangeType is
    /// FromVariable, read as an int or a bool depending on the data kind.
    /// </summary>
    [SerializeField] string variableName = String.Empty;
    [SerializeField] TargetMechData targetMechDataToChange = TargetMechData.Player;
    [SerializeField] BattleFlowNode targetEnemyBattleFlowNode = null;
    /// <summary>
    /// 1-based: it is passed as the precreate count during setup and reduced by 1 when the mech is
    /// fetched; the default of 1 selects the first precreated mech.
    /// </summary>
    [SerializeField] int targetEnemyMechIndex = 1;

    #region accessors

    public DataToChangeEnum DataToChange
    {
        get { return dataToChange; }
        set { dataToChange = value; }
    }

    public ValueChangeTypeEnum ValueChangeType
    {
        get { return valueChangeType; }
        set { valueChangeType = value; }
    }

    public IroncastMathUtils.MathOperation IntValueOperator
    {
        get { return intValueOperator; }
        set { intValueOperator = value; }
    }

    public int PercentageValue
    {
        get { return percentageValue; }
        set { percentageValue = value; }
    }

    public int IntExplictValue
    {
        get { return intExplictValue; }
        set { intExplictValue = value; }
    }

    public bool BoolExplictValue
    {
        get { return boolExplicitValue; }
        set { boolExplicitValue = value; }
    }

    public string VariableName
    {
        get { return variableName; }
        set { variableName = value; }
    }

    public TargetMechData TargetMechDataToChange
    {
        get { return targetMechDataToChange; }
        set { targetMechDataToChange = value; }
    }

    public BattleFlowNode TargetEnemyBattleFlowNode
    {
        get { return targetEnemyBattleFlowNode; }
        set { targetEnemyBattleFlowNode = value; }
    }

    public int TargetEnemyMechIndex
    {
        get { return targetEnemyMechIndex; }
        set { targetEnemyMechIndex = value; }
    }

    #endregion


    //make sure to tell target enemy battle node to guarantee a safety set number of precreated mechs... Only for enemy modification
    protected override void OnSetupBeforeMissionStartSpecific()
    {
        // Only enemy targets with an assigned battle node need precreated mechs. The count is
        // assigned, not raised, so index 3 makes the battle node precreate exactly 3 mechs and
        // OnEnterNode later reads the one at zero-based position 2.
        if (TargetMechDataToChange == TargetMechData.Enemy && targetEnemyBattleFlowNode != null)
        {
            TargetEnemyBattleFlowNode.NumMechsToPrecreate = TargetEnemyMechIndex;
        }
    }

    public override void OnMissionStart()
    {
        
    }

    public override void OnMissionEnd()
    {

    }

    /// <summary>
    /// Returns true; all the work is done in OnEnterNode and UpdateNode is empty.
    /// </summary>
    public override bool ShouldExecuteNodeInstantly()
    {
        return true;
    }

    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
        // Stays null when the target is Enemy with no battle node set, which turns the node into a
        // no-op.
        MechData mechDataToChange = null;

        switch (TargetMechDataToChange)
        {
            case TargetMechData.Player:
                // The player target reads the campaign-wide player mech data, independent of any
                // battle node.
                mechDataToChange = PlayerCampaignData.Instance.PlayerMechData;
                break;

            case TargetMechData.Enemy:
            {
                if (targetEnemyBattleFlowNode != null)
                {
                    // Converts the 1-based inspector index to the zero-based position the battle
                    // node uses, so index 1 fetches position 0.
                    mechDataToChange = TargetEnemyBattleFlowNode.GetMechComponentsForPrecreatedMech(targetEnemyMechIndex - 1).MechData;
                }
            }
            break;

        }


        // Returning early skips the whole DataToChange switch; the flow still exits normally
        // because CheckIfCanExitNode does not look at the mech.
        if (mechDataToChange == null)
        {
            return;
        }

        // Each case reads one mech field, passes it through a helper and writes the result back to
        // that same field.
        switch (DataToChange)
        {
            case DataToChangeEnum.MechHealth:
            {
                // Values with a max pass it in only so PercentageOfMax has a base; the helper does
                // not clamp its result to that max, and no clamping follows here.
                mechDataToChange.Mech_CurrentHealth = ChangeValueForIntDataWithMaxValue(mechDataToChange.Mech_CurrentHealth, mechDataToChange.Mech_MaxHealth);
            }
            break;

            case DataToChangeEnum.MechMaxHealth:
            {
                // Max values, levels and counters go through the no-max helper, so choosing
                // PercentageOfMax for them throws at runtime instead of changing anything.
                mechDataToChange.Mech_MaxHealth = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_MaxHealth);
            }
            break;

            case DataToChangeEnum.ShieldLevel:
            {
                mechDataToChange.Mech_CurrentShieldLevel = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_CurrentShieldLevel);
            }
            break;

            case DataToChangeEnum.MovementLevel:
            {
                mechDataToChange.Mech_CurrentMovementLevel = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_CurrentMovementLevel);
            }
            break;

            case DataToChangeEnum.MechEnergyStorage:
            {
                mechDataToChange.Mech_CurrentEnergyAmount = ChangeValueForIntDataWithMaxValue(mechDataToChange.Mech_CurrentEnergyAmount, mechDataToChange.Mech_MaxEnergyStorage);
            }
            break;

            case DataToChangeEnum.MechMaxEnergyStorage:
            {
                mechDataToChange.Mech_MaxEnergyStorage = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_MaxEnergyStorage);
            }
            break;

            case DataToChangeEnum.MechAmmoStorage:
            {
                mechDataToChange.Mech_CurrentAmmoAmount = ChangeValueForIntDataWithMaxValue(mechDataToChange.Mech_CurrentAmmoAmount, mechDataToChange.Mech_MaxAmmoStorage);
            }
            break;

            case DataToChangeEnum.MechMaxAmmoStorage:
            {
                mechDataToChange.Mech_MaxAmmoStorage = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_MaxAmmoStorage);
            }
            break;

            case DataToChangeEnum.MechCoolantStorage:
            {
                mechDataToChange.Mech_CurrentCoolantAmount = ChangeValueForIntDataWithMaxValue(mechDataToChange.Mech_CurrentCoolantAmount, mechDataToChange.Mech_MaxCoolantStorage);
            }
            break;

            case DataToChangeEnum.MechMaxCoolantStorage:
            {
                mechDataToChange.Mech_MaxCoolantStorage = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_MaxCoolantStorage);
            }
            break;

            case DataToChangeEnum.MechRepairStorage:
            {
                mechDataToChange.Mech_CurrentRepairAmount = ChangeValueForIntDataWithMaxValue(mechDataToChange.Mech_CurrentRepairAmount, mechDataToChange.Mech_MaxRepairStorage);
            }
            break;

            case DataToChangeEnum.MechMaxRepairStorage:
            {
                mechDataToChange.Mech_MaxRepairStorage = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_MaxRepairStorage);
            }
            break;

            case DataToChangeEnum.MechCurrentOverdriveAmount:
            {
                // No max field is read for overdrive, so the percentage base is the literal 3: 50
                // percent gives floor(1.5) = 1 as the operand.
                mechDataToChange.Mech_CurrentOverdriveAmount = ChangeValueForIntDataWithMaxValue(mechDataToChange.Mech_CurrentOverdriveAmount, 3);
            }
            break;

            case DataToChangeEnum.MechCurrentMissionResourceAmount:
            {
                // Mission resource amount and charging-turn count have no max and use the no-max
                // helper.
                mechDataToChange.Mech_CurrentMissionResourceAmount = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_CurrentMissionResourceAmount);
            }
            break;

            case DataToChangeEnum.MechTurnsChargingWeapons:
            {
                mechDataToChange.Mech_NumTurnsLeftChargingWeapons = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.Mech_NumTurnsLeftChargingWeapons);
            }
            break;

            case DataToChangeEnum.WeaponAHealth:
            {
                // Each subsystem health is paired with that subsystem's own max, so a percentage
                // for weapon A uses WeaponASubsystem_MaxHealth as its base.
                mechDataToChange.WeaponASubsystem_CurrentHealth = ChangeValueForIntDataWithMaxValue(mechDataToChange.WeaponASubsystem_CurrentHealth, mechDataToChange.WeaponASubsystem_MaxHealth);
            }
            break;

            case DataToChangeEnum.WeaponBHealth:
            {
                mechDataToChange.WeaponBSubsystem_CurrentHealth = ChangeValueForIntDataWithMaxValue(mechDataToChange.WeaponBSubsystem_CurrentHealth, mechDataToChange.WeaponBSubsystem_MaxHealth);
            }
            break;

            case DataToChangeEnum.ShieldHealth:
            {
                mechDataToChange.ShieldSubsystem_CurrentHealth = ChangeValueForIntDataWithMaxValue(mechDataToChange.ShieldSubsystem_CurrentHealth, mechDataToChange.ShieldSubsystem_MaxHealth);
            }
            break;

            case DataToChangeEnum.MovementHealth:
            {
                mechDataToChange.MovementSubsystem_CurrentHealth = ChangeValueForIntDataWithMaxValue(mechDataToChange.MovementSubsystem_CurrentHealth, mechDataToChange.MovementSubsystem_MaxHealth);
            }
            break;

            case DataToChangeEnum.NumTurnsWeaponADisabled:
            {
                // Disable and repair-disable turn counts use the no-max helper, and this class
                // applies no bound to the result.
                mechDataToChange.WeaponASubsystem_NumTurnsSubsystemDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.WeaponASubsystem_NumTurnsSubsystemDisabled);
            }
            break;

            case DataToChangeEnum.NumTurnsWeaponBDisabled:
            {
                mechDataToChange.WeaponBSubsystem_NumTurnsSubsystemDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.WeaponBSubsystem_NumTurnsSubsystemDisabled);
            }
            break;

            case DataToChangeEnum.NumTurnsShieldDisabled:
            {
                mechDataToChange.ShieldSubsystem_NumTurnsSubsystemDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.ShieldSubsystem_NumTurnsSubsystemDisabled);
            }
            break;

            case DataToChangeEnum.NumTurnsMovementDisabled:
            {
                mechDataToChange.MovementSubsystem_NumTurnsSubsystemDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.MovementSubsystem_NumTurnsSubsystemDisabled);
            }
            break;

            case DataToChangeEnum.NumTurnsWeaponARepairDisabled:
            {
                mechDataToChange.WeaponASubsystem_NumTurnsRepairDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.WeaponASubsystem_NumTurnsRepairDisabled);
            }
            break;

            case DataToChangeEnum.NumTurnsWeaponBRepairDisabled:
            {
                mechDataToChange.WeaponBSubsystem_NumTurnsRepairDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.WeaponBSubsystem_NumTurnsRepairDisabled);
            }
            break;

            case DataToChangeEnum.NumTurnsShieldRepairDisabled:
            {
                mechDataToChange.ShieldSubsystem_NumTurnsRepairDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.ShieldSubsystem_NumTurnsRepairDisabled);
            }
            break;

            case DataToChangeEnum.NumTurnsMovementRepairDisabled:
            {
                mechDataToChange.MovementSubsystem_NumTurnsRepairDisabled = ChangeValueForIntDataWithoutMaxValue(mechDataToChange.MovementSubsystem_NumTurnsRepairDisabled);
            }
            break;

            case DataToChangeEnum.PreventWeaponAActivationForTutorial:
            { 
                // Boolean flags ignore the operator and are overwritten outright with the value
                // from ChangeValueForBoolData.
                mechDataToChange.WeaponASubsystem_PreventActivationForTutorial = ChangeValueForBoolData();
            }
            break;

            case DataToChangeEnum.PreventWeaponBActivationForTutorial:
            {
                mechDataToChange.WeaponBSubsystem_PreventActivationForTutorial = ChangeValueForBoolData();
            }
            break;
            case DataToChangeEnum.PreventShieldActivationForTutorial:
            { 
                mechDataToChange.ShieldSubsystem_PreventActivationForTutorial = ChangeValueForBoolData();
            }
            break;
            case DataToChangeEnum.PreventMovementActivationForTutorial:
            {  
                mechDataToChange.MovementSubsystem_PreventActivationForTutorial = ChangeValueForBoolData();
            }
            break;
            case DataToChangeEnum.DisableOverdrive:
            { 
                mechDataToChange.Mech_DisableOverdrive = ChangeValueForBoolData();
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

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
        // Always continues through the first output point once entered; the node keeps no state
        // between entries.
        outputPointToExitWithOut = OutputPoints[0];
        return true;
    }

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        return currentMissionState;
    }


    /// <summary>
    /// Groups every handled data kind as int or bool, matching which helper OnEnterNode uses for
    /// it, so a caller can tell which kind of value fits a selection. Unlisted values such as
    /// TotalDataItems fall out of the switch and reach the exception.
    /// </summary>
    public System.Type GetTypeForData(DataToChangeEnum dataToChange)
    {
        
        switch (dataToChange)
        {
            case DataToChangeEnum.MechHealth:
            case DataToChangeEnum.MechMaxHealth:
            case DataToChangeEnum.ShieldLevel:
            case DataToChangeEnum.MovementLevel:
            case DataToChangeEnum.MechEnergyStorage:
            case DataToChangeEnum.MechMaxEnergyStorage:
            case DataToChangeEnum.MechAmmoStorage:
            case DataToChangeEnum.MechMaxAmmoStorage:
            case DataToChangeEnum.MechCoolantStorage:
            case DataToChangeEnum.MechMaxCoolantStorage:
            case DataToChangeEnum.MechRepairStorage:
            case DataToChangeEnum.MechMaxRepairStorage:
            case DataToChangeEnum.MechCurrentOverdriveAmount:
            case DataToChangeEnum.MechCurrentMissionResourceAmount:
            case DataToChangeEnum.MechTurnsChargingWeapons:
            case DataToChangeEnum.WeaponAHealth:
            case DataToChangeEnum.WeaponBHealth:
            case DataToChangeEnum.ShieldHealth:
            case DataToChangeEnum.MovementHealth:
            case DataToChangeEnum.NumTurnsWeaponADisabled:
            case DataToChangeEnum.NumTurnsWeaponBDisabled:
            case DataToChangeEnum.NumTurnsShieldDisabled:
            case DataToChangeEnum.NumTurnsMovementDisabled:
            case DataToChangeEnum.NumTurnsWeaponARepairDisabled:
            case DataToChangeEnum.NumTurnsWeaponBRepairDisabled:
            case DataToChangeEnum.NumTurnsShieldRepairDisabled:
            case DataToChangeEnum.NumTurnsMovementRepairDisabled:
            {
                return typeof(int);
            }

            case DataToChangeEnum.PreventWeaponAActivationForTutorial:
            case DataToChangeEnum.PreventWeaponBActivationForTutorial:
            case DataToChangeEnum.PreventShieldActivationForTutorial:
            case DataToChangeEnum.PreventMovementActivationForTutorial:
            case DataToChangeEnum.DisableOverdrive:
            { 
                return typeof(bool);
            }
        }

        throw new InvalidOperationException("Unsupported Data type");
    }


    /// <summary>
    /// Combines currentAmount with an operand chosen by ValueChangeType using intValueOperator and
    /// returns the result for the caller to store; maxAmount only matters for PercentageOfMax.
    /// </summary>
    private int ChangeValueForIntDataWithMaxValue(int currentAmount, int maxAmount)
    {
        int returnValue = currentAmount;
        switch (ValueChangeType)
        {
            case ValueChangeTypeEnum.Value:
            {
                returnValue = IroncastMathUtils.DoIntMathOperation(currentAmount, IntExplictValue, intValueOperator);
            }
            break;

            case ValueChangeTypeEnum.PercentageOfMax:
            {
                // The percentage of max is floored, so max 40 at 25 percent gives 40 * 0.25 = 10,
                // and max 7 at 50 percent gives floor(3.5) = 3; a negative percentage floors away
                // from zero, so max 7 at -50 gives -4.
                int percentageChange = Mathf.FloorToInt(maxAmount * (PercentageValue * 0.01f));
                returnValue = IroncastMathUtils.DoIntMathOperation(currentAmount, percentageChange, intValueOperator);
            }
            break;

            case ValueChangeTypeEnum.FromVariable:
            {
                // The variable is read each time the node is entered, not cached on the node.
                int variableValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(VariableName);
                returnValue = IroncastMathUtils.DoIntMathOperation(currentAmount, variableValue, intValueOperator);
            }
            break;
        }
        

        return returnValue;
    }

    /// <summary>
    /// Same as the with-max helper except that PercentageOfMax has no base and throws; used for max
    /// values, levels and turn counters.
    /// </summary>
    private int ChangeValueForIntDataWithoutMaxValue(int currentAmount)
    {
        int returnValue = currentAmount;
        switch (ValueChangeType)
        {
            case ValueChangeTypeEnum.Value:
            {
                returnValue = IroncastMathUtils.DoIntMathOperation(currentAmount, IntExplictValue, intValueOperator);
            }
            break;

            case ValueChangeTypeEnum.PercentageOfMax:
            {
                // Throwing here aborts OnEnterNode before the assignment, so the mech value stays
                // unchanged.
                throw new System.InvalidOperationException("value has no max for percentage");
            }

            case ValueChangeTypeEnum.FromVariable:
            {
                int variableValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetIntVar(VariableName);
                returnValue = IroncastMathUtils.DoIntMathOperation(currentAmount, variableValue, intValueOperator);
            }
            break;
        }


        return returnValue;
    }

    /// <summary>
    /// Starts from false, which is returned only if ValueChangeType matches no case; Value returns
    /// the explicit flag and FromVariable reads the named bool campaign variable.
    /// </summary>
    private bool ChangeValueForBoolData()
    {
        bool returnValue = false;
        switch (ValueChangeType)
        {
            case ValueChangeTypeEnum.Value:
            {
                returnValue = BoolExplictValue;
            }
            break;

            case ValueChangeTypeEnum.PercentageOfMax:
            {
                throw new System.InvalidOperationException("value has no max for percentage");
            }

            case ValueChangeTypeEnum.FromVariable:
            {
                returnValue = CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar(VariableName);
            }
            break;
        }


        return returnValue;
    }
}
