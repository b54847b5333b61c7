/*
 * Holds serializable settings for a mission-flow output about the enemy mech's health. The
 * settings are a choice between a percentage and an absolute amount, and a threshold for each
 * choice (defaults 50 and 25). A comparison operator, defaulting to less-than-or-equal, completes
 * the set. The class performs no comparison itself; it only stores these values and exposes each
 * through a plain get/set property.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnEnemyMechHealthReachesValueOutput : BattleData_CommonOutputBase
{
    public enum ComparisonType
    {
        Percentage,
        Value
    }

    #region Member Variables
    [SerializeField]
    private ComparisonType healthComparisonType;
    [SerializeField]
    private int mechHealthPercentage = 50;
    [SerializeField]
    private int specificHealthAmount = 25;
    [SerializeField]
    private IroncastMathUtils.ComparisonOperator healthComparisonOperator = IroncastMathUtils.ComparisonOperator.LessThanOrEqualTo;
    #endregion

    #region Properties
    public int MechHealthPercentage
    {
        get {return mechHealthPercentage;}
        set { mechHealthPercentage = value;}
    }

    public int SpecificHealthAmount
    {
        get { return specificHealthAmount; }
        set { specificHealthAmount = value; }
    }

    public ComparisonType HealthComparisonType
    {
        get { return healthComparisonType; }
        set { healthComparisonType = value; }
    }

    public IroncastMathUtils.ComparisonOperator HealthComparisonOperator
    {
        get { return healthComparisonOperator; }
        set { healthComparisonOperator = value; }
    }
    #endregion
}
