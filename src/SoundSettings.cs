/*
 * Holds, as a Unity asset, the names of music playlists and sound groups that the game hands to
 * MasterAudio, plus static helpers that turn an enum value into a played sound or a playlist
 * change. Each playlist or effect is a private serialized string exposed through a get/set
 * property. GetNameOfMusicPlaylist and GetNameOfSFX map a GameMusicPlaylist or GameSFX value to
 * one of those properties through a switch. The static overloads that take an enum read the names
 * from CampaignData.CurrentCampaign.CampaignSoundSettings rather than from the instance at hand,
 * then call MasterAudio. A null or empty name turns each helper into a no-op: PlaySound returns
 * null, ChangePlaylist returns early and IsPlaylistPlaying reports false.
 */
using UnityEngine;

/// <summary>
/// Being a ScriptableObject, each instance is an asset whose serialized fields are filled in
/// through the Inspector. Adding a new sound means adding four pieces together: a field, a
/// property, an enum member, and a switch case in the matching GetNameOf method. If any piece is
/// missing, the sound resolves to an empty name and never plays.
/// </summary>
public class SoundSettings : ScriptableObject
{
	#region playlists
	/// <summary>
	/// Playlist names, one field per GameMusicPlaylist member except the TotalNumPlayLists count.
	/// SerializeField lets Unity store and show these private fields. They start as string.Empty,
	/// so a playlist left unset in the asset makes ChangePlaylist do nothing and IsPlaylistPlaying
	/// return false for it.
	/// </summary>
	[SerializeField]
	private string titleScreenPlaylistName = string.Empty;	
	[SerializeField]
	private string hangarPlaylistName = string.Empty;	
	/// <summary>
	/// Read for GameMusicPlaylist.BattlePlaylist, which is the only playlist that ChangePlaylist
	/// follows with a random clip trigger.
	/// </summary>
	[SerializeField]
	private string battlePlaylistName = string.Empty;	
	[SerializeField]	
	private string bossPlaylistName = string.Empty;
	[SerializeField]
	private string dialoguePlaylistName = string.Empty;	
	[SerializeField]
	private string tutorialPlaylistName = string.Empty;	
	/// <summary>
	/// Read for GameMusicPlaylist.ResultScreenTensionLoopPlaylist. In this class it is handled like
	/// any other playlist name, with no looping logic of its own.
	/// </summary>
	[SerializeField]
	private string resultScreenTensionLoopPlaylistName = string.Empty;	
	
	/// <summary>
	/// Pass-through properties over the playlist fields. GetNameOfMusicPlaylist reads through
	/// these, so a value assigned at runtime takes effect on the next ChangePlaylist or
	/// IsPlaylistPlaying call. Assigning null is accepted, and both callers treat it the same as
	/// empty.
	/// </summary>
	public string TitleScreenPlaylistName { get { return titleScreenPlaylistName;} set{titleScreenPlaylistName = value;}}
	public string HangarPlaylistName { get { return hangarPlaylistName;} set{hangarPlaylistName = value;}}
	public string BattlePlaylistName { get { return battlePlaylistName;} set{battlePlaylistName = value;}}
	public string BossPlaylistName { get { return bossPlaylistName;} set{bossPlaylistName = value;}}
	public string DialoguePlaylistName { get { return dialoguePlaylistName;} set{dialoguePlaylistName = value;}}
	public string TutorialPlaylistName { get { return tutorialPlaylistName;} set{tutorialPlaylistName = value;}}
	public string ResultScreenTensionLoopPlaylistName { get { return resultScreenTensionLoopPlaylistName;} set{resultScreenTensionLoopPlaylistName = value;}}
	
	#endregion
	
