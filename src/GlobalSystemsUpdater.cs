using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Persistent singleton that drives the per-frame update of global systems.
/// CreateGlobalSystemUpdater must run before StartCoroutineOnGlobalUpdater, which dereferences
/// instance.
/// </summary>
public class GlobalSystemsUpdater : MonoBehaviour
{
    public static float ClampedDeltaTime { get; private set; }

    public static Coroutine StartCoroutineOnGlobalUpdater(IEnumerator coroutine)
    {
        return instance.StartCoroutine(coroutine);
    }

    private static GlobalSystemsUpdater instance = null;
    private static object lockObject = new object();
    private static bool applicationIsQuitting = false;

    public static void CreateGlobalSystemUpdater()
    {
        CreateInstance_Internal();
    }

    #region Init

    private void OnInstantCreated()
    {
        ClampedDeltaTime = 0.0f;
    }

    #endregion

    private void Update()
    {
        // Caps the step at 0.15 s, so one slow frame moves these systems forward by at most that
        // much.
        ClampedDeltaTime = Mathf.Min(Time.deltaTime, 0.15f);

        // Update various systems
        TimeScaleIndependantDeltaTime.Instance.UpdateTime();
        LevelLoader.Instance.Update(ClampedDeltaTime);
        ShakeManager.Instance.Update(ClampedDeltaTime);
        AbilityController.Instance.UpdateActiveAbilities();

        if (PlayerCampaignData.Instance != null && Application.loadedLevelName != "Game_StartScreen")
        {
            // Uses the unclamped Time.deltaTime, so a slow frame still counts in full toward
            // campaign time. Skipped on the start screen and when there is no campaign data.
            PlayerCampaignData.Instance.UpdateCampaignTime(TimeSpan.FromSeconds(Time.deltaTime));
        }
    }

    private void OnDestroy()
    {
        // After this, CreateGlobalSystemUpdater does nothing.
        applicationIsQuitting = true;
    }

    #region Instance Creation Replicated Code

    static private void CreateInstance_Internal()
    {
        // Because when unity quits it destroys objects in a random order, it's possible for a Singleton to be
        // accessed/created after it has been destroyed.
        if (applicationIsQuitting)
        {
            return;
        }

        // Lock is better than double-checking for most cases
        lock (lockObject)
        {
            if (instance == null)
            {
                // checks if one was accidentally hooked up in scene, otherwise finds in scene
                instance = (GlobalSystemsUpdater)FindObjectOfType(typeof(GlobalSystemsUpdater));
                if (instance != null)
                {
                    // A found instance keeps its scene object but never runs OnInstantCreated.
                    DontDestroyOnLoad(instance.gameObject);
                }

                // checks for duplicates
                if (FindObjectsOfType(typeof(GlobalSystemsUpdater)).Length > 1)
                {
                    Debug.LogError("GlobalSystemsUpdater - Something went really wrong. There should never be more than 1! Reopening the scene might fix it.");
                }

                // create in scene
                if (instance == null)
                {
                    // Need to create a new GameObject to attach the singleton to.
                    var singletonObject = new GameObject();
                    instance = singletonObject.AddComponent<GlobalSystemsUpdater>();
                    singletonObject.name = "GlobalSystemsUpdater";

                    // Make instance persistent
                    {
                        DontDestroyOnLoad(singletonObject);
                        instance.OnInstantCreated();
                    }
                }
            }
        }
    }

    #endregion
}
