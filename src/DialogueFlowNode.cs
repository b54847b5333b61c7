/*
 * Plays a list of dialogue lines during a mission and picks the exit output from the player's
 * progress. Entering the node resets its runtime state and shows the first line in either the
 * tutorial dialogue UI or the normal dialogue UI. Each update then watches the matching UI
 * controller and advances one line at a time through RunNextStageOfDialogue. Normal dialogue whose
 * outputs are choice outputs shows the choice texts on its last line and exits through the output
 * matching the picked choice, while other dialogue exits through output 0. CurrentDialogueItemID
 * and outputChoiceToExitWith are the state these methods share.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DialogueFlowNode : MissionFlowNodeBase
{
	[SerializeField] private bool isTutorialDiaolgue;
	[SerializeField] private bool hideTutorialDialogueAfterLastItem;
	[SerializeField] private bool lastItemHasNextButton;
	[SerializeField] private bool isCommanderTalkingToSelf;
	[System.Serializable]
	public class MissionDialogueItem
	{
		public enum DialogueSide
		{
			Left,
			Right
		}
		
		[SerializeField] private DialogueSide dialogueItemSide;

		[SerializeField] private string dialogueText = "This is Dialogue Text";

		[SerializeField] private string dialogueSpeakerName = "Mr Speaker";

		[SerializeField] private Texture2D dialogueImage;

		[SerializeField] private bool speakerIsCommander;

		[SerializeField] private L11nId l11NId;
		
		public DialogueSide DialogueItemSide
		{
			get { return dialogueItemSide; }
			set { dialogueItemSide = value; }
		}
		public Texture2D DialogueImage
		{
			get { return dialogueImage; }
			set { dialogueImage = value; }
		}
		
		public string DialogueText
		{
			get
			{
				// Prefers the localised string when the id is valid, so the serialized
				// dialogueText only shows for lines without a valid id.
				return L11nId.IsValid(l11NId) ? l11NId.GetLocalisedString() : dialogueText;
			}

			set
			{
				dialogueText = value;

				if (L11nId.IsValid(l11NId))
				{
					// Keeps the English entry in the localisation database in step with the edited
					// text; otherwise the getter would go on returning the old localised string.
					L11nDatabase.Current.SetStringForIdInLanguage(l11NId, SystemLanguage.English, value);
				}
			}
		}

		public string DialogueSpeakerName
		{
			get { return dialogueSpeakerName; }
			set { dialogueSpeakerName = value; }
		}

		public bool SpeakerIsCommander
		{
			get { return speakerIsCommander; }
			set { speakerIsCommander = value; }
		}
		
		public L11nId L11NId
		{
			get { return l11NId; }
			set { l11NId = value; }
		}
	}
	
	[SerializeField] private List<MissionDialogueItem> dialogueItems;

	public bool IsTutorialDiaolgue
	{
		get { return isTutorialDiaolgue; }
		set { isTutorialDiaolgue = value; }
	}
	public bool HideTutorialDialogueAfterLastItem
	{
		get { return hideTutorialDialogueAfterLastItem; }
		set { hideTutorialDialogueAfterLastItem = value; }
	}
	public bool LastItemHasNextButton
	{
		get { return lastItemHasNextButton; }
		set { lastItemHasNextButton = value; }
	}
	public bool IsCommanderTalkingToSelf
	{
		get { return isCommanderTalkingToSelf; }
		set { isCommanderTalkingToSelf = value; }
	}

	public List<MissionDialogueItem> DialogueItems
	{
		get { return dialogueItems; }
		private set { dialogueItems = value; }
	}

	/// <summary>
	/// Index of the line currently shown; -1 after a reset, so the first RunNextStageOfDialogue
	/// call shows item 0.
	/// </summary>
	private int CurrentDialogueItemID;

	/// <summary>
	/// Stays null until the dialogue is finished; CheckIfCanExitNode waits for it to be set.
	/// </summary>
	private MissionFlowNodeOutputPoint outputChoiceToExitWith;

	private void OnEnable()
	{
		if (DialogueItems == null)
		{
			DialogueItems = new List<MissionDialogueItem>();
		}
	}

	public DialogueFlowNode() : base() { }

	#region Abstract Member Functions

	protected override void OnSetupBeforeMissionStartSpecific()
    {

    }

	 

    public override void OnMissionStart()
    {
    }

	 

    public override void OnMissionEnd()
    {
    }

	 

    public override bool ShouldExecuteNodeInstantly()
    {
        return false;
    }

	 

    public override void OnEnterNode(MissionFlowNodeBase previousNode)
    {
		if (DialogueItems.Count > 0)
        {
			if (SoundSettings.IsPlaylistPlaying(SoundSettings.GameMusicPlaylist.BossPlaylist) ||
				SoundSettings.IsPlaylistPlaying(SoundSettings.GameMusicPlaylist.BattlePlaylist))
			{
				// Lowers a playing battle or boss playlist by calling FadePlaylistToVolume with
				// 0.5 while the dialogue runs.
				MasterAudio.FadePlaylistToVolume(0.5f, 1f);
			}

			ResetDialogueNodeRuntimeData();
	        
			if (!IsTutorialDiaolgue)
			{
				bool shouldRunDialogueFromStart = true;
				// After the reset CurrentDialogueItemID is -1, so with items present this check
				// passes whenever the dialogue UI is skipping.
				if (ParentController.DialogueUIController.SkippingDialogue && CurrentDialogueItemID != DialogueItems.Count - 1)
				{
					// Outputs of a derived type mean the last line offers choices. Setting the
					// index to Count - 2 makes the next RunNextStageOfDialogue show the last line
					// with its choices; with a single item that is -1, so item 0 is shown.
					if (OutputPoints[0].GetType() != typeof(MissionFlowNodeOutputPoint))
					{
						CurrentDialogueItemID = DialogueItems.Count - 2;
					}
					else
					{
						// With plain outputs the node goes straight to exiting through output 0,
						// without showing a line or setting the dialogue UI state.
						CurrentDialogueItemID = DialogueItems.Count - 1;
						outputChoiceToExitWith = OutputPoints[0];
						shouldRunDialogueFromStart = false;
					}
				}

				if (shouldRunDialogueFromStart)
				{
					if (IsCommanderTalkingToSelf)
					{
						ParentController.SetActiveMissionUI(MissionFlowController.MissionUIState.DialogueUI_TalkingToSelf);
					}
					else
					{
						ParentController.SetActiveMissionUI(MissionFlowController.MissionUIState.DialogueUI_Normal);
					}

					RunNextStageOfDialogue();
				}
			}
        	else
			{
				ParentController.ShowTutorialDialogueUI(true);
				RunNextStageOfDialogue();
        	}
		}
    }
	 

    public override void OnExitNode(MissionFlowNodeBase nextNode)
    {
    }

	 

    public override void UpdateNode()
    {
		if (DialogueItems.Count == 0) { return; }

		if (IsTutorialDiaolgue)
		{
			if (ParentController.TutorialDialogueUIController.CurrentDialogueItemDone)
			{
				// The tutorial UI reports when the current line is done; on the last line the node
				// picks output 0 instead of advancing.
				if(CurrentDialogueItemID != DialogueItems.Count - 1)
				{
					RunNextStageOfDialogue();
				}
				else
				{
					if (HideTutorialDialogueAfterLastItem)
					{
						ParentController.ShowTutorialDialogueUI(false);
					}

					outputChoiceToExitWith = OutputPoints[0];
				}
			}
		}
		else
		{
			if (ParentController.DialogueUIController.SkippingDialogue)
			{
				// While skipping, choice dialogue shows the last line with its choices again on
				// each update, and no choice is read until skipping stops; other dialogue exits
				// through output 0.
				if (OutputPoints[0].GetType() != typeof(MissionFlowNodeOutputPoint))
				{
					CurrentDialogueItemID = DialogueItems.Count - 2;
					RunNextStageOfDialogue();
				}
				else
				{
					CurrentDialogueItemID = DialogueItems.Count - 1;
					outputChoiceToExitWith = OutputPoints[0];
				}
			}
			else
			{
				DialogueUIController.DialogueChoice currDialogueChoice = ParentController.DialogueUIController.CurrentDialogueChoice;
				if (currDialogueChoice != DialogueUIController.DialogueChoice.NoChoiceMadeYet)
				{
					// Before the last line, any choice value only means the player moved on. On
					// the last line ChoiceA, ChoiceB and ChoiceC map to outputs 0, 1 and 2.
					if (CurrentDialogueItemID != DialogueItems.Count - 1)
					{
						RunNextStageOfDialogue();
					}
					else
					{
						switch (currDialogueChoice)
						{
							case DialogueUIController.DialogueChoice.ChoiceA:
								outputChoiceToExitWith = OutputPoints[0];
								break;
							case DialogueUIController.DialogueChoice.ChoiceB:
								outputChoiceToExitWith = OutputPoints[1];
								break;
							case DialogueUIController.DialogueChoice.ChoiceC:
								outputChoiceToExitWith = OutputPoints[2];
								break;
							default:
								// Reached only for a choice value other than NoChoiceMadeYet and
								// the three mapped choices.
								throw new System.InvalidOperationException();
						}
					}
				}
			}
		}
    }

	 

    public override bool CheckIfCanExitNode(out MissionFlowNodeOutputPoint outputPointToExitWithOut)
    {
		if (DialogueItems.Count == 0)
		{
			// A node with no lines exits at once through output 0.
			outputPointToExitWithOut = OutputPoints[0];
			return true;
		}

		if (outputChoiceToExitWith != null)
		{
			outputPointToExitWithOut = outputChoiceToExitWith;

			return true;
		}
		
        outputPointToExitWithOut = null;
		return false;
    }

	 

    public override MissionFlowController.MissionResultState UpdateMissionStateFromNode(MissionFlowController.MissionResultState currentMissionState)
    {
        return currentMissionState;
    }

    #endregion

	void ResetDialogueNodeRuntimeData()
	{
		CurrentDialogueItemID = -1;
		outputChoiceToExitWith = null;
	}

	void RunNextStageOfDialogue()
	{
		CurrentDialogueItemID++;

		string speakerName = DialogueItems[CurrentDialogueItemID].DialogueSpeakerName;
		Texture2D speakerImage = DialogueItems[CurrentDialogueItemID].DialogueImage;
		// A commander speaker, or the commander talking to self, takes the name and portrait from
		// the player's commander instead of from the item.
		if (DialogueItems[CurrentDialogueItemID].SpeakerIsCommander || IsCommanderTalkingToSelf)
		{
			speakerName = PlayerCampaignData.Instance.PlayerCommander.GetCommanderFullName();
			speakerImage = PlayerCampaignData.Instance.PlayerCommander.CommanderDialoguePortrait;
		}

		string speechText = DialogueItems[CurrentDialogueItemID].DialogueText;
		// Talking to self always puts the line on the left side.
		MissionDialogueItem.DialogueSide dialogueItemSide = IsCommanderTalkingToSelf ? MissionDialogueItem.DialogueSide.Left : DialogueItems[CurrentDialogueItemID].DialogueItemSide;

		if (IsTutorialDiaolgue)
		{
			bool showNextButton = true;
			// Every line except the last shows a next button; the last one follows
			// LastItemHasNextButton.
			if (CurrentDialogueItemID == DialogueItems.Count - 1)
			{
				showNextButton = LastItemHasNextButton;
			}

			ParentController.TutorialDialogueUIController.SetNextTutorialDialogueText(speakerName, speakerImage, speechText, dialogueItemSide,
																					  showNextButton);
		}
		else
		{
			string choiceA_String = string.Empty;
			string choiceB_String = string.Empty;
			string choiceC_String = string.Empty;
			// Choice texts are only sent with the last line, and only when the outputs are of a
			// derived type, each cast to DialogueData_DialogueChoiceOutput. With two outputs,
			// choice C stays empty.
			if (CurrentDialogueItemID == DialogueItems.Count - 1 && OutputPoints[0].GetType() != typeof(MissionFlowNodeOutputPoint))
			{
				if (OutputPoints.Count < 2 || OutputPoints.Count > 3)
				{
					throw new System.InvalidOperationException("Dialogue can currently only handled either 2 or 3 choices");
				}

				choiceA_String = ((DialogueData_DialogueChoiceOutput)OutputPoints[0]).DialogueOutputText;
				choiceB_String = ((DialogueData_DialogueChoiceOutput)OutputPoints[1]).DialogueOutputText;
				if(OutputPoints.Count >= 3)
				{
					choiceC_String = ((DialogueData_DialogueChoiceOutput)OutputPoints[2]).DialogueOutputText;
				}
			}

			ParentController.DialogueUIController.SetNextDialogueText(speakerName, speakerImage, speechText, dialogueItemSide,
																	  IsCommanderTalkingToSelf,
																	  choiceA_String, choiceB_String, choiceC_String);
		}
	}
}