	#region SFX
	/// <summary>
	/// Sound group names passed to MasterAudio.PlaySound, each read by a case of GetNameOfSFX.
	/// Every field starts as string.Empty, so until the asset supplies a name, PlaySound for the
	/// matching GameSFX returns null without calling MasterAudio.
	/// </summary>
	[SerializeField]
	private string genericUIButtonPressedASoundGroupName = string.Empty;	
	[SerializeField]
	private string genericUIButtonPressedBSoundGroupName = string.Empty;	
	[SerializeField]
	private string genericUIButtonPressedCSoundGroupName = string.Empty;	
	/// <summary>
	/// The Pressed and Enabled variants for the system and repair buttons are separate groups with
	/// separate GameSFX members. Each can be assigned or left empty on its own.
	/// </summary>
	[SerializeField]
	private string battleUISystemButtonPressedSoundGroupName = string.Empty;	
	[SerializeField]
	private string battleUISystemButtonEnabledSoundGroupName = string.Empty;	
	[SerializeField]
	private string battleUIRepairButtonPressedSoundGroupName = string.Empty;	
	[SerializeField]
	private string battleUIRepairButtonEnabledSoundGroupName = string.Empty;	
	/// <summary>
	/// Hangar screen effects. hangerUIMapScreenInSoundGroupName is declared before
	/// hangerUIMechScreenInSoundGroupName, while their properties appear the other way round. The
	/// switch pairs them by name, so declaration order has no effect on which group plays.
	/// </summary>
	[SerializeField]
	private string hangerUIPickUpItemToEquipSoundGroupName = string.Empty;	
	[SerializeField]
	private string hangerUIDropItemOnEquipSlotSoundGroupName = string.Empty;	
	[SerializeField]
	private string hangerUIAcceptMissionSoundGroupName = string.Empty;	
	[SerializeField]
	private string hangerUIMenuInSoundGroupName = string.Empty;	
	[SerializeField]
	private string hangerUIMenuOutSoundGroupName = string.Empty;	
	[SerializeField]
	private string hangerUIMenuAcceptSoundGroupName = string.Empty;	
	[SerializeField]
	private string hangerUIMapScreenInSoundGroupName = string.Empty;	
	[SerializeField]
	private string hangerUIMechScreenInSoundGroupName = string.Empty;	
	/// <summary>
	/// Played through the same PlaySound path as one-shot effects. Nothing in this class starts,
	/// tracks or stops it as a continuing sound.
	/// </summary>
	[SerializeField]
	private string hangerAmbientSoundsSoundGroupName = string.Empty;	
	/// <summary>
	/// Dialogue effects. The Loop and End entries for incoming and outgoing text are independent
	/// groups. Nothing here stops a Loop group once PlaySound has started it, and nothing plays the
	/// End group automatically.
	/// </summary>
	[SerializeField]
	private string dialogueTopTextEnterSoundGroupName = string.Empty;	
	[SerializeField]
	private string dialoguePortraitsJoinSoundGroupName = string.Empty;	
	[SerializeField]
	private string dialogueIncomingTextLoopSoundGroupName = string.Empty;	
	[SerializeField]
	private string dialogueIncomingTextEndSoundGroupName = string.Empty;	
	[SerializeField]
	private string dialogueOutgoingTextLoopSoundGroupName = string.Empty;	
	[SerializeField]
	private string dialogueOutgoingTextEndSoundGroupName = string.Empty;	
	/// <summary>
	/// First, middle and Last variants are three independent names. GetNameOfSFX returns one per
	/// GameSFX value, and the caller chooses which value applies to a given position in the line.
	/// </summary>
	[SerializeField]
	private string onMatchLineBreakOffNodeFirstSoundGroupName = string.Empty;	
	[SerializeField]
	private string onMatchLineBreakOffNodeSoundGroupName = string.Empty;	
	[SerializeField]
	private string onMatchLineBreakOffNodeLastSoundGroupName = string.Empty;	
	[SerializeField]
	private string onLastNodeConsumedSoundGroupName = string.Empty;	
	/// <summary>
	/// Node-consumed names, one per node kind: energy, ammo, coolant, repair, scrap, link,
	/// overdrive and mission resources. The same eight kinds appear again in the added-to-chain and
	/// removed-from-chain groups below, each with its own field, so one node kind can carry three
	/// distinct sounds.
	/// </summary>
	[SerializeField]
	private string onEnergyNodeConsumedSoundGroupName = string.Empty;	
	[SerializeField]
	private string onAmmoNodeConsumedSoundGroupName = string.Empty;	
	[SerializeField]
	private string onCoolantNodeConsumedSoundGroupName = string.Empty;	
	[SerializeField]
	private string onRepairNodeConsumedSoundGroupName = string.Empty;	
	[SerializeField]
	private string onScrapNodeConsumedSoundGroupName = string.Empty;	
	[SerializeField]
	private string onLinkNodeConsumedSoundGroupName = string.Empty;	
	[SerializeField]
	private string onOverdriveNodeConsumedSoundGroupName = string.Empty;	
	[SerializeField]
	private string onMissionResourcesNodeConsumedSoundGroupName = string.Empty;	
	/// <summary>
	/// Added-to-chain names, following the same eight node kinds in the same order as the consumed
	/// group.
	/// </summary>
	[SerializeField]
	private string onEnergyNodeAddedToChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onAmmoNodeAddedToChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onCoolantNodeAddedToChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onRepairNodeAddedToChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onScrapNodeAddedToChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onLinkNodeAddedToChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onOverdriveNodeAddedToChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onMissionResourcesNodeAddedToChainSoundGroupName = string.Empty;	
	/// <summary>
	/// Removed-from-chain names, again following the same eight node kinds in the same order.
	/// </summary>
	[SerializeField]
	private string onEnergyNodeRemovedFromChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onAmmoNodeRemovedFromChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onCoolantNodeRemovedFromChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onRepairNodeRemovedFromChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onScrapNodeRemovedFromChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onLinkNodeRemovedFromChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onOverdriveNodeRemovedFromChainSoundGroupName = string.Empty;	
	[SerializeField]
	private string onMissionResourcesNodeRemovedFromChainSoundGroupName = string.Empty;	
	/// <summary>
	/// Two restock variants, reached through GameSFX.OnNodeRestockedNormal and
	/// GameSFX.OnNodeRestockFinal.
	/// </summary>
	[SerializeField]
	private string onNodeRestockedNormalSoundGroupName = string.Empty;	
	[SerializeField]
	private string onNodeRestockFinalSoundGroupName = string.Empty;	
	/// <summary>
	/// Turn-start names for the player and enemy sides, reached through GameSFX.OnPlayerTurnStart
	/// and OnEnemyTurnStart.
	/// </summary>
	[SerializeField]
	private string onPlayerTurnStartSoundGroupName = string.Empty;	
	[SerializeField]
	private string onEnemyTurnStartSoundGroupName = string.Empty;	
	/// <summary>
	/// From here on the field names drop the SoundGroupName suffix, while their GameSFX members add
	/// underscores; for example, FrontEnd_TutorialToggleOn reads frontEndTutorialToggleOn. The
	/// values are still sound group names handed to MasterAudio.PlaySound.
	/// </summary>
	[SerializeField]
	private string frontEndTutorialToggleOn = string.Empty;	
	[SerializeField]
	private string frontEndTutorialToggleOff = string.Empty;	
	[SerializeField]
	private string topBarSettingsButton = string.Empty;	
	[SerializeField]
	private string topBarFrontQuitGameButton = string.Empty;	
	[SerializeField]
	private string topBarHangerBackToTitleButton = string.Empty;	
	[SerializeField]
	private string settingsDialogueSaveButton = string.Empty;	
	[SerializeField]
	private string settingsDialogueBackButton = string.Empty;	
	[SerializeField]
	private string settingsDialogueShowCredits = string.Empty;	
	[SerializeField]
	private string frontEndPlayGameButton = string.Empty;	
	[SerializeField]
	private string frontEndContinueGameButton = string.Empty;	
	[SerializeField]
	private string frontEndGlobalUnlockButton = string.Empty;	
	[SerializeField]
	private string commanderDialogueCommanderButton = string.Empty;	
	[SerializeField]
	private string commanderDialogueBackButton = string.Empty;	
	[SerializeField]
	private string commanderDialogueSelectButton = string.Empty;	
	[SerializeField]
	private string ironcastDialogueIroncastButton = string.Empty;	
	[SerializeField]
	private string ironcastDialogueBackButton = string.Empty;	
	[SerializeField]
	private string ironcastDialogueStartGame = string.Empty;	
	[SerializeField]
	private string creditsDialogueBackButton = string.Empty;	
	[SerializeField]
	private string quitGameDialogueCancelButton = string.Empty;	
	[SerializeField]
	private string quitGameDialogueQuitButton = string.Empty;	
	[SerializeField]
	private string backToTitleDialogueCancelButton = string.Empty;	
	[SerializeField]
	private string backToTitleDialogueQuit = string.Empty;	
	[SerializeField]
	private string skipTutorialDialogueCancelButton = string.Empty;	
	[SerializeField]
	private string skipTutorialDialogueSkip = string.Empty;	
	[SerializeField]
	private string backToTitleFromBattleCancelButton = string.Empty;	
	[SerializeField]
	private string backToTitleFromBattleBackToTitle = string.Empty;	
	[SerializeField]
	private string quitFromBattleCancelButton = string.Empty;	
	[SerializeField]
	private string quitFromBattleQuit = string.Empty;	
	[SerializeField]
	private string globalUnlocksDialogueBackButton = string.Empty;	
	/// <summary>
	/// Reached through GameSFX.GenericScrollingSound, which shares its name with the property that
	/// exposes this field.
	/// </summary>
	[SerializeField]
	private string genericScrollingSound = string.Empty;	
	[SerializeField]
	private string hangerUISelectMissionButton = string.Empty;	
	[SerializeField]
	private string hangerUIMapSelectMissionFromMap = string.Empty;	
	[SerializeField]
	private string hangerUIMapSwapSelectedMission = string.Empty;	
	[SerializeField]
	private string hangerUIMapCloseSelectedMission = string.Empty;	
	[SerializeField]
	private string storyUINextButton = string.Empty;	
	[SerializeField]
	private string storyUIBackButton = string.Empty;	
	[SerializeField]
	private string storyUISkipButton = string.Empty;	
	[SerializeField]
	private string battleUIPauseButton = string.Empty;	
	[SerializeField]
	private string pauseMenuSettingsButton = string.Empty;	
	[SerializeField]
	private string pauseMenuResumeButton = string.Empty;	
	[SerializeField]
	private string pauseMenuQuitToTitleButton = string.Empty;	
	[SerializeField]
	private string pauseMenuQuitGameButton = string.Empty;	
	/// <summary>
	/// Loading screen open, close and cog loop groups. As with the dialogue loops, nothing in this
	/// class stops the loop once it has been played.
	/// </summary>
	[SerializeField]
	private string loadingScreenOpen = string.Empty;	
	[SerializeField]
	private string loadingScreenClose = string.Empty;	
	[SerializeField]
	private string loadingScreenCogLoop = string.Empty;	
	/// <summary>
	/// Separate tick groups for the two timer thresholds; the caller chooses which GameSFX to play.
	/// </summary>
	[SerializeField]
	private string turnTimerTickLastTenSec = string.Empty;	
	[SerializeField]
	private string turnTimerTickLastThreeSec = string.Empty;	
	[SerializeField]
	private string gameOverSting = string.Empty;	
	/// <summary>
	/// Most mission-success fields carry a Name suffix. The A and B parts correspond to the GameSFX
	/// members MissionSuccess_LevelUpPart2_A, _B and LevelUpTextOut_A, _B.
	/// </summary>
	[SerializeField]
	private string missionSuccessIntroStingName = string.Empty;	
	[SerializeField]
	private string missionSuccessLevelUpPart1Name = string.Empty;	
	[SerializeField]
	private string missionSuccessLevelUpPart2AName = string.Empty;	
	[SerializeField]
	private string missionSuccessLevelUpPart2BName = string.Empty;	
	[SerializeField]
	private string missionSuccessLevelUpTextInName = string.Empty;	
	[SerializeField]
	private string missionSuccessLevelUpTextOutAName = string.Empty;	
	[SerializeField]
	private string missionSuccessLevelUpTextOutBName = string.Empty;	
	[SerializeField]
	private string playerLevelUpRewardDialogOpenName = string.Empty;	
	/// <summary>
	/// Declared after playerLevelUpRewardDialogOpenName, matching the order of the two GameSFX
	/// members. The mapping itself is still by switch case, not by position.
	/// </summary>
	[SerializeField]
	private string missionSuccess_XPBarFillName = string.Empty;	
	[SerializeField]
	private string globalAwardDialogNormalName = string.Empty;	
	[SerializeField]
	private string globalAwardDialogSpecialName = string.Empty;	
	[SerializeField]
	private string commonResultsScreenNumberTickerName = string.Empty;	
	[SerializeField]
	private string battleUIOpenAbilitiesMenu = string.Empty;	
	[SerializeField]
	private string battleUICloseAbilitiesMenu = string.Empty;	
	[SerializeField]
	private string battleUIOpenAimingMenu = string.Empty;	
	[SerializeField]
	private string battleUIClostAimingMenu = string.Empty;	
	[SerializeField]
	private string battleUITargetButtonClicked = string.Empty;	
	[SerializeField]
	private string battleUIMatchGridDeactivated = string.Empty;	
	[SerializeField]
	private string battleUIRepairWeaponButtonClicked = string.Empty;	
	[SerializeField]
	private string battleUIRepairShieldButtonClicked = string.Empty;	
	[SerializeField]
	private string battleUIRepairDrivesButtonClicked = string.Empty;	
	/// <summary>
	/// GameSFX.HangerUI_PurchaseItem maps to this field, even though the enum member's name has no
	/// ButtonClicked part.
	/// </summary>
	[SerializeField]
	private string hangerUIPurchaseItemButtonClicked = string.Empty;	
	
