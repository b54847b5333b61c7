using UnityEngine;
using System;
using System.Collections.Generic;

// The stages of a campaign, in order: the missions, map locations, bosses and stories each offers.
// Campaign missions are numbered from 1 on; each phase holds the next NumMissionsInPhase of them (an endless phase holds all the rest).
[Serializable]
public class CampaignPhases : ScriptableObject
{
	public enum StoryTime
	{
		AfterMission
	}

	public enum BossIconType
	{
		SubBoss,
		MainBoss
	}

	#region Private Members
	[SerializeField] private List<CampaignPhase> phases = new List<CampaignPhase>();

	// Missions offered in every phase.
	[SerializeField] private List<MissionDefinition> campaignGlobalMissions = new List<MissionDefinition>();

	[SerializeField] private StorySectionDefinition introStoryForNormal;
	[SerializeField] private StorySectionDefinition introStoryForTutorial;
	[SerializeField] private StorySectionDefinition endingStory;

	[SerializeField] private CommanderDefinition tutorialCommander;
	[SerializeField] private PlayerMechDefinition tutorialMech;
	[SerializeField] private MissionDefinition tutorialMissionDefinition;
	[SerializeField] private string tutorialBackgroundPrefabName = string.Empty;
	[SerializeField] private string tutorialLocationAmbientSoundLoop = string.Empty;
	#endregion

	#region Getters
	public List<MissionDefinition> CampaignGlobalMissions
	{
		get { return campaignGlobalMissions; }
	}

	public StorySectionDefinition IntroStoryForNormal
	{
		get { return introStoryForNormal; }
	}

	public StorySectionDefinition IntroStoryForTutorial
	{
		get { return introStoryForTutorial; }
	}

	public StorySectionDefinition EndingStory
	{
		get { return endingStory; }
	}

	public CommanderDefinition TutorialCommander
	{
		get { return tutorialCommander; }
	}

	public PlayerMechDefinition TutorialMech
	{
		get { return tutorialMech; }
	}

	public MissionDefinition TutorialMissionDefinition
	{
		get { return tutorialMissionDefinition; }
	}

	public string TutorialBackgroundPrefabName
	{
		get { return tutorialBackgroundPrefabName; }
	}

	public string TutorialLocationAmbientSoundLoop
	{
		get { return tutorialLocationAmbientSoundLoop; }
	}
	#endregion

	#region Queries
	// The phase that the campaign mission falls in, and the mission's number inside that phase (from 1).
	// Past the end of the last phase: null and 0.
	public void GetPhaseForCurrentMissionNumber(int missionNumber, out int missionNumberInPhase, out CampaignPhase phase)
	{
		int firstMissionOfPhase = 1;
		foreach (CampaignPhase campaignPhase in phases)
		{
			if (campaignPhase.IsPhaseEndless || missionNumber < firstMissionOfPhase + campaignPhase.NumMissionsInPhase)
			{
				missionNumberInPhase = missionNumber - firstMissionOfPhase + 1;
				phase = campaignPhase;
				return;
			}
			firstMissionOfPhase += campaignPhase.NumMissionsInPhase;
		}

		missionNumberInPhase = 0;
		phase = null;
	}

	public int GetNumLocationForMissionNumber(int missionNumber)
	{
		return GetPhase(missionNumber).PhaseLocations.Count;
	}

	// The location at that index in the locations of the mission's phase.
	public CampaignPhaseMissionLocation GetLocationForMissionFromIndex(int missionNumber, int locationIndex)
	{
		return GetPhase(missionNumber).PhaseLocations[locationIndex];
	}

	// True for the last mission of the last phase; never when a phase is endless.
	public bool GetIsMissionIsLastMissionInCampaign(int missionNumber)
	{
		int numMissionsInCampaign = 0;
		foreach (CampaignPhase phase in phases)
		{
			if (phase.IsPhaseEndless)
			{
				return false;
			}
			numMissionsInCampaign += phase.NumMissionsInPhase;
		}
		return missionNumber == numMissionsInCampaign;
	}

	// True for the final (boss) mission of the last phase, the one that ends the campaign.
	public bool GetIfMissionIsFinalMission(MissionDefinition mission)
	{
		return phases.Count > 0 && HasFinalMission(phases[phases.Count - 1]) && phases[phases.Count - 1].PhaseFinalMissionDefinition == mission;
	}

	// True for the final (boss) mission of any phase; bossLocationIndex is its index in that phase's locations.
	public bool GetIfMissionIsABossMission(MissionDefinition mission, out int bossLocationIndex)
	{
		foreach (CampaignPhase phase in phases)
		{
			if (HasFinalMission(phase) && phase.PhaseFinalMissionDefinition == mission)
			{
				bossLocationIndex = phase.FinalMissionLocationIndex;
				return true;
			}
		}

		bossLocationIndex = 0;
		return false;
	}

	public int GetTotalNumPhases()
	{
		return phases.Count;
	}

	CampaignPhase GetPhase(int missionNumber)
	{
		int missionNumberInPhase;
		CampaignPhase phase;
		GetPhaseForCurrentMissionNumber(missionNumber, out missionNumberInPhase, out phase);
		return phase;
	}

	// As the hangar decides whether a phase ends with a boss.
	static bool HasFinalMission(CampaignPhase phase)
	{
		return !phase.IsPhaseEndless && phase.DoesPhaseHaveFinalMission && phase.PhaseFinalMissionDefinition;
	}
	#endregion

