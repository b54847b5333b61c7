// Stand-in for Daikon Forge GUI's manager, input manager and render groups (the DFGUI asset is not here): one GUI pixel per screen pixel.
using System.Collections.Generic;
using UnityEngine;

/// The GUI root. GUI coordinates are screen pixels with y running down from the top; there is no mouse:
/// the control under it is whatever a caller puts in dfInputManager.ControlUnderMouse.
public class dfGUIManager : MonoBehaviour
{
    internal static dfControl focusedControl;

    public int RenderQueueBase { get; set; } = 3000;

    public static IEnumerable<dfGUIManager> ActiveManagers
    {
        get { return FindObjectsOfType<dfGUIManager>(); }
    }

    public static bool HasFocus(dfControl control)
    {
        return focusedControl == control;
    }

    /// Nothing is laid out or drawn: these change nothing
    public static void ResetAllLayouts() { }
    public static void InvalidateAll() { }

    /// The control under the position: the one the caller said is under the mouse
    public static dfControl HitTestAll(Vector2 screenPosition, bool includeDisabled)
    {
        return dfInputManager.ControlUnderMouse;
    }

    public Vector2 GetScreenSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    public Vector2 ScreenToGui(Vector2 screenPosition)
    {
        return new Vector2(screenPosition.x, Screen.height - screenPosition.y);
    }

    /// World units per GUI pixel: the GUI's height spans two units
    public float PixelsToUnits()
    {
        return 2f / Screen.height;
    }
}

public static class dfInputManager
{
    /// Set by a caller to stand for the mouse hovering over (or pressed on) a control
    public static dfControl ControlUnderMouse { get; set; }
}

/// Draws nothing; found up the hierarchy of a control
public class dfRenderGroup : MonoBehaviour
{
    public int RenderQueueBias { get; set; }

    /// The nearest render group on the control or above it (the game passes false for the flag; it is not used here)
    public static dfRenderGroup GetRenderGroupForControl(dfControl control, bool flag)
    {
        for (Transform t = control.transform; t != null; t = t.parent)
        {
            dfRenderGroup group = t.GetComponent<dfRenderGroup>();
            if (group != null)
            {
                return group;
            }
        }
        return null;
    }
}

/// DFGUI's list type, as the clip planes reach the game
public class dfList<T> : List<T>
{
}