	/// <summary>
	/// Pass-through properties for the sound group fields. GetNameOfSFX reads through these rather
	/// than the fields, so a setter call at runtime changes what the next PlaySound for that
	/// GameSFX plays. Assigning null behaves like an empty name, because PlaySound checks with
	/// IsNullOrEmpty.
	/// </summary>
	public string GenericUIButtonPressedASoundGroupName { get { return genericUIButtonPressedASoundGroupName;} set{genericUIButtonPressedASoundGroupName = value;}}
	public string GenericUIButtonPressedBSoundGroupName { get { return genericUIButtonPressedBSoundGroupName;} set{genericUIButtonPressedBSoundGroupName = value;}}
	public string GenericUIButtonPressedCSoundGroupName { get { return genericUIButtonPressedCSoundGroupName;} set{genericUIButtonPressedCSoundGroupName = value;}}
	public string BattleUISystemButtonPressedSoundGroupName { get { return battleUISystemButtonPressedSoundGroupName;} set{battleUISystemButtonPressedSoundGroupName = value;}}
	public string BattleUISystemButtonEnabledSoundGroupName { get { return battleUISystemButtonEnabledSoundGroupName;} set{battleUISystemButtonEnabledSoundGroupName = value;}}
	public string BattleUIRepairButtonPressedSoundGroupName { get { return battleUIRepairButtonPressedSoundGroupName;} set{battleUIRepairButtonPressedSoundGroupName = value;}}
	public string BattleUIRepairButtonEnabledSoundGroupName { get { return battleUIRepairButtonEnabledSoundGroupName;} set{battleUIRepairButtonEnabledSoundGroupName = value;}}
	public string HangerUIPickUpItemToEquipSoundGroupName { get { return hangerUIPickUpItemToEquipSoundGroupName;} set{hangerUIPickUpItemToEquipSoundGroupName = value;}}
	public string HangerUIDropItemOnEquipSlotSoundGroupName { get { return hangerUIDropItemOnEquipSlotSoundGroupName;} set{hangerUIDropItemOnEquipSlotSoundGroupName = value;}}
	public string HangerUIAcceptMissionSoundGroupName { get { return hangerUIAcceptMissionSoundGroupName;} set{hangerUIAcceptMissionSoundGroupName = value;}}
	public string HangerUIMenuInSoundGroupName { get { return hangerUIMenuInSoundGroupName;} set{hangerUIMenuInSoundGroupName = value;}}
	public string HangerUIMenuOutSoundGroupName { get { return hangerUIMenuOutSoundGroupName;} set{hangerUIMenuOutSoundGroupName = value;}}
	public string HangerUIMenuAcceptSoundGroupName { get { return hangerUIMenuAcceptSoundGroupName;} set{hangerUIMenuAcceptSoundGroupName = value;}}
	/// <summary>
	/// The Mech and Map properties are listed in the opposite order to their fields. Each still
	/// wraps the field with the same name.
	/// </summary>
	public string HangerUIMechScreenInSoundGroupName { get { return hangerUIMechScreenInSoundGroupName;} set{hangerUIMechScreenInSoundGroupName = value;}}
	public string HangerUIMapScreenInSoundGroupName { get { return hangerUIMapScreenInSoundGroupName;} set{hangerUIMapScreenInSoundGroupName = value;}}
	public string HangerAmbientSoundsSoundGroupName { get { return hangerAmbientSoundsSoundGroupName;} set{hangerAmbientSoundsSoundGroupName = value;}}
	public string DialogueTopTextEnterSoundGroupName { get { return dialogueTopTextEnterSoundGroupName;} set{dialogueTopTextEnterSoundGroupName = value;}}
	public string DialoguePortraitsJoinSoundGroupName { get { return dialoguePortraitsJoinSoundGroupName;} set{dialoguePortraitsJoinSoundGroupName = value;}}
	public string DialogueIncomingTextLoopSoundGroupName { get { return dialogueIncomingTextLoopSoundGroupName;} set{dialogueIncomingTextLoopSoundGroupName = value;}}
	public string DialogueIncomingTextEndSoundGroupName { get { return dialogueIncomingTextEndSoundGroupName;} set{dialogueIncomingTextEndSoundGroupName = value;}}
	public string DialogueOutgoingTextLoopSoundGroupName { get { return dialogueOutgoingTextLoopSoundGroupName;} set{dialogueOutgoingTextLoopSoundGroupName = value;}}
	public string DialogueOutgoingTextEndSoundGroupName { get { return dialogueOutgoingTextEndSoundGroupName;} set{dialogueOutgoingTextEndSoundGroupName = value;}}
	public string OnMatchLineBreakOffNodeFirstSoundGroupName { get { return onMatchLineBreakOffNodeFirstSoundGroupName;} set{onMatchLineBreakOffNodeFirstSoundGroupName = value;}}
	public string OnMatchLineBreakOffNodeSoundGroupName { get { return onMatchLineBreakOffNodeSoundGroupName;} set{onMatchLineBreakOffNodeSoundGroupName = value;}}
	public string OnMatchLineBreakOffNodeLastSoundGroupName { get { return onMatchLineBreakOffNodeLastSoundGroupName;} set{onMatchLineBreakOffNodeLastSoundGroupName = value;}}
	public string OnLastNodeConsumedSoundGroupName { get { return onLastNodeConsumedSoundGroupName;} set{onLastNodeConsumedSoundGroupName = value;}}
	public string OnEnergyNodeConsumedSoundGroupName { get { return onEnergyNodeConsumedSoundGroupName;} set{onEnergyNodeConsumedSoundGroupName = value;}}
	public string OnAmmoNodeConsumedSoundGroupName { get { return onAmmoNodeConsumedSoundGroupName;} set{onAmmoNodeConsumedSoundGroupName = value;}}
	public string OnCoolantNodeConsumedSoundGroupName { get { return onCoolantNodeConsumedSoundGroupName;} set{onCoolantNodeConsumedSoundGroupName = value;}}
	public string OnRepairNodeConsumedSoundGroupName { get { return onRepairNodeConsumedSoundGroupName;} set{onRepairNodeConsumedSoundGroupName = value;}}
	public string OnScrapNodeConsumedSoundGroupName { get { return onScrapNodeConsumedSoundGroupName;} set{onScrapNodeConsumedSoundGroupName = value;}}
	public string OnLinkNodeConsumedSoundGroupName { get { return onLinkNodeConsumedSoundGroupName;} set{onLinkNodeConsumedSoundGroupName = value;}}
	public string OnOverdriveNodeConsumedSoundGroupName { get { return onOverdriveNodeConsumedSoundGroupName;} set{onOverdriveNodeConsumedSoundGroupName = value;}}
	public string OnMissionResourcesNodeConsumedSoundGroupName { get { return onMissionResourcesNodeConsumedSoundGroupName;} set{onMissionResourcesNodeConsumedSoundGroupName = value;}}
	public string OnEnergyNodeAddedToChainSoundGroupName { get { return onEnergyNodeAddedToChainSoundGroupName;} set{onEnergyNodeAddedToChainSoundGroupName = value;}}
	public string OnAmmoNodeAddedToChainSoundGroupName { get { return onAmmoNodeAddedToChainSoundGroupName;} set{onAmmoNodeAddedToChainSoundGroupName = value;}}
	public string OnCoolantNodeAddedToChainSoundGroupName { get { return onCoolantNodeAddedToChainSoundGroupName;} set{onCoolantNodeAddedToChainSoundGroupName = value;}}
	public string OnRepairNodeAddedToChainSoundGroupName { get { return onRepairNodeAddedToChainSoundGroupName;} set{onRepairNodeAddedToChainSoundGroupName = value;}}
	public string OnScrapNodeAddedToChainSoundGroupName { get { return onScrapNodeAddedToChainSoundGroupName;} set{onScrapNodeAddedToChainSoundGroupName = value;}}
	public string OnLinkNodeAddedToChainSoundGroupName { get { return onLinkNodeAddedToChainSoundGroupName;} set{onLinkNodeAddedToChainSoundGroupName = value;}}
	public string OnOverdriveNodeAddedToChainSoundGroupName { get { return onOverdriveNodeAddedToChainSoundGroupName;} set{onOverdriveNodeAddedToChainSoundGroupName = value;}}
	public string OnMissionResourcesNodeAddedToChainSoundGroupName { get { return onMissionResourcesNodeAddedToChainSoundGroupName;} set{onMissionResourcesNodeAddedToChainSoundGroupName = value;}}
	public string OnEnergyNodeRemovedFromChainSoundGroupName { get { return onEnergyNodeRemovedFromChainSoundGroupName;} set{onEnergyNodeRemovedFromChainSoundGroupName = value;}}
	public string OnAmmoNodeRemovedFromChainSoundGroupName { get { return onAmmoNodeRemovedFromChainSoundGroupName;} set{onAmmoNodeRemovedFromChainSoundGroupName = value;}}
	public string OnCoolantNodeRemovedFromChainSoundGroupName { get { return onCoolantNodeRemovedFromChainSoundGroupName;} set{onCoolantNodeRemovedFromChainSoundGroupName = value;}}
	public string OnRepairNodeRemovedFromChainSoundGroupName { get { return onRepairNodeRemovedFromChainSoundGroupName;} set{onRepairNodeRemovedFromChainSoundGroupName = value;}}
	public string OnScrapNodeRemovedFromChainSoundGroupName { get { return onScrapNodeRemovedFromChainSoundGroupName;} set{onScrapNodeRemovedFromChainSoundGroupName = value;}}
	public string OnLinkNodeRemovedFromChainSoundGroupName { get { return onLinkNodeRemovedFromChainSoundGroupName;} set{onLinkNodeRemovedFromChainSoundGroupName = value;}}
	public string OnOverdriveNodeRemovedFromChainSoundGroupName { get { return onOverdriveNodeRemovedFromChainSoundGroupName;} set{onOverdriveNodeRemovedFromChainSoundGroupName = value;}}
	public string OnMissionResourcesNodeRemovedFromChainSoundGroupName { get { return onMissionResourcesNodeRemovedFromChainSoundGroupName;} set{onMissionResourcesNodeRemovedFromChainSoundGroupName = value;}}
	public string OnNodeRestockedNormalSoundGroupName { get { return onNodeRestockedNormalSoundGroupName;} set{onNodeRestockedNormalSoundGroupName = value;}}
	public string OnNodeRestockFinalSoundGroupName { get { return onNodeRestockFinalSoundGroupName;} set{onNodeRestockFinalSoundGroupName = value;}}
	public string OnPlayerTurnStartSoundGroupName { get { return onPlayerTurnStartSoundGroupName;} set{onPlayerTurnStartSoundGroupName = value;}}
	public string OnEnemyTurnStartSoundGroupName { get { return onEnemyTurnStartSoundGroupName;} set{onEnemyTurnStartSoundGroupName = value;}}
	/// <summary>
	/// These properties keep the unsuffixed field names apart from the capital first letter. Their
	/// GameSFX counterparts are the underscore forms.
	/// </summary>
	public string FrontEndTutorialToggleOn { get { return frontEndTutorialToggleOn;} set{frontEndTutorialToggleOn = value;}}
	public string FrontEndTutorialToggleOff { get { return frontEndTutorialToggleOff;} set{frontEndTutorialToggleOff = value;}}
	public string TopBarSettingsButton { get { return topBarSettingsButton;} set{topBarSettingsButton = value;}}
	public string TopBarFrontQuitGameButton { get { return topBarFrontQuitGameButton;} set{topBarFrontQuitGameButton = value;}}
	public string TopBarHangerBackToTitleButton { get { return topBarHangerBackToTitleButton;} set{topBarHangerBackToTitleButton = value;}}
	public string SettingsDialogueSaveButton { get { return settingsDialogueSaveButton;} set{settingsDialogueSaveButton = value;}}
	public string SettingsDialogueBackButton { get { return settingsDialogueBackButton;} set{settingsDialogueBackButton = value;}}
	public string SettingsDialogueShowCredits { get { return settingsDialogueShowCredits;} set{settingsDialogueShowCredits = value;}}
	public string FrontEndPlayGameButton { get { return frontEndPlayGameButton;} set{frontEndPlayGameButton = value;}}
	public string FrontEndContinueGameButton { get { return frontEndContinueGameButton;} set{frontEndContinueGameButton = value;}}
	public string FrontEndGlobalUnlockButton { get { return frontEndGlobalUnlockButton;} set{frontEndGlobalUnlockButton = value;}}
	public string CommanderDialogueCommanderButton { get { return commanderDialogueCommanderButton;} set{commanderDialogueCommanderButton = value;}}
	public string CommanderDialogueBackButton { get { return commanderDialogueBackButton;} set{commanderDialogueBackButton = value;}}
	public string CommanderDialogueSelectButton { get { return commanderDialogueSelectButton;} set{commanderDialogueSelectButton = value;}}
	public string IroncastDialogueIroncastButton { get { return ironcastDialogueIroncastButton;} set{ironcastDialogueIroncastButton = value;}}
	public string IroncastDialogueBackButton { get { return ironcastDialogueBackButton;} set{ironcastDialogueBackButton = value;}}
	public string IroncastDialogueStartGame { get { return ironcastDialogueStartGame;} set{ironcastDialogueStartGame = value;}}
	public string CreditsDialogueBackButton { get { return creditsDialogueBackButton;} set{creditsDialogueBackButton = value;}}
	public string QuitGameDialogueCancelButton { get { return quitGameDialogueCancelButton;} set{quitGameDialogueCancelButton = value;}}
	public string QuitGameDialogueQuitButton { get { return quitGameDialogueQuitButton;} set{quitGameDialogueQuitButton = value;}}
	public string BackToTitleDialogueCancelButton { get { return backToTitleDialogueCancelButton;} set{backToTitleDialogueCancelButton = value;}}
	public string BackToTitleDialogueQuit { get { return backToTitleDialogueQuit;} set{backToTitleDialogueQuit = value;}}
	public string SkipTutorialDialogueCancelButton { get { return skipTutorialDialogueCancelButton;} set{skipTutorialDialogueCancelButton = value;}}
	public string SkipTutorialDialogueSkip { get { return skipTutorialDialogueSkip;} set{skipTutorialDialogueSkip = value;}}
	public string BackToTitleFromBattleCancelButton { get { return backToTitleFromBattleCancelButton;} set{backToTitleFromBattleCancelButton = value;}}
	public string BackToTitleFromBattleBackToTitle { get { return backToTitleFromBattleBackToTitle;} set{backToTitleFromBattleBackToTitle = value;}}
	public string QuitFromBattleCancelButton { get { return quitFromBattleCancelButton;} set{quitFromBattleCancelButton = value;}}
	public string QuitFromBattleQuit { get { return quitFromBattleQuit;} set{quitFromBattleQuit = value;}}
	public string GlobalUnlocksDialogueBackButton { get { return globalUnlocksDialogueBackButton;} set{globalUnlocksDialogueBackButton = value;}}
	public string GenericScrollingSound { get { return genericScrollingSound;} set{genericScrollingSound = value;}}
	public string HangerUISelectMissionButton { get { return hangerUISelectMissionButton;} set{hangerUISelectMissionButton = value;}}
	public string HangerUIMapSelectMissionFromMap { get { return hangerUIMapSelectMissionFromMap;} set{hangerUIMapSelectMissionFromMap = value;}}
	public string HangerUIMapSwapSelectedMission { get { return hangerUIMapSwapSelectedMission;} set{hangerUIMapSwapSelectedMission = value;}}
	public string HangerUIMapCloseSelectedMission { get { return hangerUIMapCloseSelectedMission;} set{hangerUIMapCloseSelectedMission = value;}}
	public string StoryUINextButton { get { return storyUINextButton;} set{storyUINextButton = value;}}
	public string StoryUIBackButton { get { return storyUIBackButton;} set{storyUIBackButton = value;}}
	public string StoryUISkipButton { get { return storyUISkipButton;} set{storyUISkipButton = value;}}
	public string BattleUIPauseButton { get { return battleUIPauseButton;} set{battleUIPauseButton = value;}}
	public string PauseMenuSettingsButton { get { return pauseMenuSettingsButton;} set{pauseMenuSettingsButton = value;}}
	public string PauseMenuResumeButton { get { return pauseMenuResumeButton;} set{pauseMenuResumeButton = value;}}
	public string PauseMenuQuitToTitleButton { get { return pauseMenuQuitToTitleButton;} set{pauseMenuQuitToTitleButton = value;}}
	public string PauseMenuQuitGameButton { get { return pauseMenuQuitGameButton;} set{pauseMenuQuitGameButton = value;}}
	public string LoadingScreenOpen { get { return loadingScreenOpen;} set{loadingScreenOpen = value;}}
	public string LoadingScreenClose { get { return loadingScreenClose;} set{loadingScreenClose = value;}}
	public string LoadingScreenCogLoop { get { return loadingScreenCogLoop;} set{loadingScreenCogLoop = value;}}
	public string TurnTimerTickLastTenSec { get { return turnTimerTickLastTenSec;} set{turnTimerTickLastTenSec = value;}}
	public string TurnTimerTickLastThreeSec { get { return turnTimerTickLastThreeSec;} set{turnTimerTickLastThreeSec = value;}}
	public string GameOverSting { get { return gameOverSting;} set{gameOverSting = value;}}
	/// <summary>
	/// From here the property names keep the Name suffix of their fields.
	/// MissionSuccess_XPBarFillName keeps its underscore too.
	/// </summary>
	public string MissionSuccessIntroStingName { get { return missionSuccessIntroStingName;} set{missionSuccessIntroStingName = value;}}
	public string MissionSuccessLevelUpPart1Name { get { return missionSuccessLevelUpPart1Name;} set{missionSuccessLevelUpPart1Name = value;}}
	public string MissionSuccessLevelUpPart2AName { get { return missionSuccessLevelUpPart2AName;} set{missionSuccessLevelUpPart2AName = value;}}
	public string MissionSuccessLevelUpPart2BName { get { return missionSuccessLevelUpPart2BName;} set{missionSuccessLevelUpPart2BName = value;}}
	public string MissionSuccessLevelUpTextInName { get { return missionSuccessLevelUpTextInName;} set{missionSuccessLevelUpTextInName = value;}}
	public string MissionSuccessLevelUpTextOutAName { get { return missionSuccessLevelUpTextOutAName;} set{missionSuccessLevelUpTextOutAName = value;}}
	public string MissionSuccessLevelUpTextOutBName { get { return missionSuccessLevelUpTextOutBName;} set{missionSuccessLevelUpTextOutBName = value;}}
	public string MissionSuccess_XPBarFillName { get { return missionSuccess_XPBarFillName;} set{missionSuccess_XPBarFillName = value;}}
	public string PlayerLevelUpRewardDialogOpenName { get { return playerLevelUpRewardDialogOpenName;} set{playerLevelUpRewardDialogOpenName = value;}}
	public string GlobalAwardDialogNormalName { get { return globalAwardDialogNormalName;} set{globalAwardDialogNormalName = value;}}
	public string GlobalAwardDialogSpecialName { get { return globalAwardDialogSpecialName;} set{globalAwardDialogSpecialName = value;}}
	public string CommonResultsScreenNumberTickerName { get { return commonResultsScreenNumberTickerName;} set{commonResultsScreenNumberTickerName = value;}}
	public string BattleUIOpenAbilitiesMenu { get { return battleUIOpenAbilitiesMenu;} set{battleUIOpenAbilitiesMenu = value;}}
	public string BattleUICloseAbilitiesMenu { get { return battleUICloseAbilitiesMenu;} set{battleUICloseAbilitiesMenu = value;}}
	public string BattleUIOpenAimingMenu { get { return battleUIOpenAimingMenu;} set{battleUIOpenAimingMenu = value;}}
	public string BattleUIClostAimingMenu { get { return battleUIClostAimingMenu;} set{battleUIClostAimingMenu = value;}}
	public string BattleUITargetButtonClicked { get { return battleUITargetButtonClicked;} set{battleUITargetButtonClicked = value;}}
	public string BattleUIMatchGridDeactivated { get { return battleUIMatchGridDeactivated;} set{battleUIMatchGridDeactivated = value;}}
	public string BattleUIRepairWeaponButtonClicked { get { return battleUIRepairWeaponButtonClicked;} set{battleUIRepairWeaponButtonClicked = value;}}
	public string BattleUIRepairShieldButtonClicked { get { return battleUIRepairShieldButtonClicked;} set{battleUIRepairShieldButtonClicked = value;}}
	public string BattleUIRepairDrivesButtonClicked { get { return battleUIRepairDrivesButtonClicked;} set{battleUIRepairDrivesButtonClicked = value;}}
	public string HangerUIPurchaseItemButtonClicked { get { return hangerUIPurchaseItemButtonClicked;} set{hangerUIPurchaseItemButtonClicked = value;}}

	
	#endregion
	
