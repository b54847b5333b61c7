/*
 * Drives the results screen shown when a campaign ends in a win or a game over.
 * InitGameOverUIController finds the panel, its reveal tween and its child controls, then hides
 * the panel. ShowGameOverUI plays the reveal and resets the phase flags, and SetFinalResultsData
 * takes a snapshot of the campaign totals and the persistent totals. Each Update rewrites every
 * label and bar from that snapshot. Once the reveal has finished and the quit button has been
 * pressed once, Update moves campaign XP into global XP at an increasing rate. A second press
 * finishes that transfer at once and starts a phase that shows one unlock dialog per global level
 * gained, then sets GameOverScreenDone.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class GameOverUIController : MonoBehaviour
{
	//	UI instances
	public DialogUIController DialogUIController;

	//	Properties
	public bool					GameOverScreenDone				{get; private set;}
	/// <summary>
	/// Gates Update entirely. ShowGameOverUI sets it true and InitGameOverUIController sets it
	/// false.
	/// </summary>
	public bool					GameOverUIInUse					{get; private set;}
	
	//	Interal tracking variables
    private float                FinalXPBonus                    { get; set; }
    private float                FinalScrapBonus                 { get; set; }
    /// <summary>
    /// Campaign XP not yet moved into global XP. It counts down to zero during the tally.
    /// </summary>
    private float                TotalCampaignXP                 { get; set; }
    /// <summary>
    /// Seconds left before the tally may start. It is set to 1 when the reveal tween completes.
    /// </summary>
    private float                TickDownDelay                   { get; set; }

    private bool                GameoverScreenFinishedShowing   { get; set; }
    private bool                ShouldTickDown                  { get; set; }
    private bool                ShowGlobalRewards               { get; set; }
    /// <summary>
    /// XP moved per second during the tally. It starts at 125 and grows every ticking frame.
    /// </summary>
    private float               TickRate                        { get; set; }

    private int                 PlayerFinalTotalXP                   = 0;
    private int                 PlayerFinalTotalScrap                = 0;
    private int                 PlayerFinalWarAssets                 = 0;
    /// <summary>
    /// Displayed global XP. It starts at the persistent total and rises as campaign XP is moved
    /// into it.
    /// </summary>
    private int                 PlayerFinalGlobalXP                  = 0;
    /// <summary>
    /// Global level once all campaign XP has been added. It is computed in advance, so the reward
    /// phase knows how many levels to award.
    /// </summary>
    private int                 PlayerFinalGlobalLevel               = 0;

    private PlaySoundResult     TickerLoopSound;

    //	Link ins to the game over UI
    private dfPanel				GameOverUI						{get; set;}
	private dfTweenGroup		GameOverUIRevealTween			{get; set;}

	private dfLabel				FinalMissionRewardsBonusValueLabel	{get; set;}
	private dfLabel				GameSummaryValueLabel				{get; set;}
	private dfLabel				SummaryHeaderText				{get; set;}
	private dfLabel				CurrentScrapLabel				{get; set;}
	private dfLabel             CurrentWarAssetsLabel           {get; set;}
	private dfProgressBar		XPBar							{get; set;}
	private dfLabel				PlayerLevelLabel				{get; set;}
	private dfProgressBar		GlobalXPBar						{get; set;}
	private dfLabel				GlobalXPLevelLabel				{get; set;}
	private dfLabel				TotalCampaignXPLabel			{get; set;}
	private dfButton			GameoverUIButton				{get; set;}
	private TimeSpan			FinalGameTime					{get; set;}

	/// <summary>
	/// Counter for the reward phase. It starts at the level held before this game over and is
	/// incremented once per level handled, until it reaches PlayerFinalGlobalLevel.
	/// </summary>
	private int					globalLevelBeforeGameOver		{get; set;}

    private bool                ShowingForGameWin               {get; set;}
    private dfLabel             CampaignCompleteTitle           {get; set;}
    private dfLabel             GameOverCompleteTitle           {get; set;}

    private dfTextureSprite     CampaignWinImage                {get; set;}
    private dfTextureSprite     GameOverImage                   {get; set;}


	/// <summary>
	/// Requires InitGameOverUIController to have run, because the reveal tween and panel are looked
	/// up there. isForGameEnd chooses between a sting and a music playlist, and between the win
	/// title and image and the game-over ones.
	/// </summary>
	public void ShowGameOverUI(bool isForGameEnd)
	{
		// Resetting before playing restarts the reveal, so TweenCompleted fires again and the
		// tally is re-armed on every show.
		GameOverUIRevealTween.Reset();
		GameOverUIRevealTween.Play();
		GameOverUI.IsVisible = true;
		GameOverUI.IsInteractive = true;
		GameOverUIInUse = true;
		GameOverScreenDone = false;

		GameoverScreenFinishedShowing = false;
		ShouldTickDown = false;
		ShowGlobalRewards = false;

        if(!isForGameEnd)
        {
            SoundSettings.PlaySound(SoundSettings.GameSFX.GameOver_Sting);
        } else
        {
            SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.ResultScreenTensionLoopPlaylist);
        }

        // The ticker loop starts muted. Update raises it to full volume only on frames where XP
        // actually moved.
        TickerLoopSound = SoundSettings.PlaySound(SoundSettings.GameSFX.CommonResultsScreen_NumberTicker);

        if (TickerLoopSound != null)
        { TickerLoopSound.ActingVariation.AdjustVolume(0f); }

        ShowingForGameWin = isForGameEnd;
	}

	public void SetFinalResultsData(float finalXPBonus, float finalScrapBonus)
    {
        FinalXPBonus = finalXPBonus;
        FinalScrapBonus = finalScrapBonus;

        // The bonuses are truncated by the int cast, e.g. TotalXP 1000 plus a bonus of 250.7 gives
        // 1250.
        PlayerFinalTotalXP              = PlayerCampaignData.Instance.TotalXP + (int)finalXPBonus;
        PlayerFinalTotalScrap           = PlayerCampaignData.Instance.CurrentScrap + (int)finalScrapBonus;
        PlayerFinalWarAssets            = PlayerCampaignData.Instance.CurrentWarAssets;
        TotalCampaignXP                 = PlayerCampaignData.Instance.TotalXP + (int)finalXPBonus;
        FinalGameTime                   = PlayerCampaignData.Instance.TotalCampaignTime();

        PlayerFinalGlobalXP             = IroncastPersistentData.Instance.TotalGlobalXP;
        globalLevelBeforeGameOver       = IroncastPersistentData.Instance.CurrentGlobalLevel;
        // Uses global XP plus all campaign XP, so this is the level reached after the tally, known
        // before any ticking happens.
        PlayerFinalGlobalLevel          = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetCurrentGlobalLevelFromTotalGlobalXP(PlayerFinalGlobalXP + (int)TotalCampaignXP);
    }

	private void Update()
	{  if (!GameOverUIInUse)  {  return; }

        bool finalTallyTicking = false;

        if (GameoverScreenFinishedShowing)
        {   if(TickDownDelay > 0f)   {   TickDownDelay -= GlobalSystemsUpdater.ClampedDeltaTime;   }

            if (TickDownDelay <= 0f && ShouldTickDown)
            {
                if (TotalCampaignXP > 0f)
                {   float newTotal = Mathf.Max(TotalCampaignXP - (GlobalSystemsUpdater.ClampedDeltaTime * TickRate), 0f);
                    int ceiledDif = Mathf.FloorToInt(TotalCampaignXP) - Mathf.FloorToInt(newTotal);
                    if (ceiledDif > 0)  {   PlayerFinalGlobalXP += ceiledDif;    }
                    finalTallyTicking = true;
                    TotalCampaignXP = newTotal;
                }

                // Growth proportional to the rate makes it rise roughly as e^(1.5t), about
                // twentyfold after two seconds of ticking.
                TickRate += GlobalSystemsUpdater.ClampedDeltaTime * TickRate * 1.5f;
            }
        }

        if (TickerLoopSound != null)
        { TickerLoopSound.ActingVariation.AdjustVolume(finalTallyTicking ? 1f : 0f); }

        // While a dialog is open this waits. When none is open and levels remain, it handles the
        // next level. Once no dialog is open and the counter has reached the final level, the
        // screen is marked done.
        if(ShowGlobalRewards)
        {   if(DialogUIController.AreDialogsActive || PlayerFinalGlobalLevel > globalLevelBeforeGameOver)
            {   if(!DialogUIController.AreDialogsActive)
                {   var unlocks = CampaignData.CurrentCampaign.CampaignGlobalUnlocks;
                    GlobalUnlocks.UnlockItem unlockItem = unlocks.GetUnlockItemForLevel(globalLevelBeforeGameOver + 1);

                    if(unlockItem != null)
                    {
                        // True only for the last level gained. For example, from level 3 to level
                        // 5, level 4 plays the normal sound and level 5 the special one.
                        if(PlayerFinalGlobalLevel - 1 == globalLevelBeforeGameOver)
                        {   SoundSettings.PlaySound(SoundSettings.GameSFX.GlobalAwardDialog_Special);   }
                        else
                        {   SoundSettings.PlaySound(SoundSettings.GameSFX.GlobalAwardDialog_Normal);    }

                        DialogUIController.ShowGlobalUnlockRewardDialog(unlockItem);
                    }

                    globalLevelBeforeGameOver++;
                }
            }
            else
            {   GameOverScreenDone = true;  }
        }

        // Labels are rebuilt every frame, so changes from the tally or from SetFinalResultsData
        // appear without extra calls.
        FinalMissionRewardsBonusValueLabel.Text     = string.Format("[sprite ScrapIcon][color #bbb733]{0}[/color]\n[sprite XP_plaque][color #9c8ebd]{1}[/color]", Mathf.FloorToInt(FinalScrapBonus), Mathf.FloorToInt(FinalXPBonus));
        // Average match length shows at most one decimal. Missions appear as won over the current
        // mission number.
        GameSummaryValueLabel.Text                  = string.Format("[color #ffe3a8]{0:00}:{1:00}:{2:00}[/color]\n[sprite ScrapIcon][color #bbb733]{3:n0}[/color]\n[color #ffe3a8]{4:0.#}[/color]\n[color #ffe3a8]{5}/{6}[/color]\n[color #ffe3a8]{7}[/color]\n[sprite XP_plaque][color #9c8ebd]{8:n0}[/color]", FinalGameTime.Hours, FinalGameTime.Minutes, FinalGameTime.Seconds, PlayerCampaignData.Instance.TotalScrapEarned, PlayerCampaignData.Instance.AverageMatchLength, PlayerCampaignData.Instance.NumMissionsWon, PlayerCampaignData.Instance.CurrentMissionNumber, PlayerCampaignData.Instance.TotalEnemiesKilled, PlayerCampaignData.Instance.AverageXPPerMission);
        TotalCampaignXPLabel.Text                   = string.Format("[sprite XPProgressionDisk][color #97afc2]{0:n0}[/color]", Mathf.FloorToInt(TotalCampaignXP));
        CurrentScrapLabel.Text                      = string.Format("{0:n0}", PlayerFinalTotalScrap);
        CurrentWarAssetsLabel.Text                  = string.Format("{0:n0}", PlayerFinalWarAssets);
        // Both bars use a 0 to 1 range, and each takes the progress value directly.
        XPBar.MinValue                              = 0f;
        XPBar.MaxValue                              = 1f;
        XPBar.Value                                 = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetProgressToNextLevel(PlayerFinalTotalXP);
        PlayerLevelLabel.Text                       = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetCurrentLevelFromTotalXP(PlayerFinalTotalXP).ToString();
        GlobalXPBar.MinValue                        = 0f;
        GlobalXPBar.MaxValue                        = 1f;
        // Reads PlayerFinalGlobalXP, which rises during the tally, so this bar and the level label
        // animate with it.
        GlobalXPBar.Value                           = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetProgressToNextGlobalLevel(PlayerFinalGlobalXP);
        GlobalXPLevelLabel.Text                     = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetCurrentGlobalLevelFromTotalGlobalXP(PlayerFinalGlobalXP).ToString();

        CampaignCompleteTitle.IsVisible             = ShowingForGameWin;
        GameOverCompleteTitle.IsVisible             = !ShowingForGameWin;
        CampaignWinImage.IsVisible                  = ShowingForGameWin;
        GameOverImage.IsVisible                     = !ShowingForGameWin;
    }

	/// <summary>
	/// Needs a dfPanel on this object and exactly one tween group named GameOverScreenIn beneath
	/// it, because Single throws otherwise. The child controls are found by name.
	/// </summary>
	public void InitGameOverUIController()
	{
		GameOverUI = GetComponent<dfPanel>();

		List<dfTweenGroup> uiTweenGroups = new List<dfTweenGroup>();
		GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(GameOverUI.transform, uiTweenGroups);
		
		GameOverUIRevealTween = uiTweenGroups.Where(x => x.TweenName == "GameOverScreenIn").Single();
		// Completion of the reveal is what arms the tally timer and sets its starting rate.
		GameOverUIRevealTween.TweenCompleted += this.OnSummaryUIFinishedShowing;

        UnityEngine.Transform gameOverUITransform = GameOverUI.transform;

        FinalMissionRewardsBonusValueLabel	= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "FinalBonusValueLabel").GetComponent<dfLabel>();
		GameSummaryValueLabel				= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "GameSummaryValueLabel").GetComponent<dfLabel>();
		CurrentScrapLabel					= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "ScrapMaterialsText").GetComponent<dfLabel>();
		CurrentWarAssetsLabel				= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "WarAssetsText").GetComponent<dfLabel>();
		XPBar								= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "XPBar").GetComponent<dfProgressBar>();
		PlayerLevelLabel					= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "LevelLabel").GetComponent<dfLabel>();
		GlobalXPBar							= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "GlobalXPBar").GetComponent<dfProgressBar>();
		GlobalXPLevelLabel					= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "GlobalXPLevelLabel").GetComponent<dfLabel>();
		TotalCampaignXPLabel				= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "TotalCampaignXPLabel").GetComponent<dfLabel>();
		GameoverUIButton					= 	GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "GameOverQuitButton").GetComponent<dfButton>();
		GameoverUIButton.Click				+=  GameOverQuitButtonOnClick;
        CampaignCompleteTitle               =   GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "CampaignCompleteHeaderText").GetComponent<dfLabel>();
        GameOverCompleteTitle               =   GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "GameOverHeaderText").GetComponent<dfLabel>();
        CampaignWinImage                    =   GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "CampaignWinImage").GetComponent<dfTextureSprite>();
        GameOverImage                       =   GameUtils.FindChildOfTransformRecursive(gameOverUITransform, "GameOverImage").GetComponent<dfTextureSprite>();

		// The panel stays hidden and inactive until ShowGameOverUI is called.
		GameOverUI.IsVisible = false;
		GameOverUI.IsInteractive = false;
		GameOverUIInUse = false;
	}

	/// <summary>
	/// Two-stage button: the first press starts the tally, and any later press skips to the reward
	/// phase.
	/// </summary>
	private void GameOverQuitButtonOnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
        if (!ShouldTickDown)
        { ShouldTickDown = true; }
        else
        {
            GameOverUIRevealTween.Stop();

            // Update has already moved floor(start) - floor(remaining), so adding floor(remaining)
            // completes the transfer. Any fraction is dropped when the total is zeroed.
            if (Mathf.FloorToInt(TotalCampaignXP) > 0)
            {
                PlayerFinalGlobalXP += Mathf.FloorToInt(TotalCampaignXP);
                TotalCampaignXP = 0f;
            }

            if (TickerLoopSound != null)
            { TickerLoopSound.ActingVariation.Stop(false); }

            // Clearing the reference stops Update from adjusting the volume of the stopped sound.
            TickerLoopSound = null;

            // Starts the reward phase, which Update drives until GameOverScreenDone is set.
            ShowGlobalRewards = true;
        }
    }

	/// <summary>
	/// Arms the tally with a one-second delay and a starting rate of 125 XP per second. Ticking
	/// still waits for the first button press.
	/// </summary>
	private void OnSummaryUIFinishedShowing(dfTweenPlayableBase sender)
	{
		GameoverScreenFinishedShowing = true;
		TickDownDelay = 1f;
		TickRate = 125f;
	}
}
