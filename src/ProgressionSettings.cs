/*
 * Holds a campaign's tunable progression data as a ScriptableObject asset and turns it into game
 * numbers. It covers XP thresholds and levels for the player and for a global level, mission
 * rewards and enemy health scaled by mission number, per-match XP and scrap, health gained on
 * level-up, and random ability offers. Most results come from a GrowthVariable read at a term
 * index, sometimes with a base value, then floored or rounded. The reward and ability methods also
 * read CampaignData.CurrentCampaign and IroncastPersistentData.Instance, so both must exist before
 * these methods are called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ProgressionSettings : ScriptableObject
{
	/// <summary>
	/// One level-gated pool entry: AbilityToAdd joins the offer pool once playerLevel is at or
	/// above LevelToAddAbilitiesToLevelUpPool.
	/// </summary>
	[System.Serializable]
	public class AbilitiesToAddToLevelUpPoolAtLevel
	{
		public AbilityDefinition AbilityToAdd;
		public int LevelToAddAbilitiesToLevelUpPool = 1;
	}

	/// <summary>
	/// The per-term values are each level's XP cost, and the level lookups stop at maxPlayerLevel
	/// and maxGlobalLevel.
	/// </summary>
	[SerializeField]
	GrowthVariable	xpPerLevel;
	[SerializeField]
	GrowthVariable	globalXpPerGlobalLevel;
	
	[SerializeField]
	int 	maxPlayerLevel = 20;
	[SerializeField]
	int		maxGlobalLevel = 30;
	
	[SerializeField]
	GrowthVariable playerHealthGrowth;
	
	/// <summary>
	/// Easy and Hard scale the base reward before growth is applied, and Medium leaves it
	/// unchanged; the war asset and scrap groups below follow the same pattern.
	/// </summary>
	[SerializeField]
	GrowthVariable missionXPRewardGrowth;
	[SerializeField]
	float easyMissionXPRewardMultiplier = 0.75f;
	[SerializeField]
	float hardMissionXPRewardMultiplier = 1.75f;
	
	[SerializeField]
	GrowthVariable missionWarAssetRewardGrowth;
	[SerializeField]
	float easyMissionWarAssetRewardMultiplier = 0.75f;
	[SerializeField]
	float hardMissionWarAssetRewardMultiplier = 1.75f;
	
	[SerializeField]
	GrowthVariable missionScrapRewardGrowth;
	[SerializeField]
	float easyMissionScrapRewardMultiplier = 0.75f;
	[SerializeField]
	float hardMissionScrapRewardMultiplier = 1.75f;
	
	[SerializeField]
	GrowthVariable missionEnemyHealthGrowth;
	[SerializeField]
	float easyMissionEnemyHealthMultiplier = 0.75f;
	[SerializeField]
	float hardMissionEnemyHealthMultiplier = 1.5f;
	
	
	/// <summary>
	/// The match length or count is clamped to maxXPMatchNumber or maxScrapMatchNumber before the
	/// curve is read, so longer matches earn no more than the cap.
	/// </summary>
	[SerializeField]
	GrowthVariable xpPerNodeMatchGrowth;
	[SerializeField]
	int			maxXPMatchNumber = 20;
	
	[SerializeField]
	GrowthVariable scrapPerNodeMatchGrowth;
	[SerializeField]
	int			maxScrapMatchNumber = 20;
	
	[SerializeField]
	List<AbilityDefinition> abilitiesInLevelUpPoolAtStart;
	[SerializeField]
	List<AbilitiesToAddToLevelUpPoolAtLevel> abilitiesToAddToLevelUpPoolAtSpecificLevel;

	public GrowthVariable XPPerLevel
	{
		get { return xpPerLevel; }
		set { xpPerLevel = value; }
	}
	
	public GrowthVariable GlobalXPPerGlobalLevel
	{
		get { return globalXpPerGlobalLevel; }
		set { globalXpPerGlobalLevel = value; }
	}
	
	public int MaxPlayerLevel
	{
		get { return maxPlayerLevel; }
		set { maxPlayerLevel = value; }
	}
	
	public int MaxGlobalLevel
	{
		get { return maxGlobalLevel; }
		set { maxGlobalLevel = value; }
	}
	
	public GrowthVariable PlayerHealthGrowth
	{
		get { return playerHealthGrowth; }
		set { playerHealthGrowth = value; }
	}
	
	public GrowthVariable MissionXPRewardGrowth
	{
		get { return missionXPRewardGrowth; }
		set { missionXPRewardGrowth = value; }
	}
	
	public float EasyMissionXPRewardMultiplier
	{
		get { return easyMissionXPRewardMultiplier; }
		set { easyMissionXPRewardMultiplier = value; }
	}
	
	public float HardMissionXPRewardMultiplier
	{
		get { return hardMissionXPRewardMultiplier; }
		set { hardMissionXPRewardMultiplier = value; }
	}
	
	
	public GrowthVariable MissionWarAssetRewardGrowth
	{
		get { return missionWarAssetRewardGrowth; }
		set { missionWarAssetRewardGrowth = value; }
	}
	
	public float EasyMissionWarAssetRewardMultiplier
	{
		get { return easyMissionWarAssetRewardMultiplier; }
		set { easyMissionWarAssetRewardMultiplier = value; }
	}
	
	public float HardMissionWarAssetRewardMultiplier
	{
		get { return hardMissionWarAssetRewardMultiplier; }
		set { hardMissionWarAssetRewardMultiplier = value; }
	}
	
	
	public GrowthVariable MissionScrapRewardGrowth
	{
		get { return missionScrapRewardGrowth; }
		set { missionScrapRewardGrowth = value; }
	}
	
	public float EasyMissionScrapRewardMultiplier
	{
		get { return easyMissionScrapRewardMultiplier; }
		set { easyMissionScrapRewardMultiplier = value; }
	}
	
	public float HardMissionScrapRewardMultiplier
	{
		get { return hardMissionScrapRewardMultiplier; }
		set { hardMissionScrapRewardMultiplier = value; }
	}
	
	
	public GrowthVariable MissionEnemyHealthGrowth
	{
		get { return missionEnemyHealthGrowth; }
		set { missionEnemyHealthGrowth = value; }
	}
	
	public float EasyMissionEnemyHealthMultiplier
	{
		get { return easyMissionEnemyHealthMultiplier; }
		set { easyMissionEnemyHealthMultiplier = value; }
	}
	
	public float HardMissionEnemyHealthMultiplier
	{
		get { return hardMissionEnemyHealthMultiplier; }
		set { hardMissionEnemyHealthMultiplier = value; }
	}
	
	
	public GrowthVariable XPPerNodeMatchGrowth
	{
		get { return xpPerNodeMatchGrowth; }
		set { xpPerNodeMatchGrowth = value; }
	}
	
	public int MaxXPMatchNumber
	{
		get { return maxXPMatchNumber; }
		set { maxXPMatchNumber = value; }
	}
	
	public GrowthVariable ScrapPerNodeMatchGrowth
	{
		get { return scrapPerNodeMatchGrowth; }
		set { scrapPerNodeMatchGrowth = value; }
	}
	
	public int MaxScrapMatchNumber
	{
		get { return maxScrapMatchNumber; }
		set { maxScrapMatchNumber = value; }
	}
	
	public List<AbilityDefinition> AbilitiesInLevelUpPoolAtStart
	{
		get { return abilitiesInLevelUpPoolAtStart; }
		set { abilitiesInLevelUpPoolAtStart = value; }
	}
	
	public List<AbilitiesToAddToLevelUpPoolAtLevel> AbilitiesToAddToLevelUpPoolAtSpecificLevel
	{
		get { return abilitiesToAddToLevelUpPoolAtSpecificLevel; }
		set { abilitiesToAddToLevelUpPoolAtSpecificLevel = value; }
	}
	
	/// <summary>
	/// A mission number of zero or less returns baseReward untouched, with no difficulty or boost.
	/// Otherwise the base is scaled by difficulty and then by the global XP boost. The product is
	/// the base for MissionXPRewardGrowth at term missonNumber, and the result goes through
	/// RoundToNearestNToInt with 5. Example: base 100 on Hard gives 175, and a 10 percent boost
	/// makes it 192.5 before growth.
	/// </summary>
	public int GetXPRewardAmountForMission(int baseReward, int missonNumber, MissionDefinition.MissionDifficultyLevel missionDifficulty)
	{
		if(missonNumber <= 0)
		{
			return baseReward;
		}
		float totalXPReward = (float)baseReward;
		// Any value other than Easy or Hard leaves the reward unscaled.
		switch(missionDifficulty)
		{
			case MissionDefinition.MissionDifficultyLevel.Easy:
			totalXPReward *= EasyMissionXPRewardMultiplier;
			break;
		
			case MissionDefinition.MissionDifficultyLevel.Medium:
			break;
		
			case MissionDefinition.MissionDifficultyLevel.Hard:
			totalXPReward *= HardMissionXPRewardMultiplier;
			break;
		}
		
		int totalXpBoost = CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetTotalXPPercentageBoost(IroncastPersistentData.Instance.CurrentGlobalLevel);
		// The boost is a whole percent, so 20 becomes a factor of 1.2.
		totalXPReward *= (1f + (float)totalXpBoost * 0.01f);
		
		return GameUtils.RoundToNearestNToInt(MissionXPRewardGrowth.GetValueForTerm(missonNumber, totalXPReward), 5f);
	}
	
	/// <summary>
	/// Same steps as the XP reward, using the scrap multipliers, the scrap boost and
	/// MissionScrapRewardGrowth.
	/// </summary>
	public int GetScrapRewardAmountForMission(int baseReward, int missonNumber, MissionDefinition.MissionDifficultyLevel missionDifficulty)
	{
		if(missonNumber <= 0)
		{
			return baseReward;
		}
		float totalScrapReward = (float)baseReward;
		switch(missionDifficulty)
		{
			case MissionDefinition.MissionDifficultyLevel.Easy:
			totalScrapReward *= EasyMissionScrapRewardMultiplier;
			break;
		
			case MissionDefinition.MissionDifficultyLevel.Medium:
			break;
		
			case MissionDefinition.MissionDifficultyLevel.Hard:
			totalScrapReward *= HardMissionScrapRewardMultiplier;
			break;
		}
		
		int totalScrapBoost = CampaignData.CurrentCampaign.CampaignGlobalUnlocks.GetTotalScrapPercentageBoost(IroncastPersistentData.Instance.CurrentGlobalLevel);
		totalScrapReward *= (1f + (float)totalScrapBoost * 0.01f);
		return GameUtils.RoundToNearestNToInt(MissionScrapRewardGrowth.GetValueForTerm(missonNumber, totalScrapReward), 5f);
	}
	
	/// <summary>
	/// Same steps as the XP reward, except that no global percentage boost is applied.
	/// </summary>
	public int GetWarAssetRewardAmountForMission(int baseReward, int missonNumber, MissionDefinition.MissionDifficultyLevel missionDifficulty)
	{
		if(missonNumber <= 0)
		{
			return baseReward;
		}
		float totalWarAssetsReward = (float)baseReward;
		switch(missionDifficulty)
		{
			case MissionDefinition.MissionDifficultyLevel.Easy:
			totalWarAssetsReward *= EasyMissionWarAssetRewardMultiplier;
			break;
		
			case MissionDefinition.MissionDifficultyLevel.Medium:
			break;
		
			case MissionDefinition.MissionDifficultyLevel.Hard:
			totalWarAssetsReward *= HardMissionWarAssetRewardMultiplier;
			break;
		}
		return GameUtils.RoundToNearestNToInt(MissionWarAssetRewardGrowth.GetValueForTerm(missonNumber, totalWarAssetsReward), 5f);
	}
	
	/// <summary>
	/// baseHealth is the growth base at term missonNumber, rounded with 5, and no difficulty factor
	/// enters. Mission numbers of zero or less return baseHealth.
	/// </summary>
	public int GetEnemyMechHealthForMission(int baseHealth, int missonNumber)
	{
		if(missonNumber <= 0)
		{
			return baseHealth;
		}
		float totalEnemyMechHealth = (float)baseHealth;
		return GameUtils.RoundToNearestNToInt(MissionEnemyHealthGrowth.GetValueForTerm(missonNumber, totalEnemyMechHealth), 5f);
	}
	
	/// <summary>
	/// Reads the curve at the clamped length and floors it; with a cap of 20, a 25-node match reads
	/// term 20. Zero or less gives 0.
	/// </summary>
	public int GetXPForNodeMatchLength(int matchLength)
	{
		if(matchLength <= 0)
		{
			return 0;
		}
		return Mathf.FloorToInt(XPPerNodeMatchGrowth.GetValueForTerm(Mathf.Min(matchLength, MaxXPMatchNumber)));
	}
	
	/// <summary>
	/// Sums the curve from term 1 to the clamped count and floors once, after summing.
	/// </summary>
	public int GetTotalXPForNodesMatch(int totalNodesMatched)
	{
		if(totalNodesMatched <= 0)
		{
			return 0;
		}
		return Mathf.FloorToInt(XPPerNodeMatchGrowth.GetSumOfValuesFromOneToTerm(Mathf.Min(totalNodesMatched, MaxXPMatchNumber)));
	}
	
	public int GetScrapForNodeMatchLength(int matchLength)
	{
		if(matchLength <= 0)
		{
			return 0;
		}
		return Mathf.FloorToInt(ScrapPerNodeMatchGrowth.GetValueForTerm(Mathf.Min(matchLength, MaxScrapMatchNumber)));
	}
	
	public int GetTotalScrapForNodeMatch(int totalNodesMatched)
	{
		if(totalNodesMatched <= 0)
		{
			return 0;
		}
		return Mathf.FloorToInt(ScrapPerNodeMatchGrowth.GetSumOfValuesFromOneToTerm(Mathf.Min(totalNodesMatched, MaxScrapMatchNumber)));
	}
	
	/// <summary>
	/// Gives the cumulative XP for a level; the level is capped at MaxPlayerLevel, so higher levels
	/// return the cap's total.
	/// </summary>
	public int GetTotalXPNeededForLevel(int level)
	{
		if(level <= 0)
		{
			return 0;
		}
		return Mathf.FloorToInt(xpPerLevel.GetSumOfValuesFromOneToTerm(Mathf.Min(level, MaxPlayerLevel)));
	}
	
	/// <summary>
	/// Adds each level's floored cost to a running sum and returns how many levels are fully paid
	/// for. Example with costs 100, 150, 200: 120 XP passes the first level (sum 100), but 120 &lt;
	/// 250, so the result is 1. If every level up to the cap is paid for, MaxPlayerLevel is
	/// returned.
	/// </summary>
	public int GetCurrentLevelFromTotalXP(int totalXP)
	{
		int xpSum = 0;
		for(int i = 0; i < MaxPlayerLevel; i++)
		{
			int xpForLevel = Mathf.FloorToInt(xpPerLevel.GetValueForTerm(i+1));
			if(totalXP < (xpSum + xpForLevel))
			{
				return i;
			}
			xpSum += xpForLevel;
		}
		return MaxPlayerLevel;
	}
	
	/// <summary>
	/// Thresholds come from CampaignData.CurrentCampaign.CampaignProgressionSettings, not from this
	/// instance. Example: thresholds of 100 and 250 with 175 XP give 75/150 = 0.5. If currentLevel
	/// + 1 clamps to the same total as currentLevel, the span is 0 and the result is 1.
	/// </summary>
	public float GetProgressToNextLevel(int totalXP)
	{
		int currentLevel = GetCurrentLevelFromTotalXP(totalXP);
		int totalXPAtLevel = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalXPNeededForLevel(currentLevel);
		int xpForCurrentLevel = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalXPNeededForLevel(currentLevel + 1) - totalXPAtLevel;
		int xpAboveLevel = totalXP - totalXPAtLevel;
		return xpForCurrentLevel > 0 ? (float)xpAboveLevel / (float)xpForCurrentLevel : 1f;
	}
	
	/// <summary>
	/// Global counterpart of GetProgressToNextLevel, with the same rules.
	/// </summary>
	public float GetProgressToNextGlobalLevel(int totalGLobalXP)
	{
		int currentLevel = GetCurrentGlobalLevelFromTotalGlobalXP(totalGLobalXP);
		int totalXPAtLevel = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(currentLevel);
		int xpForCurrentLevel = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(currentLevel + 1) - totalXPAtLevel;
		int xpAboveLevel = totalGLobalXP - totalXPAtLevel;
		return xpForCurrentLevel > 0 ? (float)xpAboveLevel / (float)xpForCurrentLevel : 1f;
	}
	
	public int GetTotalGlobalXPNeededForGlobalLevel(int globalLevel)
	{
		if(globalLevel <= 0)
		{
			return 0;
		}
		return Mathf.FloorToInt(GlobalXPPerGlobalLevel.GetSumOfValuesFromOneToTerm(Mathf.Min(globalLevel, MaxGlobalLevel)));
	}
	
	/// <summary>
	/// Same walk as GetCurrentLevelFromTotalXP, over GlobalXPPerGlobalLevel and capped at
	/// MaxGlobalLevel.
	/// </summary>
	public int GetCurrentGlobalLevelFromTotalGlobalXP(int totalGlobalXP)
	{
		int xpSum = 0;
		for(int i = 0; i < MaxGlobalLevel; i++)
		{
			int xpForGlobalLevel = Mathf.FloorToInt(GlobalXPPerGlobalLevel.GetValueForTerm(i+1));
			if(totalGlobalXP < (xpSum + xpForGlobalLevel))
			{
				return i;
			}
			xpSum += xpForGlobalLevel;
		}
		return MaxGlobalLevel;
	}
	
	/// <summary>
	/// Health gained is the floored curve value at newLevel minus the floored value at newLevel -
	/// 1, so the gains from level 2 to n add up to exactly floor(value at n) minus floor(value at
	/// 1). Levels 1 and below gain 0.
	/// </summary>
	public int GetMaxHealthBonusForLevelUp(int newLevel, int baseMaxHealth)
	{
		if(newLevel <= 1)
		{
			return 0;
		}
		int thisLevelHealth = Mathf.FloorToInt(PlayerHealthGrowth.GetValueForTerm(newLevel, baseMaxHealth));
		int lastLevelHealth = Mathf.FloorToInt(PlayerHealthGrowth.GetValueForTerm(newLevel - 1, baseMaxHealth));
		return (thisLevelHealth - lastLevelHealth);
	}
	
	/// <summary>
	/// Merges the start list with every gated entry at or below playerLevel and removes duplicates.
	/// It then drops nulls (checked first, so later tests never touch null), abilities with no
	/// logic SystemType, owned abilities and locked abilities. The result is shorter than
	/// numAbiltiesToGet if the pool runs out.
	/// </summary>
	public List<AbilityDefinition> GetAbilitiesAvaliableForLevel(int playerLevel, int numAbiltiesToGet, List<AbilityDefinition> abilitiesAlreadyOwned)
	{
		List<AbilityDefinition> possibleAbilitiesToChooseFrom = new List<AbilityDefinition>();
		possibleAbilitiesToChooseFrom.AddRange(AbilitiesInLevelUpPoolAtStart);
		for(int i = 0; i < AbilitiesToAddToLevelUpPoolAtSpecificLevel.Count; i++)
		{
			if(playerLevel >= AbilitiesToAddToLevelUpPoolAtSpecificLevel[i].LevelToAddAbilitiesToLevelUpPool)
			{
				possibleAbilitiesToChooseFrom.Add(AbilitiesToAddToLevelUpPoolAtSpecificLevel[i].AbilityToAdd);
			}
		}
		
		//Now need to make sure list has no duplicates
		possibleAbilitiesToChooseFrom = possibleAbilitiesToChooseFrom.Distinct().ToList();
		
		//Remove abilities owned already
		possibleAbilitiesToChooseFrom.RemoveAll(x => x == null 
			                                    	|| (x.AbilityLogicClassType.SystemType == null)
			                                   		|| abilitiesAlreadyOwned.Contains(x)
			                                    	|| CampaignData.CurrentCampaign.CampaignGlobalUnlocks.IsAbilityLocked(x, IroncastPersistentData.Instance.CurrentGlobalLevel));
		
		List<AbilityDefinition> abilitiesToRetunr = new List<AbilityDefinition>();
		for(int i = 0; i < numAbiltiesToGet; i++)
		{
			if(possibleAbilitiesToChooseFrom.Count <= 0)
			{
				break;
			}
			
			// Random.Range with ints excludes the upper bound, so every index can be drawn;
			// removing the pick prevents offering it twice.
			AbilityDefinition abilityToUse = possibleAbilitiesToChooseFrom[Random.Range(0, possibleAbilitiesToChooseFrom.Count)];
			abilitiesToRetunr.Add(abilityToUse);
			possibleAbilitiesToChooseFrom.Remove(abilityToUse);
		}
		return abilitiesToRetunr;
	}

    /// <summary>
    /// Creates missing growth variables and lists when the asset loads, so the getters above do not
    /// return null for these fields.
    /// </summary>
    void OnEnable()
    {
        if (XPPerLevel == null) XPPerLevel = new GrowthVariable();
        if (MissionXPRewardGrowth == null) MissionXPRewardGrowth = new GrowthVariable();
        if (MissionWarAssetRewardGrowth == null) MissionWarAssetRewardGrowth = new GrowthVariable();
        if (MissionScrapRewardGrowth == null) MissionScrapRewardGrowth = new GrowthVariable();
        if (XPPerNodeMatchGrowth == null) XPPerNodeMatchGrowth = new GrowthVariable();
        if (ScrapPerNodeMatchGrowth == null) ScrapPerNodeMatchGrowth = new GrowthVariable();
        if (AbilitiesInLevelUpPoolAtStart == null) AbilitiesInLevelUpPoolAtStart = new List<AbilityDefinition>();
        if (AbilitiesToAddToLevelUpPoolAtSpecificLevel == null) AbilitiesToAddToLevelUpPoolAtSpecificLevel = new List<AbilitiesToAddToLevelUpPoolAtLevel>(); 
    }
}
