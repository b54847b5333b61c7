/*
 * Serializable record holding a count of destroyed mechs, which defaults to 5, behind an unchecked
 * property.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleData_OnPlayerTotalEnemyMechsDestroyedOutput : BattleData_CommonOutputBase {
	
	[SerializeField] private int numMechsDestroyed = 5;

	public int NumMechsDestroyed
	{
		get{ return numMechsDestroyed; }
		set{ numMechsDestroyed = value; }
	}
}
