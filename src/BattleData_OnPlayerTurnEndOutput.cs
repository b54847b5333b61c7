/*
 * Serializable settings made of a flag and a turn number that defaults to 1; the number is stored
 * even while the flag is false.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleData_OnPlayerTurnEndOutput : BattleData_CommonOutputBase {
	
	[SerializeField]private bool triggerOnSpecificTurn;
	[SerializeField] private int specificTurnNumber = 1;
	
	public bool TriggerOnSpecificTurn
	{
		get{ return triggerOnSpecificTurn; }
		set{ triggerOnSpecificTurn = value; }
	}
	
	public int SpecificTurnNumber
	{
		get{ return specificTurnNumber; }
		set{ specificTurnNumber = value; }
	}
}
