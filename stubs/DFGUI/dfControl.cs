// Stand-in for Daikon Forge GUI's dfControl (the DFGUI asset is not here): keeps the state the game sets and reads, draws nothing.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// No centre points here, unlike DFGUI's dfPivotPoint, which also has TopCenter, MiddleCenter and
/// BottomCenter.
/// </summary>
public enum dfPivotPoint
{
    TopLeft,
    TopRight,
    MiddleLeft,
    MiddleRight,
    BottomLeft,
    BottomRight
}

/// The base of every control. The hierarchy is the transform's: the parent control sits on the parent transform.
/// The mouse and the layout pass are not here: a caller raises the input events with the Do... methods (see "Input").
public abstract class dfControl : MonoBehaviour
{
    #region State
    bool isVisible = true;
    bool isEnabled = true;
    public bool IsInteractive { get; set; } = true;
    public float Opacity { get; set; } = 1f;
    public Color32 Color { get; set; } = new Color32(255, 255, 255, 255);
    public Vector2 Size { get; set; }
    public Vector3 RelativePosition { get; set; }
    public dfPivotPoint Pivot { get; set; }

    /// Shown only if every parent is shown too
    public bool IsVisible
    {
        get { return isVisible && (Parent == null || Parent.IsVisible); }
        set { isVisible = value; }
    }

    /// Enabled only if every parent is enabled too
    public bool IsEnabled
    {
        get { return isEnabled && (Parent == null || Parent.IsEnabled); }
        set { isEnabled = value; }
    }

    public float Width
    {
        get { return Size.x; }
        set { Size = new Vector2(value, Size.y); }
    }

    public float Height
    {
        get { return Size.y; }
        set { Size = new Vector2(Size.x, value); }
    }

    /// Position relative to the GUI root (the sum of the relative positions up the hierarchy)
    public Vector3 Position
    {
        get { return Parent == null ? RelativePosition : Parent.Position + RelativePosition; }
    }

    /// Opacity multiplied down from the parents
    public float CalculateOpacity()
    {
        return Parent == null ? Opacity : Opacity * Parent.CalculateOpacity();
    }
    #endregion

    #region Hierarchy
    public dfControl Parent
    {
        get { return transform.parent == null ? null : transform.parent.GetComponent<dfControl>(); }
    }

    public void AddControl(dfControl child)
    {
        child.transform.parent = transform;
    }

    public void RemoveControl(dfControl child)
    {
        child.transform.parent = null;
    }

    /// The nearest manager up the hierarchy, else the first active one
    public dfGUIManager GetManager()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            dfGUIManager manager = t.GetComponent<dfGUIManager>();
            if (manager != null)
            {
                return manager;
            }
        }
        return dfGUIManager.ActiveManagers.FirstOrDefault();
    }

    public dfGUIManager GUIManager
    {
        get { return GetManager(); }
    }

    public Camera GetCamera()
    {
        return GetManager().GetComponentInChildren<Camera>();
    }
    #endregion

    #region Drawing and layout (nothing is drawn or laid out: these change nothing)
    public void BringToFront() { }
    public void SendToBack() { }
    public void Invalidate() { }
    public void PerformLayout() { }
    public virtual void OnLocalize() { }
    #endregion

    #region Focus
    /// Takes the focus; the control that had it gets LeaveFocus
    public void Focus()
    {
        dfControl previous = dfGUIManager.focusedControl;
        dfGUIManager.focusedControl = this;
        if (previous != null && previous != this && previous.LeaveFocus != null)
        {
            previous.LeaveFocus(previous, new dfFocusEventArgs());
        }
    }
    #endregion

    #region Input
    public event MouseEventHandler Click;
    public event MouseEventHandler MouseDown;
    public event MouseEventHandler MouseMove;
    public event MouseEventHandler MouseWheel;
    public event DragEventHandler DragStart;
    public event DragEventHandler DragDrop;
    public event DragEventHandler DragEnd;
    public event FocusEventHandler LeaveFocus;
    public event Action LayoutRefreshed;

    /// What the mouse would do: a control takes input only while it is visible, enabled and interactive
    /// (DragEnd goes to the dragged control whatever its state)
    public void DoClick() { RaiseMouse(Click); }
    public void DoMouseDown() { RaiseMouse(MouseDown); }
    public void DoMouseMove() { RaiseMouse(MouseMove); }
    public void DoMouseWheel() { RaiseMouse(MouseWheel); }

    /// A drag: DoDragStart on the dragged control gives the event whose Data its handler set; pass it on to DoDragDrop
    /// on the target and then to DoDragEnd on the dragged control
    public dfDragEventArgs DoDragStart()
    {
        dfDragEventArgs drag = new dfDragEventArgs();
        RaiseDrag(DragStart, drag);
        return drag;
    }
    public void DoDragDrop(dfDragEventArgs drag) { RaiseDrag(DragDrop, drag); }
    public void DoDragEnd(dfDragEventArgs drag)
    {
        if (DragEnd != null)
        {
            DragEnd(this, drag);
        }
    }

    /// The layout pass having run on this control
    public void DoLayoutRefreshed()
    {
        if (LayoutRefreshed != null)
        {
            LayoutRefreshed();
        }
    }

    protected bool TakesInput
    {
        get { return IsVisible && IsEnabled && IsInteractive; }
    }

    void RaiseMouse(MouseEventHandler handler)
    {
        if (TakesInput && handler != null)
        {
            handler(this, new dfMouseEventArgs());
        }
    }

    void RaiseDrag(DragEventHandler handler, dfDragEventArgs drag)
    {
        if (TakesInput && handler != null)
        {
            handler(this, drag);
        }
    }
    #endregion
}
