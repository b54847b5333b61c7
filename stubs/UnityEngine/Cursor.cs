// Stand-in for UnityEngine's Cursor and CursorMode (the Unity engine is not here): there is no cursor to draw.
namespace UnityEngine
{
    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
