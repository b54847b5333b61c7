/*
 * Holds settings for an output that follows a player match: a specific-match flag (default false)
 * and a match number (default 1). Both are serialized and exposed through plain get/set
 * properties.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnPlayerAfterMatchOutput : BattleData_CommonOutputBase
{
    #region Member Variables
    [SerializeField]
    private bool triggerOnSpecificMatch = false;
    [SerializeField]
    private int specificMatchNumber = 1;
    #endregion

    #region Properties
    public bool TriggerOnSpecificMatch
    {
        get { return triggerOnSpecificMatch; }
        set { triggerOnSpecificMatch = value; }
    }

    public int SpecificMatchNumber
    {
        get { return specificMatchNumber; }
        set { specificMatchNumber = value; }
    }
    #endregion
}
