using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Abstract tool tip behaviour that handles the initial activation and the lifting of the tool tip. Tool tip objects derive from this class.
/// </summary>
public abstract class ToolTipBase : MonoBehaviour
{
    /// <summary>
    /// Seconds the cursor must rest on a control with usable tooltip data before the fade-in
    /// starts. The fade times are the seconds to go from 0 to full opacity and back.
    /// </summary>
    public float DelayBeforeToolTipShown = 1.5f;
    public float FadeInTime = 0.6f;
    public float FadeOutTime = 0.3f;

    public Vector2 CursorOffset = new Vector2( 10.0f, 10.0f );

    protected bool RefreshIfNewControlUsesSameToolTip = true;

    private dfControl lastControl;
    /// <summary>
    /// Each control's ToolTipDataBase components are cached on first hover and never refreshed, so
    /// components added to a control later are not seen.
    /// </summary>
    private Dictionary<dfControl, ToolTipDataBase[]> ToolTipDataCache = new Dictionary<dfControl, ToolTipDataBase[]>();

    private float delayTime;

    protected ToolTipDataBase.CornerOnMousePoint CurrentCornerForToolTip;

    protected abstract void SetDataForToolTip( ToolTipDataBase ToolTipData );

    protected abstract bool IsDataValidTypeForToolTip( ToolTipDataBase ToolTipData );

    protected abstract void SetTooltipOpacity( float opacity );
    protected abstract float GetTooltipOpacity();

    protected abstract float GetToolTipWidth();
    protected abstract float GetToolTipHeight();

    protected abstract void SetRelativePosition( Vector2 position );

    protected abstract void UpdateTooltip( bool active );

    private void Start( )
    {
        // The tooltip starts hidden and only becomes visible through the fade in Update.
        SetTooltipOpacity( 0.0f );
    }

    private void Update( )
    {
        bool toolTipActive = ShouldToolTipBeActivated();

        // This is called before opacity changes, so derived classes see the previous frame's
        // opacity here.
        UpdateTooltip( toolTipActive );

        // Opacity steps by deltaTime / fade time each frame. For example, FadeInTime 0.6 at 0.016
        // s per frame adds about 0.027, reaching 1 in about 0.6 s. A zero or negative fade time
        // snaps instead of dividing by it.
        if( toolTipActive && delayTime >= DelayBeforeToolTipShown )
        {
            if( FadeInTime > 0.0f )
            {
                SetTooltipOpacity( Mathf.Clamp01( GetTooltipOpacity() + GlobalSystemsUpdater.ClampedDeltaTime / FadeInTime ) );
            }
            else
            {
                SetTooltipOpacity( 1.0f );
            }
        }

        else if( FadeOutTime > 0.0f )
        {
            SetTooltipOpacity( Mathf.Clamp01( GetTooltipOpacity() - GlobalSystemsUpdater.ClampedDeltaTime / FadeOutTime ) );
        }
        else
        {
            SetTooltipOpacity( 0.0f );
        }

        // Position only follows the mouse while some of the tooltip is visible, including during
        // fade-out.
        if( GetTooltipOpacity() > 0.0f )
        {
            UpdatePositionAtMouse();
        }
    }

    private bool ShouldToolTipBeActivated( )
    {
        // Get the control that we are over
        dfControl hitControl = null;


        hitControl = dfGUIManager.HitTestAll( Input.mousePosition, true );

        if( hitControl == null )
        {
            delayTime = 0.0f;

            return false;
        }

        ToolTipDataBase[] componentsOfType = GetToolTipDataFromControl( hitControl );

        // Only the first usable component is acted on, because every path past the checks returns.
        for( int e = 0; e < componentsOfType.Length; e++ )
        {
            // Unusable components are skipped without touching lastControl, so only controls with
            // usable data count as a change of control.
            if( componentsOfType[e] == null || !IsDataValidTypeForToolTip( componentsOfType[e] ) || !componentsOfType[e].ActivateToolTipOnHover || !componentsOfType[e].CanActivateToolTip() )
            {
                continue;
            }

            // Reset the delay time when the control changes
            if( hitControl != lastControl )
            {
                // If we want to refresh regardless, set the delay time to zero
                if( RefreshIfNewControlUsesSameToolTip )
                {
                    delayTime = 0.0f;
                }
                else // Otherwise there are some checks, to see if the controll changes, is it the same tool tip type or not.
                {
                    // Needed for the check below.
                    bool differentToolTip = true;

                    // Unity's bool conversion is false for a destroyed control as well as for
                    // null.
                    if( lastControl )
                    {
                        // Need to get all the components to check their type
                        ToolTipDataBase[] lastComponentsOfType = GetToolTipDataFromControl( lastControl );

                        // Go over the old tool tip data and check the types match production data
                        for( int OldToolTipCompNumber = 0; OldToolTipCompNumber < lastComponentsOfType.Length; OldToolTipCompNumber++ )
                        {
                            // With refresh disabled, moving between controls that share a tooltip
                            // data type keeps the elapsed delay. An already shown tooltip then
                            // switches content without fading again.
                            if( lastComponentsOfType[OldToolTipCompNumber].GetType() == componentsOfType[e].GetType() )
                            {
                                differentToolTip = false;
                                break;
                            }
                        }
                    }
                    // If we are on a different tool tip, enable the reset here
                    if( differentToolTip )
                    {
                        delayTime = 0.0f;
                    }
                }

                // Regardless of the result above, we have changed from last control.
                lastControl = hitControl;
            }


            // Increment delay before tooltip is shown
            if( delayTime < DelayBeforeToolTipShown )
            {
                // Adding stops once the threshold is reached, so delayTime settles at the first
                // value at or above it.
                delayTime += GlobalSystemsUpdater.ClampedDeltaTime;
            }

            // Set tooltip to be visible after delay
            if( delayTime >= DelayBeforeToolTipShown )
            {
                SetDataForToolTip( componentsOfType[e] );
                CurrentCornerForToolTip = componentsOfType[e].CornerToPlaceOnMousePoint;
                return true;
            }
            return false;

        }
        // No usable data on the hovered control restarts the delay.
        delayTime = 0.0f;

        return false;
    }

