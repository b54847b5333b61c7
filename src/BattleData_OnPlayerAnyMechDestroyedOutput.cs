/*
 * Adds no settings to the common output base; the type alone distinguishes this output.
 */
using UnityEngine;

[System.Serializable]
public class BattleData_OnPlayerAnyMechDestroyedOutput : BattleData_CommonOutputBase
{
}
