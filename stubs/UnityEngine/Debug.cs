// Stand-in for UnityEngine's Debug (the Unity engine is not here): writes the messages to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        internal static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }
}
