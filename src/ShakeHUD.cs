using UnityEngine;

/// <summary>
/// Shakes the UI of HUD(non 3D stuff) relative to the position of the UI before the shake started
/// </summary>
public class ShakeHUD : MonoBehaviour
{
    public ShakeManager.ShakeGroupID shakeGroup;

    dfControl Control { get; set; }
    Vector2 LocalPositionBeforeShake { get; set; }
    bool ResolutionHasChanged { get; set; }

    void Awake()
    {
        Control = GetComponent<dfControl>();
        // Read again on the first Update, since the flag starts true.
        LocalPositionBeforeShake = Control.RelativePosition;
        ResolutionHasChanged = true;
    }
    
    void Update()
    {
        if (ResolutionHasChanged)
        {
            LocalPositionBeforeShake = Control.RelativePosition;
            ResolutionHasChanged = false;
        }

        Vector2 currentShakeAmount = ShakeManager.Instance.GetShakeForGroup(shakeGroup);

        // Built from the stored base every frame, so offsets do not accumulate.
        Control.RelativePosition = LocalPositionBeforeShake + currentShakeAmount;
    }

    /// <summary>
    /// You must use this method to force a re-grab of our UIs Relative Position,
    /// if the UI has changed it's relative position for some reason.
    /// </summary>
    /// <param name="control"></param>
    /// <param name="previousResolution"></param>
    /// <param name="currentResolution"></param>
    void OnResolutionChanged(dfControl control, Vector2 previousResolution, Vector2 currentResolution)
    {
        if (Control != null)
        {
            // Only sets a flag. The base is re-read at the start of the next Update, before the
            // shake is added.
            ResolutionHasChanged = true;
        }
    }
}