	[Serializable] public class CampaignPhase
	{
		[SerializeField] int numMissionsInPhase = 1;
		[SerializeField] bool isPhaseEndless;
		[SerializeField] Texture2D phaseHangerBayMap;

		[SerializeField] List<CampaignPhaseMission> phaseMissions = new List<CampaignPhaseMission>();
		[SerializeField] List<CampaignPhaseMissionLocation> phaseLocations = new List<CampaignPhaseMissionLocation>();
		[SerializeField] List<CampaignPhaseStoryItem> phaseStoryItems = new List<CampaignPhaseStoryItem>();

		// The boss mission that is the last mission of the phase, its location and the map path that leads to it.
		[SerializeField] bool doesPhaseHaveFinalMission;
		[SerializeField] MissionDefinition phaseFinalMissionDefinition;
		[SerializeField] int finalMissionLocationIndex;
		[SerializeField] List<Vector2> finalMissionPathPosList = new List<Vector2>();
		[SerializeField] BossIconType bossIcon;

		// "<phrase>: <missions left> <unit>" on the map.
		[SerializeField] bool showCountdown;
		[SerializeField] string countdownUIPhrase = string.Empty;
		[SerializeField] L11nId countdownUIPhraseL11nId;
		[SerializeField] string countdownUIUnit = string.Empty;
		[SerializeField] L11nId countdownUIUnitL11nId;

		public int NumMissionsInPhase
		{
			get { return numMissionsInPhase; }
		}

		public bool IsPhaseEndless
		{
			get { return isPhaseEndless; }
		}

		public Texture2D PhaseHangerBayMap
		{
			get { return phaseHangerBayMap; }
		}

		public List<CampaignPhaseMission> PhaseMissions
		{
			get { return phaseMissions; }
		}

		public List<CampaignPhaseMissionLocation> PhaseLocations
		{
			get { return phaseLocations; }
		}

		public List<CampaignPhaseStoryItem> PhaseStoryItems
		{
			get { return phaseStoryItems; }
		}

		public bool DoesPhaseHaveFinalMission
		{
			get { return doesPhaseHaveFinalMission; }
		}

		public MissionDefinition PhaseFinalMissionDefinition
		{
			get { return phaseFinalMissionDefinition; }
		}

		public int FinalMissionLocationIndex
		{
			get { return finalMissionLocationIndex; }
		}

		public List<Vector2> FinalMissionPathPosList
		{
			get { return finalMissionPathPosList; }
		}

		public BossIconType BossIcon
		{
			get { return bossIcon; }
		}

		public bool ShowCountdown
		{
			get { return showCountdown; }
		}

		public string CountdownUIPhrase
		{
			get { return L11nId.IsValid(countdownUIPhraseL11nId) ? countdownUIPhraseL11nId.GetLocalisedString() : countdownUIPhrase; }
		}

		public string CountdownUIUnit
		{
			get { return L11nId.IsValid(countdownUIUnitL11nId) ? countdownUIUnitL11nId.GetLocalisedString() : countdownUIUnit; }
		}
	}

	// A mission the phase may offer; with a spawn window, only from mission Start to End of the phase (counted from 1).
	[Serializable] public class CampaignPhaseMission
	{
		[SerializeField] MissionDefinition phaseMissionDefinition;
		[SerializeField] bool limitMissionSpawnWindow;
		[SerializeField] int spawnWindowPhaseMissionNumberStart = 1;
		[SerializeField] int spawnWindowPhaseMissionNumberEnd = 1;

		public MissionDefinition PhaseMissionDefinition
		{
			get { return phaseMissionDefinition; }
		}

		public bool LimitMissionSpawnWindow
		{
			get { return limitMissionSpawnWindow; }
		}

		public int SpawnWindowPhaseMissionNumberStart
		{
			get { return spawnWindowPhaseMissionNumberStart; }
		}

		public int SpawnWindowPhaseMissionNumberEnd
		{
			get { return spawnWindowPhaseMissionNumberEnd; }
		}
	}

	[Serializable] public class CampaignPhaseMissionLocation
	{
		[SerializeField] string locationName = string.Empty;
		[SerializeField] L11nId locationNameL11nId;
		// Where the marker stands on the phase's map (pixels, y down).
		[SerializeField] Vector2 locationPosOnMap;
		[SerializeField] string backgroundPrefabName = string.Empty;
		[SerializeField] string locationAmbientSoundLoop = string.Empty;

		public string LocationName
		{
			get { return L11nId.IsValid(locationNameL11nId) ? locationNameL11nId.GetLocalisedString() : locationName; }
		}

		public Vector2 LocationPosOnMap
		{
			get { return locationPosOnMap; }
		}

		public string BackgroundPrefabName
		{
			get { return backgroundPrefabName; }
		}

		public string LocationAmbientSoundLoop
		{
			get { return locationAmbientSoundLoop; }
		}
	}

	// A story shown after the campaign mission numbered MissionNumberForStory.
	[Serializable] public class CampaignPhaseStoryItem
	{
		[SerializeField] int missionNumberForStory;
		[SerializeField] StoryTime whenToShowStoryForMission;
		[SerializeField] StorySectionDefinition storyDefinition;

		public int MissionNumberForStory
		{
			get { return missionNumberForStory; }
		}

		public StoryTime WhenToShowStoryForMission
		{
			get { return whenToShowStoryForMission; }
		}

		public StorySectionDefinition StoryDefinition
		{
			get { return storyDefinition; }
		}
	}
}
