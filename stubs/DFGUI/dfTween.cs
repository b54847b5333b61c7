// Stand-in for Daikon Forge GUI's tweens (the DFGUI asset is not here): nothing animates, a tween played ends at the next frame.
using UnityEngine;

/// A tween (or a group of them) found by its TweenName. A played tween raises TweenCompleted at its next Update, after what
/// its caller sets once Play returns, so whatever waits on the tween moves on; Stop and Reset end it without the event.
public abstract class dfTweenPlayableBase : MonoBehaviour
{
    public string TweenName { get; set; }

    public event TweenNotification TweenCompleted;

    public bool IsPlaying { get; private set; }

    public void Play()
    {
        IsPlaying = true;
    }

    /// A tween played this frame ends at the next update (a stopped or reset one ends without TweenCompleted)
    void Update()
    {
        if (IsPlaying)
        {
            IsPlaying = false;
            if (TweenCompleted != null)
            {
                TweenCompleted(this);
            }
        }
    }

    public void Stop() { IsPlaying = false; }
    public void Reset() { IsPlaying = false; }
}

public class dfTweenGroup : dfTweenPlayableBase
{
}

public abstract class dfTweenComponentBase : dfTweenPlayableBase
{
}

public class dfTweenVector3 : dfTweenComponentBase
{
}
