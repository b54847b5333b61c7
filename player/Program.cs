// The start of the game: it does what the Unity player did and no more. It points Application.dataPath at data/,
// puts the first scene's objects ("Game_PreLoad": GameInit with its system prefab, the debug window, the loading screen
// and the logo slides, as blank placeholders since the scenes and prefabs are gone) into the world and runs frames until
// the start screen is loaded.
using System;
using System.IO;
using UnityEngine;

public static class Player
{
    public static int Main(string[] args)
    {
        Application.dataPath = FindDataFolder(AppContext.BaseDirectory);
        LoadPreLoadScene();

        for (int frame = 0; frame < 100000 && !StartScreenLoaded(); frame++)
        {
            EngineLoop.RunFrame();
        }

        Debug.Log("Level: " + Application.loadedLevelName + ", campaign loaded: " + (CampaignData.CurrentCampaign != null));
        Debug.Log("Debug windows: " + UnityEngine.Object.FindObjectsOfType<TorneroDebugWindow>().Length);
        return StartScreenLoaded() && CampaignData.CurrentCampaign != null ? 0 : 1;
    }

    public static bool StartScreenLoaded()
    {
        return Application.loadedLevelName == "Game_StartScreen" && !LevelLoader.Instance.IsCurrentlyLoading;
    }

    /// The data/ folder of the repository, found upwards from the given folder
    public static string FindDataFolder(string from)
    {
        for (var dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "data", "BuiltGameData")))
            {
                return Path.Combine(dir.FullName, "data");
            }
        }
        throw new DirectoryNotFoundException("data/BuiltGameData not found above " + from);
    }

    /// The objects of the scene "Game_PreLoad" that the start path looks up, then GameInit, whose Awake starts the game
    public static void LoadPreLoadScene()
    {
        Application.LoadLevel("Game_PreLoad");

        LoadLoadingScreen();

        GameObject logoScreen = new GameObject("LogoScreen");
        logoScreen.AddComponent<dfPanel>();
        AddChild<dfPanel>(logoScreen, "Slide1ElrotroPresents");
        AddChild<dfPanel>(logoScreen, "Slide2Cyrelin");
        AddChild<dfPanel>(logoScreen, "Slide3BelvoNor");

        // GameInit's inspector fields are set before its Awake, as the scene's loading set them: the system prefabs it spawns
        GameObject gameInitObject = new GameObject("GameInit");
        gameInitObject.SetActive(false);
        gameInitObject.AddComponent<GameInit>().SystemPrefabsToSpawnIntoWorld = new[] { Resources.Load<GameObject>("TorneroDebugWindow") };
        gameInitObject.SetActive(true);
    }

    /// The loading screen that LevelLoader.InitLevelLoader looks up; it stays from level to level
    public static void LoadLoadingScreen()
    {
        GameObject loadingScreen = new GameObject("LoadingScreen");
        loadingScreen.tag = "LoadingScreen";
        loadingScreen.AddComponent<dfPanel>();
        loadingScreen.AddComponent<DontDestroyOnLoad>();
        AddChild<dfTweenGroup>(loadingScreen, "LoadingScreenIn").TweenName = "LoadingScreenIn";
        AddChild<dfTweenGroup>(loadingScreen, "LoadingScreenOut").TweenName = "LoadingScreenOut";
        AddChild<dfTweenVector3>(loadingScreen, "CogPanel");
        AddChild<dfLabel>(loadingScreen, "LoadingTips");
    }

    static T AddChild<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }
}
