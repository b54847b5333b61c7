/*
 * Runs the title screen. Start caches the dialog controller, load button and tutorial checkbox and
 * builds the dialog localisation ids; Update polls the credits flag and the Escape key. The new
 * game button uses the tutorial checkbox, whether the tutorial was played and whether a campaign
 * save exists to start the tutorial, open commander select or ask for confirmation first, and the
 * dialog callbacks finish the choice. StartNewGame and StartTutorial set up PlayerCampaignData,
 * count the playthrough, fire analytics and hand over to GoToNextScene, which picks the story,
 * battle or hangar scene from that data.
 */
using UnityEngine;

public class StartScreenController : MonoBehaviour
{
  private L11nId QuitGameDialogTitleLocID;
  private L11nId QuitGameDialogMessageLocID;
  private L11nId QuitGameDialogOkTextLocID;
  private L11nId QuitGameDialogCancelLocID;

  private L11nId SkipTutorialDialogTitleLocID;
  private L11nId SkipTutorialDialogMessageLocID;
  private L11nId SkipTutorialDialogOkTextLocID;
  private L11nId SkipTutorialDialogCancelLocID;

  private L11nId NewGameWithContinueDialogTitleLocID;
  private L11nId NewGameWithContinueDialogMessageLocID;
  private L11nId NewGameWithContinueDialogOkTextLocID;
  private L11nId NewGameWithContinueDialogCancelLocID;

  private L11nId QuitingDialogTitleLocID;
  private L11nId QuitingDialogMessageLocID;


  /// <summary>
  /// Filled through SetSelectedCommander and SetSelectedMech and read only by StartNewGame, which
  /// passes on whatever values they hold at that moment.
  /// </summary>
  private CommanderDefinition SelectedCommander
  {
    get;
    set;
  }

  private PlayerMechDefinition SelectedMech
  {
    get;
    set;
  }

  private DialogUIController DialogUIController
  {
    get;
    set;
  }

  private dfCheckbox PlayTutorialCheckbox
  {
    get;
    set;
  }

  private dfButton LoadButton
  {
    get;
    set;
  }

  public void SetSelectedCommander(CommanderDefinition selectedCommander)
  {
    SelectedCommander = selectedCommander;
  }

  public void SetSelectedMech(PlayerMechDefinition selectedMech)
  {
    SelectedMech = selectedMech;
  }

  /// <summary>
  /// Order matters: campaign data is initialised first, then the optional intro story and its
  /// follow-up location are set so that GoToNextScene sees them. With an intro story, the story
  /// scene loads and is followed by the hangar.
  /// </summary>
  public void StartNewGame()
  {
    PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(SelectedCommander, SelectedMech);

    // does this campaign run have a special intro story for normal difficulty?
    if(CampaignData.CurrentCampaign.CampaignPhases.IntroStoryForNormal != null)
    {
      PlayerCampaignData.Instance.StoryToDisplay = CampaignData.CurrentCampaign.CampaignPhases.IntroStoryForNormal;
      PlayerCampaignData.Instance.LocationToGoToAfterStory = PlayerCampaignData.LocationAfterStory.Hanger;
    }

    // register that they've completed a run so far
    IroncastPersistentData.Instance.NumOfPlaythroughs++;

    // Fire an event indicating we started a new campaign
    GameAnalyticUtils.FireStartCampaignGAEvents();

    GoToNextScene();
  }

