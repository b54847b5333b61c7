/*
 * Runs one-time game startup on the first Awake of the session, and a static flag makes any later
 * copy destroy itself at once. Startup spawns the system prefabs, sets the cursor and the debug
 * unlock flag, creates the global updater, initialises the level loader, then resets and loads
 * persistent data. After that it destroys its own object. In the preload scene it fades three
 * splash slides in sequence and then loads the start screen, passing core-system init along. In
 * any other scene it runs core init directly and rebuilds all layouts a few frames later.
 */
using System.Collections;
using UnityEngine;

public class GameInit : MonoBehaviour
{
    public GameObject[] SystemPrefabsToSpawnIntoWorld;
    public Texture2D cursorTexture;
    public Vector2 cursorHotSpot = Vector2.zero;

    public bool DEBUG_DisableCustomCursor = false;
    public bool DEBUG_UnlockAllGlobalUnlocks = false;

    /// <summary>
    /// Static, so it keeps its value across scene loads, and a GameInit placed in a later scene
    /// sees true and removes itself before doing any work.
    /// </summary>
    private static bool GameInitPerformed = false;

	private void Awake()
    {
	    if (GameInitPerformed)
	    {
		    Object.Destroy(this.gameObject);
		    return;
	    }

	    GameInitPerformed = true;

        if (SystemPrefabsToSpawnIntoWorld != null)
        {
            foreach (GameObject prefab in SystemPrefabsToSpawnIntoWorld)
            {
                if (prefab != null)
                {
                    GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
                }
            }
        }

        if (!DEBUG_DisableCustomCursor)
        {
            Cursor.SetCursor(cursorTexture, cursorHotSpot, CursorMode.ForceSoftware);
        }

        // Assigned every time, so leaving the debug toggle off also clears the flag.
        GlobalUnlocks.Debug_AllGlobalUnlocksUnlocked = DEBUG_UnlockAllGlobalUnlocks;

        // The global updater must exist before the StartCoroutineOnGlobalUpdater calls below,
        // which all run on it.
        GlobalSystemsUpdater.CreateGlobalSystemUpdater();
        LevelLoader.Instance.InitLevelLoader();

        // Reset comes before load, so the loaded values land on cleared state rather than on
        // leftovers.
        IroncastPersistentData.Instance.ResetPersistantData();
        SaveSystem.Instance.LoadPersistentData();

        // Destroy is deferred until the end of the frame, so the rest of Awake still runs. The
        // coroutines go to the global updater so they are not tied to this object.
        Object.Destroy(this.gameObject);

        if (Application.loadedLevelName == "Game_PreLoad")
        {
            GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(DoSplashScreenIntro());
        }
        else
        {

            var e = InitCoreSystemsCoroutine();
            GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(e);

            GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(Debug_RefreshAllLayouts());
        }
    }

    private static IEnumerator InitCoreSystemsCoroutine()
    {
        DialogUI_CreditsDialog.ShowCreditsOnReturnToStartScreen = false;
        CampaignData.LoadAllGameDataManifests();

        // Waits for the whole campaign load before reading saved campaign data from disk.
        yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(CampaignData.LoadCampaignAsync("CAMP1_MainCampaign"));

        SaveSystem.Instance.LoadCampaignDataFromDisk();
    }

    private static IEnumerator DoSplashScreenIntro()
    {
        // Needs a LogoScreen object with these three named children, and a missing one makes the
        // lookup chain throw.
        dfControl SplashScreenRoot = GameObject.Find("LogoScreen").GetComponent<dfControl>();
        dfControl SplashScreenA = GameUtils.FindChildOfTransformRecursive(SplashScreenRoot.transform, "Slide1ElrotroPresents").GetComponent<dfControl>();
        dfControl SplashScreenB = GameUtils.FindChildOfTransformRecursive(SplashScreenRoot.transform, "Slide2Cyrelin").GetComponent<dfControl>();
        dfControl SplashScreenC = GameUtils.FindChildOfTransformRecursive(SplashScreenRoot.transform, "Slide3BelvoNor").GetComponent<dfControl>();

        SplashScreenA.Opacity = 0.0f;
        SplashScreenB.Opacity = 0.0f;
        SplashScreenC.Opacity = 0.0f;

        // Waits one frame with all slides transparent before the half-second pause.
        yield return null;

        yield return new WaitForSeconds(0.5f);

        yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(UpdateSpashscreenAlpha(SplashScreenA, 0.5f, 1.5f, 0.5f));
        yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(UpdateSpashscreenAlpha(SplashScreenB, 0.5f, 1.5f, 0.5f));
        yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(UpdateSpashscreenAlpha(SplashScreenC, 0.5f, 1.5f, 0.5f));

        // Passes the coroutine method itself, not a running instance.
        LevelLoader.Instance.LoadLevel("Game_StartScreen", InitCoreSystemsCoroutine);
    }

    /// <summary>
    /// Fades in with opacity = sin(pi/2 × progress). For example, fadeIn 0.5 with 0.25 s left gives
    /// progress 0.5 and opacity sin(pi/4) ≈ 0.71. The hold can be cut short by any key, but the
    /// fade-out still plays.
    /// </summary>
    private static IEnumerator UpdateSpashscreenAlpha(dfControl splashScreenControl, float fadeInTime, float holdTime, float fadeOutTime)
    {
        float HalfPi = Mathf.PI * 0.5f;
        float FadeInTimeCur = fadeInTime;
        while (FadeInTimeCur > 0.0f)
        {
            var FadeTime = 1.0f - (FadeInTimeCur / fadeInTime);
            splashScreenControl.Opacity = Mathf.Sin(HalfPi * FadeTime);
            FadeInTimeCur -= Time.deltaTime;
            yield return null;
        }

        // The loop stops before progress reaches 1, so full opacity is set explicitly.
        splashScreenControl.Opacity = 1.0f;

        float HoldTimeCur = holdTime;
        bool SkipKeyPressed = false;
        while (HoldTimeCur > 0.0f && SkipKeyPressed == false)
        {
            HoldTimeCur -= Time.deltaTime;
            SkipKeyPressed = SkipKeyPressed || Input.anyKeyDown;
            yield return null;
        }

        float FadeOutTimeCur = fadeOutTime;
        while (FadeOutTimeCur > 0.0f)
        {
            var FadeTime = FadeOutTimeCur / fadeOutTime;
            splashScreenControl.Opacity = Mathf.Sin(HalfPi * FadeTime);
            FadeOutTimeCur -= Time.deltaTime;
            yield return null;
        }

        splashScreenControl.Opacity = 0.0f;
    }

    /// <summary>
    /// Lets four frames pass so the new UI exists before every layout is reset.
    /// </summary>
    private IEnumerator Debug_RefreshAllLayouts()
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        dfGUIManager.ResetAllLayouts();
    }
}