	/// <summary>
	/// Selects which playlist name GetNameOfMusicPlaylist returns. Members have implicit values
	/// from 0, so TitleScreenPlaylist is 0 and ResultScreenTensionLoopPlaylist is 6.
	/// </summary>
	public enum GameMusicPlaylist
	{
		TitleScreenPlaylist,
		HangarPlaylist,
		BattlePlaylist,
		BossPlaylist,
		DialoguePlaylist,
		TutorialPlaylist,
		ResultScreenTensionLoopPlaylist,
		/// <summary>
		/// Has no switch case, so passing it gives an empty name and a no-op. Its implicit value is
		/// 7, the number of real playlists before it. Keeping it last keeps that value equal to the
		/// count.
		/// </summary>
		TotalNumPlayLists,
	}
	
	/// <summary>
	/// Selects a sound group name in GetNameOfSFX. Values are implicit and sequential from 0, so
	/// inserting a member anywhere but the end shifts every later value. Anything that stores these
	/// as integers, such as Unity-serialized enum fields, would then point at different sounds.
	/// </summary>
	public enum GameSFX
	{
		GenericUIButtonPressedA,
		GenericUIButtonPressedB,
		GenericUIButtonPressedC,
		BattleUISystemButtonPressed,
		BattleUISystemButtonEnabled,
		BattleUIRepairButtonPressed,
		BattleUIRepairButtonEnabled,
		HangerUIPickUpItemToEquip,
		HangerUIDropItemOnEquipSlot,
		HangerUIAcceptMission,
		HangerUIMenuIn,
		HangerUIMenuOut,
		HangerUIMenuAccept,
		HangerUIMapScreenIn,
		HangerUIMechScreenIn,
		HangerAmbientSounds,
		DialogueTopTextEnter,
		DialoguePortraitsJoin,
		DialogueIncomingTextLoop,
		DialogueIncomingTextEnd,
		DialogueOutgoingTextLoop,
		DialogueOutgoingTextEnd,
		OnMatchLineBreakOffNodeFirst,
		OnMatchLineBreakOffNode,
		OnMatchLineBreakOffNodeLast,
		OnLastNodeConsumed,
		OnEnergyNodeConsumed,
		OnAmmoNodeConsumed,
		OnCoolantNodeConsumed,
		OnRepairNodeConsumed,
		OnScrapNodeConsumed,
		OnLinkNodeConsumed,
		OnOverdriveNodeConsumed,
		OnMissionResourcesNodeConsumed,
		OnEnergyNodeAddedToChain,
		OnAmmoNodeAddedToChain,
		OnCoolantNodeAddedToChain,
		OnRepairNodeAddedToChain,
		OnScrapNodeAddedToChain,
		OnLinkNodeAddedToChain,
		OnOverdriveNodeAddedToChain,
		OnMissionResourcesNodeAddedToChain,
		OnEnergyNodeRemovedFromChain,
		OnAmmoNodeRemovedFromChain,
		OnCoolantNodeRemovedFromChain,
		OnRepairNodeRemovedFromChain,
		OnScrapNodeRemovedFromChain,
		OnLinkNodeRemovedFromChain,
		OnOverdriveNodeRemovedFromChain,
		OnMissionResourcesNodeRemovedFromChain,
		OnNodeRestockedNormal,
		OnNodeRestockFinal,
		OnPlayerTurnStart,
		OnEnemyTurnStart,
		FrontEnd_TutorialToggleOn,
		FrontEnd_TutorialToggleOff,
		TopBar_SettingsButton,
		TopBar_Front_QuitGameButton,
		TopBar_Hanger_BackToTitleButton,
		SettingsDialogue_SaveButton,
		SettingsDialogue_BackButton,
		SettingsDialogue_ShowCredits,
		FrontEnd_PlayGameButton,
		FrontEnd_ContinueGameButton,
		FrontEnd_GlobalUnlockButton,
		CommanderDialogue_CommanderButton,
		CommanderDialogue_BackButton,
		CommanderDialogue_SelectButton,
		IroncastDialogue_IroncastButton,
		IroncastDialogue_BackButton,
		IroncastDialogue_StartGame,
		CreditsDialogue_BackButton,
		QuitGameDialogue_CancelButton,
		QuitGameDialogue_QuitButton,
		BackToTitleDialogue_CancelButton,
		BackToTitleDialogue_Quit,
		SkipTutorialDialogue_CancelButton,
		SkipTutorialDialogue_Skip,
		BackToTitleFromBattle_CancelButton,
		BackToTitleFromBattle_BackToTitle,
		QuitFromBattle_CancelButton,
		QuitFromBattle_Quit,
		GlobalUnlocksDialogue_BackButton,
		GenericScrollingSound,
		HangerUI_SelectMissionButton,
		HangerUIMap_SelectMissionFromMap,
		HangerUIMap_SwapSelectedMission,
		HangerUIMap_CloseSelectedMission,
		StoryUI_NextButton,
		StoryUI_BackButton,
		StoryUI_SkipButton,
		BattleUI_PauseButton,
		PauseMenu_SettingsButton,
		PauseMenu_ResumeButton,
		PauseMenu_QuitToTitleButton,
		PauseMenu_QuitGameButton,
		LoadingScreen_Open,
		LoadingScreen_Close,
		LoadingScreen_CogLoop,
		TurnTimerTick_LastTenSec,
		TurnTimerTick_LastThreeSec,
		GameOver_Sting,
		MissionSuccess_IntroSting,
		MissionSuccess_LevelUpPart1,
		MissionSuccess_LevelUpPart2_A,
		MissionSuccess_LevelUpPart2_B,
		MissionSuccess_LevelUpTextIn,
		MissionSuccess_LevelUpTextOut_A,
		MissionSuccess_LevelUpTextOut_B,
		PlayerLevelUpRewardDialogOpen,
		MissionSuccess_XPBarFill,
		GlobalAwardDialog_Normal,
		GlobalAwardDialog_Special,
		CommonResultsScreen_NumberTicker,
		BattleUI_OpenAbilitiesMenu,
		BattleUI_CloseAbilitiesMenu,
		BattleUI_OpenAimingMenu,
		/// <summary>
		/// Maps to the property BattleUIClostAimingMenu; the spelling matches on both sides, so the
		/// pair must be renamed together if at all.
		/// </summary>
		BattleUI_ClostAimingMenu,
		BattleUI_TargetButtonClicked,
		BattleUI_MatchGridDeactivated,
		BattleUI_RepairWeaponButtonClicked,
		BattleUI_RepairShieldButtonClicked,
		BattleUI_RepairDrivesButtonClicked,
		HangerUI_PurchaseItem,
		/// <summary>
		/// Count sentinel with no case in GetNameOfSFX. Its value equals the number of members
		/// above it, and PlaySound called with it returns null without playing anything.
		/// </summary>
		TotalNumGameSFXs,
	}
	
