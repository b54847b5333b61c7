/*
 * Holds serializable settings for a mission-flow output about the health of one enemy mech
 * subsystem, chosen from MechData.MechSubsystem. It also stores whether the threshold is a
 * percentage or a specific amount, one threshold for each mode (defaults 50 and 25) and a
 * comparison operator that defaults to less-than-or-equal. Each field is serialized for the editor
 * and exposed unchanged through a get/set property. The class does no comparison of its own.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnEnemyMechSubsystemHealthReachesValueOutput : BattleData_CommonOutputBase
{
    /// <summary>
    /// Percentage or specific amount; the matching threshold field below holds the number for each
    /// mode.
    /// </summary>
    public enum ComparisonType
    {
        Percentage,
        Value
    }

    #region Member Variables
    [SerializeField]
    private MechData.MechSubsystem subsystem;
    [SerializeField]
    private ComparisonType subsystemHealthComparisonType;
    [SerializeField]
    private int subsystemHealthPercentage = 50;
    [SerializeField]
    private int specificSubsystemHealthAmount = 25;
    [SerializeField]
    private IroncastMathUtils.ComparisonOperator healthComparisonOperator = IroncastMathUtils.ComparisonOperator.LessThanOrEqualTo;
    #endregion

    #region Properties
    public MechData.MechSubsystem Subsystem
    {
        get { return subsystem; }
        set { subsystem = value; }
    }

    public int SubsystemHealthPercentage
    {
        get { return subsystemHealthPercentage; }
        set { subsystemHealthPercentage = value; }
    }

    public int SpecificSubsystemHealthAmount
    {
        get { return specificSubsystemHealthAmount; }
        set { specificSubsystemHealthAmount = value; }
    }

    public ComparisonType HealthComparisonType
    {
        get { return subsystemHealthComparisonType; }
        set { subsystemHealthComparisonType = value; }
    }

    public IroncastMathUtils.ComparisonOperator HealthComparisonOperator
    {
        get { return healthComparisonOperator; }
        set { healthComparisonOperator = value; }
    }
    #endregion
}
