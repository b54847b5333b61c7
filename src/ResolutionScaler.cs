using UnityEngine;

/// <summary>
/// Modifies the scale of the dfPanel based on the UI authored resolution vs the actual screen resolution
/// </summary>

public class ResolutionScaler : MonoBehaviour
{

    #region Private Instance Attributes

    private dfControl OwningControl;

    #endregion

    #region Constants

    /// <summary>
    /// The base screen's size the UI is authored at
    /// </summary>
    private const float UIAuthoredHeight = 1280.0f;
    /// <summary>
    /// Must stay equal to 1 / UIAuthoredHeight (1 / 1280 = 0.00078125). It is precomputed so Update
    /// multiplies instead of dividing.
    /// </summary>
    private const float OneOverUIAuthoredHeight = 0.00078125f;

    #endregion



    #region Static Public Instance Attributes

    public static float UIUserScaleSettings = 1.0f;
    public bool DoLayoutStuff = true;

    #endregion



    #region Private Instance Methods

    void Awake()
    {
        // We dont care about components that don't have children because there's no point scaling or moving empty containers.
        // So lets just pretend they're not even there!
        if ( this.transform.childCount == 0 )
        {
            // Deactivating here does not stop the rest of Awake, so the LayoutRefreshed handler is
            // still subscribed.
            this.gameObject.SetActive( false );
        }

        OwningControl = GetComponent<dfControl>();
        OwningControl.LayoutRefreshed += OwningControl_LayoutRefreshed;

    }

    private void OwningControl_LayoutRefreshed()
    {
        if ( DoLayoutStuff == false )
        {
            return;
        }

        if ( OwningControl.Parent == null )
        {
            return;
        }
        
        float parentAspect = OwningControl.Parent.Width / OwningControl.Parent.Height;

        // Only parents wider than about 16:9 are adjusted. Narrower parents leave the authored
        // positions untouched.
        if ( parentAspect > 1.777777f )
        {
            // This is half the extra width beyond a 16:9 area. Example: a 2560x1080 parent gives
            // (2560 - 1920) * 0.5 = 320.
            float horizCentreAspectDifference = ( OwningControl.Parent.Width - OwningControl.Parent.Height * 1.777777f ) * 0.5f;


            // Centre pivots are not moved, because centred content already stays centred in the
            // wider area.
            switch ( OwningControl.Pivot )
            {
                case dfPivotPoint.TopLeft:
                case dfPivotPoint.MiddleLeft:
                case dfPivotPoint.BottomLeft:
                    {
                        OwningControl.RelativePosition = new Vector3( OwningControl.RelativePosition.x + horizCentreAspectDifference, OwningControl.RelativePosition.y, OwningControl.RelativePosition.z );
                    }
                    break;

                case dfPivotPoint.TopRight:
                case dfPivotPoint.MiddleRight:
                case dfPivotPoint.BottomRight:
                    {
                        OwningControl.RelativePosition = new Vector3( OwningControl.RelativePosition.x - horizCentreAspectDifference, OwningControl.RelativePosition.y, OwningControl.RelativePosition.z );
                    }
                    break;
            }
            
        }
        else
        {
            // code is not going to normalise the authored UI's vertical dimensions to suit each aspect, so can't handle this yet
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {

        // Dependendant on vertical res only for UI positioning and sizing
        float height = Screen.height;
        // Example: a 720 pixel tall screen with the user setting at 1 gives 720 / 1280 = 0.5625.
        float scaleRatio = height * OneOverUIAuthoredHeight * UIUserScaleSettings;

        // Write the scale only when it has changed, not every frame.
        if ( Mathf.Approximately( scaleRatio, transform.localScale.x ) == false )
        {
            transform.localScale = new Vector3( scaleRatio, scaleRatio, 1 );
        }


    }

    #endregion

}
