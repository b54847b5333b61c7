/*
 * Describes one mission as a ScriptableObject asset: localisable name, category and description
 * with plain-string fallbacks, an icon, a repeatable flag, difficulty, spawn rate, turn limit and
 * reward ranges, the intro style, and the mission flow graph stored as lists of nodes and
 * connections. The text properties read from the localisation entry when its ID is valid and
 * otherwise from the local string. Their setters write to both places. OnEnable makes sure both
 * flow lists exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionDefinition : ScriptableObject
{
    /// <summary>
    /// Each text field pairs a localisation ID with a local string; the string is only returned
    /// when the ID is not valid.
    /// </summary>
    [SerializeField]
    private L11nId missionNamel11NId;
    [SerializeField]
    private L11nId missionCategoryl11NId;
    [SerializeField]
    private Texture2D missionIcon;
    [SerializeField]
    private L11nId missionDescriptionl11NId;

    [SerializeField]
    private string missionName = string.Empty;
    [SerializeField]
    private string missionCategory = string.Empty;
    [SerializeField]
    private string missionDescription = string.Empty;
    [SerializeField]
    private bool isMissionRepeatable;


    public enum MissionDifficultyLevel
    {
        Easy,
        Medium,
        Hard
    }

    [SerializeField]
    private MissionDifficultyLevel missionDifficulty = MissionDifficultyLevel.Medium;
    [SerializeField]
    private float defaultSpawnRate = 1f;
    [SerializeField]
    private RangeIntVariable turnLimit = new RangeIntVariable(0, 0);

    /// <summary>
    /// The reward ranges are constructed with 60 to 80, 150 to 250 and 350 to 500; the turn limit
    /// is constructed with 0 and 0.
    /// </summary>
    [SerializeField]
    private RangeIntVariable warAssetGainOnWin = new RangeIntVariable(60, 80);
    [SerializeField]
    private RangeIntVariable xpGainOnWin = new RangeIntVariable(150, 250);
    [SerializeField]
    private RangeIntVariable scrapGainOnWin = new RangeIntVariable(350, 500);

    public enum MissionIntroStyle
    {
        PlayerMechWalksOnFromLeft,
        CameraPansRightToMech
    }

    [SerializeField]
    private MissionIntroStyle missionIntro;

    /// <summary>
    /// Holds the connection and node assets that make up the mission flow graph; the list contents
    /// are editable through the properties below.
    /// </summary>
    [SerializeField]
    private List<MissionFlowNodeConnection> flowNodeConnections;
    [SerializeField]
    private List<MissionFlowNodeBase> flowNodes;


    public string MissionName
    {
        // The getter and setter are not symmetric. Setting "Convoy" with a valid ID stores
        // "Convoy" locally and as the English entry in L11nDatabase.Current, but the getter
        // returns GetLocalisedString for the ID rather than the local field.
        get { return L11nId.IsValid(missionNamel11NId) ? missionNamel11NId.GetLocalisedString() : missionName; }
        set { missionName = value; if (L11nId.IsValid(missionNamel11NId)) { L11nDatabase.Current.SetStringForIdInLanguage(missionNamel11NId, SystemLanguage.English, value); } }
    }

    public L11nId MissionNameL11NId
    {
        get { return missionNamel11NId; }
        set { missionNamel11NId = value; }
    }
    public string MissionCategory
    {
        // Same pattern as MissionName: the localised string is used when the ID is valid,
        // otherwise the local field. The setter always updates the local field and writes English
        // only when the ID is valid.
        get { return L11nId.IsValid(missionCategoryl11NId) ? missionCategoryl11NId.GetLocalisedString() : missionCategory; }
        set { missionCategory = value; if (L11nId.IsValid(missionCategoryl11NId)) { L11nDatabase.Current.SetStringForIdInLanguage(missionCategoryl11NId, SystemLanguage.English, value); } }
    }

    public L11nId MissionCategoryl11NId
    {
        get { return missionCategoryl11NId; }
        set { missionCategoryl11NId = value; }
    }
    public string MissionDescription
    {
        // Same read and write pattern as MissionName and MissionCategory.
        get { return L11nId.IsValid(missionDescriptionl11NId) ? missionDescriptionl11NId.GetLocalisedString() : missionDescription; }
        set { missionDescription = value; if (L11nId.IsValid(missionDescriptionl11NId)) { L11nDatabase.Current.SetStringForIdInLanguage(missionDescriptionl11NId, SystemLanguage.English, value); } }
    }

    public Texture2D MissionIcon
    {
        get { return missionIcon; }
        set { missionIcon = value; }
    }

    public L11nId MissionDescriptionL11NId
    {
        get { return missionDescriptionl11NId; }
        set { missionDescriptionl11NId = value; }
    }

    public bool IsMissionRepeatable
    {
        get { return isMissionRepeatable; }
        set { isMissionRepeatable = value; }
    }

    public MissionDifficultyLevel MissionDifficulty
    {
        get { return missionDifficulty; }
        set { missionDifficulty = value; }
    }

    public float DefaultSpawnRate
    {
        get { return defaultSpawnRate; }
        set { defaultSpawnRate = value; }
    }

    public RangeIntVariable TurnLimit
    {
        get { return turnLimit; }
        set { turnLimit = value; }
    }

    public RangeIntVariable WarAssetGainOnWin
    {
        get { return warAssetGainOnWin; }
        set { warAssetGainOnWin = value; }
    }

    public RangeIntVariable XPGainOnWin
    {
        get { return xpGainOnWin; }
        set { xpGainOnWin = value; }
    }

    public RangeIntVariable ScrapGainOnWin
    {
        get { return scrapGainOnWin; }
        set { scrapGainOnWin = value; }
    }

    public MissionIntroStyle MissionIntro
    {
        get { return missionIntro; }
        set { missionIntro = value; }
    }

    public List<MissionFlowNodeConnection> FlowNodeConnections
    {
        get { return flowNodeConnections; }
        set { flowNodeConnections = value; }
    }

    public List<MissionFlowNodeBase> FlowNodes
    {
        get { return flowNodes; }
        set { flowNodes = value; }
    }

    /// <summary>
    /// Unity calls this on load or creation; it replaces null flow lists with empty ones so code
    /// can iterate them without a null check.
    /// </summary>
    public void OnEnable()
    {
        if (FlowNodeConnections == null)
        {
            FlowNodeConnections = new List<MissionFlowNodeConnection>();
        }

        if (FlowNodes == null)
        {
            FlowNodes = new List<MissionFlowNodeBase>();
        }
    }
}
