/*
 * Runs scene changes behind a fading loading screen through one shared singleton. InitLevelLoader
 * must run first to find the panel, its tweens and its tip label, and to hook the tween callbacks.
 * LoadLevel shows the screen and starts the tween-in. When the tween-in completes, a
 * minimum-display timer starts and a coroutine on the global updater does pre-work, swaps campaign
 * backgrounds and loads the scene. Update must be called each frame: once the timer has run out
 * and the coroutine has set its finished flag, it plays the tween-out, whose completion hides the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class LevelLoader
{
    /// <summary>
    /// Caller-supplied work that DoAsyncLevelLoad waits on after its one-frame delay and analytics
    /// submit, before any background or scene loading.
    /// </summary>
    public delegate IEnumerator LoadPreWorkCoroutine();


    private LevelLoader() { }

    /// <summary>
    /// Builds the only instance when the type is first used; the private constructor keeps other
    /// code from creating more.
    /// </summary>
    static LevelLoader()
    {
        instance = new LevelLoader();
    }

    public string PriviousLevelLoaded;

    /// <summary>
    /// True from LoadLevel until the tween-out finishes, so it stays true while the screen fades
    /// out after the load itself is done.
    /// </summary>
    public bool IsCurrentlyLoading { get { return LoadingScreenShowing || PerformingLevelLoad; } }

    private bool LoadingScreenShowing { get; set; }

    private bool PerformingLevelLoad { get; set; }

    private dfPanel LoadingScreenPanel { get; set; }

    private dfTweenGroup LoadingScreenTweenIn { get; set; }

    private dfTweenGroup LoadingScreenTweenOut { get; set; }

    private dfTweenVector3 CogRotationTween { get; set; }

    private dfLabel LoadingScreenTipLabel { get; set; }

    private float LoadScreenTimer { get; set; }

    private string LevelToLoad { get; set; }

    private static readonly LevelLoader instance;

    private L11nId PreGameLoadingTipLocID { get; set; }

    // The load is set off async from the game scene
    // This just holds off the tweens
    private bool LevelLoadAsyncOpFinished { get; set; }

    private LoadPreWorkCoroutine PreLoadWorkCoroutineToRun { get; set; }

    private PlaySoundResult TickerSoundResult { get; set; }

    public static LevelLoader Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Must run before any LoadLevel, which relies on the references found here. Single throws if
    /// the panel holds no tween group, or more than one, with either name. The finished flag starts
    /// true and the panel hidden, so an idle loader shows nothing.
    /// </summary>
    public void InitLevelLoader()
    {
        LoadingScreenPanel = GameObject.FindGameObjectWithTag("LoadingScreen").GetComponent<dfPanel>();

        var tweenGroups = new System.Collections.Generic.List<dfTweenGroup>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(LoadingScreenPanel.transform, tweenGroups);

        LoadingScreenTweenIn = tweenGroups.Where(x => x.TweenName == "LoadingScreenIn").Single();

        LoadingScreenTweenOut = tweenGroups.Where(x => x.TweenName == "LoadingScreenOut").Single();

        CogRotationTween = GameUtils.FindChildOfTransformRecursive(LoadingScreenPanel.transform,"CogPanel").GetComponent<dfTweenVector3>();

        LoadingScreenTweenIn.TweenCompleted += OnLoadingScreenTweenInFinished;

        LoadingScreenTweenOut.TweenCompleted += OnLoadingScreenTweenOutFinished;

        LoadingScreenTipLabel = GameUtils.FindChildOfTransformRecursive(LoadingScreenPanel.transform,"LoadingTips").GetComponent<dfLabel>();

        LoadingScreenTipLabel.Text = string.Empty;

        LoadScreenTimer = 0.0f;

        LevelLoadAsyncOpFinished = true;

        PreGameLoadingTipLocID = new L11nId("PreGameLoadingTip");

        CogRotationTween.Stop();
        LoadingScreenPanel.Opacity = 0.0f;

        PriviousLevelLoaded = string.Empty;
    }

    public void LoadLevel(string levelName)
    {
        LoadLevel(levelName, null);
    }

    public void LoadLevel(string levelName, LoadPreWorkCoroutine preLoadWorkCoroutine)
    {
        LevelToLoad = levelName;
        PreLoadWorkCoroutineToRun = preLoadWorkCoroutine;

        // Clearing this keeps Update from ending the load before the tween-in completes, because
        // the timer is still at or below zero from init or the last load.
        LevelLoadAsyncOpFinished = false;

        PerformingLevelLoad = true;
        LoadingScreenPanel.Opacity = 1.0f;

        // Populate loading screen tips before progress can be shown
        if (CampaignData.CurrentCampaign != null)
        {
            // Random.Range with ints excludes its maximum, so with 5 tips the index is 0 to 4; the
            // campaign needs at least one tip here.
            LoadingScreenTipLabel.Text = CampaignData.CurrentCampaign.CampaignGameSettings.LoadingScreenTips[UnityEngine.Random.Range(0, CampaignData.CurrentCampaign.CampaignGameSettings.LoadingScreenTips.Count)].LoadingTipString;
        }
        else
        {
            //Set Generic Loading Tip. Note: this will only ever trigger when not in campaign.
            LoadingScreenTipLabel.Text = PreGameLoadingTipLocID.GetLocalisedString();
        }

        LoadingScreenTweenOut.Stop();
        LoadingScreenTweenIn.Reset();
        LoadingScreenTweenIn.Play();
        CogRotationTween.Play();

        // Play Open Event
        SoundSettings.PlaySound("LoadingUISFX_Close");

        // Play looping ticker sound while loading
        TickerSoundResult = SoundSettings.PlaySound("LoadingUISFX_CogLoop");
    }

    /// <summary>
    /// The timer is counted down by the global updater's clamped frame time. With a 2 second
    /// minimum and 0.02 second frames, the screen stays up at least 100 frames after the tween-in,
    /// even if the coroutine finished sooner.
    /// </summary>
    public void Update(float deltaTime)
    {
        if (PerformingLevelLoad)
        {
            if (LoadScreenTimer > 0.0f)
            {
                LoadScreenTimer -= GlobalSystemsUpdater.ClampedDeltaTime;
            }

            // OnLoadDone clears PerformingLevelLoad, so this fires once per load.
            if (LoadScreenTimer <= 0.0f && LevelLoadAsyncOpFinished)
            {
                OnLoadDone();
            }
        }
    }

    /// <summary>
    /// Starts the fade-out, fades the looping cog sound and drops the pre-work delegate.
    /// LoadingScreenShowing stays true until the tween-out completes.
    /// </summary>
    private void OnLoadDone()
    {
        LoadingScreenTweenIn.Stop();
        LoadingScreenTweenOut.Reset();
        LoadingScreenTweenOut.Play();

        // fade out ticker
        if (TickerSoundResult != null)
        {
            TickerSoundResult.ActingVariation.FadeOutNow();
        }
        TickerSoundResult = null;

        // Play close event
        SoundSettings.PlaySound("LoadingUISFX_Open");

        PerformingLevelLoad = false;
        PreLoadWorkCoroutineToRun = null;
    }

    /// <summary>
    /// The timer starts only here, after the tween-in, so the minimum time counts from when the
    /// screen is fully shown. Campaigns use their configured minimum; otherwise it is one second.
    /// </summary>
    private void DoLevelLoad()
    {
        LevelLoadAsyncOpFinished = false;

        // If in a campaign use settings, otherwise just guess
        if (CampaignData.CurrentCampaign != null)
        {
            LoadScreenTimer = CampaignData.CurrentCampaign.CampaignGameSettings.LoadScreenMinTime;
        }
        else
        {
            LoadScreenTimer = 1.0f;
        }

        GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(DoAsyncLevelLoad(LevelToLoad));
    }

    private void OnLoadingScreenTweenInFinished(dfTweenPlayableBase sender)
    {
        LoadingScreenShowing = true;
        DoLevelLoad();
    }

    private void OnLoadingScreenTweenOutFinished(dfTweenPlayableBase sender)
    {
        LoadingScreenShowing = false;
        LoadingScreenPanel.Opacity = 0.0f;
        CogRotationTween.Stop();
    }

    /// <summary>
    /// Runs on the global updater and yields on each nested coroutine, so every step finishes
    /// before the next begins. An empty LevelToLoad skips the scene load but still swaps
    /// backgrounds, collects garbage and resets layouts before setting the finished flag.
    /// </summary>
    private IEnumerator DoAsyncLevelLoad(string levelName)
    {
        // Wait a frame before loading next level so that the loading screen has a chance to update
        yield return null;

        GA_Queue.ForceSubmit();

        if (PreLoadWorkCoroutineToRun != null)
        {
            yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(PreLoadWorkCoroutineToRun());
        }

        // Unload loaded background
        if (CampaignData.CurrentCampaign != null)
        {
            CampaignData.CurrentCampaign.UnloadLoadedBackgroundAssetBundle();
        }

        // The old background is unloaded whenever a campaign is active, but a new one is loaded
        // only when a mission is active too. Tutorial missions get the tutorial background; other
        // missions get the location picked by mission number and location index.
        if (CampaignData.CurrentCampaign != null && PlayerCampaignData.Instance.CurrentActiveMissionDetails != null)
        {
            if (PlayerCampaignData.Instance.CurrentActiveMissionDetails.IsTutorialMission)
            {
                yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(CampaignData.CurrentCampaign.LoadBackgroundAssetBundle(CampaignData.CurrentCampaign.CampaignPhases.TutorialBackgroundPrefabName, true));
            }
            else
            {
                // Load new background!
                var location = CampaignData.CurrentCampaign.CampaignPhases.GetLocationForMissionFromIndex(PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionNumber, PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionLocationIndex);
                yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(CampaignData.CurrentCampaign.LoadBackgroundAssetBundle(location.BackgroundPrefabName, true));
            }
            
        }
        

        // Continue to the next level if there is one
        if (!string.IsNullOrEmpty(LevelToLoad))
        {
            // Records the scene being left before it is replaced.
            PriviousLevelLoaded = Application.loadedLevelName;

            // Kick off load and wait for it to finish
            var loadOp = Application.LoadLevelAsync(LevelToLoad);
            yield return loadOp;

            // Unload any unused assets for good measure
            var unloadOp = Resources.UnloadUnusedAssets();
            yield return unloadOp;
        }

        // Collect garbage to try to minimize out of memory errors
        System.GC.Collect();

        dfGUIManager.ResetAllLayouts();

        // Lets Update end the load once the minimum-display timer has also run out.
        LevelLoadAsyncOpFinished = true;
    }
}
