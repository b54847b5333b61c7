/*
 * Holds serialized settings for a battle output about a player's match: a node type, a node count
 * and a comparison operator. Each is exposed through a plain get/set property that does no
 * checking.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleData_OnPlayerMakesMatch : BattleData_CommonOutputBase {

	/// <summary>
	/// Defaults to NullType until a type is assigned.
	/// </summary>
	[SerializeField] private MatchGrid.NodeType nodeTypeOfMatchToCheckFor = MatchGrid.NodeType.NullType;
	[SerializeField] private int numOfNodesOfTypeInMatch = 1;
	[SerializeField] private IroncastMathUtils.ComparisonOperator matchLengthComparison = IroncastMathUtils.ComparisonOperator.LessThanOrEqualTo;
	
	
	public MatchGrid.NodeType NodeTypeOfMatchToCheckFor
	{
		get{ return nodeTypeOfMatchToCheckFor; }
		set{ nodeTypeOfMatchToCheckFor = value; }
	}
	
	public int NumOfNodesOfTypeInMatch
	{
		get{ return numOfNodesOfTypeInMatch; }
		set{ numOfNodesOfTypeInMatch = value; }
	}
	
	public IroncastMathUtils.ComparisonOperator MatchLengthComparison
	{
		get{ return matchLengthComparison; }
		set{ matchLengthComparison = value; }
	}
}
