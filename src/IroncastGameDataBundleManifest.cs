using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Obejct that describes the contents of a game data bundle, to make loading and unloading the game
/// data bundle easier
/// </summary>
[Serializable]
public class IroncastGameDataBundleManifest
{
    /// <summary>
    /// Name of the game data bundle represented by this manifest instance
    /// </summary>
    public string GameDataBundleName;

    /// <summary>
    /// GUID of the game data bundle represented by this manifest instance
    /// </summary>
    public string GameDataBundleGuid;

    /// <summary>
    /// Filename of the actual asset bundle file for the game dat a bundle
    /// </summary>
    public string GameDataAssetBundleFileName;

    /// <summary>
    /// Enum that indicates whether this game data bundle is for campaign or campaign add on
    /// </summary>
    public GameDataBundleHeader.GameDataType GameDataType;

    /// <summary>
    /// GUID of the parent bundle, if this is an add on
    /// </summary>
    public string ParentBundleGuidForAddOn;

    /// <summary>
    /// Dictionary that keeps track of what resource types are present in this game bundle, with the key being
    /// the resource type name and the value teh list of relative file names for resources of that type present
    /// in the game data bundle
    /// </summary>
    public Dictionary<string, List<string>> BundleTypesToFilesMap;

    /// <summary>
    /// Nested class to store information about the backgrounds packaged into game data bundles
    /// </summary>
    [Serializable]
    public class BackgroundBundleData
    {
        /// <summary>
        /// Pairs a background's name with the asset bundle that holds it, so the background can be
        /// loaded apart from the main bundle file named in GameDataAssetBundleFileName.
        /// </summary>
        public string BackgroundName;
        /// <summary>
        /// Only the name is stored, and nothing here checks that such a bundle exists.
        /// </summary>
        public string BackgroundAssetBundleName;
    }

    /// <summary>
    /// List of the background prefab game bundles, which must be stored differently since they are not loaded
    /// at the same time as everything else
    /// </summary>
    public List<BackgroundBundleData> BackgroundGameBundleData;
}
