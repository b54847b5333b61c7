/*
 * Provides one reusable modal in three layouts: a quitting notice with no buttons, an OK-only
 * prompt, and an OK/Cancel prompt, each set by a SetUpDialogFor call before showing. Closing
 * through the base class's save or discard path plays the matching sound and reports OK or Cancel
 * once to the stored delegate, which is then cleared. An optional timeout, armed beforehand by
 * SetTimeoutForNextGenericDialog, counts down per frame and auto-closes with the preset choice.
 * The remaining whole seconds replace {TimeOut} in the message text.
 */
using UnityEngine;


public class DialogUI_GenericChoiceDialog : DialogUIBase
{
	private dfLabel DialogTitle { get; set; }
	private dfLabel MessageText { get; set; }
	private dfButton CancelButton { get; set;}
	private dfButton OkButton { get; set; }
	private dfButton OkOnlyButton { get; set; }

	private L11nId TitleTextLocID;
	private L11nId MessageTextLocID;
	private L11nId OkButtonTextLocID;
	private L11nId CancelButtonTextLocID;

	public enum DialogChoice
	{
		OK,
		Cancel
	}

	public delegate void OnDialogButtonPressed(DialogChoice dialogChoice);
	private OnDialogButtonPressed ResultDelegate { get; set; }
	private SoundSettings.GameSFX OkSFX { get; set;}
	private SoundSettings.GameSFX CancelSFX { get; set;}

	/// <summary>
	/// DialogTimeout holds the value pending for the next show, and currentTimeOutTime is the live
	/// countdown; 0 means no timeout.
	/// </summary>
	private float DialogTimeout = 0.0f;
	private DialogChoice DialogChoiceOnTimeout = DialogChoice.Cancel;

	private float currentTimeOutTime = 0.0f;




	// This function will set a timeout for the NEXT dialog to be shown. It will be reset back to 0 after that dialog is shown
	// So basically you need to call this BEFORE the SetUpDialogFor calls, right after getting the reference.
	public void SetTimeoutForNextGenericDialog(float timeOutTime, DialogChoice dialogChoiceOnTimeout)
	{
		DialogTimeout = timeOutTime;
		DialogChoiceOnTimeout = dialogChoiceOnTimeout;
	}


	public void SetUpDialogForQuiting(L11nId titleLocID, L11nId messageLocID)
	{
		TitleTextLocID = titleLocID;
		MessageTextLocID = messageLocID;
		// Null button ids stop UpdateText from rewriting the hidden buttons' labels.
		OkButtonTextLocID = null;
		CancelButtonTextLocID = null;
		DialogTitle.Text = TitleTextLocID.GetLocalisedString();
		MessageText.Text = MessageTextLocID.GetLocalisedString();

		OkButton.IsVisible = false;
		CancelButton.IsVisible = false;
		OkOnlyButton.IsVisible = false;

		// With no buttons visible and Esc disabled, only an armed timeout closes this layout from
		// within this class.
		CanQuitWithEscKey = false;
	}


	public void SetUpDialogForOkOnlyChoice(L11nId titleLocID, L11nId messageLocID, L11nId OkTextLocID, SoundSettings.GameSFX okSFX, SoundSettings.GameSFX cancelSFX, OnDialogButtonPressed resultDelegate)
	{
		TitleTextLocID = titleLocID;
		MessageTextLocID = messageLocID;
		OkButtonTextLocID = OkTextLocID;
		// The Cancel label is never refreshed here, but cancelSFX is still stored and plays if the
		// dialog closes through the discard path.
		CancelButtonTextLocID = null;
		DialogTitle.Text = TitleTextLocID.GetLocalisedString();
		MessageText.Text = MessageTextLocID.GetLocalisedString();

		OkButton.IsVisible = false;
		CancelButton.IsVisible = false;
		OkOnlyButton.IsVisible = true;
		OkOnlyButton.Text = OkButtonTextLocID.GetLocalisedString();
		OkSFX = okSFX;
		CancelSFX = cancelSFX;

		ResultDelegate = resultDelegate;
		CanQuitWithEscKey = true;
	}

