/*
 * Base behaviour for one dialog panel: the controller calls InitDialog once to cache the panel
 * control, find child tweens named "ShowDialog" and "HideDialog", and hook their completion
 * events. ShowDialog and HideDialog play those tweens, or finish at once when a tween is absent.
 * The panel becomes visible when shown, but it is hidden only when the hide tween completes. While
 * visible, Update runs the subclass's UpdateDialog and lets Escape discard changes. The close
 * buttons run OnBeforeHideDialog and then ask the controller to hide its current dialog, which
 * calls back into HideDialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class DialogUIBase : MonoBehaviour
{
    public bool DarkenUIUnderDialog { get; protected set; }

    protected DialogUIController ParentController { get; set; }

    protected dfControl DialogControl { get; set; }

    protected dfTweenGroup ShowTween { get; set; }
    protected dfTweenGroup HideTween { get; set; }

    protected bool CanQuitWithEscKey { get; set; }
    
    public void InitDialog(DialogUIController parentController)
    {
        ParentController = parentController;

        DialogControl = GetComponent<dfControl>();
        // The panel starts hidden until ShowDialog is called.
        DialogControl.IsVisible = false;

		List<dfTweenGroup> allTweenGroups = new List<dfTweenGroup>();
		GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(DialogControl.transform, allTweenGroups);
        // SingleOrDefault gives null when no tween has this name, and it throws if two tweens
        // share the name.
        ShowTween = allTweenGroups.Where(x => x.TweenName == "ShowDialog").SingleOrDefault();
        HideTween = allTweenGroups.Where(x => x.TweenName == "HideDialog").SingleOrDefault();

        DarkenUIUnderDialog = true;

        CanQuitWithEscKey = true;

        if (ShowTween)
        {
            ShowTween.TweenCompleted += OnShowTweenFinished;
        }
        if (HideTween)
        {
            HideTween.TweenCompleted += OnHideTweenFinished;
        }

        // This runs last, so subclasses can override the defaults set above.
        InitDialogSpecific();
    }

	public void ShowDialog()
    {
		DialogControl.BringToFront();

        OnBeforeShowDialog();

        if (HideTween)
        {
            // A hide still in progress is stopped so it cannot finish after the show and hide the
            // panel again.
            HideTween.Stop();
        }

        if (ShowTween)
        {
            ShowTween.Reset();
            ShowTween.Play();
        } else
        {
            // instantly finish showing
            OnShowTweenFinished(null);
        }

        DialogControl.IsVisible = true;
    }

    public void HideDialog()
    {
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
            // instantly finish hiding
            OnHideTweenFinished(null);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The parent controller is only set by InitDialog, so panels it never initialised do
        // nothing.
        if (ParentController == null)
            return;

        if (DialogControl.IsVisible)
        {
            UpdateDialog();

            // Escape is ignored while the show tween is still playing.
            if (CanQuitWithEscKey && (!ShowTween || !ShowTween.IsPlaying) && Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseDialogButton_DiscardChangesClicked();
            }
        }
    }

    protected abstract void InitDialogSpecific();

    protected abstract void UpdateDialog();
    protected abstract void OnBeforeShowDialog();
    protected abstract void OnBeforeHideDialog(bool saveChanges);

    private void OnShowTweenFinished(dfTweenPlayableBase sender)
    {
    }

    private void OnHideTweenFinished(dfTweenPlayableBase sender)
    {
        // Visibility is cleared only here, so the hide tween plays on a visible panel.
        DialogControl.IsVisible = false;
    }

    public void OnCloseDialogButton_SaveChangedClicked()
    {
        OnBeforeHideDialog(true);
        // This assumes the dialog is the controller's current one, because HideCurrentDialog hides
        // whichever dialog is current.
        ParentController.HideCurrentDialog();
    }

    public void OnCloseDialogButton_DiscardChangesClicked()
    {
        OnBeforeHideDialog(false);
        ParentController.HideCurrentDialog();
    }
}
