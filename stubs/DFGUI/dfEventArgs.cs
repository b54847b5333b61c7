// Stand-in for Daikon Forge GUI's event delegates and event-argument types (the DFGUI asset is not here): plain carriers.
using System;

public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);
public delegate void DragEventHandler(dfControl control, dfDragEventArgs dragEvent);
public delegate void FocusEventHandler(dfControl control, dfFocusEventArgs args);
public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);
public delegate void TweenNotification(dfTweenPlayableBase sender);

public class dfMouseEventArgs
{
    /// Marks the event as handled (nothing bubbles in the stand-in, so it changes nothing)
    public void Use() { }
}

public class dfFocusEventArgs
{
}

/// <summary>
/// DFGUI's dfDragDropState also has Dropped, Denied and Cancelled.
/// </summary>
public enum dfDragDropState
{
    Dragging,
    CancelledNoTarget
}

/// Carries the dragged Data from DragStart to DragDrop and DragEnd
public class dfDragEventArgs
{
    public object Data { get; set; }
    public dfDragDropState State { get; set; }

    public void Use() { }
}
