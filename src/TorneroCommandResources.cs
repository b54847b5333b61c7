/*
 * Collects string constants for data folder names, subfolder names and data file base names, plus
 * editor save paths rooted at Assets/. Folder constants end in a slash, so they join by plain
 * concatenation. For example, TorneroGameDataDirFilePathRelativeToAssetFolder plus
 * DefaultMainCampaignName plus a slash gives exactly DefaultMainCampaignFolderPath.
 */
using System.Xml.Serialization;

public class TorneroCommandResources {
    // We presume that each game directory has the "Tornero/", "TorneroCommand/", and "TorneroShared/"
    // subdirectories as a standard. 
    public const string TorneroDirFilePathRelativeToAssetFolder = "Tornero/";
    public const string TorneroCommandDirFilePathRelativeToAssetFolder = "TorneroCommand/";
    public const string TorneroSharedDataDirFilePathRelativeToAssetFolder = "TorneroShared/";
    /// <summary>
    /// This is a fourth folder besides the three named in the comment above; its Assets-rooted save
    /// path appears below.
    /// </summary>
    public const string TorneroGameDataDirFilePathRelativeToAssetFolder = "TorneroGameData/";
    public const string TorneroBuildDataBundleFilesDir = "BuiltGameData/";

    public const string DefaultMainCampaignName = "CAMP1_MainCampaign";
    /// <summary>
    /// Repeats the game data folder and campaign name as a single literal, so changing either of
    /// those constants alone makes the three disagree.
    /// </summary>
    public const string DefaultMainCampaignFolderPath = "TorneroGameData/CAMP1_MainCampaign/";

    /// <summary>
    /// Subfolder names are relative and slash-terminated, so appending one to any slash-terminated
    /// folder path yields a nested path.
    /// </summary>
    public const string ChassisDataSubfolderPath = "ChassisData/";
    public const string WeaponSubsystemDataSubfolderPath = "WeaponSubsystemData/";
    public const string ShieldSubsystemDataSubfolderPath = "ShieldSubsystemData/";
    public const string MovementSubsystemDataSubfolderPath = "MovementSubsystemData/";
    public const string MechBlueprintDataSubfolderPath = "MechBlueprintData/";
    public const string MissionDataSubfolderPath = "MissionData/";
    public const string GameCampaignDataSubfolderPath = "CampaignData/";

    public const string AbilityDataSubfolderPath = "AbilityData/";

    public const string CommandersSubfolderPath = "CommanderData/";
    public const string PlayableMechsSubfolderPath = "PlayableMechData/";
    
    public const string TorneroLootTableSubfolderPath = "LootTables/";
    public const string TorneroStoryItemsSubfolderPath = "StoryItems/";


    // Possible Tornero Data files    
    public const string TorneroMissionVariablesFileName = "MissionVariables";
    /// <summary>
    /// These are bare names with no folder and no extension.
    /// </summary>
    public const string TorneroGameSettingsFileName = "GameSettings";
    
    public const string TorneroCampaignPhasesFileName = "CampaignPhases";
    public const string TorneroProgressionSettingsFileName = "ProgressionSettings";
    public const string TorneroGlobalUnlocksFileName = "GlobalUnlocks";
    public const string TorneroCampaignSoundSettingsFileName = "SoundSettings";

    public const string TorneroSelectableMechsAndCommandersListFileName = "SelectableMechsAndCommanders";

    public const string TorneroStartingGearFileName = "StartingGear";

    public const string TorneroGameDataHeaderFileName = "GameDataHeader";

    

    // Editor file paths for file saving 
    public const string BaseTorneroCommandDirFilePath = "Assets/TorneroCommand/";
    /// <summary>
    /// Each editor path equals "Assets/" followed by the matching relative folder constant above,
    /// such as TorneroSharedDataDirFilePathRelativeToAssetFolder.
    /// </summary>
    public const string BaseTorneroSharedDataDirFilePath = "Assets/TorneroShared/";
    public const string BaseTorneroGameDataDirFilePath = "Assets/TorneroGameData/";

}
