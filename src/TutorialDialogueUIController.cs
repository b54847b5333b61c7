/*
 * Shows a tutorial dialogue panel that types each line out a character at a time.
 * InitTutDialogueUIController must run first to find the child controls and tweens and to hook
 * their events. Callers then show the panel, give it lines through SetNextTutorialDialogueText,
 * watch CurrentDialogueItemDone, and hide it. Typing stays paused until the show tween completes.
 * After that, Update advances CurrentTextCharIndex on a fixed delay, skips bracketed tags whole,
 * and rebuilds both labels with the untyped remainder colour-wrapped. The Next button jumps to the
 * end or finishes the item, and a looping typing sound plays while text is being typed.
 */
using System;
using UnityEngine;
using System.Linq;

public class TutorialDialogueUIController : MonoBehaviour
{
    /// <summary>
    /// Seconds per character, which allows at most 50 characters per second of game time.
    /// </summary>
    private const float DELAY_BETWEEN_TYPE_CHARS = 0.02f;
    public Texture2D DefaultPortraitTexture;

    public bool CurrentDialogueItemDone { get; set; }

    private bool AllowClickThrough { get; set; }
    /// <summary>
    /// -1 means nothing is typed yet and makes the next Update set up portraits and sound. A value
    /// at or past the text length means typing is finished.
    /// </summary>
    private int CurrentTextCharIndex;
    private string CurrentDialogueText { get; set; }
    private DialogueFlowNode.MissionDialogueItem.DialogueSide CurrentDialogueSide { get; set; }
    private Texture2D CurrentSpeakerImage { get; set; }
    private PlaySoundResult TypingLoopSoundResult { get; set; }

    private bool PauseTextTyping { get; set; }
    private bool PauseTextTypingForTopBar { get; set; }

    public bool DialogueUIInUse
    {
        get;
        private set;
    }
    private float TypeDelay { get; set; }

    public TutorialDialogueUIController()
    {
        PauseTextTyping = false;
        PauseTextTypingForTopBar = false;
    }

    #region StateHandlingUI

    private dfPanel TutorialDialogueUI { get; set; }
    private dfPanel TutorialDialogPanel { get; set; }
    private dfTweenGroup ShowTutorialDialogue { get; set; }
    private dfTweenGroup HideTutorialDialogue { get; set; }
    private dfLabel SpeakerTextLabel { get; set; }
    private dfTextureSprite LeftPortrait { get; set; }
    private dfTextureSprite RightPortrait { get; set; }
    private dfLabel DialogueLabelWithButton { get; set; }
    private dfLabel DialogueLabeNoButton { get; set; }
    private dfButton DialogueNextButton { get; set; }


    public void ShowTutorialDialogueUI(bool allowClickThrough)
    {
        HideTutorialDialogue.Stop();
        // Typing stays paused until OnDialogueRevealTweenFinished clears this flag when the show
        // tween completes.
        PauseTextTyping = true;

        AllowClickThrough = allowClickThrough;
        TutorialDialogueUI.IsVisible = true;
        // With click-through allowed, the panel takes no mouse input.
        TutorialDialogueUI.IsInteractive = !AllowClickThrough;
        DialogueUIInUse = true;
        TutorialDialogPanel.IsVisible = true;
        ShowTutorialDialogue.Reset();
        ShowTutorialDialogue.Play();
        // Both portraits start dimmed, and Update brightens the speaker's side once typing of a
        // line begins.
        LeftPortrait.Color = new Color32(125, 125, 125, 255);
        RightPortrait.Color = new Color32(125, 125, 125, 255);
        LeftPortrait.Texture = PlayerCampaignData.Instance.PlayerCommander.CommanderDialoguePortrait;
        RightPortrait.Texture = DefaultPortraitTexture;
    }

    public void HideTutorialDialogueUI()
    {
        ShowTutorialDialogue.Stop();
        ShowTutorialDialogue.Stop();
        HideTutorialDialogue.Reset();
        HideTutorialDialogue.Play();
        // Cleared at once so Update stops typing. The panel itself is hidden only when the hide
        // tween completes.
        DialogueUIInUse = false;
    }

    public void SetNextTutorialDialogueText(string speakerName, Texture2D speakerImage, string dialogText, DialogueFlowNode.MissionDialogueItem.DialogueSide dialogueSide, bool showNextButton)
    {
        // -1 makes the first formatted string colour-wrap the whole text and makes Update run its
        // per-line setup.
        CurrentTextCharIndex = -1;
        // Tags are replaced first, so the length and indices used while typing refer to the final
        // text.
        CurrentDialogueText = DataUtils.ReplaceDialogueTagsInString(dialogText, DataUtils.VarReplaceFunction_ReplaceWithVarFromMissionVaribles);
        DialogueLabelWithButton.Text = GetFormatedDialogueString();
        DialogueLabeNoButton.Text = GetFormatedDialogueString();
        DialogueLabelWithButton.PerformLayout();
        DialogueLabeNoButton.PerformLayout();

        if (showNextButton)
        {
            DialogueLabelWithButton.IsVisible = true;
            DialogueLabeNoButton.IsVisible = false;
            DialogueNextButton.IsVisible = true;
        }
        else
        {
            DialogueLabelWithButton.IsVisible = false;
            DialogueLabeNoButton.IsVisible = true;
            DialogueNextButton.IsVisible = false;
        }
        // Reapplied because the end of the previous line may have made the panel non-interactive.
        TutorialDialogueUI.IsInteractive = !AllowClickThrough;
        CurrentDialogueItemDone = false;
        SpeakerTextLabel.Text = speakerName;
        CurrentSpeakerImage = speakerImage;
        CurrentDialogueSide = dialogueSide;
        // The first character shows after one full delay.
        TypeDelay = DELAY_BETWEEN_TYPE_CHARS;
    }

