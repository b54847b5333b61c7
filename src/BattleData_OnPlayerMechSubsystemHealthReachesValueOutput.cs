/*
 * Serializable record of a subsystem health threshold: the subsystem, a percentage-or-value
 * comparison type, one threshold of each kind and a comparison operator, each reachable through a
 * plain get/set property.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleData_OnPlayerMechSubsystemHealthReachesValueOutput : BattleData_CommonOutputBase {
	
	
	public enum ComparisonType
	{
		Percentage,
		Value,
	}
	
	
	[SerializeField] private MechData.MechSubsystem subsystem;
	[SerializeField] private ComparisonType subsystemHealthComparisonType;
	[SerializeField] private int subsystemHealthPercentage = 50;
	[SerializeField] private int specificSubsystemHealthAmount = 25;
	/// <summary>
	/// Defaults to LessThanOrEqualTo.
	/// </summary>
	[SerializeField] private IroncastMathUtils.ComparisonOperator healthComparisonOperator = IroncastMathUtils.ComparisonOperator.LessThanOrEqualTo;
	
	
	public MechData.MechSubsystem Subsystem
	{
		get{ return subsystem; }
		set{ subsystem = value; }
	}
	
	public int SubsystemHealthPercentage
	{
		get{ return subsystemHealthPercentage; }
		set{ subsystemHealthPercentage = value; }
	}
	
	public int SpecificSubsystemHealthAmount
	{
		get{ return specificSubsystemHealthAmount; }
		set{ specificSubsystemHealthAmount = value; }
	}
	
	/// <summary>
	/// This property's name differs from its backing field subsystemHealthComparisonType, and Unity
	/// serializes under the field name, so anything that looks up the serialized data must use
	/// subsystemHealthComparisonType.
	/// </summary>
	public ComparisonType HealthComparisonType
	{
		get{ return subsystemHealthComparisonType; }
		set{ subsystemHealthComparisonType = value; }
	}
	
	public IroncastMathUtils.ComparisonOperator HealthComparisonOperator
	{
		get{ return healthComparisonOperator; }
		set{ healthComparisonOperator = value; }
	}
}