  /// <summary>
  /// The tutorial takes its commander, mech and mission from the campaign phases; setting
  /// CurrentActiveMissionDetails makes GoToNextScene load the battle scene when no intro story is
  /// set.
  /// </summary>
  public void StartTutorial()
  {
    PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(CampaignData.CurrentCampaign.CampaignPhases.TutorialCommander, CampaignData.CurrentCampaign.CampaignPhases.TutorialMech);

    // tutorial mission details
    PlayerCampaignData.CurrentMissionDetails currentTutorialMissionDetails = new PlayerCampaignData.CurrentMissionDetails(CampaignData.CurrentCampaign.CampaignPhases.TutorialMissionDefinition, -1, 1);
    currentTutorialMissionDetails.IsTutorialMission = true;
    PlayerCampaignData.Instance.CurrentActiveMissionDetails = currentTutorialMissionDetails;

    // Marked as played and saved at once, so the tutorial checkbox starts unticked on the next
    // visit to this screen.
    IroncastPersistentData.Instance.HasPlayedTutorial = true;
    SaveSystem.Instance.SavePersistentData();

    // does the tutorial mission have a special intro story?
    if(CampaignData.CurrentCampaign.CampaignPhases.IntroStoryForTutorial != null)
    {
      // After this story, the story screen sends the player on to the battle rather than the
      // hangar.
      PlayerCampaignData.Instance.StoryToDisplay = CampaignData.CurrentCampaign.CampaignPhases.IntroStoryForTutorial;
      PlayerCampaignData.Instance.LocationToGoToAfterStory = PlayerCampaignData.LocationAfterStory.Battle;
    }

    PlayerCampaignData.Instance.DoHangerBayTutorial = true;

    // register that they've started a run, regardless of tutorial or not
    IroncastPersistentData.Instance.NumOfPlaythroughs++;

    // Fire an event indicating we started a new campaign
    GameAnalyticUtils.FireStartCampaignGAEvents();

    GoToNextScene();
  }