	/// <summary>
	/// Resolves the name through the current campaign's settings, then plays it at volume 1 through
	/// the string overloads. CampaignData.CurrentCampaign and its CampaignSoundSettings are
	/// dereferenced without a check, so both must be non-null here. Example:
	/// PlaySound(GameSFX.OnAmmoNodeConsumed) reads OnAmmoNodeConsumedSoundGroupName; if that is
	/// empty, the chain ends with a null result and no sound.
	/// </summary>
	public static PlaySoundResult PlaySound(GameSFX gameSFX)
	{
		return PlaySound(CampaignData.CurrentCampaign.CampaignSoundSettings.GetNameOfSFX(gameSFX));
	}
	
	/// <summary>
	/// Same campaign lookup as the one-argument overload. volumePercentage is passed through
	/// untouched, and this class applies no clamping or scaling to it.
	/// </summary>
	public static PlaySoundResult PlaySound(GameSFX gameSFX, float volumePercentage)
	{
		return PlaySound(CampaignData.CurrentCampaign.CampaignSoundSettings.GetNameOfSFX(gameSFX), volumePercentage);
	}
	
	/// <summary>
	/// For callers that already hold a sound group name; skips the campaign lookup and uses a
	/// volume of 1.0.
	/// </summary>
	public static PlaySoundResult PlaySound(string masteraudioSoundGroupName)
	{
		return PlaySound(masteraudioSoundGroupName, 1.0f);
	}
	
