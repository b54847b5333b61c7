/*
 * Holds settings for an output tied to the start of the enemy turn: a specific-turn flag (default
 * false) and a turn number (default 1). Both are serialized and exposed through plain get/set
 * properties with no further logic.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnEnemyTurnStartOutput : BattleData_CommonOutputBase
{
    #region Member Variables
    [SerializeField]
    private bool triggerOnSpecificTurn = false;
    [SerializeField]
    private int specificTurnNumber = 1;
    #endregion

    #region Properties
    public bool TriggerOnSpecificTurn
    {
        get { return triggerOnSpecificTurn; }
        set { triggerOnSpecificTurn = value; }
    }

    public int SpecificTurnNumber
    {
        get { return specificTurnNumber; }
        set { specificTurnNumber = value; }
    }
    #endregion
}
