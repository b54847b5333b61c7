/*
 * Pauses the battle while this menu is open by pausing the in-battle sound bus, fading the music
 * playlist to 0.25 and setting Time.timeScale to 0, and routes its four buttons to resume,
 * options, back-to-title or quit. Every button except Resume closes the menu through the save
 * path, which leaves time frozen. It then starts a coroutine that waits 0.5 seconds and asks
 * ParentController for the next dialog. The two confirmation dialogs answer through
 * QuitGameDialogCallback and QuitToTitleDialogCallback, and Cancel reopens this menu after the
 * same delay. Coroutines are started by name so StopAllDialogCoroutines can cancel any pending
 * transition before a new one begins.
 */
using UnityEngine;
using System.Collections;



public class DialogUI_BattlePauseMenu : DialogUIBase
{
	private dfButton ResumeButton { get; set; }
	private dfButton OptionsButton { get; set; }
	private dfButton QuitToTitleButton { get; set; }
	private dfButton QuitGameButton { get; set; }

	/// <summary>
	/// The Quiting pair is for the message shown without buttons while analytics are sent before
	/// exit; the other ids feed the two OK/Cancel confirmations.
	/// </summary>
	private L11nId QuitDialogTitleLocID;
	private L11nId QuitDialogMessageLocID;
	private L11nId QuitDialogOkTextLocID;
	private L11nId QuitDialogCancelLocID;
	private L11nId BackToTitleDialogTitleLocID;
	private L11nId BackToTitleDialogMessageLocID;
	private L11nId BackToTitleDialogOkTextLocID;
	private L11nId BackToTitleDialogCancelLocID;
	private L11nId QuitingDialogTitleLocID;
	private L11nId QuitingDialogMessageLocID;

	/// <summary>
	/// Used to tear down the mission on return to title, and by OnUnpause to inspect the current
	/// flow node.
	/// </summary>
	private MissionFlowController MissionFlowController { get; set; }

	protected override void InitDialogSpecific()
	{
		QuitDialogTitleLocID = new L11nId("GenericDialogueQuitGameTitle");
		QuitDialogMessageLocID = new L11nId("GenericDialogueQuitGameMessage");
		QuitDialogOkTextLocID = new L11nId("GenericDialogueQuitGameOkText");
		QuitDialogCancelLocID = new L11nId("GenericDialogueQuitGameCancelText");

		BackToTitleDialogTitleLocID = new L11nId("GenericDialogueBackToTitleFromBattleTitle");
		BackToTitleDialogMessageLocID = new L11nId("GenericDialogueBackToTitleFromBattleMessage");
		BackToTitleDialogOkTextLocID = new L11nId("GenericDialogueBackToTitleFromBattleOkText");
		BackToTitleDialogCancelLocID = new L11nId("GenericDialogueBackToTitleFromBattleCancelText");
		
		ResumeButton = GameUtils.FindChildOfTransformRecursive(transform, "ResumeButton").GetComponent<dfButton>();
		OptionsButton = GameUtils.FindChildOfTransformRecursive(transform, "OptionsButton").GetComponent<dfButton>();
		QuitToTitleButton = GameUtils.FindChildOfTransformRecursive(transform, "QuitToStart").GetComponent<dfButton>();
		QuitGameButton = GameUtils.FindChildOfTransformRecursive(transform, "QuitToOS").GetComponent<dfButton>();

		ResumeButton.Click += ResumeButton_Click;
		OptionsButton.Click += OptionsButton_Click;
		QuitToTitleButton.Click += QuitToTitleButton_Click;
		QuitGameButton.Click += QuitGameButton_Click;

		// GameObject.Find returns null when no object has this name, so GetComponent would throw
		// here; the scene must contain it before this dialog initialises.
		MissionFlowController = GameObject.Find("MissionFlowController").GetComponent<MissionFlowController>();

		QuitingDialogTitleLocID = new L11nId("GenericDialogueQuitingGameTitle");
		QuitingDialogMessageLocID = new L11nId("GenericDialogueQuitingGameMessage");
	}

	void QuitGameButton_Click (dfControl control, dfMouseEventArgs mouseEvent)
	{
		// The save path makes OnBeforeHideDialog(true) skip OnUnpause, so the game stays frozen
		// while the next dialog is shown.
		OnCloseDialogButton_SaveChangedClicked();
		StopAllDialogCoroutines();
		StartCoroutine("ShowQuitGameConfirmDialog");
	}

	void QuitToTitleButton_Click (dfControl control, dfMouseEventArgs mouseEvent)
	{
		OnCloseDialogButton_SaveChangedClicked();
		StopAllDialogCoroutines();
		StartCoroutine("ShowQuitToTitleConfirmDialog");
	}

	void OptionsButton_Click (dfControl control, dfMouseEventArgs mouseEvent)
	{
		OnCloseDialogButton_SaveChangedClicked();
		StopAllDialogCoroutines();
		StartCoroutine("ShowOptionsDialog");
	}

	void ResumeButton_Click (dfControl control, dfMouseEventArgs mouseEvent)
	{
		// The discard path makes OnBeforeHideDialog(false) call OnUnpause, restoring time scale
		// and audio.
		OnCloseDialogButton_DiscardChangesClicked();
	}

