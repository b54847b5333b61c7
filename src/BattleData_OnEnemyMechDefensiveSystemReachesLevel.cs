/*
 * Stores the editor settings for a mission-flow output about the enemy mech's shield or movement
 * system level. The settings are which of the two systems to watch, whether the threshold is an
 * absolute level or a percentage, and one threshold for each choice (defaults 1 and 50). A
 * comparison operator, defaulting to less-than-or-equal, completes the set. The class evaluates
 * nothing itself: each serialized field is only read and written through a matching get/set
 * property.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnEnemyMechDefensiveSystemReachesLevel : BattleData_CommonOutputBase
{
    public enum DefensiveSystem
    {
        Shields,
        Movement
    }

    /// <summary>
    /// Percentage or absolute value; each option has its own threshold field below, so switching
    /// modes keeps both numbers stored.
    /// </summary>
    public enum ComparisonType
    {
        Percentage,
        Value
    }

    #region Member Variables
    [SerializeField]
    private DefensiveSystem targetDefensiveSystem;
    [SerializeField]
    private ComparisonType levelComparisonType;
    [SerializeField]
    private int targetLevel = 1;
    [SerializeField]
    private int targetLevelPercentage = 50;
    [SerializeField]
    private IroncastMathUtils.ComparisonOperator levelComparsonOperator = IroncastMathUtils.ComparisonOperator.LessThanOrEqualTo;
    #endregion

    #region Properties
    public DefensiveSystem TargetDefensiveSystem
    {
        get { return targetDefensiveSystem; }
        set { targetDefensiveSystem = value; }
    }

    public int TargetLevel
    {
        get { return targetLevel; }
        set { targetLevel = value; }
    }

    public int TargetLevelPercentage
    {
        get { return targetLevelPercentage; }
        set { targetLevelPercentage = value; }
    }

    public ComparisonType LevelComparisonType
    {
        get { return levelComparisonType; }
        set { levelComparisonType = value; }
    }

    public IroncastMathUtils.ComparisonOperator LevelComparsonOperator
    {
        get { return levelComparsonOperator; }
        set { levelComparsonOperator = value; }
    }
    #endregion
}