	public void SetUpDialogForOkCancelChoice(L11nId titleLocID, L11nId messageLocID, L11nId OkTextLocID, L11nId cancelTextLocID, SoundSettings.GameSFX okSFX, SoundSettings.GameSFX cancelSFX, OnDialogButtonPressed resultDelegate)
	{
		TitleTextLocID = titleLocID;
		MessageTextLocID = messageLocID;
		OkButtonTextLocID = OkTextLocID;
		CancelButtonTextLocID = cancelTextLocID;
		DialogTitle.Text = titleLocID.GetLocalisedString() ;
		MessageText.Text = messageLocID.GetLocalisedString();

		OkButton.IsVisible = true;
		OkButton.Text = OkTextLocID.GetLocalisedString();
		CancelButton.IsVisible = true;
		CancelButton.Text = cancelTextLocID.GetLocalisedString();
		OkOnlyButton.IsVisible = false;
		OkSFX = okSFX;
		CancelSFX = cancelSFX;

		ResultDelegate = resultDelegate;
		CanQuitWithEscKey = true;
	}

	protected override void InitDialogSpecific()
	{
		DialogTitle = GameUtils.FindChildOfTransformRecursive(transform, "GenericDialogTitle").GetComponent<dfLabel>();
		MessageText = GameUtils.FindChildOfTransformRecursive(transform, "GenericDialogMessage").GetComponent<dfLabel>();
		CancelButton = GameUtils.FindChildOfTransformRecursive(transform, "CancelButton").GetComponent<dfButton>();
		OkButton = GameUtils.FindChildOfTransformRecursive(transform, "OKButton").GetComponent<dfButton>();
		OkOnlyButton = GameUtils.FindChildOfTransformRecursive(transform, "OKOnlyButton").GetComponent<dfButton>();
	}
	



	protected override void UpdateDialog()
	{
		if (currentTimeOutTime > 0.0f)
		{
			currentTimeOutTime -= TimeScaleIndependantDeltaTime.Instance.DeltaTime;

			// The outer check means the timeout fires once. Example: a 3-second timeout runs down
			// over frames, and on the frame it reaches 0 or below, the dialog closes with the
			// preset choice.
			if (currentTimeOutTime <= 0.0f)
			{
				// On Timeouts we just press down OK or Cancel, which will fire off the appropriate callbacks.

				if (DialogChoiceOnTimeout == DialogChoice.OK)
				{
					OnCloseDialogButton_SaveChangedClicked();
				}
				else
				{
					OnCloseDialogButton_DiscardChangesClicked();
				}
			}
		}

		UpdateText();
	}


	protected override void OnBeforeShowDialog()
	{
		// The pending timeout is copied and then cleared, so it applies to this showing only.
		currentTimeOutTime = DialogTimeout;
		DialogTimeout = 0.0f;
	}
	
	
	protected override void OnBeforeHideDialog(bool saveChanges)
	{
		if (ResultDelegate != null)
		{
			if (saveChanges)
			{
				// On OK Hide
				SoundSettings.PlaySound(OkSFX);
				ResultDelegate(DialogChoice.OK);
			}
			else
			{
				// ON Cancel Hide
				SoundSettings.PlaySound(CancelSFX);
				ResultDelegate(DialogChoice.Cancel);
			}
		}
		// Clearing the delegate means a later hide without a new setup does not call the old
		// callback again.
		ResultDelegate = null;
	}

	private void UpdateText()
	{
		// Text is re-read from localisation every frame, so it follows the current language while
		// the dialog is open.
		DialogTitle.Text = TitleTextLocID.GetLocalisedString();
		// Example: 2.3 seconds left gives CeilToInt 3, so "{TimeOut}" becomes "3"; once the
		// countdown goes negative the value is clamped to 0.
		MessageText.Text = MessageTextLocID.GetLocalisedString().Replace("{TimeOut}", Mathf.Max(0, Mathf.CeilToInt(currentTimeOutTime)).ToString());

		if (OkButtonTextLocID != null)
		{
			OkButton.Text = OkButtonTextLocID.GetLocalisedString();
		}

		if (CancelButtonTextLocID != null)
		{
			CancelButton.Text = CancelButtonTextLocID.GetLocalisedString();
		}
	}
	
	
}