	/// <summary>
	/// The overload every other PlaySound ends in. It returns MasterAudio's PlaySoundResult, or
	/// null when the name is null or empty or when MasterAudio itself returns null. Callers must
	/// therefore check the result before using it.
	/// </summary>
	public static PlaySoundResult PlaySound(string masteraudioSoundGroupName, float volumePercentage)
	{
		// Stops unset asset entries here, so an unassigned sound is skipped quietly instead of
		// being sent to MasterAudio by an empty name.
		if(string.IsNullOrEmpty(masteraudioSoundGroupName))
		{
			return null;	
		}
			
		// The same name and volume go straight through. Group lookup, variation choice and
		// playback all happen inside MasterAudio.
		PlaySoundResult result = MasterAudio.PlaySound(masteraudioSoundGroupName, volumePercentage);
		// Both checks are needed, because the result may be null and a non-null result may have no
		// acting variation.
		if(result != null)
		{
			if(result.ActingVariation != null)
			{
				// Sets the stereo pan of the playing variation's audio source to centre: 0 on the
				// -1 (left) to 1 (right) scale. This overrides whatever pan the variation carried
				// and happens after playback has started, on every call that yields a variation.
				result.ActingVariation.VarAudio.pan = 0f;
			}
		}
		
		// Returned even when the pan step was skipped, so callers get the result whenever
		// MasterAudio produced one.
		return result;
	}
	
	/// <summary>
	/// Uses a fade time of 0, so the playlist volume is set to full at once before the change.
	/// </summary>
	public static void ChangePlaylist(GameMusicPlaylist musicPlaylist) 
	{
		ChangePlaylist(musicPlaylist, 0f);
	}
	
	/// <summary>
	/// Looks up the playlist name through the current campaign's settings, fades playlist volume to
	/// 1 over fadeInTime, then changes to the named playlist. Example:
	/// ChangePlaylist(GameMusicPlaylist.BattlePlaylist, 2f) starts a 2-second fade to full volume,
	/// switches to BattlePlaylistName and calls TriggerRandomPlaylistClip. Any other playlist skips
	/// that last step.
	/// </summary>
	public static void ChangePlaylist(GameMusicPlaylist musicPlaylist, float fadeInTime) 
	{
		string playlisName = CampaignData.CurrentCampaign.CampaignSoundSettings.GetNameOfMusicPlaylist(musicPlaylist);
		
		// A null or empty name leaves the current music and its volume untouched, because this
		// return comes before any MasterAudio call.
		if(string.IsNullOrEmpty(playlisName))
		{
			return;
		}
		
		// Volume is restored before the change, so a playlist that was faded down earlier is
		// brought back to full instead of starting the new music at the lowered level.
		MasterAudio.FadePlaylistToVolume(1f, fadeInTime);
		MasterAudio.ChangePlaylistByName(playlisName, true);
		
		// Only the battle playlist gets a random clip triggered after the switch. The others are
		// left as ChangePlaylistByName leaves them.
		if(musicPlaylist == GameMusicPlaylist.BattlePlaylist)
		{
			MasterAudio.TriggerRandomPlaylistClip();
		}
	}
	
	/// <summary>
	/// Reports whether the playlist controller's current playlist is the one MasterAudio grabs for
	/// this enum's configured name. A null or empty name returns false without touching
	/// MasterAudio. MasterAudio.OnlyPlaylistController is dereferenced directly, so it must exist
	/// whenever a name is set.
	/// </summary>
	public static bool IsPlaylistPlaying(GameMusicPlaylist musicPlaylist) 
	{
		string playlisName = CampaignData.CurrentCampaign.CampaignSoundSettings.GetNameOfMusicPlaylist(musicPlaylist);
		
		if(string.IsNullOrEmpty(playlisName))
		{
			return false;
		}
		
		// A match requires the configured name to resolve through GrabPlaylist to the same
		// playlist the controller reports as current. A name that differs only in spelling from
		// the running playlist's name gives false.
		return (MasterAudio.OnlyPlaylistController.CurrentPlaylist == MasterAudio.GrabPlaylist(playlisName, true));
	}	
	
	#region XML to data mappings / API
	/// <summary>
	/// Maps a GameMusicPlaylist value to its name property. There is no default case, so
	/// TotalNumPlayLists, or any integer cast to the enum outside its members, keeps the initial
	/// string.Empty. ChangePlaylist and IsPlaylistPlaying treat that as no playlist.
	/// </summary>
	public string GetNameOfMusicPlaylist(GameMusicPlaylist musicPlaylist)
	{
		// The starting value is also the result for any value the switch does not list.
		string playlisName = string.Empty;
		
		switch(musicPlaylist)
		{
			case GameMusicPlaylist.TitleScreenPlaylist:
			playlisName = TitleScreenPlaylistName;
			break;
			
			case GameMusicPlaylist.HangarPlaylist:
			playlisName = HangarPlaylistName;
			break;
			
			// This name is also the one ChangePlaylist follows with a random clip trigger.
			case GameMusicPlaylist.BattlePlaylist:
			playlisName = BattlePlaylistName;
			break;
			
			case GameMusicPlaylist.BossPlaylist:
			playlisName = BossPlaylistName;
			break;
			
			case GameMusicPlaylist.DialoguePlaylist:
			playlisName = DialoguePlaylistName;
			break;	
			
			case GameMusicPlaylist.TutorialPlaylist:
			playlisName = TutorialPlaylistName;
			break;
			
			case GameMusicPlaylist.ResultScreenTensionLoopPlaylist:
			playlisName = ResultScreenTensionLoopPlaylistName;
			break;
		}
		
		// May be null if a setter assigned null; both callers guard with IsNullOrEmpty.
		return playlisName;
	}
	