    #endregion StateHandlingUI

    void Update()
    {
        if (!DialogueUIInUse)
        {
            return;
        }

        if (PauseTextTyping)
        {
            return;
        }

        if (PauseTextTypingForTopBar)
        {
            return;
        }

        // With the Next button shown, finishing the text does not complete the item, and a button
        // press does that instead.
        bool ClickThroughTextTyping = DialogueNextButton.IsVisible;
        if (CurrentTextCharIndex < CurrentDialogueText.Length)
        {
            if (CurrentTextCharIndex == -1)
            {
                PlayTypingLoopSound();

                if (CurrentDialogueSide == DialogueFlowNode.MissionDialogueItem.DialogueSide.Left)
                {
                    LeftPortrait.Color = new Color32(255, 255, 255, 255);
                    RightPortrait.Color = new Color32(125, 125, 125, 255);

                    LeftPortrait.Texture = (CurrentSpeakerImage == null) ? DefaultPortraitTexture : CurrentSpeakerImage;
                }
                else
                {
                    LeftPortrait.Color = new Color32(125, 125, 125, 255);
                    RightPortrait.Color = new Color32(255, 255, 255, 255);

                    RightPortrait.Texture = (CurrentSpeakerImage == null) ? DefaultPortraitTexture : CurrentSpeakerImage;
                }
            }

            // The while loop can reveal several characters in one long frame. For example, a delay
            // of 0.02 minus a delta of 0.05 gives -0.03. The loop then adds a character at -0.01
            // and another at 0.01, so two characters appear.
            TypeDelay -= GlobalSystemsUpdater.ClampedDeltaTime;
            while (TypeDelay < 0.0f)
            {
                TypeDelay += DELAY_BETWEEN_TYPE_CHARS;
                CurrentTextCharIndex++;

                // On passing the last character, the loop sound stops and both labels get the
                // plain full text.
                if (CurrentTextCharIndex >= CurrentDialogueText.Length)
                {
                    PlaySoundOnEndOfTextType();
                    TypeDelay = 0.0f;
                    DialogueLabelWithButton.Text = GetFormatedDialogueString();
                    DialogueLabeNoButton.Text = GetFormatedDialogueString();

                    // Without a Next button, the line completes by itself and the panel stops
                    // taking input.
                    if (!ClickThroughTextTyping)
                    {
                        TutorialDialogueUI.IsInteractive = false;
                        CurrentDialogueItemDone = true;
                    }

                    break;
                }

                // Moves the index to the closing bracket, so a markup tag is revealed in one step
                // instead of letter by letter.
                if (CurrentDialogueText[CurrentTextCharIndex] == '[')
                {
                    while (CurrentTextCharIndex < CurrentDialogueText.Length && CurrentDialogueText[CurrentTextCharIndex] != ']')
                    {
                        CurrentTextCharIndex++;
                    }

                }

                DialogueLabelWithButton.Text = GetFormatedDialogueString();
                DialogueLabeNoButton.Text = GetFormatedDialogueString();
            }
        }
    }

    /// <summary>
    /// Builds the label text in three cases: nothing typed, everything typed, or a split at the
    /// index. In the split case the typed part is plain and the remainder sits inside the colour
    /// tag. For "Hi!" at index 0 this gives "H + [color]i!"[/color]. At index 2 it gives
    /// "Hi![color][/color]", with the closing quote after the tag. Every case contains the same
    /// visible characters, so the layout does not shift as the text reveals.
    /// </summary>
    private string GetFormatedDialogueString()
    {
        if (CurrentTextCharIndex == -1)
        {
            return string.Format("[color #00FFFFFF]\"{0}\"[/color]", CurrentDialogueText);
        }

        if (CurrentTextCharIndex >= CurrentDialogueText.Length)
        {
            return string.Format("\"{0}\"", CurrentDialogueText);
        }

        return string.Format(
            "{0}{1}[color #00FFFFFF]{2}{3}[/color]{4}",
            "\"",
            CurrentDialogueText.Substring(0, CurrentTextCharIndex + 1),
            CurrentDialogueText.Substring(CurrentTextCharIndex + 1, CurrentDialogueText.Length - (CurrentTextCharIndex + 1)),
            ((CurrentTextCharIndex != CurrentDialogueText.Length - 1) ? "\"" : string.Empty),
            (CurrentTextCharIndex == CurrentDialogueText.Length - 1) ? "\"" : string.Empty);
    }

