/*
 * Loads a chosen campaign and its add-on bundles from the BuiltGameData folder, then serves assets
 * out of them by type and file name. LoadAllGameDataManifests must run first: it fills the static
 * manifest list that LoadCampaignAsync searches for the named campaign and the add-ons whose
 * parent GUID matches it. LoadCampaignAsync builds a new CampaignData and publishes it through
 * CurrentCampaign only once every bundle has loaded. The lookup methods walk the loaded bundles in
 * load order, main campaign first. A separate background bundle is swapped in and out on demand,
 * and all of it is released by CleanUpLoadedCampaign before the next load.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

public class CampaignData
{
    /// <summary>
    /// Backing field for CurrentCampaign; it is set only at the end of LoadCampaignAsync and
    /// cleared by CleanUpLoadedCampaign, so it is null while a load is in progress.
    /// </summary>
    [NonSerialized]
    static CampaignData currentlyLoadedCampaign = null;

    /// <summary>
    /// Filled by LoadAllGameDataManifests; it holds every deserialized manifest, whether or not its
    /// campaign is loaded.
    /// </summary>
    public static List<IroncastGameDataBundleManifest> LoadedGameDataManifests
    {
        get;
        private set;
    }

    public string CampaignName
    {
        get;
        private set;
    }

    public Guid CampaignGuid
    {
        get;
        private set;
    }

    public List<CommanderDefinition> PlayableCommanders
    {
        get;
        private set;
    }

    public List<PlayerMechDefinition> PlayableMechs
    {
        get;
        private set;
    }

    public CampaignPhases CampaignPhases
    {
        get;
        private set;
    }

    public GameSettings CampaignGameSettings
    {
        get;
        private set;
    }

    public GlobalUnlocks CampaignGlobalUnlocks
    {
        get;
        private set;
    }

    public ProgressionSettings CampaignProgressionSettings
    {
        get;
        private set;
    }

    public SoundSettings CampaignSoundSettings
    {
        get;
        private set;
    }

    public StartingGear CampaignStartingGear
    {
        get;
        private set;
    }

    public MissionVariables CampaignMissionVariables
    {
        get;
        private set;
    }

    /// <summary>
    /// Kept in load order: the main campaign bundle first, then its add-ons. The lookup methods
    /// search in this order.
    /// </summary>
    public List<LoadedCampaignGameBundle> LoadedGameDataBundles
    {
        get;
        private set;
    }

    public AssetBundle LoadedBackgroundBundle
    {
        get;
        private set;
    }

    public GameObject CurrentBackgroundPrefab
    {
        get;
        private set;
    }

    /// <summary>
    /// Pairs a manifest with its opened asset bundle so that the manifest's type-to-file map can be
    /// used to load files from that bundle.
    /// </summary>
    public class LoadedCampaignGameBundle
    {
        public IroncastGameDataBundleManifest GameDataManifest;
        public AssetBundle GameDataAssetBundle;
    }

    public static CampaignData CurrentCampaign { 
        get { return currentlyLoadedCampaign; }
    }

    /// <summary>
    /// Collects the file names listed under the type's full name in every loaded bundle's manifest.
    /// The result is empty if no bundle lists the type, and a name listed by two bundles appears
    /// twice.
    /// </summary>
    public List<string> GetFilesNamesFromLoadedCampaignOfType(Type type)
    {
        List<string> allFilesFromCampaign = new List<string>();
        for (int i = 0; i < LoadedGameDataBundles.Count; i++)
        {
            if (LoadedGameDataBundles[i].GameDataManifest.
                BundleTypesToFilesMap.
                ContainsKey(type.ToString()))
            {
                allFilesFromCampaign.AddRange(LoadedGameDataBundles[i]
                    .GameDataManifest
                    .BundleTypesToFilesMap[type.ToString()]);
            }
        }

        return allFilesFromCampaign;
    }

    /// <summary>
    /// Lazy iterator: nothing is loaded from a bundle until the caller enumerates. With a null or
    /// empty fileName it yields every file of the type from every bundle. Otherwise it yields at
    /// most one entry per bundle whose list for that type contains the name. Each value is paired
    /// with the name of the bundle it came from.
    /// </summary>
    public IEnumerable<KeyValuePair<string, UnityEngine.Object>> GetBundleIdsAndFilesFromCampaign(string fileName, Type type)
    {
        for (int i = 0; i < LoadedGameDataBundles.Count; i++)
        {
            if (LoadedGameDataBundles[i].GameDataManifest.
                BundleTypesToFilesMap.
                ContainsKey(type.ToString()))
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    for (int j = 0; j < LoadedGameDataBundles[i].GameDataManifest.BundleTypesToFilesMap[type.ToString()].Count; j++)
                    {
                        yield return new KeyValuePair<string, UnityEngine.Object>(LoadedGameDataBundles[i].GameDataManifest.GameDataBundleName, LoadedGameDataBundles[i]
                            .GameDataAssetBundle.Load(
                                LoadedGameDataBundles[i].GameDataManifest.BundleTypesToFilesMap[type.ToString()][j],
                                type));
                    }
                }
                else if (LoadedGameDataBundles[i].
                    GameDataManifest.BundleTypesToFilesMap[type.ToString()].Contains(fileName))
                {
                    yield return new KeyValuePair<string, UnityEngine.Object>(LoadedGameDataBundles[i].GameDataManifest.GameDataBundleName, LoadedGameDataBundles[i]
                        .GameDataAssetBundle.Load(
                        fileName,
                        type));
                }
            }
        }
    }

    public IEnumerable<UnityEngine.Object> GetFilesFromCampaign(string fileName, Type type)
    {
        return GetBundleIdsAndFilesFromCampaign(fileName, type).Select(kvp => kvp.Value);
    }

    public IEnumerable<T> GetFilesFromCampaign<T >(string fileName = null) where T : UnityEngine.Object
    {
        return GetFilesFromCampaign(fileName, typeof(T)).OfType<T>();
    }

    /// <summary>
    /// First() throws InvalidOperationException when no bundle lists the file. When several bundles
    /// list it, the copy from the main campaign bundle wins, since that bundle is searched first.
    /// </summary>
    public UnityEngine.Object GetFileFromCampaign(string fileName, Type type)
    {
        return GetFilesFromCampaign(fileName, type).First();
    }

    public UnityEngine.Object GetFileFromCampaign<T>(string fileName)
    {
        return GetFileFromCampaign(fileName, typeof(T));
    }

    /// <summary>
    /// Coroutine. Asking again for the background that is already loaded returns at once. Any other
    /// name, including an empty one, first unloads the current background. An empty name therefore
    /// leaves no background loaded.
    /// </summary>
    public IEnumerator LoadBackgroundAssetBundle(string backgroundName, bool loadAsync)
    {
        if (LoadedBackgroundBundle != null)
        {
            if (CurrentBackgroundPrefab.name == backgroundName)
            {
                yield break;
            }

            UnloadLoadedBackgroundAssetBundle();
        }

        if (string.IsNullOrEmpty(backgroundName))
        {
            yield break;
        }

        string campaignRootPath = Path.Combine(Application.dataPath, "BuiltGameData/");

        string backgroundAssetBundleName = string.Empty;

        // The bundle file name is looked up in CurrentCampaign's manifests, not this instance's.
        // The first match in bundle order is used, and the outer break stops the search once an
        // inner loop has found one.
        for(int i = 0; i < currentlyLoadedCampaign.LoadedGameDataBundles.Count;i++)
        {
            for(int j = 0; j < currentlyLoadedCampaign.LoadedGameDataBundles[i].GameDataManifest.BackgroundGameBundleData.Count;j++)
            {
                if(currentlyLoadedCampaign.LoadedGameDataBundles[i].GameDataManifest.BackgroundGameBundleData[j].BackgroundName == backgroundName)
                {
                    backgroundAssetBundleName = currentlyLoadedCampaign.LoadedGameDataBundles[i].GameDataManifest.BackgroundGameBundleData[j].BackgroundAssetBundleName;
                    break;
                }
            }

            if(!string.IsNullOrEmpty(backgroundAssetBundleName))
            {
                break;
            }
        }

        if(string.IsNullOrEmpty(backgroundAssetBundleName))
        {
            throw new InvalidOperationException("Unable to find background bundle for background: " + backgroundName);
        }

        // For example, a bundle file name "bg_forest" resolves to
        // dataPath/BuiltGameData/bg_forest.
        string BackgroundAssetBundlePath = Path.Combine(campaignRootPath, backgroundAssetBundleName); 

        if(!File.Exists(BackgroundAssetBundlePath))
        {
            throw new InvalidOperationException("Trying to load bundle that doesnt exist! (" + backgroundAssetBundleName+ ")");
        }

        LoadedBackgroundBundle = AssetBundle.CreateFromFile(BackgroundAssetBundlePath);

        // On the async path the request is yielded, so a caller that yields this coroutine resumes
        // only after the prefab has finished loading.
        if (loadAsync)
        {
            AssetBundleRequest loadRequest = LoadedBackgroundBundle.LoadAsync(backgroundName, typeof(GameObject));

            yield return loadRequest;

            CurrentBackgroundPrefab = loadRequest.asset as GameObject;
        }
        else
        {
            CurrentBackgroundPrefab = LoadedBackgroundBundle.Load(backgroundName, typeof(GameObject)) as GameObject;
        }
    }

    /// <summary>
    /// Unload(true) also destroys objects already loaded from the bundle, so the prefab reference
    /// is cleared alongside it.
    /// </summary>
    public void UnloadLoadedBackgroundAssetBundle()
    {
        CurrentBackgroundPrefab = null;
        
        if (LoadedBackgroundBundle != null)
        {
            LoadedBackgroundBundle.Unload(true);
            LoadedBackgroundBundle = null;
        }
    }

    /// <summary>
    /// Coroutine that needs LoadAllGameDataManifests to have run. It throws
    /// InvalidOperationException when no Campaign-type manifest has the given name, or when a
    /// bundle file is missing. CurrentCampaign stays null from the cleanup until the final
    /// assignment.
    /// </summary>
    public static IEnumerator LoadCampaignAsync(string campaignName)
    {
        //Clean up old campaign data if for some reason some still exists
        CleanUpLoadedCampaign();

        CampaignData newCampaignBeenLoaded = new CampaignData();
        newCampaignBeenLoaded.LoadedGameDataBundles = new List<LoadedCampaignGameBundle>();

        List<IroncastGameDataBundleManifest> selectedGameDataManifests = new List<IroncastGameDataBundleManifest>();

        //First we find the campaign they want to load(the name they gave us)
        //We make sure we select all add-ons, and the main campaign container, then load them in with the main campaign first
        IroncastGameDataBundleManifest mainCampaignManifest = null;
        // Only the first Campaign manifest with this name is taken, and it is added to the list
        // first.
        for (int i = 0; i < LoadedGameDataManifests.Count; i++)
        {
            if (LoadedGameDataManifests[i].GameDataType == GameDataBundleHeader.GameDataType.Campaign && LoadedGameDataManifests[i].GameDataBundleName == campaignName)
            {
                selectedGameDataManifests.Add(LoadedGameDataManifests[i]);
                mainCampaignManifest = LoadedGameDataManifests[i];
                break;
            }
        }

        if (mainCampaignManifest == null)
        {
            throw new InvalidOperationException("Unable to find manifest for campaign! (" + campaignName + ")");
        }

        // Add-ons are appended after the main campaign so that they load after it.
        // SetUpAddOnCampaignData adds to PlayableCommanders and PlayableMechs, which exist only
        // once the main campaign's setup has created them.
        for (int i = 0; i < LoadedGameDataManifests.Count; i++)
        {
            if (LoadedGameDataManifests[i].GameDataType == GameDataBundleHeader.GameDataType.CampaignAddOn && LoadedGameDataManifests[i].ParentBundleGuidForAddOn == mainCampaignManifest.GameDataBundleGuid)
            {
                selectedGameDataManifests.Add(LoadedGameDataManifests[i]);
            }
        }
        

        string campaignRootPath = Path.Combine(Application.dataPath, "BuiltGameData/");

        for (int i = 0; i < selectedGameDataManifests.Count; i++)
        {

            string CampaignAssetBundleName = Path.Combine(campaignRootPath, selectedGameDataManifests[i].GameDataAssetBundleFileName);

            if (!File.Exists(CampaignAssetBundleName))
            {
                throw new InvalidOperationException("Trying to load bundle that doesnt exist! (" + selectedGameDataManifests[i].GameDataAssetBundleFileName+ ")");
            }

            AssetBundle loadedCampaignAssetBundle = AssetBundle.CreateFromFile(CampaignAssetBundleName);
            // Each bundle carries a header asset named "GameDataHeader". Its type decides which
            // setup routine reads it.
            AssetBundleRequest loadRequest = loadedCampaignAssetBundle.LoadAsync("GameDataHeader", typeof(GameDataBundleHeader));

            yield return loadRequest;

            switch (selectedGameDataManifests[i].GameDataType)
            {

                case GameDataBundleHeader.GameDataType.Campaign:
                    SetUpMainRuntimeCampaignData(campaignName, newCampaignBeenLoaded, loadRequest.asset as GameDataBundleHeader);
                    break;
                case GameDataBundleHeader.GameDataType.CampaignAddOn:
                    SetUpAddOnCampaignData(loadRequest.asset as GameDataBundleHeader, newCampaignBeenLoaded);
                    break;
            }

            Debug.Log("Bundle Loaded (" + selectedGameDataManifests[i].GameDataAssetBundleFileName + ")");
            LoadedCampaignGameBundle loadedGameDame = new LoadedCampaignGameBundle();
            loadedGameDame.GameDataManifest = selectedGameDataManifests[i];
            loadedGameDame.GameDataAssetBundle = loadedCampaignAssetBundle;
            newCampaignBeenLoaded.LoadedGameDataBundles.Add(loadedGameDame);
        }

        currentlyLoadedCampaign = newCampaignBeenLoaded;
    }

    /// <summary>
    /// Replaces the manifest list on every call. Each .dat file in BuiltGameData is read as BSON
    /// into a manifest, and files that deserialize to null are skipped.
    /// </summary>
    public static void LoadAllGameDataManifests()
    {
        LoadedGameDataManifests = new List<IroncastGameDataBundleManifest>();

        string campaignRootPath = Path.Combine(Application.dataPath, "BuiltGameData/");

        string[] files = Directory.GetFiles(campaignRootPath, "*.dat");

        for(int i = 0; i < files.Length; i++)
        {
            byte[] data = File.ReadAllBytes(files[i]);
            IroncastGameDataBundleManifest manifest;
            //Convert it to the actual object

            using (MemoryStream stream = new MemoryStream(data))
            using (BsonReader reader = new BsonReader(stream))
            {
                JsonSerializer serializer = new JsonSerializer();
                manifest = serializer.Deserialize<IroncastGameDataBundleManifest>(reader);
            }

            if (manifest != null)
            {
                LoadedGameDataManifests.Add(manifest);
            }
        }
    }

    /// <summary>
    /// Throws if the header is missing or is not a Campaign header. The commander and mech lists
    /// are copied into new lists, so add-on additions do not change the header's own asset lists.
    /// </summary>
    private static void SetUpMainRuntimeCampaignData(string campaignName, CampaignData newCampaignData, GameDataBundleHeader campaignManifest)
    {
        if (campaignManifest == null)
        {
            throw new InvalidOperationException("Campaign Manifest is null! This shouldnt happen");
        }

        if (campaignManifest.BundleGameDataType != GameDataBundleHeader.GameDataType.Campaign)
        {
            throw new InvalidOperationException("Bundle is not a main campaign data");
        }

        newCampaignData.PlayableCommanders = new List<CommanderDefinition>(campaignManifest.SelectableMechsAndCommandersSourceAsset.SelectableCommanders);
        newCampaignData.PlayableMechs = new List<PlayerMechDefinition>(campaignManifest.SelectableMechsAndCommandersSourceAsset.SelectableMechs);
        newCampaignData.CampaignName = campaignName;
        newCampaignData.CampaignGuid = new Guid(campaignManifest.CampaignGuidSerialzed);
        // Instantiate gives runtime copies of the source settings assets. Changes made during play
        // then stay off the bundle's assets, and CleanUpLoadedCampaign destroys these copies.
        newCampaignData.CampaignPhases = GameObject.Instantiate(campaignManifest.CampaignPhasesSourceAsset) as CampaignPhases;
        newCampaignData.CampaignGameSettings = GameObject.Instantiate(campaignManifest.CampaignGameSettingsSourceAsset) as GameSettings;
        newCampaignData.CampaignGlobalUnlocks = GameObject.Instantiate(campaignManifest.CampaignGlobalUnlocksSourceAsset) as GlobalUnlocks;
        newCampaignData.CampaignProgressionSettings = GameObject.Instantiate(campaignManifest.CampaignProgressionSettingsSourceAsset) as ProgressionSettings;
        newCampaignData.CampaignSoundSettings = GameObject.Instantiate(campaignManifest.CampaignSoundSettingsSourceAsset) as SoundSettings;
        newCampaignData.CampaignStartingGear = GameObject.Instantiate(campaignManifest.CampaignStartingGearSourceAsset) as StartingGear;
        newCampaignData.CampaignMissionVariables = GameObject.Instantiate(campaignManifest.CampaignMissionVariablesSourceAsset) as MissionVariables;
        newCampaignData.CampaignMissionVariables.InitVariableRuntimeData();
    }

    /// <summary>
    /// Only the ExtraPlayerCommander and ExtraPlayerMech item types have an effect here; items of
    /// any other type are ignored.
    /// </summary>
    private static void SetUpAddOnCampaignData(GameDataBundleHeader campaignManifest, CampaignData newCampaignData)
    {
        for (int i = 0; i < campaignManifest.AddOnDataItems.Count; i++)
        {
            switch (campaignManifest.AddOnDataItems[i].ItemAddOnDataType)
            {

                case GameDataBundleHeader.AddOnDataType.ExtraPlayerCommander:
                    newCampaignData.PlayableCommanders.Add(campaignManifest.AddOnDataItems[i].CommanderToAdd);
                    break;
                case GameDataBundleHeader.AddOnDataType.ExtraPlayerMech:
                    newCampaignData.PlayableMechs.Add(campaignManifest.AddOnDataItems[i].MechToAdd);
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing if no campaign is loaded. Otherwise it destroys the instantiated settings
    /// copies and fully unloads every game-data bundle and the background bundle. CurrentCampaign
    /// is null afterwards.
    /// </summary>
    private static void CleanUpLoadedCampaign()
    {
        if (currentlyLoadedCampaign == null)
        {
            return;
        }

        GameObject.Destroy(currentlyLoadedCampaign.CampaignPhases);
        GameObject.Destroy(currentlyLoadedCampaign.CampaignGameSettings);
        GameObject.Destroy(currentlyLoadedCampaign.CampaignGlobalUnlocks);
        GameObject.Destroy(currentlyLoadedCampaign.CampaignProgressionSettings);
        GameObject.Destroy(currentlyLoadedCampaign.CampaignSoundSettings);
        GameObject.Destroy(currentlyLoadedCampaign.CampaignStartingGear);
        GameObject.Destroy(currentlyLoadedCampaign.CampaignMissionVariables);

        //Cleans up all loaded asset bundles
        for (int i = 0; i < currentlyLoadedCampaign.LoadedGameDataBundles.Count; i++)
        {
            currentlyLoadedCampaign.LoadedGameDataBundles[i].GameDataAssetBundle.Unload(true);
        }
        currentlyLoadedCampaign.LoadedGameDataBundles.Clear();

        currentlyLoadedCampaign.UnloadLoadedBackgroundAssetBundle();

        currentlyLoadedCampaign = null;
    }
}
