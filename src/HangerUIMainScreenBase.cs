/*
 * Base for screens owned by a HangerUIController. InitScreen caches the screen's dfControl and any
 * child tween groups named "ShowScreen" and "HideScreen", then hands off to the subclass.
 * ShowScreen and HideScreen play those tweens, and Update drives the subclass's per-frame refresh
 * while the control is visible. The control is marked invisible only when the hide tween
 * completes, or at once if there is no hide tween.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class HangerUIMainScreenBase : MonoBehaviour
{
    protected HangerUIController ParentController { get; set; }
    protected dfControl MainScreenControl { get; set; }

    protected dfTweenGroup ShowTween { get; set; }
    protected dfTweenGroup HideTween { get; set; }

    public void InitScreen(HangerUIController parentController, bool startVisible)
    {
        ParentController = parentController;
        MainScreenControl = GetComponent<dfControl>();
        MainScreenControl.IsVisible = startVisible;

        List<dfTweenGroup> tweens = new List<dfTweenGroup>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(MainScreenControl.transform, tweens);
        // FirstOrDefault leaves a tween null when no child has that name; the checks below then
        // call the finish handler directly instead.
        ShowTween = tweens.Where(x => x.TweenName == "ShowScreen").FirstOrDefault();
        HideTween = tweens.Where(x => x.TweenName == "HideScreen").FirstOrDefault();

        if (ShowTween)
        {
            ShowTween.TweenCompleted += OnShowTweenFinished;
        }

        if (HideTween)
        {
            HideTween.TweenCompleted += OnHideTweenFinished;
        }

        // Runs last so subclasses can already use ParentController, MainScreenControl and the base
        // tweens.
        InitScreenSpecific();
    }

    protected abstract void InitScreenSpecific();
    protected abstract void UpdateScreen();

    public void ShowScreen()
    {
        MainScreenControl.BringToFront();

        OnBeforeShowScreen();

        // Stopping the hide tween first keeps its completion handler from hiding a screen that is
        // being shown.
        if (HideTween)
        {
            HideTween.Stop();
        }

        if (ShowTween)
        {
            ShowTween.Reset();
            ShowTween.Play();
        }
        else
        {
            OnShowTweenFinished(null);
        }

        MainScreenControl.IsVisible = true;
    }

    protected abstract void OnBeforeShowScreen();

    public void HideScreen()
    {
        OnBeforeHideScreen();

        if (ShowTween)
        {
            ShowTween.Stop();
        }

        if (HideTween)
        {
            HideTween.Reset();
            HideTween.Play();
        }
        else
        {
            OnHideTweenFinished(null);
        }
    }

    protected abstract void OnBeforeHideScreen();

    private void Update()
    {
        // Skips frames before InitScreen has run.
        if (ParentController == null)
        {
            return;
        }

        if (MainScreenControl.IsVisible)
        {
            UpdateScreen();
        }
    }

    private void OnShowTweenFinished(dfTweenPlayableBase sender)
    {

    }

    private void OnHideTweenFinished(dfTweenPlayableBase sender)
    {
        // Since visibility drops only here, UpdateScreen keeps running each frame while the hide
        // animation plays.
        MainScreenControl.IsVisible = false;
    }
}