    /// <summary>
    /// Must run before any other member is used. Single throws unless exactly one tween with each
    /// name exists under the panel.
    /// </summary>
    public void InitTutDialogueUIController()
    {
        TutorialDialogueUI = gameObject.GetComponent<dfPanel>();

        var allTweens = new System.Collections.Generic.List<dfTweenGroup>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<dfTweenGroup>(TutorialDialogueUI.transform, allTweens);

        ShowTutorialDialogue = allTweens.Where(x => x.TweenName == "DialogueIn").Single();
        HideTutorialDialogue = allTweens.Where(x => x.TweenName == "DialogueOut").Single();

        ShowTutorialDialogue.TweenCompleted += OnDialogueRevealTweenFinished;
        HideTutorialDialogue.TweenCompleted += OnDialogueHideTweenFinished;

        TutorialDialogPanel = GameUtils.FindChildOfTransformRecursive(TutorialDialogueUI.transform, "OverlayDialogueUI").GetComponent<dfPanel>();

        SpeakerTextLabel = GameUtils.FindChildOfTransformRecursive(TutorialDialogPanel.transform, "SpeakerTitle").GetComponent<dfLabel>();
        LeftPortrait = GameUtils.FindChildOfTransformRecursive(TutorialDialogPanel.transform, "PortraitImageLeft").GetComponent<dfTextureSprite>();
        RightPortrait = GameUtils.FindChildOfTransformRecursive(TutorialDialogPanel.transform, "PortraitImageRight").GetComponent<dfTextureSprite>();
        DialogueLabelWithButton = GameUtils.FindChildOfTransformRecursive(TutorialDialogPanel.transform, "TextWithButton").GetComponent<dfLabel>();
        DialogueLabeNoButton = GameUtils.FindChildOfTransformRecursive(TutorialDialogPanel.transform, "TextNoButton").GetComponent<dfLabel>();
        DialogueNextButton = GameUtils.FindChildOfTransformRecursive(TutorialDialogPanel.transform, "Button").GetComponent<dfButton>();

        DialogueNextButton.Click += OnTutDialogueNextButtonPressed;

        // The panel starts hidden until ShowTutorialDialogueUI is called.
        TutorialDialogueUI.IsVisible = false;
        TutorialDialogueUI.IsInteractive = false;
    }


    private void OnDialogueRevealTweenFinished(dfTweenPlayableBase sender)
    {
        PauseTextTyping = false;
    }

    private void OnDialogueHideTweenFinished(dfTweenPlayableBase sender)
    {
        TutorialDialogueUI.IsVisible = false;
        TutorialDialogueUI.IsInteractive = false;
    }

    /// <summary>
    /// Does nothing while the show tween is still playing. Otherwise the first press jumps typing
    /// to the end, and a press after typing ends completes the item.
    /// </summary>
    private void OnTutDialogueNextButtonPressed(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (PauseTextTyping)
        {
            return;
        }

        if (PauseTextTypingForTopBar)
        {
            return;
        }

        if (CurrentTextCharIndex >= CurrentDialogueText.Length)
        {
            CurrentDialogueItemDone = true;
        }
        else
        {
            // Sets the index to length-2 and the delay to -1, so the next Update's loop types the
            // last character and then hits the end branch in that same frame. For example, -1 plus
            // 0.02 stays negative for both steps.
            CurrentTextCharIndex = CurrentDialogueText.Length - 2;
            TypeDelay = -1.0f;
        }
    }

    private void PlaySoundOnEndOfTextType()
    {
        // The end sound plays only if a typing loop was actually running.
        if (TypingLoopSoundResult != null)
        {
            TypingLoopSoundResult.ActingVariation.Stop(false);

            if (CurrentDialogueSide == DialogueFlowNode.MissionDialogueItem.DialogueSide.Left)
            {
                SoundSettings.PlaySound(SoundSettings.GameSFX.DialogueOutgoingTextEnd);
            }
            else
            {
                SoundSettings.PlaySound(SoundSettings.GameSFX.DialogueIncomingTextEnd);
            }
        }
        TypingLoopSoundResult = null;
    }

    private void PlayTypingLoopSound()
    {
        // The null check starts the loop sound only once per line, and PlaySoundOnEndOfTextType
        // clears it afterwards.
        if (TypingLoopSoundResult == null)
        {
            if (CurrentDialogueSide == DialogueFlowNode.MissionDialogueItem.DialogueSide.Left)
            {
                TypingLoopSoundResult = SoundSettings.PlaySound(SoundSettings.GameSFX.DialogueOutgoingTextLoop);
            }
            else
            {
                TypingLoopSoundResult = SoundSettings.PlaySound(SoundSettings.GameSFX.DialogueIncomingTextLoop);
            }
        }
    }

    /// <summary>
    /// Stops the loop sound so it does not keep playing after the panel is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (TypingLoopSoundResult != null)
        {
            TypingLoopSoundResult.ActingVariation.Stop(false);
        }
        TypingLoopSoundResult = null;
    }
}
