// Stand-in for Daikon Forge GUI's tweens (the DFGUI asset is not here): nothing animates, Play finishes at once.
using UnityEngine;

/// A tween (or a group of them) found by its TweenName. Play raises TweenCompleted before it returns, so whatever
/// waits on the tween moves on; nothing is ever left playing, so Stop and Reset have nothing to do.
public abstract class dfTweenPlayableBase : MonoBehaviour
{
    public string TweenName { get; set; }

    public event TweenNotification TweenCompleted;

    public bool IsPlaying
    {
        get { return false; }
    }

    public void Play()
    {
        if (TweenCompleted != null)
        {
            TweenCompleted(this);
        }
    }

    public void Stop() { }
    public void Reset() { }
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