    /// <summary>
    /// Returns an array for any control, possibly empty. An empty array makes the loop above do no
    /// work.
    /// </summary>
    ToolTipDataBase[] GetToolTipDataFromControl( dfControl control )
    {
        ToolTipDataBase[] componentsOfType = null;
        // Need to get all the components to check their type
        if( ToolTipDataCache.ContainsKey( control ) )
        {
            componentsOfType = ToolTipDataCache[control];
        }
        else
        {
            componentsOfType = control.GetComponents<ToolTipDataBase>();
            ToolTipDataCache.Add( control, componentsOfType );
        }

        return componentsOfType;
    }

    private void UpdatePositionAtMouse( )
    {
        // Use the mouse position for updating 
        Vector2 cursorOffset = CursorOffset;

        // Adjust our offset based on the selected corner configuration
        switch( CurrentCornerForToolTip )
        {
            // Shifts the anchor so the chosen corner sits at the cursor offset. For example,
            // BottomLeft with height 120 and offset (10,10) gives (10,-110).
            case ToolTipDataBase.CornerOnMousePoint.BottomLeft:
                cursorOffset.Set( cursorOffset[0], cursorOffset[1] - GetToolTipHeight() );
                break;

            case ToolTipDataBase.CornerOnMousePoint.TopRight:
                cursorOffset.Set( cursorOffset[0] - GetToolTipWidth(), cursorOffset[1] );
                break;

            case ToolTipDataBase.CornerOnMousePoint.BottomRight:
                cursorOffset.Set( cursorOffset[0] - GetToolTipWidth(), cursorOffset[1] - GetToolTipHeight() );
                break;

            //Default on purpose
            case ToolTipDataBase.CornerOnMousePoint.TopLeft:
            default:
                break;
        }

        // Assume GUI Manager is in the parent hierarchy
        var guiManager = dfGUIManager.ActiveManagers.First();

        // Requires at least one active GUI manager; First() above throws on an empty list.
        var relativePosition = guiManager.ScreenToGui( Input.mousePosition );

        // This is the inverse of world scale, so lossyScale 2 gives 0.5. A zero scale gives 0
        // instead of dividing, which collapses the position to the origin.
        var relativeScale = this.transform.lossyScale.x != 0 ? 1 / this.transform.lossyScale.x : 0;

        var relativeScaleY = this.transform.lossyScale.y != 0 ? 1 / this.transform.lossyScale.y : 0;

        // Scale the position directly, so lossy scale is taken into account without relying on pivot changes
        relativePosition = new Vector2( ( relativePosition.x ) * relativeScale, ( relativePosition.y ) * relativeScaleY );

        relativePosition += cursorOffset;


        float screenRatio = guiManager.GetScreenSize().x / guiManager.GetScreenSize().y;

        float b = guiManager.GetScreenSize().x;

        // On screens wider than 16:9, the right bound is the right edge of a centred 16:9 area.
        // For example, 2560x1080 gives 1080*1.7778 = 1920, plus half of the 640 margin, so 2240.
        if( screenRatio > 1.7777777f )
        {
            b = guiManager.GetScreenSize().y * 1.7777777f;
            b += ( guiManager.GetScreenSize().x - b ) * 0.5f;
        }

        // Keep in bounds on x-axis
        if( relativePosition.x < 0 )
        {
            relativePosition.x = 0;
        }
        else if( ( relativePosition.x + GetToolTipWidth() ) > b * relativeScale )
        {
            // Pins the right edge to the bound. The left check runs first, so only one side is
            // enforced per axis.
            relativePosition.x = ( b * relativeScale ) - GetToolTipWidth();
        }

        // Keep it in bounds on the y axis.
        if( relativePosition.y < 0 )
        {
            relativePosition.y = 0;
        }
        else if( ( relativePosition.y + GetToolTipHeight() ) > guiManager.GetScreenSize().y * relativeScaleY )
        {
            relativePosition.y = ( guiManager.GetScreenSize().y * relativeScaleY ) - GetToolTipHeight();
        }


        SetRelativePosition( relativePosition );

    }
}
