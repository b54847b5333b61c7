using UnityEngine;

/// <summary>
/// Abstract tool tip data class from which specific data classes derive
/// </summary>
public abstract class ToolTipDataBase : MonoBehaviour
{
    public enum CornerOnMousePoint
    {
        TopLeft,
        BottomLeft,
        TopRight,
        BottomRight
    }

    [HideInInspector]
    public CornerOnMousePoint CornerToPlaceOnMousePoint;

    public bool ActivateToolTipOnHover = true;

    /// <summary>
    /// Derived data classes hook Unity's Start and OnDestroy through these overrides.
    /// </summary>
    protected virtual void OnStartImpl( ) { }
    protected virtual void OnDestroyImpl( ) { }

    /// <summary>
    /// Derived classes return false to block the tooltip while hovered; the default always allows
    /// it.
    /// </summary>
    public virtual bool CanActivateToolTip( ) { return true; }

    void Start( )
    {
        OnStartImpl();
    }

    void OnDestroy( )
    {
        OnDestroyImpl();
    }
}
