// Stand-in for UnityEngine's immediate-mode GUI: GUI, GUILayout, GUILayoutOption, GUIStyle, GUISkin, FontStyle (the Unity
// engine is not here). Nothing is drawn and no input reaches it: buttons are never pressed, fields return their text,
// scroll views keep their position, windows run their function once per call and keep their rect.
namespace UnityEngine
{
    /// <summary>
    /// Unity's FontStyle also has Italic and BoldAndItalic.
    /// </summary>
    public enum FontStyle { Normal, Bold }

    public class GUIStyle
    {
        public string name = "";
        public FontStyle fontStyle;

        public GUIStyle() { }
        public GUIStyle(string styleName) { name = styleName; }
        public GUIStyle(GUIStyle other) { name = other.name; fontStyle = other.fontStyle; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle("box");
        public GUIStyle label = new GUIStyle("label");
        public GUIStyle window = new GUIStyle("window");
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin currentSkin;

        // Set to null (or destroyed), it falls back to a default skin.
        public static GUISkin skin
        {
            get { if (currentSkin == null) currentSkin = ScriptableObject.CreateInstance<GUISkin>(); return currentSkin; }
            set { currentSkin = value; }
        }

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        public static void DragWindow() { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            func(id);
            return screenRect;
        }

        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginVertical() { }
        public static void BeginVertical(GUIStyle style) { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }

        public static void Label(string text) { }
        public static void Label(string text, GUIStyle style) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
    }
}