	/// <summary>
	/// Maps each listed GameSFX value to its property, reading through properties so runtime setter
	/// changes apply. Values without a case, such as TotalNumGameSFXs or an out-of-range cast,
	/// return string.Empty, which PlaySound turns into a null result. A property holding null is
	/// returned as null, and PlaySound skips that as well.
	/// </summary>
	public string GetNameOfSFX(GameSFX gameSFX)
	{
		// Stays empty for any value no case matches, which makes the sound silent rather than an
		// error.
		string sfxName = string.Empty;
		
		switch(gameSFX)
		{
			// Cases follow the enum's order, one assignment and break each. A new GameSFX member
			// needs its own case here, or it silently resolves to an empty name.
			case GameSFX.GenericUIButtonPressedA:
			sfxName = GenericUIButtonPressedASoundGroupName;
			break;
			
			case GameSFX.GenericUIButtonPressedB:
			sfxName = GenericUIButtonPressedBSoundGroupName;
			break;
			
			case GameSFX.GenericUIButtonPressedC:
			sfxName = GenericUIButtonPressedCSoundGroupName;
			break;																																	
			
			case GameSFX.BattleUISystemButtonPressed:
			sfxName = BattleUISystemButtonPressedSoundGroupName;
			break;
			
			case GameSFX.BattleUISystemButtonEnabled:
			sfxName = BattleUISystemButtonEnabledSoundGroupName;
			break;
			
			case GameSFX.BattleUIRepairButtonPressed:
			sfxName = BattleUIRepairButtonPressedSoundGroupName;
			break;
			
			case GameSFX.BattleUIRepairButtonEnabled:
			sfxName = BattleUIRepairButtonEnabledSoundGroupName;
			break;

			// Hangar cases. The Map and Mech cases further down are in enum order, not in property
			// order.
			case GameSFX.HangerUIPickUpItemToEquip:
			sfxName = HangerUIPickUpItemToEquipSoundGroupName;
			break;
			
			
			case GameSFX.HangerUIDropItemOnEquipSlot:
			sfxName = HangerUIDropItemOnEquipSlotSoundGroupName;
			break;
			
			case GameSFX.HangerUIAcceptMission:
			sfxName = HangerUIAcceptMissionSoundGroupName;
			break;
			
			case GameSFX.HangerUIMenuIn:
			sfxName = HangerUIMenuInSoundGroupName;
			break;
			
			case GameSFX.HangerUIMenuOut:
			sfxName = HangerUIMenuOutSoundGroupName;
			break;
			
			case GameSFX.HangerUIMenuAccept:
			sfxName = HangerUIMenuAcceptSoundGroupName;
			break;						
			
			case GameSFX.HangerUIMapScreenIn:
			sfxName = HangerUIMapScreenInSoundGroupName;
			break;
			
			case GameSFX.HangerUIMechScreenIn:
			sfxName = HangerUIMechScreenInSoundGroupName;
			break;
			
			case GameSFX.HangerAmbientSounds:
			sfxName = HangerAmbientSoundsSoundGroupName;
			break;
			
			case GameSFX.DialogueTopTextEnter:
			sfxName = DialogueTopTextEnterSoundGroupName;
			break;
			
			
			
			case GameSFX.DialoguePortraitsJoin:
			sfxName = DialoguePortraitsJoinSoundGroupName;
			break;
			
			// The Loop and End cases return independent groups; the caller plays them as separate
			// PlaySound calls.
			case GameSFX.DialogueIncomingTextLoop:
			sfxName = DialogueIncomingTextLoopSoundGroupName;
			break;
			
			case GameSFX.DialogueIncomingTextEnd:
			sfxName = DialogueIncomingTextEndSoundGroupName;
			break;
			
			case GameSFX.DialogueOutgoingTextLoop:
			sfxName = DialogueOutgoingTextLoopSoundGroupName;
			break;
			
			case GameSFX.DialogueOutgoingTextEnd:
			sfxName = DialogueOutgoingTextEndSoundGroupName;
			break;
			
			
			
			// The three match-line variants map one to one; which one applies is decided by
			// whoever passes the GameSFX value.
			case GameSFX.OnMatchLineBreakOffNodeFirst:
			sfxName = OnMatchLineBreakOffNodeFirstSoundGroupName;
			break;
			
			case GameSFX.OnMatchLineBreakOffNode:
			sfxName = OnMatchLineBreakOffNodeSoundGroupName;
			break;
			
			case GameSFX.OnMatchLineBreakOffNodeLast:
			sfxName = OnMatchLineBreakOffNodeLastSoundGroupName;
			break;
			
			case GameSFX.OnLastNodeConsumed:
			sfxName = OnLastNodeConsumedSoundGroupName;
			break;
			
			// The consumed cases follow the same eight node kinds as the added and removed groups
			// below. Example: GameSFX.OnCoolantNodeConsumed returns
			// OnCoolantNodeConsumedSoundGroupName.
			case GameSFX.OnEnergyNodeConsumed:
			sfxName = OnEnergyNodeConsumedSoundGroupName;
			break;
			
			case GameSFX.OnAmmoNodeConsumed:
			sfxName = OnAmmoNodeConsumedSoundGroupName;
			break;
			
			case GameSFX.OnCoolantNodeConsumed:
			sfxName = OnCoolantNodeConsumedSoundGroupName;
			break;
			
			case GameSFX.OnRepairNodeConsumed:
			sfxName = OnRepairNodeConsumedSoundGroupName;
			break;
			
			case GameSFX.OnScrapNodeConsumed:
			sfxName = OnScrapNodeConsumedSoundGroupName;
			break;
			
			case GameSFX.OnLinkNodeConsumed:
			sfxName = OnLinkNodeConsumedSoundGroupName;
			break;
			
			case GameSFX.OnOverdriveNodeConsumed:
			sfxName = OnOverdriveNodeConsumedSoundGroupName;
			break;
			
			case GameSFX.OnMissionResourcesNodeConsumed:
			sfxName = OnMissionResourcesNodeConsumedSoundGroupName;
			break;
			
			
			
			// Added-to-chain cases for the same eight node kinds.
			case GameSFX.OnEnergyNodeAddedToChain:
			sfxName = OnEnergyNodeAddedToChainSoundGroupName;
			break;
			
			case GameSFX.OnAmmoNodeAddedToChain:
			sfxName = OnAmmoNodeAddedToChainSoundGroupName;
			break;
			
			case GameSFX.OnCoolantNodeAddedToChain:
			sfxName = OnCoolantNodeAddedToChainSoundGroupName;
			break;
			
			case GameSFX.OnRepairNodeAddedToChain:
			sfxName = OnRepairNodeAddedToChainSoundGroupName;
			break;
			
			case GameSFX.OnScrapNodeAddedToChain:
			sfxName = OnScrapNodeAddedToChainSoundGroupName;
			break;
			
			case GameSFX.OnLinkNodeAddedToChain:
			sfxName = OnLinkNodeAddedToChainSoundGroupName;
			break;
			
			case GameSFX.OnOverdriveNodeAddedToChain:
			sfxName = OnOverdriveNodeAddedToChainSoundGroupName;
			break;
			
			case GameSFX.OnMissionResourcesNodeAddedToChain:
			sfxName = OnMissionResourcesNodeAddedToChainSoundGroupName;
			break;
			
			
			
			// Removed-from-chain cases for the same eight node kinds.
			case GameSFX.OnEnergyNodeRemovedFromChain:
			sfxName = OnEnergyNodeRemovedFromChainSoundGroupName;
			break;
			
			case GameSFX.OnAmmoNodeRemovedFromChain:
			sfxName = OnAmmoNodeRemovedFromChainSoundGroupName;
			break;
			
			case GameSFX.OnCoolantNodeRemovedFromChain:
			sfxName = OnCoolantNodeRemovedFromChainSoundGroupName;
			break;
			
			case GameSFX.OnRepairNodeRemovedFromChain:
			sfxName = OnRepairNodeRemovedFromChainSoundGroupName;
			break;
			
			case GameSFX.OnScrapNodeRemovedFromChain:
			sfxName = OnScrapNodeRemovedFromChainSoundGroupName;
			break;
			
			case GameSFX.OnLinkNodeRemovedFromChain:
			sfxName = OnLinkNodeRemovedFromChainSoundGroupName;
			break;
			
			case GameSFX.OnOverdriveNodeRemovedFromChain:
			sfxName = OnOverdriveNodeRemovedFromChainSoundGroupName;
			break;
			
			case GameSFX.OnMissionResourcesNodeRemovedFromChain:
			sfxName = OnMissionResourcesNodeRemovedFromChainSoundGroupName;
			break;
			
			
			
			// The two restock members map to the two restock properties.
			case GameSFX.OnNodeRestockedNormal:
			sfxName = OnNodeRestockedNormalSoundGroupName;
			break;
			
			case GameSFX.OnNodeRestockFinal:
			sfxName = OnNodeRestockFinalSoundGroupName;
			break;
			
			
			case GameSFX.OnPlayerTurnStart:
			sfxName = OnPlayerTurnStartSoundGroupName;
			break;
			
			case GameSFX.OnEnemyTurnStart:
			sfxName = OnEnemyTurnStartSoundGroupName;
			break;
			
			
			
			
			// From here the enum members carry underscores and the properties do not; for example,
			// TopBar_Front_QuitGameButton maps to TopBarFrontQuitGameButton.
			case GameSFX.FrontEnd_TutorialToggleOn:
			sfxName = FrontEndTutorialToggleOn;
			break;
			
			case GameSFX.FrontEnd_TutorialToggleOff:
			sfxName = FrontEndTutorialToggleOff;
			break;
			
			case GameSFX.TopBar_SettingsButton:
			sfxName = TopBarSettingsButton;
			break;
			
			case GameSFX.TopBar_Front_QuitGameButton:
			sfxName = TopBarFrontQuitGameButton;
			break;
			
			case GameSFX.TopBar_Hanger_BackToTitleButton:
			sfxName = TopBarHangerBackToTitleButton;
			break;
			
			case GameSFX.SettingsDialogue_SaveButton:
			sfxName = SettingsDialogueSaveButton;
			break;
			
			case GameSFX.SettingsDialogue_BackButton:
			sfxName = SettingsDialogueBackButton;
			break;
			
			case GameSFX.SettingsDialogue_ShowCredits:
			sfxName = SettingsDialogueShowCredits;
			break;
			
			case GameSFX.FrontEnd_PlayGameButton:
			sfxName = FrontEndPlayGameButton;
			break;
			
			case GameSFX.FrontEnd_ContinueGameButton:
			sfxName = FrontEndContinueGameButton;
			break;

			case GameSFX.FrontEnd_GlobalUnlockButton:
			sfxName = FrontEndGlobalUnlockButton;
			break;			
			
			case GameSFX.CommanderDialogue_CommanderButton:
			sfxName = CommanderDialogueCommanderButton;
			break;
			
			case GameSFX.CommanderDialogue_BackButton:
			sfxName = CommanderDialogueBackButton;
			break;
			
			case GameSFX.CommanderDialogue_SelectButton:
			sfxName = CommanderDialogueSelectButton;
			break;
			
			case GameSFX.IroncastDialogue_IroncastButton:
			sfxName = IroncastDialogueIroncastButton;
			break;
			
			case GameSFX.IroncastDialogue_BackButton:
			sfxName = IroncastDialogueBackButton;
			break;
			
			case GameSFX.IroncastDialogue_StartGame:
			sfxName = IroncastDialogueStartGame;
			break;
			
			case GameSFX.CreditsDialogue_BackButton:
			sfxName = CreditsDialogueBackButton;
			break;
			
			case GameSFX.QuitGameDialogue_CancelButton:
			sfxName = QuitGameDialogueCancelButton;
			break;
			
			case GameSFX.QuitGameDialogue_QuitButton:
			sfxName = QuitGameDialogueQuitButton;
			break;
			
			case GameSFX.BackToTitleDialogue_CancelButton:
			sfxName = BackToTitleDialogueCancelButton;
			break;
			
			case GameSFX.BackToTitleDialogue_Quit:
			sfxName = BackToTitleDialogueQuit;
			break;
			
			case GameSFX.SkipTutorialDialogue_CancelButton:
			sfxName = SkipTutorialDialogueCancelButton;
			break;
			
			case GameSFX.SkipTutorialDialogue_Skip:
			sfxName = SkipTutorialDialogueSkip;
			break;
			
			case GameSFX.BackToTitleFromBattle_CancelButton:
			sfxName = BackToTitleFromBattleCancelButton;
			break;
			
			case GameSFX.BackToTitleFromBattle_BackToTitle:
			sfxName = BackToTitleFromBattleBackToTitle;
			break;
			
			case GameSFX.QuitFromBattle_CancelButton:
			sfxName = QuitFromBattleCancelButton;
			break;
			
			case GameSFX.QuitFromBattle_Quit:
			sfxName = QuitFromBattleQuit;
			break;
			
			case GameSFX.GlobalUnlocksDialogue_BackButton:
			sfxName = GlobalUnlocksDialogueBackButton;
			break;
			
			// Here the unqualified GenericScrollingSound on the right names the property. The enum
			// member of the same name is reachable only as GameSFX.GenericScrollingSound.
			case GameSFX.GenericScrollingSound:
			sfxName = GenericScrollingSound;
			break;
			
			
			case GameSFX.HangerUI_SelectMissionButton:
			sfxName = HangerUISelectMissionButton;
			break;
			
			case GameSFX.HangerUIMap_SelectMissionFromMap:
			sfxName = HangerUIMapSelectMissionFromMap;
			break;
			
			case GameSFX.HangerUIMap_SwapSelectedMission:
			sfxName = HangerUIMapSwapSelectedMission;
			break;
			
			case GameSFX.HangerUIMap_CloseSelectedMission:
			sfxName = HangerUIMapCloseSelectedMission;
			break;															
			
			case GameSFX.StoryUI_NextButton:
			sfxName = StoryUINextButton;
			break;
			
			case GameSFX.StoryUI_BackButton:
			sfxName = StoryUIBackButton;
			break;
			
			case GameSFX.StoryUI_SkipButton:
			sfxName = StoryUISkipButton;
			break;																															
			
			
			
			case GameSFX.BattleUI_PauseButton:
			sfxName = BattleUIPauseButton;
			break;
			
			case GameSFX.PauseMenu_SettingsButton:
			sfxName = PauseMenuSettingsButton;
			break;
			
			case GameSFX.PauseMenu_ResumeButton:
			sfxName = PauseMenuResumeButton;
			break;
			
			case GameSFX.PauseMenu_QuitToTitleButton:
			sfxName = PauseMenuQuitToTitleButton;
			break;
			
			case GameSFX.PauseMenu_QuitGameButton:
			sfxName = PauseMenuQuitGameButton;
			break;																																					
			
			case GameSFX.LoadingScreen_Open:
			sfxName = LoadingScreenOpen;
			break;
			
			case GameSFX.LoadingScreen_Close:
			sfxName = LoadingScreenClose;
			break;
			
			// The cog loop is returned like any other name; stopping it is not part of this
			// lookup.
			case GameSFX.LoadingScreen_CogLoop:
			sfxName = LoadingScreenCogLoop;
			break;			
			
			
			// The two timer thresholds map to separate properties, so each tick sound can be
			// assigned independently.
			case GameSFX.TurnTimerTick_LastTenSec:
			sfxName = TurnTimerTickLastTenSec;
			break;
			
			case GameSFX.TurnTimerTick_LastThreeSec:
			sfxName = TurnTimerTickLastThreeSec;
			break;	
	
	
			case GameSFX.GameOver_Sting:
			sfxName = GameOverSting;
			break;
			
			case GameSFX.MissionSuccess_IntroSting:
			sfxName = MissionSuccessIntroStingName;
			break;
			
			case GameSFX.MissionSuccess_LevelUpPart1:
			sfxName = MissionSuccessLevelUpPart1Name;
			break;
			
			case GameSFX.MissionSuccess_LevelUpPart2_A:
			sfxName = MissionSuccessLevelUpPart2AName;
			break;
			
			case GameSFX.MissionSuccess_LevelUpPart2_B:
			sfxName = MissionSuccessLevelUpPart2BName;
			break;
			
			case GameSFX.MissionSuccess_LevelUpTextIn:
			sfxName = MissionSuccessLevelUpTextInName;
			break;
			
			case GameSFX.MissionSuccess_LevelUpTextOut_A:
			sfxName = MissionSuccessLevelUpTextOutAName;
			break;
			
			case GameSFX.MissionSuccess_LevelUpTextOut_B:
			sfxName = MissionSuccessLevelUpTextOutBName;
			break;
			
			// The XPBarFill case reads the property that keeps the underscore in its name.
			case GameSFX.MissionSuccess_XPBarFill:
			sfxName = MissionSuccess_XPBarFillName;
			break;
			
			case GameSFX.PlayerLevelUpRewardDialogOpen:
			sfxName = PlayerLevelUpRewardDialogOpenName;
			break;
			
			case GameSFX.GlobalAwardDialog_Normal:
			sfxName = GlobalAwardDialogNormalName;
			break;
			
			case GameSFX.GlobalAwardDialog_Special:
			sfxName = GlobalAwardDialogSpecialName;
			break;


			case GameSFX.CommonResultsScreen_NumberTicker:
			sfxName = CommonResultsScreenNumberTickerName;
			break;
			
			
			case GameSFX.BattleUI_OpenAbilitiesMenu:
			sfxName = BattleUIOpenAbilitiesMenu;
			break;
			
			case GameSFX.BattleUI_CloseAbilitiesMenu:
			sfxName = BattleUICloseAbilitiesMenu;
			break;
			
			case GameSFX.BattleUI_OpenAimingMenu:
			sfxName = BattleUIOpenAimingMenu;
			break;
			
			// Both sides use the Clost spelling, so the enum member and property stay paired as
			// written.
			case GameSFX.BattleUI_ClostAimingMenu:
			sfxName = BattleUIClostAimingMenu;
			break;
			
			case GameSFX.BattleUI_TargetButtonClicked:
			sfxName = BattleUITargetButtonClicked;
			break;
			
			case GameSFX.BattleUI_MatchGridDeactivated:
			sfxName = BattleUIMatchGridDeactivated;
			break;
			
			case GameSFX.BattleUI_RepairWeaponButtonClicked:
			sfxName = BattleUIRepairWeaponButtonClicked;
			break;
			
			case GameSFX.BattleUI_RepairShieldButtonClicked:
			sfxName = BattleUIRepairShieldButtonClicked;
			break;
			
			case GameSFX.BattleUI_RepairDrivesButtonClicked:
			sfxName = BattleUIRepairDrivesButtonClicked;
			break;
			
			// The enum member's name is shorter than the property it reads, so search for
			// HangerUIPurchaseItemButtonClicked when tracing this sound.
			case GameSFX.HangerUI_PurchaseItem:
			sfxName = HangerUIPurchaseItemButtonClicked;
			break;
		}
		
		// May be null if a setter assigned null; PlaySound checks with IsNullOrEmpty before using
		// it.
		return sfxName;
	}
	#endregion
	
	private void OnEnable()
	{
	}
}
