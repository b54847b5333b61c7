/*
 * Drives a dialogue panel that types each line out character by character, lights up the speaking
 * side's portrait and collects the player's answer. An outside caller runs
 * InitDialogueUIController once to find child controls and tween groups by name and hook their
 * events. It then calls ShowDialogueUI and feeds lines through SetNextDialogueText, and
 * CurrentDialogueChoice stays NoChoiceMadeYet until a button or a skip answers the line. Update
 * advances the typing each frame, but only while both pause flags are clear, and tween completion
 * handlers clear those flags as the reveal, top-bar and mode-switch animations finish. A looping
 * typing sound runs from the first typed frame until the text ends or an answer is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DialogueUIController : MonoBehaviour
{
    /// <summary>
    /// Seconds per typed character, so text types at 50 characters per second; TypeDelay is
    /// refilled by this amount for each character revealed.
    /// </summary>
    private const float DELAY_BETWEEN_TYPE_CHARS = 0.02f;

    public Texture2D DefaultPortraitTexture;

    /// <summary>
    /// Index of the last revealed character. -1 means nothing is typed yet and the first-frame
    /// setup in Update is still pending; a value of at least the text length means the line is
    /// complete.
    /// </summary>
    private int CurrentTextCharIndex = 0;
    private DialogueMode CurrentDialogueMode;
    /// <summary>
    /// Tracks whether the top bar is shown, so its show and hide tweens only play when its state
    /// actually changes.
    /// </summary>
    private bool IsTopBarDown;

    /// <summary>
    /// Stays NoChoiceMadeYet from SetNextDialogueText until a choice button, the next button on
    /// finished text, or a skip sets it; the Normal box always reports ChoiceA.
    /// </summary>
    public DialogueChoice CurrentDialogueChoice { get; private set; }
    /// <summary>
    /// Set by the skip button and kept across plain lines, so each following plain line resolves to
    /// ChoiceA at once; a choice line, ShowDialogueUI or HideDialogueUI clears it.
    /// </summary>
    public bool SkippingDialogue { get; private set; } = false;
    private dfPanel DialogueUI { get; set; }
    /// <summary>
    /// Picks which label Update types into and whether the skip button may show.
    /// </summary>
    private CurrentDialogueBoxType CurrentDialogueBox { get; set; } = CurrentDialogueBoxType.Normal;
    private string CurrentDialogueText { get; set; }
    private DialogueFlowNode.MissionDialogueItem.DialogueSide CurrentDialogueSide { get; set; }
    private Texture2D CurrentSpeakerImage { get; set; }
    private bool IsCommanderSpeakingToSelf { get; set; } = false;
    /// <summary>
    /// Handle of the looping typing sound. It is null when no loop is playing, which is what keeps
    /// PlayTypingLoopSound from starting a second loop.
    /// </summary>
    private PlaySoundResult TypingLoopSoundResult { get; set; }
    /// <summary>
    /// True while reveal or mode-switch tweens play; set by ShowDialogueUI and SwitchDialogueMode,
    /// cleared by the matching completion handlers.
    /// </summary>
    private bool PauseTextTyping { get; set; } = false;
    /// <summary>
    /// A separate pause held while a top-bar tween plays, so typing waits for both the portrait and
    /// the top-bar animations.
    /// </summary>
    private bool PauseTextTypingForTopBar { get; set; } = false;
    /// <summary>
    /// True between ShowDialogueUI and HideDialogueUI; Update does no typing while it is false.
    /// </summary>
    private bool DialogueUIInUse { get; set; } = false;
    private dfButton SkipDialogueButton { get; set; }
    /// <summary>
    /// Seconds left before the next character. A negative value means one or more characters are
    /// due, and -1 forces a rush to the end.
    /// </summary>
    private float TypeDelay { get; set; }

    #region DialogueUIController Enums
    public enum DialogueChoice
    {
        NoChoiceMadeYet,
        ChoiceA,
        ChoiceB,
        ChoiceC
    }
    /// <summary>
    /// NormalDialogue uses the two-portrait tweens plus the top bar; TalkingToSelf uses the
    /// single-portrait tweens without it.
    /// </summary>
    public enum DialogueMode
    {
        NormalDialogue,
        TalkingToSelf
    }
    private enum CurrentDialogueBoxType
    {
        Normal,
        TwoChoice,
        ThreeChoice
    }
    #endregion

    #region DialogueUIController Animation Tween Fields
    private dfTweenGroup DialogueUIRevealTween_FadeInStart { get; set; }
    private dfTweenGroup DialogueUIRevealTween_SinglePortrait { get; set; }
    private dfTweenGroup DialogueUIRevealTween_TwoPortrait { get; set; }
    private dfTweenGroup DialogueUIShowTopBar { get; set; }
    private dfTweenGroup DialogueUIHideTopBar { get; set; }
    private dfTweenGroup DialogueUIHideTween_SinglePortrait { get; set; }
    private dfTweenGroup DialogueUIHideTween_TwoPortrait { get; set; }
    private dfTweenGroup DialogueUISwitchTween_SingleToTwo { get; set; }
    private dfTweenGroup DialogueUISwitchTween_TwoToSingle { get; set; }
    #endregion

    #region DialogueUIController UI Component Label Object Fields
    private dfLabel SpeakerTextLabel { get; set; }
    private dfTextureSprite LeftPortrait { get; set; }
    private dfTextureSprite RightPortrait { get; set; }

    private dfPanel StandardDialogueBox { get; set; }
    private dfLabel StandardDialogueLabel { get; set; }

    private dfPanel TwoChoiceDialogueBox { get; set; }
    private dfLabel TwoChoiceDialogueLabel { get; set; }
    private dfLabel TwoChoiceDialogueChoiceALabel { get; set; }
    private dfLabel TwoChoiceDialogueChoiceBLabel { get; set; }

    private dfPanel ThreeChoiceDialogueBox { get; set; }
    private dfLabel ThreeChoiceDialogueLabel { get; set; }
    private dfLabel ThreeChoiceDialogueChoiceALabel { get; set; }
    private dfLabel ThreeChoiceDialogueChoiceBLabel { get; set; }
    private dfLabel ThreeChoiceDialogueChoiceCLabel { get; set; }
    #endregion

    #region Input Action Functions
    /// <summary>
    /// Besides flagging the skip, this stops the typing loop sound. Update then sets ChoiceA on the
    /// next frame in which typing is not paused and the Normal box is shown.
    /// </summary>
    private void SkipDialogueButton_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        SkippingDialogue = true;
        PlaySoundOnEndOfTextType();
    }
    #endregion

    #region Dialogue Animation Actions 
    /// <summary>
    /// Function called when the Dialogue UI Fade End animation is finished
    /// </summary>
    private void OnDialogueUIFadeInEnd(dfTweenPlayableBase sender)
    {
        // The fade-in starts a chain: its end starts the portrait reveal, whose own end clears
        // PauseTextTyping. Two-portrait mode also lowers the top bar and holds typing until that
        // tween ends.
        switch (CurrentDialogueMode)
        {
            case DialogueMode.NormalDialogue:
                DialogueUIRevealTween_TwoPortrait.Reset();
                DialogueUIRevealTween_TwoPortrait.Play();
                DialogueUIShowTopBar.Reset();
                DialogueUIShowTopBar.Play();
                PauseTextTypingForTopBar = true;
                IsTopBarDown = true;
                break;
            case DialogueMode.TalkingToSelf:
                DialogueUIRevealTween_SinglePortrait.Reset();
                DialogueUIRevealTween_SinglePortrait.Play();
                break;
        }
    }
    /// <summary>
    /// Function called when the Dialogue UI Reveal animation is finished
    /// </summary>
    private void OnDialogueRevealTweenFinished(dfTweenPlayableBase sender)
    {
        PauseTextTyping = false;
    }
    /// <summary>
    /// Function called when the Dialogue UI TopBarHide animation is finished
    /// </summary>
    private void OnDialogueTopBarHideTweenFinished(dfTweenPlayableBase sender)
    {
        PauseTextTypingForTopBar = false;
    }
    /// <summary>
    /// Function called when the Dialogue UI TopBarShow animation is finished
    /// </summary>
    private void OnDialogueTopBarShowTweenFinished(dfTweenPlayableBase sender)
    {
        PauseTextTypingForTopBar = false;
    }
    /// <summary>
    /// Function called when the Dialogue UI hide UI animations are finished
    /// </summary>
    private void OnDialogueHideTweenFinished(dfTweenPlayableBase sender)
    {
        // Hiding happens here so the panel stays visible while the hide animation plays.
        DialogueUI.IsVisible = false;
        DialogueUI.IsInteractive = false;
    }
    /// <summary>
    /// Function called when the Dialogue UI switch UI animations are finished
    /// </summary>
    private void OnDialogueSwitchTweenEnd(dfTweenPlayableBase sender)
    {
        PauseTextTyping = false;
    }
    #endregion

    #region Dialogue Typing Helpers
    /// <summary>
    /// Places the index on the last character with an overdue delay, so the next Update reveals
    /// that character and runs the end-of-text step.
    /// </summary>
    private void SkipToEndOfText()
    {
        CurrentTextCharIndex = CurrentDialogueText.Length - 1;
        TypeDelay = -1f;
    }
    #endregion

    #region Input Action Functions
    /// <summary>
    /// Ignored while any animation pauses typing. On finished text it answers ChoiceA; otherwise it
    /// jumps near the end with an overdue delay. For a 10-character text the index becomes 8, and
    /// the next Update steps to 9 and then to 10, with TypeDelay going -1, -0.98, -0.96, finishing
    /// the line in that one frame.
    /// </summary>
    private void OnNextDialogueButtonPressed(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (PauseTextTyping || PauseTextTypingForTopBar)
        {
            return;
        }
        if (CurrentTextCharIndex >= CurrentDialogueText.Length)
        {
            CurrentDialogueChoice = DialogueChoice.ChoiceA;
        } else
        {
            CurrentTextCharIndex = CurrentDialogueText.Length - 2;
            TypeDelay = -1f;
        }
    }
    /// <summary>
    /// Shared by the A buttons of the two- and three-choice boxes. It stops the typing sound first,
    /// so a choice made before typing ends does not leave the loop running.
    /// </summary>
    private void OnChoiceDialogueFirstChoiceButtonPressed(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (PauseTextTyping || PauseTextTypingForTopBar)
        {
            return;
        }
        PlaySoundOnEndOfTextType();
        CurrentDialogueChoice = DialogueChoice.ChoiceA;
    }
    private void OnChoiceDialogueSecondChoiceButtonPressed(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (PauseTextTyping || PauseTextTypingForTopBar)
        {
            return;
        }
        PlaySoundOnEndOfTextType();
        CurrentDialogueChoice = DialogueChoice.ChoiceB;
    }
    private void OnChoiceDialogueThirdChoiceButtonPressed(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (PauseTextTyping || PauseTextTypingForTopBar)
        {
            return;
        }
        PlaySoundOnEndOfTextType();
        CurrentDialogueChoice = DialogueChoice.ChoiceC;
    }

    #endregion

    #region Sounds
    /// <summary>
    /// The end sound plays only if a loop was running, so calling this again after the text has
    /// finished is silent; the dialogue side picks the outgoing or incoming sound.
    /// </summary>
    private void PlaySoundOnEndOfTextType()
    {
        if (TypingLoopSoundResult != null)
        {
            TypingLoopSoundResult.ActingVariation.Stop(false);
            if (CurrentDialogueSide == DialogueFlowNode.MissionDialogueItem.DialogueSide.Left)
            {
                SoundSettings.PlaySound(SoundSettings.GameSFX.DialogueOutgoingTextEnd);
            } else
            {
                SoundSettings.PlaySound(SoundSettings.GameSFX.DialogueIncomingTextEnd);
            }
        }
        TypingLoopSoundResult = null;
    }
    /// <summary>
    /// The null check keeps repeat calls from stacking loops; PlaySoundOnEndOfTextType and
    /// OnDestroy clear the handle.
    /// </summary>
    private void PlayTypingLoopSound()
    {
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
    /// The delay times the top-text sound against the show tween; ShowDialogueUI restarts this
    /// coroutine and HideDialogueUI cancels it.
    /// </summary>
    private IEnumerator TriggerSoundsForDialogueUIShowTween()
    {
        // Play sounds for dialogue box tween after delay
        yield return new WaitForSeconds(0.6f);
        SoundSettings.PlaySound(SoundSettings.GameSFX.DialogueTopTextEnter);
    }
    #endregion

    /// <summary>
    /// Shows the Dialogue UI
    /// </summary>
    public void ShowDialogueUI(DialogueMode dialogueMode)
    {
        // The hide tweens' completion handler turns the panel invisible and non-interactive, so
        // those tweens are halted before the panel is shown again.
        DialogueUIHideTween_SinglePortrait.Stop();
        DialogueUIHideTween_TwoPortrait.Stop();

        this.CurrentDialogueMode = dialogueMode;
        IsTopBarDown = false;
        DialogueUIRevealTween_FadeInStart.Reset();
        DialogueUIRevealTween_FadeInStart.Play();

        // The skip button starts hidden; Update fades it in once typing is allowed.
        SkipDialogueButton.Opacity = 0f;

        // Typing waits until the reveal tween chain started by the fade-in finishes.
        PauseTextTyping = true;
        DialogueUI.IsVisible = true;
        DialogueUI.IsInteractive = true;
        DialogueUIInUse = true;
        SkippingDialogue = false;

        // Both portraits start dimmed, with the commander on the left and the default texture on
        // the right. Update brightens the speaker's side when a line starts typing.
        LeftPortrait.Color = new Color32(125, 125, 125, 255);
        RightPortrait.Color = new Color32(125, 125, 125, 255);
        LeftPortrait.Texture = PlayerCampaignData.Instance.PlayerCommander.CommanderDialoguePortrait;
        RightPortrait.Texture = DefaultPortraitTexture;

        // Stopping by name first restarts the 0.6 s timer instead of running two copies; the
        // string form matters because StopCoroutine by name only stops coroutines that were
        // started by name.
        StopCoroutine("TriggerSoundsForDialogueUIShowTween");
        StartCoroutine("TriggerSoundsForDialogueUIShowTween");
    }
    /// <summary>
    /// Switches The Dialogue UI between single portrait and double portraits
    /// </summary>
    public void SwitchDialogueMode()
    {
        // Flips the mode and plays the matching switch tween. The top bar belongs only to
        // two-portrait mode, so it is hidden or shown only when IsTopBarDown disagrees with the
        // new mode.
        switch (CurrentDialogueMode)
        {
            case DialogueMode.NormalDialogue:
                CurrentDialogueMode = DialogueMode.TalkingToSelf;
                DialogueUISwitchTween_TwoToSingle.Reset();
                DialogueUISwitchTween_TwoToSingle.Play();
                if (IsTopBarDown)
                {
                    DialogueUIHideTopBar.Reset();
                    DialogueUIHideTopBar.Play();
                    PauseTextTypingForTopBar = true;
                    IsTopBarDown = false;
                }
                break;
            case DialogueMode.TalkingToSelf:
                CurrentDialogueMode = DialogueMode.NormalDialogue;
                if (!IsTopBarDown)
                {
                    DialogueUIShowTopBar.Reset();
                    DialogueUIShowTopBar.Play();
                    PauseTextTypingForTopBar = true;
                    IsTopBarDown = true;
                }
                DialogueUISwitchTween_SingleToTwo.Reset();
                DialogueUISwitchTween_SingleToTwo.Play();
                break;
        }
        // Cleared by OnDialogueSwitchTweenEnd when the switch tween finishes.
        PauseTextTyping = true;
    }
    /// <summary>
    /// Hides the Dialogue UI
    /// </summary>
    public void HideDialogueUI()
    {
        // Reveal tweens are halted so their completion handlers do not unpause typing during the
        // hide.
        StopCoroutine("TriggerSoundsForDialogueUIShowTween");
        DialogueUIRevealTween_SinglePortrait.Stop();
        DialogueUIRevealTween_TwoPortrait.Stop();

        switch (CurrentDialogueMode)
        {
            case DialogueMode.NormalDialogue:
                DialogueUIHideTween_TwoPortrait.Reset();
                DialogueUIHideTween_TwoPortrait.Play();
                break;
            case DialogueMode.TalkingToSelf:
                DialogueUIHideTween_SinglePortrait.Reset();
                DialogueUIHideTween_SinglePortrait.Play();
                break;
        }
        if (IsTopBarDown)
        {
            DialogueUIHideTopBar.Reset();
            DialogueUIHideTopBar.Play();
        }
        SkippingDialogue = false;
        // Stops typing in Update; the panel itself goes invisible in OnDialogueHideTweenFinished.
        DialogueUIInUse = false;
    }
    /// <summary>
    /// Sets up the next piece of dialogue to be said 
    /// </summary>
    public void SetNextDialogueText(string speakerName, Texture2D speakerImage, string dialogText, DialogueFlowNode.MissionDialogueItem.DialogueSide dialogueSide, bool isCommanderSpeakingToSelf, string choiceA, string choiceB, string choiceC)
    {
        // All boxes are hidden first so exactly one ends up shown.
        StandardDialogueBox.IsVisible = false;
        TwoChoiceDialogueBox.IsVisible = false;
        ThreeChoiceDialogueBox.IsVisible = false;

        StandardDialogueBox.IsInteractive = false;
        TwoChoiceDialogueBox.IsInteractive = false;
        ThreeChoiceDialogueBox.IsInteractive = false;

        // The accepted choice sets are none, A and B, or A, B and C; anything else, such as A
        // alone or A with C, throws. Empty and null strings both count as absent.
        if (string.IsNullOrEmpty(choiceA) && string.IsNullOrEmpty(choiceB) && string.IsNullOrEmpty(choiceC))
        {
            CurrentDialogueBox = CurrentDialogueBoxType.Normal;
            StandardDialogueBox.IsVisible = true;
            StandardDialogueBox.IsInteractive = true;
        }
        else if (!string.IsNullOrEmpty(choiceA) && !string.IsNullOrEmpty(choiceB) && string.IsNullOrEmpty(choiceC))
        {
            CurrentDialogueBox = CurrentDialogueBoxType.TwoChoice;
            TwoChoiceDialogueChoiceALabel.Text = choiceA;
            TwoChoiceDialogueChoiceBLabel.Text = choiceB;
            TwoChoiceDialogueBox.IsVisible = true;
            TwoChoiceDialogueBox.IsInteractive = true;
            // A choice line stops an active skip so the player has to answer it.
            SkippingDialogue = false;
        }
        else if (!string.IsNullOrEmpty(choiceA) && !string.IsNullOrEmpty(choiceB) && !string.IsNullOrEmpty(choiceC))
        {
            CurrentDialogueBox = CurrentDialogueBoxType.ThreeChoice;
            ThreeChoiceDialogueChoiceALabel.Text = choiceA;
            ThreeChoiceDialogueChoiceBLabel.Text = choiceB;
            ThreeChoiceDialogueChoiceCLabel.Text = choiceC;
            ThreeChoiceDialogueBox.IsVisible = true;
            ThreeChoiceDialogueBox.IsInteractive = true;
            SkippingDialogue = false;
        }
        else
        {
            throw new InvalidOperationException("Unhandled Choice combination");
        }

        // When a plain line is skipped, the text, speaker, side and CurrentDialogueChoice keep
        // their previous values. The choice therefore still holds the ChoiceA set by Update, and
        // the line resolves without typing.
        if (SkippingDialogue)
        {
            return;
        }

        // With -1, the formatter wraps the whole text in the colour tag, so the label layouts
        // below are computed with the full text before any character is revealed.
        CurrentTextCharIndex = -1;
        CurrentDialogueText = DataUtils.ReplaceDialogueTagsInString(dialogText, DataUtils.VarReplaceFunction_ReplaceWithVarFromMissionVaribles);
        StandardDialogueLabel.Text = GetFormatedDialogueString();
        TwoChoiceDialogueLabel.Text = GetFormatedDialogueString();
        ThreeChoiceDialogueLabel.Text = GetFormatedDialogueString();
        StandardDialogueLabel.PerformLayout();
        TwoChoiceDialogueLabel.PerformLayout();
        ThreeChoiceDialogueLabel.PerformLayout();

        // The choice is reset only here, so a new line waits for fresh input.
        CurrentDialogueChoice = DialogueChoice.NoChoiceMadeYet;
        SpeakerTextLabel.Text = speakerName;
        CurrentSpeakerImage = speakerImage;
        CurrentDialogueSide = dialogueSide;
        IsCommanderSpeakingToSelf = isCommanderSpeakingToSelf;

        // Gives the first character one full interval after the -1 setup frame.
        TypeDelay = DELAY_BETWEEN_TYPE_CHARS;
    }

    /// <summary>
    /// Runs every frame and reads SkipDialogueButton, so InitDialogueUIController must have run
    /// first.
    /// </summary>
    private void Update()
    {
        // The skip button should only be visible and interactive when the UI can be typing and Dialogue Skipping is available
        if ((CurrentDialogueBox == CurrentDialogueBoxType.Normal && DialogueUIInUse && !PauseTextTyping) && !PauseTextTypingForTopBar)
        {
            // Fades at 5 opacity units per second, so a full fade takes 0.2 s. The button shows
            // only on the Normal box, while the UI is in use and no animation pause is active.
            SkipDialogueButton.Opacity = Mathf.Clamp01(SkipDialogueButton.Opacity + (Time.deltaTime * 5f));
        }
        else
        {
            SkipDialogueButton.Opacity = Mathf.Clamp01(SkipDialogueButton.Opacity - (Time.deltaTime * 5f));
        }

        // Core Update
        if (!DialogueUIInUse)
        {
            return;
        }

        if (!PauseTextTyping && !PauseTextTypingForTopBar)
        {
            dfLabel CurrentLabel;
            switch (CurrentDialogueBox)
            {
                case CurrentDialogueBoxType.Normal:
                    CurrentLabel = StandardDialogueLabel;
                    break;
                case CurrentDialogueBoxType.TwoChoice:
                    CurrentLabel = TwoChoiceDialogueLabel;
                    break;
                case CurrentDialogueBoxType.ThreeChoice:
                    CurrentLabel = ThreeChoiceDialogueLabel;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // Answers each plain line as soon as typing may proceed, without waiting for the text
            // to finish.
            if (SkippingDialogue && CurrentDialogueBox == CurrentDialogueBoxType.Normal)
            {
                CurrentDialogueChoice = DialogueChoice.ChoiceA;
            }
            SkipDialogueButton.IsEnabled = CurrentDialogueBox == CurrentDialogueBoxType.Normal;

            // Dialogue Typing
            if (CurrentTextCharIndex < CurrentDialogueText.Length)
            {
                // On the first unpaused frame of a new line, this starts the loop sound, lights
                // the speaker's portrait and dims the other; a null speaker image falls back to
                // DefaultPortraitTexture.
                if (CurrentTextCharIndex == -1)
                {
                    // Play Sfx
                    PlayTypingLoopSound();

                    // Set Background Images
                    if (CurrentDialogueSide == DialogueFlowNode.MissionDialogueItem.DialogueSide.Left)
                    {
                        LeftPortrait.Color = new Color32(255, 255, 255, 255);
                        RightPortrait.Color = new Color32(125, 125, 125, 255);
                        LeftPortrait.Texture = (CurrentSpeakerImage == null) ? DefaultPortraitTexture : CurrentSpeakerImage;
                    } else
                    {
                        LeftPortrait.Color = new Color32(125, 125, 125, 255);
                        RightPortrait.Color = new Color32(255, 255, 255, 255);
                        RightPortrait.Texture = (CurrentSpeakerImage == null) ? DefaultPortraitTexture : CurrentSpeakerImage;
                    }
                }

                // Frame time is paid off in fixed intervals, so several characters can appear in
                // one frame and leftover time carries over. With TypeDelay at 0.02 and a 0.05 s
                // frame, the delay becomes -0.03, then -0.01 after one character, then 0.01 after
                // a second: two characters show and 0.01 remains.
                TypeDelay -= GlobalSystemsUpdater.ClampedDeltaTime;
                while (TypeDelay < 0f)
                {
                    TypeDelay += DELAY_BETWEEN_TYPE_CHARS;
                    CurrentTextCharIndex++;
                    // Past the last character the line is complete: the label gets the full quoted
                    // text and the loop sound ends. The outer length check then keeps later frames
                    // from typing further.
                    if (CurrentTextCharIndex >= CurrentDialogueText.Length)
                    {
                        CurrentLabel.Text = GetFormatedDialogueString();
                        PlaySoundOnEndOfTextType();

                        TypeDelay = 0f;
                        break;
                    }
                    // A '[' starts a markup tag, so the index jumps to its ']' and the whole tag
                    // appears in one step, never half typed. Without a closing ']' the index
                    // reaches the text length and the full text is shown.
                    if (CurrentDialogueText[CurrentTextCharIndex] == '[')
                    {
                        while (CurrentTextCharIndex < CurrentDialogueText.Length && CurrentDialogueText[CurrentTextCharIndex] != ']')
                        {
                            CurrentTextCharIndex++;
                        }
                    }
                    CurrentLabel.Text = GetFormatedDialogueString();
                }
            }
        }
    }

    /// <summary>
    /// Gets the custom formated string to dynamically type out text
    /// </summary>
    private string GetFormatedDialogueString()
    {
        // Keeps the typed prefix outside the colour tag and the rest inside it, so the full string
        // stays in the label and only the tag boundary moves. For "Hi!", index 0 gives a quote,
        // "H", then the tag around "i!" plus the closing quote; index 2 gives a quote, "Hi!", an
        // empty tag, then the closing quote.
        if (CurrentTextCharIndex == -1)
        {
            return string.Format("[color #00FFFFFF]\"{0}\"[/color]", CurrentDialogueText);
        }
        if (CurrentTextCharIndex >= CurrentDialogueText.Length)
        {
            return string.Format("\"{0}\"", CurrentDialogueText);
        }
        return string.Format("\"{0}[color #00FFFFFF]{1}{2}[/color]{3}", 
            CurrentDialogueText.Substring(0, CurrentTextCharIndex + 1), 
            CurrentDialogueText.Substring((CurrentTextCharIndex + 1), CurrentDialogueText.Length - (CurrentTextCharIndex + 1)),
            (CurrentTextCharIndex != CurrentDialogueText.Length - 1) ? "\"" : string.Empty,
            (CurrentTextCharIndex == CurrentDialogueText.Length - 1) ? "\"" : string.Empty);
    }

    /// <summary>
    /// Function which initalizes the DialogueUIController object
    /// </summary>
    public void InitDialogueUIController()
    {
        // Every lookup is by child name, and Single throws unless exactly one tween group under
        // the panel carries each name.
        this.DialogueUI = this.GetComponent<dfPanel>();
        
        List<dfTweenGroup> TweenGroups = new List<dfTweenGroup>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<dfTweenGroup>(DialogueUI.transform, TweenGroups);
        this.DialogueUIRevealTween_FadeInStart = TweenGroups.Where(x => x.TweenName == "ShowDialogueUI_FadeInBack").Single();
        this.DialogueUIRevealTween_SinglePortrait = TweenGroups.Where(x => x.TweenName == "ShowDialogueUI_SingleImage").Single();
        this.DialogueUIRevealTween_TwoPortrait = TweenGroups.Where(x => x.TweenName == "ShowDialogueUI_BothImages").Single();
        this.DialogueUIHideTween_SinglePortrait = TweenGroups.Where(x => x.TweenName == "HideDialogueUI_SinglePortrait").Single();
        this.DialogueUIHideTween_TwoPortrait = TweenGroups.Where(x => x.TweenName == "HideDialogueUI_TwoPortraits").Single();
        this.DialogueUISwitchTween_SingleToTwo = TweenGroups.Where(x => x.TweenName == "SinglePortraitsToTwoPortraits").Single();
        this.DialogueUISwitchTween_TwoToSingle = TweenGroups.Where(x => x.TweenName == "TwoPortraitsToSingle").Single();
        this.DialogueUIShowTopBar = TweenGroups.Where(x => x.TweenName == "ShowDialogueUI_TopOut").Single();
        this.DialogueUIHideTopBar = TweenGroups.Where(x => x.TweenName == "HideDialogueUI_TopOut").Single();
        // These completion handlers drive the pause flags and the final hide; the two reveal
        // tweens share one handler, as do the two hide tweens and the two switch tweens.
        this.DialogueUIRevealTween_FadeInStart.TweenCompleted += this.OnDialogueUIFadeInEnd;
        this.DialogueUIRevealTween_SinglePortrait.TweenCompleted += this.OnDialogueRevealTweenFinished;
        this.DialogueUIRevealTween_TwoPortrait.TweenCompleted += this.OnDialogueRevealTweenFinished;
        this.DialogueUIShowTopBar.TweenCompleted += this.OnDialogueTopBarShowTweenFinished;
        this.DialogueUIHideTopBar.TweenCompleted += this.OnDialogueTopBarHideTweenFinished;
        this.DialogueUIHideTween_SinglePortrait.TweenCompleted += this.OnDialogueHideTweenFinished;
        this.DialogueUIHideTween_TwoPortrait.TweenCompleted += this.OnDialogueHideTweenFinished;
        this.DialogueUISwitchTween_SingleToTwo.TweenCompleted += this.OnDialogueSwitchTweenEnd;
        this.DialogueUISwitchTween_TwoToSingle.TweenCompleted += this.OnDialogueSwitchTweenEnd;

        this.SpeakerTextLabel = GameUtils.FindChildOfTransformRecursive(DialogueUI.transform, "SpeakerTitle").GetComponent<dfLabel>();

        this.StandardDialogueBox = GameUtils.FindChildOfTransformRecursive(DialogueUI.transform, "NormalText").GetComponent<dfPanel>();
        this.StandardDialogueLabel = StandardDialogueBox.transform.FindChild("Text").GetComponent<dfLabel>();
        StandardDialogueBox.IsVisible = false;
        StandardDialogueBox.IsInteractive = false;

        this.LeftPortrait = GameUtils.FindChildOfTransformRecursive(DialogueUI.transform, "PortraitImageLeft").GetComponent<dfTextureSprite>();
        this.RightPortrait = GameUtils.FindChildOfTransformRecursive(DialogueUI.transform, "PortraitImageRight").GetComponent<dfTextureSprite>();

        //Setup Skip Dialogue Button
        SkipDialogueButton = GameUtils.FindChildOfTransformRecursive(DialogueUI.transform, "SkipDialogueButton").GetComponent<dfButton>();
        SkipDialogueButton.Click += this.SkipDialogueButton_Click;

        dfButton NextDialogueButton = StandardDialogueBox.transform.FindChild("Button").GetComponent<dfButton>();
        NextDialogueButton.Click += this.OnNextDialogueButtonPressed;

        this.TwoChoiceDialogueBox = GameUtils.FindChildOfTransformRecursive(DialogueUI.transform, "TwoChoiceText").GetComponent<dfPanel>();
        this.TwoChoiceDialogueLabel = TwoChoiceDialogueBox.transform.FindChild("Text").GetComponent<dfLabel>();
        TwoChoiceDialogueBox.IsVisible = false;
        TwoChoiceDialogueBox.IsInteractive = false;

        // The A and B buttons of both choice boxes share handlers, so either box yields the same
        // answer value.
        dfButton TwoChoiceDialogueFirstChoiceButton = TwoChoiceDialogueBox.transform.FindChild("OptionAButton").GetComponent<dfButton>();
        TwoChoiceDialogueFirstChoiceButton.Click += this.OnChoiceDialogueFirstChoiceButtonPressed;
        this.TwoChoiceDialogueChoiceALabel = TwoChoiceDialogueFirstChoiceButton.transform.FindChild("ButtonText").GetComponent<dfLabel>();

        dfButton TwoChoiceDialogueSecondChoiceButton = TwoChoiceDialogueBox.transform.FindChild("OptionBButton").GetComponent<dfButton>();
        TwoChoiceDialogueSecondChoiceButton.Click += this.OnChoiceDialogueSecondChoiceButtonPressed;
        this.TwoChoiceDialogueChoiceBLabel = TwoChoiceDialogueSecondChoiceButton.transform.FindChild("ButtonText").GetComponent<dfLabel>();

        this.ThreeChoiceDialogueBox = GameUtils.FindChildOfTransformRecursive(DialogueUI.transform, "ThreeChoiceText").GetComponent<dfPanel>();
        this.ThreeChoiceDialogueLabel = ThreeChoiceDialogueBox.transform.FindChild("Text").GetComponent<dfLabel>();
        ThreeChoiceDialogueBox.IsVisible = false;
        ThreeChoiceDialogueBox.IsInteractive = false;

        dfButton ThreeChoiceDialogueFirstChoiceButton = ThreeChoiceDialogueBox.transform.FindChild("OptionAButton").GetComponent<dfButton>();
        ThreeChoiceDialogueFirstChoiceButton.Click += this.OnChoiceDialogueFirstChoiceButtonPressed;
        this.ThreeChoiceDialogueChoiceALabel = ThreeChoiceDialogueFirstChoiceButton.transform.FindChild("ButtonText").GetComponent<dfLabel>();

        dfButton ThreeChoiceDialogueSecondChoiceButton = ThreeChoiceDialogueBox.transform.FindChild("OptionBButton").GetComponent<dfButton>();
        ThreeChoiceDialogueSecondChoiceButton.Click += this.OnChoiceDialogueSecondChoiceButtonPressed;
        this.ThreeChoiceDialogueChoiceBLabel = ThreeChoiceDialogueSecondChoiceButton.transform.FindChild("ButtonText").GetComponent<dfLabel>();

        dfButton ThreeChoiceDialogueThirdChoiceButton = ThreeChoiceDialogueBox.transform.FindChild("OptionCButton").GetComponent<dfButton>();
        ThreeChoiceDialogueThirdChoiceButton.Click += this.OnChoiceDialogueThirdChoiceButtonPressed;
        this.ThreeChoiceDialogueChoiceCLabel = ThreeChoiceDialogueThirdChoiceButton.transform.FindChild("ButtonText").GetComponent<dfLabel>();

        // The panel starts hidden until ShowDialogueUI.
        DialogueUI.IsVisible = false;
        DialogueUI.IsInteractive = false;
    }

    //Unity Destroy
    private void OnDestroy()
    {
        // Stops the typing loop if the object is destroyed mid-line, without playing the end
        // sound.
        if (TypingLoopSoundResult != null)
        {
            TypingLoopSoundResult.ActingVariation.Stop(false);
        }
        TypingLoopSoundResult = null;
    }
}
