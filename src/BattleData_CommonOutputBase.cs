using UnityEngine;

[System.Serializable]
public abstract class BattleData_CommonOutputBase : MissionFlowNodeOutputPoint
{
    /// <summary>
    /// Only this flag is saved with the asset. IsOutputActive is an auto-property, which Unity does
    /// not serialize, so it starts false on every load.
    /// </summary>
    [SerializeField]
    private bool keepOutputActiveAfterUse = false;

    /// <summary>
    /// Gets a value indicating whether this instance is output active.
    /// </summary>
    /// <value><c>true</c> if this instance is output active; otherwise, <c>false</c>.</value>
    public bool IsOutputActive
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether [keep output active after use].
    /// </summary>
    /// <value><c>true</c> if [keep output active after use]; otherwise, <c>false</c>.</value>
    public bool KeepOutputActiveAfterUse
    {
        get { return keepOutputActiveAfterUse; }
        set { keepOutputActiveAfterUse = value; }
    }
}
