/*
 * Holds serializable settings for a mission-flow output about one enemy mech resource, chosen from
 * MechData.MechResourceType. It also stores whether the threshold is a percentage or a specific
 * amount, one threshold for each mode (defaults 50 and 25) and a comparison operator that defaults
 * to less-than-or-equal. No evaluation happens here: every field is serialized for the editor and
 * read or written unchanged through its matching property.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnEnemyMechResourceReachesValueOutput : BattleData_CommonOutputBase
{
    /// <summary>
    /// Two threshold fields exist, one per member here, and both are always serialized whichever
    /// mode is picked.
    /// </summary>
    public enum ComparisonType
    {
        Percentage,
        Value
    }

    [SerializeField]
    private MechData.MechResourceType resourceType;
    [SerializeField]
    private ComparisonType resourceComparisonType;
    [SerializeField]
    private int resourceAmountPercentage = 50;
    [SerializeField]
    private int specificResourceAmount = 25;
    [SerializeField]
    private IroncastMathUtils.ComparisonOperator resourceComparisonOperator = IroncastMathUtils.ComparisonOperator.LessThanOrEqualTo;

    #region Properties
    public MechData.MechResourceType ResourceType
    {
        get { return resourceType; }
        set { resourceType = value; }
    }

    public int ResourceAmountPercentage
    {
        get { return resourceAmountPercentage; }
        set { resourceAmountPercentage = value; }
    }

    public int SpecificResourceAmount
    {
        get { return specificResourceAmount; }
        set { specificResourceAmount = value; }
    }

    public ComparisonType ResourceComparisonType
    {
        get { return resourceComparisonType; }
        set { resourceComparisonType = value; }
    }

    public IroncastMathUtils.ComparisonOperator ResourceComparisonOperator
    {
        get { return resourceComparisonOperator; }
        set { resourceComparisonOperator = value; }
    }
    #endregion
}