  // Use this for initialization
  void Start ()
  {
    InitUI();

    // play sounds
    SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.TitleScreenPlaylist);
  }

  // Update is called once per frame
  void Update ()
  {
    // Checked every frame; the credits dialog is shown whenever the flag is set.
    if(DialogUI_CreditsDialog.ShowCreditsOnReturnToStartScreen)
    {
      DialogUIController.ShowCredits();
    }

    // if the escape key is pressed, exit the game (if we're not in a dialog)
    if(Input.GetKeyDown(KeyCode.Escape) && DialogUIController.AreDialogsActive == false)
    {
      // Escape is acted on only when no dialog is active, so the quit dialog never opens over
      // another one.
      OnQuitButtonClicked();
    }
  }

  private void InitUI()
  {
    // InitUI runs from Start, and Update and the button handlers use DialogUIController and
    // PlayTutorialCheckbox, so they depend on it having run; each object is found by its scene
    // name.
    DialogUIController = GameObject.Find("DialogUIController").GetComponent<DialogUIController>();

    // load
    LoadButton = GameObject.Find("ButtonLoadGame").GetComponent<dfButton>();
    // The load button is enabled only when a valid campaign save exists.
    if(LoadButton != null)
    {
      LoadButton.IsEnabled = SaveSystem.Instance.HasValidCampaignSaveData;
    }

    // tutorial checkbox
    PlayTutorialCheckbox = GameObject.Find("TutorialCheckbox").GetComponent<dfCheckbox>();
    // The checkbox starts ticked until the tutorial has been played.
    PlayTutorialCheckbox.IsChecked = !IroncastPersistentData.Instance.HasPlayedTutorial;
    // The handler is subscribed after the initial value is set, so that assignment does not reach
    // the handler.
    PlayTutorialCheckbox.CheckChanged += PlayTutorialCheckbox_CheckChanged;

    // do loc ids
    QuitGameDialogTitleLocID = new L11nId("GenericDialogueQuitGameFromStartScreenTitle");
    QuitGameDialogMessageLocID = new L11nId("GenericDialogueQuitGameFromStartScreenMessage");
    QuitGameDialogOkTextLocID = new L11nId("GenericDialogueQuitGameFromStartScreenOkText");
    QuitGameDialogCancelLocID = new L11nId("GenericDialogueQuitGameFromStartScreenCancelText");

    SkipTutorialDialogTitleLocID = new L11nId("GenericDialogueSkipTutorialTitle");
    SkipTutorialDialogMessageLocID = new L11nId("GenericDialogueSkipTutorialMessage");
    SkipTutorialDialogOkTextLocID = new L11nId("GenericDialogueSkipTutorialOkText");
    SkipTutorialDialogCancelLocID = new L11nId("GenericDialogueSkipTutorialCancelText");

    NewGameWithContinueDialogTitleLocID = new L11nId("GenericDialogueNewGameWithContinueDialogTitle");
    NewGameWithContinueDialogMessageLocID = new L11nId("GenericDialogueNewGameWithContinueDialogMessage");
    NewGameWithContinueDialogOkTextLocID = new L11nId("GenericDialogueNewGameWithContinueDialogOkText");
    NewGameWithContinueDialogCancelLocID = new L11nId("GenericDialogueNewGameWithContinueDialogCancel");

    QuitingDialogTitleLocID = new L11nId("GenericDialogueQuitingGameTitle");
    QuitingDialogMessageLocID = new L11nId("GenericDialogueQuitingGameMessage");
  }

  private void PlayTutorialCheckbox_CheckChanged(dfControl control, bool value)
  {
    if(value)
    {
      SoundSettings.PlaySound(SoundSettings.GameSFX.FrontEnd_TutorialToggleOn);
    }
    else
    {
      SoundSettings.PlaySound(SoundSettings.GameSFX.FrontEnd_TutorialToggleOff);
    }
  }

  private void QuitDialogCallback(DialogUI_GenericChoiceDialog.DialogChoice dialogChoice)
  {
    // Only an OK choice outside the editor leads anywhere; in the editor, or on cancel, nothing
    // happens.
    if(dialogChoice == DialogUI_GenericChoiceDialog.DialogChoice.OK && Application.isEditor == false)
    {
      // When analytics should be sent before quitting, this branch submits the queue and shows the
      // quitting dialog instead of calling Application.Quit. The QUITONSUBMIT flag stops repeated
      // OK choices from submitting again.
      if(GA.SettingsGA.DelayQuitToSendData == true)
      {
        if(GA_Queue.QUITONSUBMIT != true)
        {
          GA_Queue.QUITONSUBMIT = true;

          // Fire an event indicating we quit
          GA.API.Design.NewEvent("GA:ExitGame");
          GA_Queue.SubmitQueue();

          // A coroutine started by name can be stopped by name; stopping first keeps a single
          // ShowQuitingDialog running.
          StopCoroutine("ShowQuitingDialog");
          StartCoroutine("ShowQuitingDialog");
        }
      }
      else
      {
        Application.Quit();
      }
    }
  }

  private void OnConfirmSkipTutorial(DialogUI_GenericChoiceDialog.DialogChoice dialogChoice)
  {
    // OK skips the tutorial: commander select opens after a delay, and the tutorial is recorded as
    // played so this prompt does not return. Any other choice starts the tutorial instead.
    if(dialogChoice == DialogUI_GenericChoiceDialog.DialogChoice.OK)
    {
      // we confirmed that they don't wanna do the tutorial
      StopCoroutine("GoToCommanderSelectAfterConfirmDialog");
      StartCoroutine("GoToCommanderSelectAfterConfirmDialog");

      IroncastPersistentData.Instance.HasPlayedTutorial = true;
      SaveSystem.Instance.SavePersistentData();
    }
    else
    {
      StartTutorial();
    }
  }

  private void OnConfirmNewGameWithContinue(DialogUI_GenericChoiceDialog.DialogChoice dialogChoice)
  {
    // Only OK acts; cancelling calls nothing, so the player stays on this screen with the existing
    // save.
    if(dialogChoice == DialogUI_GenericChoiceDialog.DialogChoice.OK)
    {
      // new game chosen, start tutorial or normal game
      if(PlayTutorialCheckbox.IsChecked == true)
      {
        StartTutorial();
      }
      else
      {
        StopCoroutine("GoToCommanderSelectAfterConfirmDialog");
        StartCoroutine("GoToCommanderSelectAfterConfirmDialog");
      }
    }
  }

  private void GoToNextScene()
  {
    // The checks run in priority order: a pending story wins over an active mission, which wins
    // over the hangar default.
    if(PlayerCampaignData.Instance.StoryToDisplay != null)
    {
      // show story
      LevelLoader.Instance.LoadLevel("Game_Story");
    }
    else if(PlayerCampaignData.Instance.CurrentActiveMissionDetails != null)
    {
      // go straight to battle scene
      LevelLoader.Instance.LoadLevel("Game_Battle");
    }
    else
    {
      // go to hangar scene
      LevelLoader.Instance.LoadLevel("Game_Hangar");
    }
  }

  #region Button Functions

  public void OnLoadGameButtonClicked()
  {
    // we should only see "Load" there the save file is -100% valid
    if(SaveSystem.Instance.HasValidCampaignSaveData)
    {
      // load the save file
      SaveSystem.Instance.ApplyLoadedCampaignData();
    }

    GoToNextScene();
  }

  public void OnQuitButtonClicked()
  {
    // show the quit dialog
    DialogUIController.ShowGenericChoiceDialog_OKCancel(QuitGameDialogTitleLocID,
                                                        QuitGameDialogMessageLocID,
                                                        QuitGameDialogOkTextLocID,
                                                        QuitGameDialogCancelLocID,
                                                        SoundSettings.GameSFX.QuitGameDialogue_QuitButton,
                                                        SoundSettings.GameSFX.QuitGameDialogue_CancelButton,
                                                        QuitDialogCallback);
  }

  public void OnNewGameButtonClicked()
  {
    // There are four outcomes. Ticked starts the tutorial, after a confirmation if a save exists.
    // Unticked with the tutorial never played asks whether to skip it. Unticked with a save asks
    // before replacing it. Otherwise commander select opens at once.
    if(PlayTutorialCheckbox.IsChecked == true)
    {
      if(SaveSystem.Instance.HasValidCampaignSaveData)
      {
        // ask the user if they're sure about starting new game
        DialogUIController.ShowGenericChoiceDialog_OKCancel(NewGameWithContinueDialogTitleLocID,
                                                            NewGameWithContinueDialogMessageLocID,
                                                            NewGameWithContinueDialogOkTextLocID,
                                                            NewGameWithContinueDialogCancelLocID,
                                                            SoundSettings.GameSFX.SkipTutorialDialogue_Skip,
                                                            SoundSettings.GameSFX.SkipTutorialDialogue_CancelButton,
                                                            OnConfirmNewGameWithContinue);
      }
      else
      {
        StartTutorial();
      }
    }
    else if(IroncastPersistentData.Instance.HasPlayedTutorial == false)
    {
      // ask the user if they're sure about skipping tutorial
      DialogUIController.ShowGenericChoiceDialog_OKCancel(SkipTutorialDialogTitleLocID,
                                                          SkipTutorialDialogMessageLocID,
                                                          SkipTutorialDialogOkTextLocID,
                                                          SkipTutorialDialogCancelLocID,
                                                          SoundSettings.GameSFX.SkipTutorialDialogue_Skip,
                                                          SoundSettings.GameSFX.SkipTutorialDialogue_CancelButton,
                                                          OnConfirmSkipTutorial);
    }
    else if(SaveSystem.Instance.HasValidCampaignSaveData)
    {
      // ask the user if they're sure about starting new game
      DialogUIController.ShowGenericChoiceDialog_OKCancel(NewGameWithContinueDialogTitleLocID,
                                                          NewGameWithContinueDialogMessageLocID,
                                                          NewGameWithContinueDialogOkTextLocID,
                                                          NewGameWithContinueDialogCancelLocID,
                                                          SoundSettings.GameSFX.SkipTutorialDialogue_Skip,
                                                          SoundSettings.GameSFX.SkipTutorialDialogue_CancelButton,
                                                          OnConfirmNewGameWithContinue);
    }
    else
    {
      DialogUIController.ShowCommanderSelectDialog();
    }
  }

  public void OnStatsButtonClicked()
  {
    DialogUIController.ShowStatsScreenDialog();
  }

  public void OnSettingsButtonClicked()
  {
    DialogUIController.ShowSettingsScreenDialog();
  }

  private System.Collections.IEnumerator GoToCommanderSelectAfterConfirmDialog()
  {
    // Commander select opens half a second after the confirm dialog's callback runs.
    yield return new WaitForSeconds(0.5f);

    DialogUIController.ShowCommanderSelectDialog();
  }

  private System.Collections.IEnumerator ShowQuitingDialog()
  {
    // The quitting dialog appears half a second after the analytics queue is submitted.
    yield return new WaitForSeconds(0.5f);

    DialogUIController.SetUpDialogForQuiting(QuitingDialogTitleLocID, QuitingDialogMessageLocID);
  }
  #endregion
}
