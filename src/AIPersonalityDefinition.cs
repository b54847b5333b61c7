using UnityEngine;
using System;

// The AI personality of an enemy mech in a battle node; BattleFlowNode hands it to MechAIManager.
[Serializable]
public class AIPersonalityDefinition : ScriptableObject
{
}
