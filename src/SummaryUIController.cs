/*
 * Runs the end-of-mission results panel: it counts the mission's war assets, scrap and XP into the
 * player's displayed totals, then can swap to a scrolling list of gained loot.
 * InitSummaryUIController must run first; SetBattleResultsData stores signed totals and builds the
 * loot list, and ShowSummaryUI snapshots the player's values and plays the reveal tween. Once that
 * tween completes and the next button is first clicked, Update drains the totals at a rising rate,
 * refreshes the labels and triggers level-up effects. Later clicks finish the count, open the loot
 * list and set SummaryScreenDone, while four pooled rows are re-pointed at different entries as
 * the list scrolls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(dfPanel))]
public class SummaryUIController : MonoBehaviour
{
	/// <summary>
	/// Tint for rare items, used on both their name and their rarity-and-type line after conversion
	/// to hex through GameUtils.ColorToHex.
	/// </summary>
	public Color RateItemTextColor;
	/// <summary>
	/// Background sprite names for equipment rows by rarity. CommonItemBackingName is also the
	/// blank state every row is reset to before it is refilled.
	/// </summary>
	public string CommonItemBackingName;
	public string RareItemBackingName;
	/// <summary>
	/// Abilities take one of these two backgrounds by their active or passive type instead of a
	/// rarity backing.
	/// </summary>
	public string ActiveAbilityBackgroundName;
	public string PassiveAbilityBackgroundName;

	/// <summary>
	/// Size of the recycled row pool: only this many row panels exist however many loot entries
	/// there are, and scrolling re-points them at different entries.
	/// </summary>
	private const int NumLootScrollItemRowsToSpawn = 4;

	/// <summary>
	/// Reward figures for one mission as passed to SetBattleResultsData. The three scrap parts and
	/// the three XP parts are summed there and may be negative, in which case the count runs
	/// downward; both loot lists must be non-null because their Count is read.
	/// </summary>
	public class MissionResultData
	{
		public MissionFlowController.MissionResultState MissionResult;

		public int MissionWarAssets;
		public int MissionScrapReward;
		public int MissionXPReward;

		public int ScrapFromMatches;
		public int XPFromMatches;

		public int ScrapFromEnemies;
		public int XPFromEnemies;

		public List<Object> BlueprintsGained;
		public List<Object> SystemsAndAbilitiesGained;
	}

	/// <summary>
	/// Set when the last click ends the screen, either straight from the stat list when no loot was
	/// gained or from the loot list; ShowSummaryUI clears it.
	/// </summary>
	public bool SummaryScreenDone { get; private set; }

	private MissionResultData ResultData { get; set; }

	/// <summary>
	/// Which page the next button acts on; set to StatList in InitSummaryUIController and moved to
	/// LootList only when loot exists.
	/// </summary>
	private SummeryScreenState CurrentSummeryScreenMode { get; set; }
	private enum SummeryScreenState
	{
		StatList,
		LootList,
	}

	/// <summary>
	/// Gate for Update: while false the whole per-frame refresh is skipped, so no label is written
	/// before ShowSummaryUI.
	/// </summary>
	public bool SummaryUIInUse { get; private set; }

	/// <summary>
	/// Seconds left before counting may begin, set to one when the reveal tween completes and
	/// decremented by Update.
	/// </summary>
	private float TickDownDelay { get; set; }
	private bool SummaryScreenFinshedShowing { get; set; }
	/// <summary>
	/// Set by the first click of the next button; counting waits for both this flag and the end of
	/// TickDownDelay.
	/// </summary>
	private bool ShouldTickDown { get; set; }

	/// <summary>
	/// Amounts still to be counted, kept as non-negative floats so fractional progress from each
	/// frame accumulates; the matching Adding flags below hold whether each amount is added to or
	/// taken from the displayed total.
	/// </summary>
	private float TotalWarAssetsToTick { get; set; }
	private float TotalScrapRewardToTick { get; set; }
	private float TotalXPRewardToTick { get; set; }

	private bool AddingWarAsset { get; set; }
	private bool AddingScrap { get; set; }
	private bool AddingXP { get; set; }

	/// <summary>
	/// Units counted per second for each counter; starts at 125 and grows on every frame in which
	/// counting is allowed, so large rewards still finish quickly.
	/// </summary>
	private float TickRate { get; set; }

	// UI element references
	private dfPanel SummaryUI { get; set; }
	private dfTweenGroup SummaryUIRevealTween { get; set; }
	private dfTweenGroup SummaryUIHideStatBoxesTween { get; set; }
	private dfTweenGroup SummaryUIShowLootBoxTween { get; set; }
	private dfLabel MissionRewardsValueLabel { get; set; }
	private dfLabel MatchingRewardValueLabel { get; set; }
	private dfLabel EnemyDestroyedRewardValueLabel { get; set; }
	private dfLabel TotalRewardValueLabel { get; set; }
	private dfLabel SummaryHeaderText { get; set; }
	private dfLabel CurrentScrapLabel { get; set; }
	private dfLabel CurrentWarAssetsLabel { get; set; }
	private dfProgressBar XPBar { get; set; }
	private dfLabel PlayerLevelLabel { get; set; }
	private dfButton LevelUpButton { get; set; }
	private ParticleSystem LevelUpRewardParticleSystem { get; set; }
	private dfLabel NumLevelsToClaim { get; set; }
	private ParticleSystem LevelUpRewardParticleSystemBurst { get; set; }
	/// <summary>
	/// Level at the moment the screen opened, used to detect a level gain; Update sets it to
	/// int.MaxValue after the first gain so the burst and level-up coroutines start once per
	/// showing.
	/// </summary>
	private int PlayerLevelWhenSummaryScreenShown { get; set; }
	private dfControl SummeryUIStatBoxList { get; set; }
	private dfControl SummeryUILootResultList { get; set; }
	private dfButton SummeryUIButton { get; set; }
	/// <summary>
	/// LootItemPanel is the template row, deactivated after cloning; LootScrollListItems holds the
	/// clones, and changes of this panel's scroll position drive their recycling.
	/// </summary>
	private dfScrollPanel LootScrollPanel;
	private dfControl LootItemPanel;
	private List<ItemElements> LootScrollListItems;
	/// <summary>
	/// Cached child controls of one pooled row, plus ItemIndex, the position in LootItemDataList
	/// the row currently shows; an index outside that list leaves the row blank.
	/// </summary>
	private class ItemElements
	{
		public dfPanel MainPanel;
		public dfLabel EquipmentName;
		public dfLabel EquipmentManifacturer;
		public dfLabel EquipmentRarityAndTypeLabel;
		public dfTextureSprite EquipmentIcon;
		public WeaponToolTipData WeaponToolTipData;
		public ShieldToolTipData ShieldToolTipData;
		public MovementToolTipData MovementToolTipData;
		public ActiveAbilityToolTipData ActiveAbilityToolTipData;
		public PassiveAbilityToolTipData PassiveAbilityToolTipData;
		public dfLabel AbilityTypeLabel;
		public dfTextureSprite ActiveAbilityIcon;
		public dfTextureSprite PassiveAbilityIcon;
		public UIParticleSystem RareItemParticleSystem;
		public int ItemIndex;
	}
	/// <summary>
	/// Flattened loot for the list: blueprints first, then systems and abilities, each in the order
	/// given; isBluePrint picks the blueprint icon and suffix in the equipment setup methods.
	/// </summary>
	private List<LootItemData> LootItemDataList;
	private class LootItemData
	{
		public Object lootItem;
		public bool isBluePrint;
	}
	L11nId MissionSuccessLocText;
	L11nId MissionFailedLocText;
	/// <summary>
	/// Player totals as shown on screen, copied from PlayerCampaignData by ShowSummaryUI and
	/// stepped by the count; this class writes nothing back from them.
	/// </summary>
	private int PlayerTotalXP;
	private int PlayerTotalScrap;
	private int PlayerTotalWarAssets;
	L11nId CommonProjectileWeaponLocText;
	L11nId CommonEnergyWeaponLocText;
	L11nId CommonShieldLocText;
	L11nId CommonArmourLocText;
	L11nId CommonDriveLocText;
	L11nId RareProjectileWeaponLocText;
	L11nId RareEnergyWeaponLocText;
	L11nId RareShieldLocText;
	L11nId RareArmourLocText;
	L11nId RareDriveLocText;
	L11nId ActiveAbilityTypeLocText;
	L11nId GeneralPassiveAbilityTypeLocText;
	L11nId WeaponPassiveAbilityTypeLocText;
	L11nId ShieldPassiveAbilityTypeLocText;
	L11nId DrivePassiveAbilityTypeLocText;
	L11nId BlueprintText;
	/// <summary>
	/// Last scroll position already handled; OnScrollAreaMove advances y only by whole scroll
	/// steps, so any leftover smaller than a step carries into the next change.
	/// </summary>
	Vector2 prevScrollValue = Vector2.zero;

	/// <summary>
	/// TickerLoopSound plays muted and is turned up only on frames where a counter moves;
	/// XPBarSound starts on the first XP step and is faded once XP counting ends without a level
	/// gain.
	/// </summary>
	PlaySoundResult TickerLoopSound;
	PlaySoundResult XPBarSound;

	/// <summary>
	/// Level-up popup elements, driven only by the PlayLevelUpPopup coroutine.
	/// </summary>
	dfPanel LevelUpPopupPanel;
	dfTweenGroup LevelUpInTween;
	dfTweenGroup LevelUpOutTween;
	ParticleSystem LevelUpParticleSystem;


	/// <summary>
	/// Opens the screen and resets the flags for this showing. Update reads ResultData every frame
	/// once SummaryUIInUse is set, so SetBattleResultsData must have run before the next frame.
	/// </summary>
	public void ShowSummaryUI()
	{
		this.SummaryUIRevealTween.Reset();
		this.SummaryUIRevealTween.Play();

		this.SummaryUI.IsVisible = true;
		this.SummaryUI.IsInteractive = true;

		this.SummaryUIInUse = true;
		this.SummaryScreenDone = false;

		this.SummaryScreenFinshedShowing = false;
		this.ShouldTickDown = false;

		// Snapshot the player's current values so the count starts from them; the level taken from
		// the same XP becomes the baseline for detecting a level gain.
		this.PlayerTotalXP = PlayerCampaignData.Instance.TotalXP;
		this.PlayerTotalScrap = PlayerCampaignData.Instance.CurrentScrap;
		this.PlayerTotalWarAssets = PlayerCampaignData.Instance.CurrentWarAssets;

		this.PlayerLevelWhenSummaryScreenShown = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetCurrentLevelFromTotalXP(this.PlayerTotalXP);

		// The number ticker loop starts at zero volume, and Update sets it to full only while a
		// counter is moving, so it can be silenced without restarting it.
		TickerLoopSound = SoundSettings.PlaySound(SoundSettings.GameSFX.CommonResultsScreen_NumberTicker);
		if (TickerLoopSound != null)
			TickerLoopSound.ActingVariation.AdjustVolume(0.0f);

		// Switch music to the result tension playlist and bring it to full volume over one second.
		SoundSettings.ChangePlaylist(SoundSettings.GameMusicPlaylist.ResultScreenTensionLoopPlaylist);
		MasterAudio.FadePlaylistToVolume(1.0f, 1.0f);
	}

	/// <summary>
	/// Stores the results and turns them into one signed total per resource, split into a direction
	/// flag and a magnitude. For example scrap parts 100, 30 and -150 give -20, so AddingScrap is
	/// false and 20 is counted down from the displayed scrap.
	/// </summary>
	public void SetBattleResultsData(MissionResultData resultData)
	{
		this.ResultData = resultData;

		this.TotalWarAssetsToTick = this.ResultData.MissionWarAssets;
		this.TotalScrapRewardToTick = this.ResultData.MissionScrapReward + this.ResultData.ScrapFromMatches + this.ResultData.ScrapFromEnemies;
		this.TotalXPRewardToTick = this.ResultData.MissionXPReward + this.ResultData.XPFromMatches + this.ResultData.XPFromEnemies;

		this.AddingWarAsset = this.TotalWarAssetsToTick >= 0;
		this.AddingScrap = this.TotalScrapRewardToTick >= 0;
		this.AddingXP = this.TotalXPRewardToTick >= 0;

		this.TotalWarAssetsToTick = Mathf.Abs(this.TotalWarAssetsToTick);
		this.TotalScrapRewardToTick = Mathf.Abs(this.TotalScrapRewardToTick);
		this.TotalXPRewardToTick = Mathf.Abs(this.TotalXPRewardToTick);

		// Folds this mission into a running mean: with an average of 200, 500 XP and mission
		// number 3, (500 - 200) / 3 = 100, so the average becomes 300. The absolute XP total is
		// used, the step is floored, and CurrentMissionNumber is the divisor.
		float averageXPToAdd = (this.TotalXPRewardToTick - PlayerCampaignData.Instance.AverageXPPerMission) / PlayerCampaignData.Instance.CurrentMissionNumber;
		PlayerCampaignData.Instance.AverageXPPerMission += Mathf.FloorToInt(averageXPToAdd);

		// Rebuild the loot list from scratch on each call, blueprints before systems and
		// abilities, then reset scroll and rows so the list opens at its first entry.
		this.LootItemDataList = new List<LootItemData>();

		for (var i = 0; i < resultData.BlueprintsGained.Count; ++i)
		{
			var lootItemData = new LootItemData();
			lootItemData.lootItem = resultData.BlueprintsGained[i];
			lootItemData.isBluePrint = true;

			this.LootItemDataList.Add(lootItemData);
		}

		for (var i = 0; i < resultData.SystemsAndAbilitiesGained.Count; ++i)
		{
			var lootItemData = new LootItemData();
			lootItemData.lootItem = resultData.SystemsAndAbilitiesGained[i];
			lootItemData.isBluePrint = false;

			this.LootItemDataList.Add(lootItemData);
		}

		ResetScrollPanel();
	}

	/// <summary>
	/// Per-frame refresh while the screen is in use: advances the counters when allowed, then
	/// rewrites the labels, the XP bar, the level and the level-up controls from the current state.
	/// </summary>
	void Update()
	{
		if (this.SummaryUIInUse == false)
			return;

		bool playTickerSound = false;

		if (this.SummaryScreenFinshedShowing == true)
		{
			if(this.TickDownDelay > 0.0f)
				this.TickDownDelay -= GlobalSystemsUpdater.ClampedDeltaTime;

			// Counting runs only after the reveal tween has finished, the one-second delay has
			// passed and the first click has set ShouldTickDown.
			if (this.TickDownDelay <= 0.0f && this.ShouldTickDown == true)
			{
				if(this.TotalWarAssetsToTick > 0.0f)
				{
					// Each counter drops by deltaTime times TickRate, clamped at zero, and the
					// whole units crossed move into the displayed total. With 10.0 left, dt 0.02
					// and rate 125 the new value is 7.5 and floor(10) - floor(7.5) = 3 units move;
					// the next such frame reaches 5.0 and moves 2, so the moved units add up to
					// the whole starting amount.
					float newAmountToTick = Mathf.Max(this.TotalWarAssetsToTick - GlobalSystemsUpdater.ClampedDeltaTime * this.TickRate, 0.0f);
					int tickedAmount = Mathf.FloorToInt(this.TotalWarAssetsToTick) - Mathf.FloorToInt(newAmountToTick);

					if(tickedAmount > 0)
					{
						if (this.AddingWarAsset == true)
							this.PlayerTotalWarAssets += tickedAmount;
						else
							this.PlayerTotalWarAssets -= tickedAmount;
					}

					this.TotalWarAssetsToTick = newAmountToTick;
					playTickerSound = true;
				}
				
				if(this.TotalScrapRewardToTick > 0.0f)
				{
					float newAmountToTick = Mathf.Max(this.TotalScrapRewardToTick - GlobalSystemsUpdater.ClampedDeltaTime * this.TickRate, 0.0f);
					int tickedAmount = Mathf.FloorToInt(this.TotalScrapRewardToTick) - Mathf.FloorToInt(newAmountToTick);

					if (tickedAmount > 0)
					{
						if (this.AddingScrap == true)
							this.PlayerTotalScrap += tickedAmount;
						else
							this.PlayerTotalScrap -= tickedAmount;
					}

					this.TotalScrapRewardToTick = newAmountToTick;
					playTickerSound = true;
				}

				if(this.TotalXPRewardToTick > 0.0f)
				{
					float newAmountToTick = Mathf.Max(this.TotalXPRewardToTick - GlobalSystemsUpdater.ClampedDeltaTime * this.TickRate, 0.0f);
					int tickedAmount = Mathf.FloorToInt(this.TotalXPRewardToTick) - Mathf.FloorToInt(newAmountToTick);

					if (tickedAmount > 0)
					{
						if(this.AddingXP == true)
							this.PlayerTotalXP += tickedAmount;
						else
							this.PlayerTotalXP -= tickedAmount;

						// The XP fill sound starts on the first frame that moves XP and is reused
						// after that.
						if (XPBarSound == null)
							XPBarSound = SoundSettings.PlaySound(SoundSettings.GameSFX.MissionSuccess_XPBarFill);
					}

					this.TotalXPRewardToTick = newAmountToTick;
					playTickerSound = true;

				}

				// Accelerate the count: the rate is multiplied by (1 + 1.5 × dt) each frame, so
				// 125 with dt 0.02 becomes 128.75, roughly exponential growth at 1.5 per second.
				this.TickRate += GlobalSystemsUpdater.ClampedDeltaTime * this.TickRate * 1.5f;
			}
		}

		// Full ticker volume on frames where any counter was still above zero, silence otherwise.
		if (TickerLoopSound != null)
			TickerLoopSound.ActingVariation.AdjustVolume(playTickerSound ? 1.0f : 0.0f);

		// Breakdown of the three reward sources taken straight from ResultData, with signs as
		// given, so these lines do not change during the count.
		this.MissionRewardsValueLabel.Text =
			string.Format("[sprite fist][color #cbcdcc]{0}[/color]\n[sprite ScrapIcon][color #bbb733]{1}[/color]\n[sprite XP_plaque][color #9c8ebd]{2}[/color]\n",
				this.ResultData.MissionWarAssets,
				this.ResultData.MissionScrapReward,
				this.ResultData.MissionXPReward);

		this.MatchingRewardValueLabel.Text =
			string.Format("[sprite ScrapIcon][color #bbb733]{0}[/color]\n[sprite XP_plaque][color #9c8ebd]{1}[/color]\n",
				this.ResultData.ScrapFromMatches,
				this.ResultData.XPFromMatches);

		this.EnemyDestroyedRewardValueLabel.Text =
			string.Format("[sprite ScrapIcon][color #bbb733]{0}[/color]\n[sprite XP_plaque][color #9c8ebd]{1}[/color]\n",
				this.ResultData.ScrapFromEnemies,
				this.ResultData.XPFromEnemies);

		// The total column shows what is still left to count, floored, with a minus sign only for
		// a subtraction that is not yet finished, so each entry ends at 0.
		this.TotalRewardValueLabel.Text =
			string.Format("[sprite fist][color #cbcdcc]{0}{1}[/color]\n[sprite ScrapIcon][color #bbb733]{2}{3}[/color]\n[sprite XP_plaque][color #9c8ebd]{4}{5}[/color]\n",
				this.AddingWarAsset == true || Mathf.FloorToInt(this.TotalWarAssetsToTick) == 0 ? string.Empty : "-",
				Mathf.FloorToInt(this.TotalWarAssetsToTick),

				this.AddingScrap == true || Mathf.FloorToInt(this.TotalScrapRewardToTick) == 0 ? string.Empty : "-",
				Mathf.FloorToInt(this.TotalScrapRewardToTick),

				this.AddingXP == true || Mathf.FloorToInt(this.TotalXPRewardToTick) == 0 ? string.Empty : "-",
				Mathf.FloorToInt(this.TotalXPRewardToTick));

		this.CurrentScrapLabel.Text = string.Format("{0:n0}", this.PlayerTotalScrap);
		this.CurrentWarAssetsLabel.Text = string.Format("{0:n0}", this.PlayerTotalWarAssets);

		this.XPBar.MinValue = 0.0f;
		this.XPBar.MaxValue = 1.0f;
		// The bar shows progress toward the next level from the counted XP, so it fills and wraps
		// as the count crosses level boundaries.
		this.XPBar.Value = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetProgressToNextLevel(this.PlayerTotalXP);

		int currentLvl = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetCurrentLevelFromTotalXP(this.PlayerTotalXP);

		this.PlayerLevelLabel.Text = currentLvl.ToString();

		// Any result other than Win or Lose throws, on every frame while the screen is in use.
		switch (ResultData.MissionResult)
		{
			case MissionFlowController.MissionResultState.Win:
				this.SummaryHeaderText.Text = this.MissionSuccessLocText.GetLocalisedString();
				break;
			case MissionFlowController.MissionResultState.Lose:
				this.SummaryHeaderText.Text = this.MissionFailedLocText.GetLocalisedString();
				break;
			default:
				throw new InvalidOperationException("Unhandled Win state!");
		}

		// Claiming levels is offered only once all three counters have reached zero and the level
		// exceeds the levels already claimed. The IsEnabled checks make the particle Play and Stop
		// run only when that state flips, not on every frame.
		if (currentLvl > PlayerCampaignData.Instance.NumLevelsClaimed
			&& this.TotalXPRewardToTick == 0 && this.TotalWarAssetsToTick == 0 && this.TotalScrapRewardToTick == 0)
		{
			if (this.LevelUpButton.IsEnabled == false)
			{
				this.LevelUpRewardParticleSystem.Play(true);
				this.LevelUpButton.IsEnabled = true;
			}
		}
		else
		{
			if (this.LevelUpButton.IsEnabled == true)
			{
				this.LevelUpRewardParticleSystem.Stop(true);
				this.LevelUpButton.IsEnabled = false;
			}
		}

		// First frame on which the counted XP passes the opening level: burst particles, start the
		// sound and popup coroutines, and fade the music out over half a second; PlayLevelUpSounds
		// later restores it. Setting the baseline to int.MaxValue keeps this from firing again
		// during this showing.
		if (currentLvl > PlayerLevelWhenSummaryScreenShown)
		{
			LevelUpRewardParticleSystemBurst.Play(true);
			PlayerLevelWhenSummaryScreenShown = int.MaxValue;

			this.StartCoroutine(PlayLevelUpSounds());
			this.StartCoroutine(PlayLevelUpPopup());

			MasterAudio.FadePlaylistToVolume(0.0f, 0.5f);
		}

		// Fade out the XP fill sound when XP counting is done. After a level gain the baseline is
		// int.MaxValue, so this equality fails and the sound is not faded here.
		if(this.XPBarSound != null && this.TotalXPRewardToTick == 0.0f && currentLvl == PlayerLevelWhenSummaryScreenShown)
		{
			this.XPBarSound.ActingVariation.FadeOutNow(0.5f);
			this.XPBarSound = null;
		}


		// Badge with the number of unclaimed levels, shown only while the level-up button is
		// enabled and the count is positive.
		int numLevelsToClaim = currentLvl - PlayerCampaignData.Instance.NumLevelsClaimed;
		this.NumLevelsToClaim.IsVisible = this.LevelUpButton.IsEnabled && numLevelsToClaim > 0;
		this.NumLevelsToClaim.Text = numLevelsToClaim.ToString();
	}

	/// <summary>
	/// One-time setup that must run before any other public method: caches controls, creates the
	/// localisation ids, hooks tween and button events, builds the row pool and leaves the screen
	/// hidden with SummaryUIInUse false.
	/// </summary>
	public void InitSummaryUIController()
	{
		this.SummaryUI = this.GetComponent<dfPanel>();

		MissionSuccessLocText        = new L11nId("BattleHUDSummaryScreenMissionSuccess");
		MissionFailedLocText         = new L11nId("BattleHUDSummaryScreenMissionFailed");
		CommonProjectileWeaponLocText= new L11nId("CommonProjectileWeaponType");
		CommonEnergyWeaponLocText    = new L11nId("CommonEnergyWeaponType");
		CommonShieldLocText          = new L11nId("CommonShieldType");
		CommonArmourLocText          = new L11nId("CommonArmourType");
		CommonDriveLocText           = new L11nId("CommonDrivesType");
		RareProjectileWeaponLocText  = new L11nId("RareProjectileWeaponType");
		RareEnergyWeaponLocText      = new L11nId("RareEnergyWeaponType");
		RareShieldLocText            = new L11nId("RareShieldType");
		RareArmourLocText            = new L11nId("RareArmour");
		RareDriveLocText             = new L11nId("RareDriveType");
		ActiveAbilityTypeLocText     = new L11nId("HangerActiveAbilityTypeText");
		GeneralPassiveAbilityTypeLocText = new L11nId("HangerGeneralPassiveAbilityTypeText");
		WeaponPassiveAbilityTypeLocText= new L11nId("HangerWeaponPassiveAbilityTypeText");
		ShieldPassiveAbilityTypeLocText= new L11nId("HangerShieldPassiveAbilityTypeText");
		DrivePassiveAbilityTypeLocText= new L11nId("HangerDrivePassiveAbilityTypeText");
		BlueprintText                = new L11nId("BlueprintText");




		// All tweens under the panel are gathered once and picked by name; Single throws if a name
		// matches no tween or more than one.
		var allTweens = new List<dfTweenGroup>();
		GameUtils.GetAllComponentsOfTypeFromChildrenRecursive<dfTweenGroup>(this.SummaryUI.transform, allTweens);

		this.SummaryUIRevealTween        = allTweens.Where(x => x.TweenName == "ResultScreenIn").Single();
		this.SummaryUIHideStatBoxesTween = allTweens.Where(x => x.TweenName == "HideStatsBoxes").Single();
		this.SummaryUIShowLootBoxTween   = allTweens.Where(x => x.TweenName == "ShowLootList").Single();

		// The reveal tween's completion arms the count, and the hide-stats tween's completion
		// chains into showing the loot list.
		this.SummaryUIRevealTween.TweenCompleted += this.OnSummaryUIFinishedShowing;
		this.SummaryUIHideStatBoxesTween.TweenCompleted += this.OnSummaryUIHideStatBoxesTween;

		this.SummeryUIStatBoxList = this.SummaryUI.transform.FindChildOfTransformRecursive("StatsResults").GetComponent<dfControl>();
		this.SummeryUILootResultList = this.SummaryUI.transform.FindChildOfTransformRecursive("LootResults").GetComponent<dfControl>();

		this.MissionRewardsValueLabel = this.SummaryUI.transform.FindChildOfTransformRecursive("MissionRewardsValueLabel").GetComponent<dfLabel>();
		this.MatchingRewardValueLabel = this.SummaryUI.transform.FindChildOfTransformRecursive("MatchingRewardValueLabel").GetComponent<dfLabel>();
		this.EnemyDestroyedRewardValueLabel = this.SummaryUI.transform.FindChildOfTransformRecursive("EnemyDestroyedRewardValueLabel").GetComponent<dfLabel>();

		this.TotalRewardValueLabel = this.SummaryUI.transform.FindChildOfTransformRecursive("TotalRewardValueLabel").GetComponent<dfLabel>();

		this.SummaryHeaderText = this.SummaryUI.transform.FindChildOfTransformRecursive("SummaryHeaderText").GetComponent<dfLabel>();
		this.CurrentScrapLabel = this.SummaryUI.transform.FindChildOfTransformRecursive("ScrapMaterialsText").GetComponent<dfLabel>();
		this.CurrentWarAssetsLabel = this.SummaryUI.transform.FindChildOfTransformRecursive("WarAssetsText").GetComponent<dfLabel>();

		this.XPBar = this.SummaryUI.transform.FindChildOfTransformRecursive("XPBar").GetComponent<dfProgressBar>();
		this.PlayerLevelLabel = this.SummaryUI.transform.FindChildOfTransformRecursive("LevelLabel").GetComponent<dfLabel>();

		this.LevelUpButton = this.SummaryUI.transform.FindChildOfTransformRecursive("LevelUpButton").GetComponent<dfButton>();
		this.LevelUpRewardParticleSystem = this.SummaryUI.transform.FindChildOfTransformRecursive("LevelUpRewardParticleSystem").GetComponent<ParticleSystem>();
		this.LevelUpRewardParticleSystemBurst = this.SummaryUI.transform.FindChildOfTransformRecursive("LevelUpRewardParticleSystemBurst").GetComponent<ParticleSystem>();
		this.LevelUpButton.IsEnabled = false;

		this.NumLevelsToClaim = this.SummaryUI.transform.FindChildOfTransformRecursive("NumLevelsToClaim").GetComponent<dfLabel>();

		this.SummeryUIButton = this.SummaryUI.transform.FindChildOfTransformRecursive("SummaryNextButton").GetComponent<dfButton>();
		this.SummeryUIButton.Click += SummeryUIButtonOnClick;

		LootItemPanel = this.SummaryUI.transform.FindChildOfTransformRecursive("LootItem").GetComponent<dfControl>();
		LootScrollPanel = this.SummaryUI.transform.FindChildOfTransformRecursive("LootItemSelectionPanel").GetComponent<dfScrollPanel>();
		LootScrollPanel.ScrollPositionChanged += ScrollPanel_ScrollPositionChanged;
		LootScrollListItems = new List<ItemElements>();
		LootItemDataList = new List<LootItemData>();

		// Clone the template row four times, parent each clone beside the template, stack the
		// clones one row height apart and cache their child controls; ItemIndex starts equal to
		// the row's slot.
		for (var i = 0; i < NumLootScrollItemRowsToSpawn; ++i)
		{
			GameObject copy = (GameObject)Instantiate(LootItemPanel.gameObject);
			copy.name = string.Format("{0}({1})", LootItemPanel.name, i);
			copy.transform.parent = LootItemPanel.transform.parent;

			dfPanel panel = copy.GetComponent<dfPanel>();
			LootItemPanel.Parent.AddControl(panel);
			float x = 0;
			float y = panel.Height * i;
			panel.RelativePosition = new Vector3(x, y, panel.Position.z);

			var itemElements = new ItemElements();
			itemElements.MainPanel = panel;
			itemElements.EquipmentName = panel.transform.FindChildOfTransformRecursive("NameText").GetComponent<dfLabel>();
			itemElements.EquipmentManifacturer =panel.transform.FindChildOfTransformRecursive("ManufacturerText").GetComponent<dfLabel>();
			itemElements.EquipmentRarityAndTypeLabel= panel.transform.FindChildOfTransformRecursive("WeaponTypeAndRarity").GetComponent<dfLabel>();
			itemElements.EquipmentIcon = panel.transform.FindChildOfTransformRecursive("SystemIcon").GetComponent<dfTextureSprite>();
			itemElements.WeaponToolTipData = panel.transform.FindChildOfTransformRecursive("SystemIcon").GetComponent<WeaponToolTipData>();
			itemElements.ShieldToolTipData = panel.transform.FindChildOfTransformRecursive("SystemIcon").GetComponent<ShieldToolTipData>();
			itemElements.MovementToolTipData = panel.transform.FindChildOfTransformRecursive("SystemIcon").GetComponent<MovementToolTipData>();
			itemElements.ActiveAbilityToolTipData = panel.transform.FindChildOfTransformRecursive("ActiveAbility").GetComponent<ActiveAbilityToolTipData>();
			itemElements.PassiveAbilityToolTipData= panel.transform.FindChildOfTransformRecursive("PassiveAbility").GetComponent<PassiveAbilityToolTipData>();
			itemElements.AbilityTypeLabel        = panel.transform.FindChildOfTransformRecursive("AbilityType").GetComponent<dfLabel>();
			itemElements.ActiveAbilityIcon       = panel.transform.FindChildOfTransformRecursive("ActiveAbility").GetComponent<dfTextureSprite>();
			itemElements.PassiveAbilityIcon      = panel.transform.FindChildOfTransformRecursive("PassiveAbility").GetComponent<dfTextureSprite>();
			itemElements.RareItemParticleSystem = panel.transform.FindChildOfTransformRecursive("RareSystemIconParticle").GetComponent<UIParticleSystem>();
			itemElements.ItemIndex = i;
			LootScrollListItems.Add(itemElements);
		}

		// The template only serves as the source for clones, so it is hidden.
		LootItemPanel.gameObject.SetActive(false);

		this.SummaryUI.IsVisible = false;
		this.SummaryUI.IsInteractive = false;

		// The loot page starts hidden; the stat page is the first one the button acts on.
		this.SummeryUILootResultList.IsVisible = false;
		this.SummeryUILootResultList.IsInteractive = false;

		this.CurrentSummeryScreenMode = SummeryScreenState.StatList;


		// The popup tweens come from the same name lookup; the popup stays hidden until
		// PlayLevelUpPopup shows it.
		LevelUpPopupPanel = this.SummaryUI.transform.FindChildOfTransformRecursive("LevelUpPopup").GetComponent<dfPanel>();
		LevelUpInTween = allTweens.Where(x => x.TweenName == "PopupIn").Single();
		LevelUpOutTween = allTweens.Where(x => x.TweenName == "PopupOut").Single();
		LevelUpParticleSystem = this.SummaryUI.transform.FindChildOfTransformRecursive("LevelupWhiteGlowParticle").GetComponent<ParticleSystem>();

		LevelUpPopupPanel.IsVisible = false;
		LevelUpPopupPanel.IsInteractive = false;

		this.SummaryUIInUse = false;
	}


	/// <summary>
	/// The first click only starts the count. Later clicks act on the current page: on the stat
	/// list they finish the count at once, then open the loot list if there is loot or end the
	/// screen; on the loot list they end the screen.
	/// </summary>
	void SummeryUIButtonOnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(this.ShouldTickDown == false)
		{
			this.ShouldTickDown = true;
		}
		else
		{
		switch (CurrentSummeryScreenMode)
		{
			case SummeryScreenState.StatList:
				// Stop the reveal tween in case it is still running when the stat page is skipped.
				this.SummaryUIRevealTween.Stop();

				// Apply the remaining whole units at once and zero the counter. A remainder below
				// one, such as 0.4, is left for Update, where its floor of zero moves nothing.
				if(Mathf.FloorToInt(TotalWarAssetsToTick) > 0)
				{
					this.PlayerTotalWarAssets += this.AddingWarAsset ? Mathf.FloorToInt(TotalWarAssetsToTick) : -Mathf.FloorToInt(TotalWarAssetsToTick);
					this.TotalWarAssetsToTick = 0;
				}

				if(Mathf.FloorToInt(TotalScrapRewardToTick) > 0)
				{
					this.PlayerTotalScrap += this.AddingScrap ? Mathf.FloorToInt(TotalScrapRewardToTick) : -Mathf.FloorToInt(TotalScrapRewardToTick);
					this.TotalScrapRewardToTick = 0;
				}

				if (Mathf.FloorToInt(TotalXPRewardToTick) > 0)
				{
					this.PlayerTotalXP += this.AddingXP ? Mathf.FloorToInt(TotalXPRewardToTick) : -Mathf.FloorToInt(TotalXPRewardToTick);
					this.TotalXPRewardToTick = 0;
				}

				// Move to the loot page through the hide tween; OnSummaryUIHideStatBoxesTween
				// swaps the lists when that tween completes.
				if(this.LootItemDataList.Count > 0)
				{
					this.SummaryUIHideStatBoxesTween.Reset();
					this.SummaryUIHideStatBoxesTween.Play();

					this.CurrentSummeryScreenMode = SummeryScreenState.LootList;
				}
				else
				{
					this.SummaryScreenDone = true;
				}
				break;
			case SummeryScreenState.LootList:
				this.SummaryScreenDone = true;
				break;
		}

			// Once the screen is done the ticker loop is stopped and dropped, so Update no longer
			// adjusts its volume.
			if (this.SummaryScreenDone)
			{
				if (TickerLoopSound != null)
				{
					TickerLoopSound.ActingVariation.Stop(false);
				}

				TickerLoopSound = null;
			}
		}
	}

	/// <summary>
	/// Reveal tween finished: arm the count with a one-second delay and a starting rate of 125
	/// units per second. Counting still waits for the first click.
	/// </summary>
	private void OnSummaryUIFinishedShowing(dfTweenPlayableBase sender)
	{
		this.SummaryScreenFinshedShowing = true;
		this.TickDownDelay = 1.0f;
		this.TickRate = 125.0f;
	}

	/// <summary>
	/// Runs after the stat boxes have tweened out: starts the loot list tween and swaps which list
	/// is visible and interactive.
	/// </summary>
	private void OnSummaryUIHideStatBoxesTween(dfTweenPlayableBase sender)
	{
		this.SummaryUIShowLootBoxTween.Reset();
		this.SummaryUIShowLootBoxTween.Play();

		this.SummeryUIStatBoxList.IsVisible = false;
		this.SummeryUIStatBoxList.IsInteractive = false;

		this.SummeryUILootResultList.IsVisible = true;
		this.SummeryUILootResultList.IsInteractive = true;
	}

	/// <summary>
	/// Passes the change since the last handled position; x is recorded straight away, while y is
	/// advanced inside OnScrollAreaMove by whole steps only.
	/// </summary>
	void ScrollPanel_ScrollPositionChanged(dfControl control, Vector2 value)
	{
		OnScrollAreaMove(value - prevScrollValue);
		prevScrollValue.x = value.x;
	}

	/// <summary>
	/// Returns the list to the top: scroll position and last-handled position go to zero, rows go
	/// back to their stacked slots with ItemIndex 0 to 3, then the rows are refilled and the area
	/// resized.
	/// </summary>
	private void ResetScrollPanel()
	{
		LootScrollPanel.ScrollPosition = Vector2.zero;
		prevScrollValue = Vector2.zero;

		for (int i = 0; i < LootScrollListItems.Count; i++)
		{
			LootScrollListItems[i].MainPanel.RelativePosition = new Vector3(LootScrollListItems[i].MainPanel.RelativePosition.x, LootItemPanel.Height * i,
				LootScrollListItems[i].MainPanel.RelativePosition.z);
			LootScrollListItems[i].ItemIndex = i;
		}

		RebuildScrollAreaContents();
		SetScrollAreaSize();
	}

	/// <summary>
	/// Refills every pooled row from the entry at its ItemIndex. Each row is first cleared to the
	/// blank common state, so a row whose index falls outside the list, such as index 5 with three
	/// entries, stays empty.
	/// </summary>
	private void RebuildScrollAreaContents()
	{
		for (int i = 0; i < LootScrollListItems.Count; i++)
		{
			LootScrollListItems[i].MainPanel.BackgroundSprite = CommonItemBackingName;
			LootScrollListItems[i].EquipmentName.IsVisible = false;
			LootScrollListItems[i].EquipmentManifacturer.IsVisible = false;
			LootScrollListItems[i].EquipmentRarityAndTypeLabel.IsVisible = false;
			LootScrollListItems[i].EquipmentIcon.IsVisible = false;
			LootScrollListItems[i].AbilityTypeLabel.IsVisible = false;
			LootScrollListItems[i].ActiveAbilityIcon.IsVisible = false;
			LootScrollListItems[i].PassiveAbilityIcon.IsVisible = false;
			LootScrollListItems[i].MainPanel.BackgroundSprite = CommonItemBackingName;
			LootScrollListItems[i].RareItemParticleSystem.ParticleOpacity = 0.0f;
			LootScrollListItems[i].WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
			LootScrollListItems[i].ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
			LootScrollListItems[i].MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);
			LootScrollListItems[i].ActiveAbilityToolTipData.AbilityData = null;
			LootScrollListItems[i].PassiveAbilityToolTipData.AbilityData = null;

			if (LootScrollListItems[i].ItemIndex < 0 || LootScrollListItems[i].ItemIndex >= LootItemDataList.Count)
				continue;

			var lootItemData = LootItemDataList[LootScrollListItems[i].ItemIndex];

			// Dispatch on exact runtime type; a subclass of these types, or any other object,
			// reaches the throw.
			if (lootItemData.lootItem.GetType() == typeof(WeaponSubsystemDefinition))
			{
				SetUpWeaponItem(LootScrollListItems[i], (WeaponSubsystemDefinition)lootItemData.lootItem, lootItemData.isBluePrint);
			}
			else if (lootItemData.lootItem.GetType() == typeof(ShieldSubsystemDefinition))
			{
				SetUpShieldItem(LootScrollListItems[i], (ShieldSubsystemDefinition)lootItemData.lootItem, lootItemData.isBluePrint);
			}
			else if (lootItemData.lootItem.GetType() == typeof(MovementSubsystemDefinition))
			{
				SetUpMovementItem(LootScrollListItems[i], (MovementSubsystemDefinition)lootItemData.lootItem, lootItemData.isBluePrint);
			}
			else if (lootItemData.lootItem.GetType() == typeof(AbilityDefinition))
			{
				SetUpAbilityItem(LootScrollListItems[i], (AbilityDefinition)lootItemData.lootItem);
			}
			else
			{
				throw new InvalidOperationException("Invalid loot type");
			}

		}

		SetScrollAreaSize();
	}

	/// <summary>
	/// The scroll area is tall enough for every entry at one row height each, but never shorter
	/// than the panel: with rows of 100 in a 400-high panel, 3 entries give 400 and 10 give 1000.
	/// </summary>
	private void SetScrollAreaSize()
	{
		var numSavedSections = LootItemDataList.Count;
		var height = Mathf.Max(numSavedSections * LootItemPanel.Height, this.LootScrollPanel.Size.y);

		LootScrollPanel.ScrollAreaOverride = new Vector2(LootScrollPanel.ScrollAreaOverride.x, height);
	}

	/// <summary>
	/// Converts scroll movement into whole recycling steps of ScrollWheelAmount. For a step of 40
	/// and a change of +90, two steps run: each row moves 80 in the sign of the change, each
	/// ItemIndex rises by 2, prevScrollValue.y advances 80 and the remaining 10 waits for the next
	/// change. A change smaller than one step moves no row.
	/// </summary>
	private void OnScrollAreaMove(Vector2 posChange)
	{
		if (posChange.y == 0.0f) return;

		bool scrollUp = posChange.y < 0;

		float yChange = Mathf.Abs(posChange.y);
		while (yChange >= LootScrollPanel.ScrollWheelAmount)
		{
			for (int i = 0; i < LootScrollListItems.Count; i++)
			{
				LootScrollListItems[i].MainPanel.RelativePosition = new Vector3(LootScrollListItems[i].MainPanel.RelativePosition.x,
					LootScrollListItems[i].MainPanel.RelativePosition.y + LootScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y), LootScrollListItems[i].MainPanel.RelativePosition.z);
				LootScrollListItems[i].ItemIndex += scrollUp ? -1 : 1;
			}

			yChange -= LootScrollPanel.ScrollWheelAmount;
			prevScrollValue.y += LootScrollPanel.ScrollWheelAmount * Mathf.Sign(posChange.y);
		}

		RebuildScrollAreaContents();
	}

	/// <summary>
	/// Fills a row for a weapon: only the weapon tooltip gets data, rarity picks the name colour,
	/// type text, backing sprite and rare particle opacity, and a blueprint appends the localised
	/// blueprint word and uses the blueprint icon.
	/// </summary>
	private void SetUpWeaponItem(ItemElements itemToPopulate, WeaponSubsystemDefinition weaponToShow, bool isBlueprint)
	{
		itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(weaponToShow);
		itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
		itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);

		itemToPopulate.EquipmentManifacturer.IsVisible = true;
		itemToPopulate.EquipmentRarityAndTypeLabel.IsVisible = true;
		itemToPopulate.EquipmentName.IsVisible = true;
		itemToPopulate.EquipmentIcon.IsVisible = true;

		itemToPopulate.EquipmentManifacturer.Text = weaponToShow.WeaponManufacturerName;

		string backingName = string.Empty;
		string weaponTypeText = string.Empty;
		string colourText = string.Empty;

		switch (weaponToShow.WeaponRarity)
		{
			case WeaponSubsystemDefinition.WeaponSubsystemRarity.Common:
				itemToPopulate.EquipmentName.Text = weaponToShow.WeaponSystemName;
				switch (weaponToShow.WeaponType)
				{
					case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
						weaponTypeText = CommonEnergyWeaponLocText.GetLocalisedString();
						break;
					case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
						weaponTypeText = CommonProjectileWeaponLocText.GetLocalisedString();
						break;
				}
				colourText = "FFFFFF";
				backingName = this.CommonItemBackingName;
				itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;

				break;
			case WeaponSubsystemDefinition.WeaponSubsystemRarity.Rare:
				itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}[/color]", GameUtils.ColorToHex((Color32)this.RateItemTextColor), weaponToShow.WeaponSystemName);
				switch (weaponToShow.WeaponType)
				{
					case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
						weaponTypeText = RareEnergyWeaponLocText.GetLocalisedString();
						break;
					case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
						weaponTypeText = RareProjectileWeaponLocText.GetLocalisedString();
						break;
				}
				colourText = GameUtils.ColorToHex((Color32)this.RateItemTextColor);
				backingName = this.RareItemBackingName;
				itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1.0f;
				break;
		}

		// If the chosen type text is empty, either because the rarity matched neither case or the
		// localised string came back empty, fall back to a plain English type name.
		switch (weaponToShow.WeaponType)
		{
			case WeaponSubsystemDefinition.WeaponSubsystemType.Energy:
				if (string.IsNullOrEmpty(weaponTypeText)) weaponTypeText = "Energy";
				break;
			case WeaponSubsystemDefinition.WeaponSubsystemType.Projectile:
				if (string.IsNullOrEmpty(weaponTypeText)) weaponTypeText = "Projectile";
				break;
		}

		itemToPopulate.MainPanel.BackgroundSprite = backingName;
		// The type line is tinted white for common items and with RateItemTextColor for rare ones,
		// with the blueprint word separated by a space.
		itemToPopulate.EquipmentRarityAndTypeLabel.Text =
			string.Format("[color #{0}]{1}{2}[/color]", colourText, weaponTypeText, isBlueprint ? string.Format(" {0}", this.BlueprintText.GetLocalisedString()) : string.Empty);

		itemToPopulate.EquipmentIcon.Texture = isBlueprint ? weaponToShow.WeaponBlueprintIcon : weaponToShow.WeaponIcon;
	}

	/// <summary>
	/// Same layout as the weapon row, but the type text depends on both shield type and rarity and
	/// has no fallback, so an unmatched pair leaves the type line holding only the colour tags and
	/// any blueprint suffix.
	/// </summary>
	private void SetUpShieldItem(ItemElements itemToPopulate, ShieldSubsystemDefinition shieldToShow, bool isBlueprint)
	{
		itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
		itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(shieldToShow);
		itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(null);

		itemToPopulate.EquipmentManifacturer.IsVisible = true;
		itemToPopulate.EquipmentRarityAndTypeLabel.IsVisible = true;
		itemToPopulate.EquipmentName.IsVisible = true;
		itemToPopulate.EquipmentIcon.IsVisible = true;

		itemToPopulate.EquipmentManifacturer.Text = shieldToShow.ShieldManufacturerName;

		string backingName = string.Empty;
		string shieldTypeText = string.Empty;
		string colourText = string.Empty;

		switch (shieldToShow.ShieldRarity)
		{
			case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
				itemToPopulate.EquipmentName.Text = shieldToShow.ShieldSystemName;
				colourText = "FFFFFF";
				backingName = this.CommonItemBackingName;
				itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;

				break;
			case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
				itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}[/color]", GameUtils.ColorToHex((Color32)this.RateItemTextColor), shieldToShow.ShieldSystemName);
				colourText = GameUtils.ColorToHex((Color32)this.RateItemTextColor);
				backingName = this.RareItemBackingName;
				itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1.0f;
				break;
		}

		switch (shieldToShow.ShieldSystemType)
		{
			case ShieldSubsystemDefinition.ShieldType.EnergyShield:
				switch (shieldToShow.ShieldRarity)
				{
					case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
						shieldTypeText = CommonShieldLocText.GetLocalisedString();
						break;
					case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
						shieldTypeText = RareShieldLocText.GetLocalisedString();
						break;
				}
				
				break;
			case ShieldSubsystemDefinition.ShieldType.Armor:
				switch (shieldToShow.ShieldRarity)
				{
					case ShieldSubsystemDefinition.ShieldSubsystemRarity.Common:
						shieldTypeText = CommonArmourLocText.GetLocalisedString();
						break;
					case ShieldSubsystemDefinition.ShieldSubsystemRarity.Rare:
						shieldTypeText = RareArmourLocText.GetLocalisedString();
						break;
				}
				
				break;
		}

		itemToPopulate.MainPanel.BackgroundSprite = backingName;
		itemToPopulate.EquipmentRarityAndTypeLabel.Text =
			string.Format("[color #{0}]{1}{2}[/color]", colourText, shieldTypeText, isBlueprint ? string.Format(" {0}", this.BlueprintText.GetLocalisedString()) : string.Empty);

		itemToPopulate.EquipmentIcon.Texture = isBlueprint ? shieldToShow.ShieldBlueprintIcon : shieldToShow.ShieldIcon;
	}

	/// <summary>
	/// Drive rows take their type text from rarity alone and otherwise fill like weapon and shield
	/// rows.
	/// </summary>
	private void SetUpMovementItem(ItemElements itemToPopulate, MovementSubsystemDefinition movementToShow, bool isBlueprint)
	{
		itemToPopulate.WeaponToolTipData.SetTooltipDataAsUnequippedWeapon(null);
		itemToPopulate.ShieldToolTipData.SetTooltipDataAsUnequippedShield(null);
		itemToPopulate.MovementToolTipData.SetTooltipDataAsUnequippedMovement(movementToShow);

		itemToPopulate.EquipmentManifacturer.IsVisible = true;
		itemToPopulate.EquipmentRarityAndTypeLabel.IsVisible = true;
		itemToPopulate.EquipmentName.IsVisible = true;
		itemToPopulate.EquipmentIcon.IsVisible = true;

		itemToPopulate.EquipmentManifacturer.Text = movementToShow.MovementManufacturerName;

		string backingName = string.Empty;
		string movementTypeText = string.Empty;
		string colourText = string.Empty;

		switch (movementToShow.MovementRarity)
		{
			case MovementSubsystemDefinition.MovementSubsystemRarity.Common:
				itemToPopulate.EquipmentName.Text = movementToShow.MovementSystemName;
				movementTypeText = CommonDriveLocText.GetLocalisedString();
				colourText = "FFFFFF";
				backingName = this.CommonItemBackingName;
				itemToPopulate.RareItemParticleSystem.ParticleOpacity = 0.0f;

				break;
			case MovementSubsystemDefinition.MovementSubsystemRarity.Rare:
				itemToPopulate.EquipmentName.Text = string.Format("[color #{0}]{1}[/color]", GameUtils.ColorToHex((Color32)this.RateItemTextColor), movementToShow.MovementSystemName);
				movementTypeText = RareDriveLocText.GetLocalisedString();
				colourText = GameUtils.ColorToHex((Color32)this.RateItemTextColor);
				backingName = this.RareItemBackingName;
				itemToPopulate.RareItemParticleSystem.ParticleOpacity = 1.0f;
				break;
		}
		
		itemToPopulate.MainPanel.BackgroundSprite = backingName;
		itemToPopulate.EquipmentRarityAndTypeLabel.Text =
			string.Format("[color #{0}]{1}{2}[/color]", colourText, movementTypeText, isBlueprint ? string.Format(" {0}", this.BlueprintText.GetLocalisedString()) : string.Empty);

		itemToPopulate.EquipmentIcon.Texture = isBlueprint ? movementToShow.MovementBlueprintIcon : movementToShow.MovementIcon;
	}

	/// <summary>
	/// Ability rows use the separate active or passive icon and tooltip plus the ability type
	/// label; the equipment icon, manufacturer and rarity line stay hidden as the clearing pass
	/// left them. A type that is neither Active nor Passive keeps the common backing and shows only
	/// the name.
	/// </summary>
	private void SetUpAbilityItem(ItemElements itemToPopulate, AbilityDefinition abilityToShow)
	{
		itemToPopulate.EquipmentName.IsVisible = true;
		itemToPopulate.AbilityTypeLabel.IsVisible = true;

		switch (abilityToShow.AbilityType)
		{
			case AbilityDefinition.AbilityTypes.Active:
				itemToPopulate.ActiveAbilityIcon.IsVisible = true;
				itemToPopulate.ActiveAbilityIcon.Texture = abilityToShow.AbilityIcon;
				itemToPopulate.ActiveAbilityToolTipData.AbilityData = abilityToShow;

				itemToPopulate.MainPanel.BackgroundSprite = this.ActiveAbilityBackgroundName;
				itemToPopulate.AbilityTypeLabel.Text = ActiveAbilityTypeLocText.GetLocalisedString();
				break;
			case AbilityDefinition.AbilityTypes.Passive:
				itemToPopulate.PassiveAbilityIcon.IsVisible = true;
				itemToPopulate.PassiveAbilityIcon.Texture = abilityToShow.AbilityIcon;
				itemToPopulate.PassiveAbilityToolTipData.AbilityData = abilityToShow;

				itemToPopulate.MainPanel.BackgroundSprite = this.PassiveAbilityBackgroundName;
				// The passive label names which subsystem kind the ability is restricted to; an
				// unlisted restriction keeps whatever text the label already had.
				switch (abilityToShow.PassiveAbilitySubsystemRestriction)
				{
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.NoRestriction:
						itemToPopulate.AbilityTypeLabel.Text = GeneralPassiveAbilityTypeLocText.GetLocalisedString();
						break;
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems:
						itemToPopulate.AbilityTypeLabel.Text = WeaponPassiveAbilityTypeLocText.GetLocalisedString();
						break;
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems:
						itemToPopulate.AbilityTypeLabel.Text = ShieldPassiveAbilityTypeLocText.GetLocalisedString();
						break;
					case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems:
						itemToPopulate.AbilityTypeLabel.Text = DrivePassiveAbilityTypeLocText.GetLocalisedString();
						break;
				}
				break;
		}

		itemToPopulate.EquipmentName.Text = abilityToShow.AbilityName;
	}

	/// <summary>
	/// Level-up sound timeline: part one at 0 s, both part-two layers at 1 s, text-in at 2 s, both
	/// text-out layers at 4.4 s, then at 7.9 s the music faded out by Update returns to full volume
	/// over 1.5 s.
	/// </summary>
	IEnumerator PlayLevelUpSounds()
	{
		SoundSettings.PlaySound(SoundSettings.GameSFX.MissionSuccess_LevelUpPart1);
		yield return new WaitForSeconds(1.0f);

		SoundSettings.PlaySound(SoundSettings.GameSFX.MissionSuccess_LevelUpPart2_A);
		SoundSettings.PlaySound(SoundSettings.GameSFX.MissionSuccess_LevelUpPart2_B);
		yield return new WaitForSeconds(1.0f);

		SoundSettings.PlaySound(SoundSettings.GameSFX.MissionSuccess_LevelUpTextIn);
		yield return new WaitForSeconds(2.4f);

		SoundSettings.PlaySound(SoundSettings.GameSFX.MissionSuccess_LevelUpTextOut_A);
		SoundSettings.PlaySound(SoundSettings.GameSFX.MissionSuccess_LevelUpTextOut_B);
		yield return new WaitForSeconds(3.5f);

		MasterAudio.FadePlaylistToVolume(1.0f, 1.5f);
	}

	/// <summary>
	/// Popup timeline from the level gain: shown with its in tween and glow at 1.8 s, out tween at
	/// 4.5 s, hidden at 5.0 s.
	/// </summary>
	IEnumerator PlayLevelUpPopup()
	{
		yield return new WaitForSeconds(1.8f);

		this.LevelUpPopupPanel.IsVisible = true;
		// Stop the out tween first so it cannot run against the in tween.
		this.LevelUpOutTween.Stop();
		this.LevelUpInTween.Play();
		this.LevelUpParticleSystem.Play(true);

		yield return new WaitForSeconds(2.5f + 0.2f);

		this.LevelUpOutTween.Play();
		yield return new WaitForSeconds(0.5f);
		
		this.LevelUpPopupPanel.IsVisible = false;
	}
}