	void QuitGameDialogCallback(DialogUI_GenericChoiceDialog.DialogChoice dialogChoice)
	{
		// Inside the editor an OK choice fails this test and takes the Cancel branch, reopening
		// the pause menu instead of quitting.
		if (dialogChoice == DialogUI_GenericChoiceDialog.DialogChoice.OK && !Application.isEditor)
		{
			// OK
			// Call QUIT to OS Analytics
			if (GA.SettingsGA.DelayQuitToSendData)
			{
				// The flag is checked and set here so a repeated OK submits the exit event only
				// once; on this path Application.Quit is not called, and the quitting notice is
				// shown instead.
				if (!GA_Queue.QUITONSUBMIT)
				{
					GA_Queue.QUITONSUBMIT = true;
					GA.API.Design.NewEvent("GA:ExitGame");
					GA_Queue.SubmitQueue();
					StopAllDialogCoroutines();
					StartCoroutine("ShowQuitingDialog");
				}
			}
			else
			{
				Application.Quit();
			}
		}
		else
		{
			// Cancel
			StopAllDialogCoroutines();
			StartCoroutine("GoBackToPauseMenu");
		}

	}
	
 

	void QuitToTitleDialogCallback(DialogUI_GenericChoiceDialog.DialogChoice dialogChoice)
	{
		if (dialogChoice == DialogUI_GenericChoiceDialog.DialogChoice.OK)
		{
			// OK
			OnUnpause();
			// Time.timeScale persists across scene loads, so it is restored before the start
			// screen loads.
			MissionFlowController.CleanUpMissionOnExit();
			LevelLoader.Instance.LoadLevel("Game_StartScreen");
		}
		else
		{
			// Cancel
			StopAllDialogCoroutines();
			StartCoroutine("GoBackToPauseMenu");
		}
		
	}


	protected override void UpdateDialog()
	{
		
	}


	protected override void OnBeforeShowDialog()
	{
		OnPause();
	}


	/// <summary>
	/// saveChanges is true when a transition button closed the menu and false when Resume did.
	/// </summary>
	protected override void OnBeforeHideDialog(bool saveChanges)
	{
		if (!saveChanges)
		{
			// Discalrd. Put back to time 1.0 now
			// Saved changes will move back to time 1.0 when a button is selected in the children dialogs.
			OnUnpause();
		}
	}

	private void OnPause()
	{
		MasterAudio.PauseBus("InBattleSounds");
		// The playlist fades to a quarter of its volume over one second while the game is paused.
		MasterAudio.FadePlaylistToVolume(0.25f, 1.0f);
		Time.timeScale = 0.0f;
	}

	private void OnUnpause()
	{
		MasterAudio.UnpauseBus("InBattleSounds");
		float playListVolume = 1.0f;
		// The check uses an exact type comparison, so subclasses of DialogueFlowNode do not match.
		// Example: while a dialogue node runs with the battle playlist playing, music returns to
		// 0.5 instead of 1.0.
		if( MissionFlowController.CurrentFlowNode != null && MissionFlowController.CurrentFlowNode.GetType() == typeof(DialogueFlowNode) )
		{
			// Hacky ducking because dialogue flow nodes are dumb and don't pause.
			if (SoundSettings.IsPlaylistPlaying(SoundSettings.GameMusicPlaylist.BossPlaylist) || SoundSettings.IsPlaylistPlaying(SoundSettings.GameMusicPlaylist.BattlePlaylist) )
			{
				playListVolume = 0.5f;
			}
		}
		MasterAudio.FadePlaylistToVolume(playListVolume, 1.0f);
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// StopCoroutine with a string only stops coroutines started with that same string, which is
	/// why every StartCoroutine in this class passes a name.
	/// </summary>
	private void StopAllDialogCoroutines()
	{
		StopCoroutine("ShowQuitGameConfirmDialog");
		StopCoroutine("ShowQuitToTitleConfirmDialog");
		StopCoroutine("GoBackToPauseMenu");
		StopCoroutine("ShowOptionsDialog");
		StopCoroutine("ShowQuitingDialog");
	}


	IEnumerator ShowQuitGameConfirmDialog()
	{
		// Time.timeScale is 0 here, so a scaled WaitForSeconds would never finish; this helper's
		// wait is used instead.
		yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(0.5f));
		ParentController.ShowGenericChoiceDialog_OKCancel(QuitDialogTitleLocID, QuitDialogMessageLocID, QuitDialogOkTextLocID, QuitDialogCancelLocID, SoundSettings.GameSFX.QuitFromBattle_Quit, SoundSettings.GameSFX.QuitFromBattle_CancelButton, QuitGameDialogCallback);
	}


	IEnumerator ShowQuitToTitleConfirmDialog()
	{
		yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(0.5f));
		ParentController.ShowGenericChoiceDialog_OKCancel(BackToTitleDialogTitleLocID, BackToTitleDialogMessageLocID, BackToTitleDialogOkTextLocID, BackToTitleDialogCancelLocID, SoundSettings.GameSFX.BackToTitleFromBattle_BackToTitle, SoundSettings.GameSFX.BackToTitleFromBattle_CancelButton, QuitToTitleDialogCallback);
	}


	IEnumerator ShowOptionsDialog()
	{
		yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(0.5f));
		ParentController.ShowSettingsScreenDialog();
	}

	IEnumerator GoBackToPauseMenu()
	{
		yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(0.5f));
		ParentController.ShowBattlePauseMenu();
	}
	
	IEnumerator ShowQuitingDialog()
	{
		yield return StartCoroutine(TimeScaleIndependantDeltaTime.TimeScaleIndependant_WaitForSeconds(0.5f));
		ParentController.SetUpDialogForQuiting(QuitingDialogTitleLocID, QuitingDialogMessageLocID);
	}

}
