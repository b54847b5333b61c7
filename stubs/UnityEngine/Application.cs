// Stand-in for UnityEngine's Application (the Unity engine is not here): the data folder, the level name and level switching.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get; set; } = Environment.CurrentDirectory;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        // No scene is loaded (the scenes are gone): LoadLevel switches at once, LoadLevelAsync at the end of the frame (see EngineLoop).
        public static void LoadLevel(string name) { EngineLoop.SwitchLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.RequestLevel(name); }

        public static void Quit() { Debug.Log("Application.Quit"); }
    }
}
