// Stand-in for UnityEngine's Time (the Unity engine is not here): simulated time, advanced only by EngineLoop.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount;
    }
}
