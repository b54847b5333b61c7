// Stand-in for UnityEngine's Input and KeyCode (the Unity engine is not here): nothing is ever pressed.
namespace UnityEngine
{
    public static class Input
    {
        public static bool anyKeyDown { get { return false; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        BackQuote = 96,
        A = 97,
        D = 100,
        E = 101,
        H = 104,
        Q = 113,
        R = 114,
        S = 115,
        W = 119,
    }
}
