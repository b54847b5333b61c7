using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scriptable Object container for Campaign and AddOn Data
/// </summary>
[Serializable]
public class GameDataBundleHeader : ScriptableObject
{
    /// <summary>
    /// Indicates what type of data this header object describes
    /// </summary>
    [SerializeField]
    public GameDataType BundleGameDataType;

    /// <summary>
    /// Serialized field required to cache the localized strings for the game data in this bundle
    /// </summary>
    [SerializeField]
    public List<L11nStringList> CompliedLocStringsForGameData;

    /// <summary>
    /// Serialized field required to cache the background prefab names, for use by the MissionSceneManager
    /// </summary>
    [SerializeField]
    public List<string> BackgroundPrefabsNames;

    /// <summary>
    /// This dummy enum is required to indicate what type of data this header object represents (used for naming
    /// the data bundle asset
    /// </summary>
    public enum GameDataType
    {
        /// <summary>
        /// Unity stores enum fields as their underlying integer, so reordering or inserting members
        /// changes how already saved headers read back.
        /// </summary>
        Campaign,
        CampaignAddOn
    }

    /// <summary>
    /// This system augmentation object for holding the campaign GUID, so that the GUID will be serialized into the game data
    /// bundle. Without this, when the game data bundle is packaged, the campaign definition's GUID will be serialized to an empty
    /// string since the campaign definition is a partial class extended by SKU specific scripts
    /// </summary>
    [SerializeField]
    public string CampaignGuidSerialzed;

    /// <summary>
    /// Required campaign data elements indicated below pre-wired as Unity Seriralized Fields
    /// </summary>
    [SerializeField]
    public SelectableMechsAndCommandersList SelectableMechsAndCommandersSourceAsset;
    /// <summary>
    /// Each source asset is assigned in the inspector and stays null if left unassigned; nothing in
    /// this class checks them.
    /// </summary>
    [SerializeField]
    public CampaignPhases CampaignPhasesSourceAsset;
    [SerializeField]
    public GameSettings CampaignGameSettingsSourceAsset;
    [SerializeField]
    public GlobalUnlocks CampaignGlobalUnlocksSourceAsset;
    [SerializeField]
    public ProgressionSettings CampaignProgressionSettingsSourceAsset;
    [SerializeField]
    public SoundSettings CampaignSoundSettingsSourceAsset;
    [SerializeField]
    public StartingGear CampaignStartingGearSourceAsset;
    [SerializeField]
    public MissionVariables CampaignMissionVariablesSourceAsset;

    /// <summary>
    /// This sytem augmentation object for holding the AddOn GUID, so that the GUID will be serialized into the game data
    /// bundle. Without this, when the game data bundle is packaged, the AddOn's GUID will be serialized to an empty
    /// string since the campaign definition is a partial class that could be extended by SKU specific scripts (applicable to main campaign)
    /// </summary>
    [SerializeField]
    public string AddOnGuidSerialzed;

    /// <summary>
    /// This system augmentation object for holding the parent campaign's GUID so that the GUID will be serialized into the game data
    /// bundle. Without this, when the game data bundle is packaged, the campaign definition's GUID will be serialized to an empty
    /// string since the campaign definition is a partial class extended by SKU specific scripts (applicable to main campaign)
    /// </summary>
    [SerializeField]
    public string ParentCampaignGuidSerialized;

    /// <summary>
    /// Keeps track of data items unlocked as part of the Add On, as serialzied Unity fields. This data is used by the campaign definition when the
    /// game data bundle is loaded.
    /// </summary>
    [SerializeField]
    public List<AddOnDataItem> AddOnDataItems;

    /// <summary>
    /// Replaces any null list with an empty one so readers can enumerate without a null check;
    /// lists that already exist keep their contents.
    /// </summary>
    private void OnEnable()
    {
        if (AddOnDataItems == null)
        {
            AddOnDataItems = new List<AddOnDataItem>();
        }

        if (CompliedLocStringsForGameData == null)
        {
            CompliedLocStringsForGameData = new List<L11nStringList>();
        }

        if (BackgroundPrefabsNames == null)
        {
            BackgroundPrefabsNames = new List<string>();
        }
    }

    /// <summary>
    /// This enum will describe what kind of data item the Add On will provide to the campaign.
    /// </summary>
    public enum AddOnDataType
    {
        /// <summary>
        /// Stored by integer value like GameDataType, so new members belong at the end to keep
        /// existing AddOnDataItem entries pointing at the same kind.
        /// </summary>
        ExtraPlayerCommander,
        ExtraPlayerMech
    }

    /// <summary>
    /// Nested class that the GameDataBundleHeader uses to keep track of data items unlocked by the Add On
    /// </summary>
    [Serializable]
    public class AddOnDataItem
    {
        /// <summary>
        /// Both references below are serialized whatever the type says; nothing here clears the one
        /// that does not match ItemAddOnDataType.
        /// </summary>
        public AddOnDataType ItemAddOnDataType;
        public CommanderDefinition CommanderToAdd;
        public PlayerMechDefinition MechToAdd;
    }
}
