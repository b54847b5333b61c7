using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game's statics (engine objects, the loaded campaign, the singletons) are shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The shipped data, loaded through the game's own loading code, as GameInit's pre-load work does
static class GameData
{
    /// Saves go to a temporary folder, through what SaveSystem reads: LocalApplicationData is $XDG_DATA_HOME here
    [ModuleInitializer]
    internal static void UseTemporarySaveFolder()
    {
        // A new folder for every test run, so saves from earlier runs are never read back; the
        // Guid keeps the names apart.
        string dataHome = Path.Combine(Path.GetTempPath(), "IroncastTests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataHome);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
    }

    public static void LoadCampaign()
    {
        // Each test loads the campaign again, so the engine objects the previous test left have to
        // go first.
        EngineLoop.Reset();
        Application.dataPath = Player.FindDataFolder(AppContext.BaseDirectory);
        GlobalSystemsUpdater.CreateGlobalSystemUpdater();
        CampaignData.LoadAllGameDataManifests();
        RunToEnd(CampaignData.LoadCampaignAsync("CAMP1_MainCampaign"));
    }

    /// Runs a coroutine on the global updater, frame by frame, until it is done
    public static void RunToEnd(IEnumerator routine)
    {
        bool done = false;
        GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(Wrap(routine, () => done = true));
        for (int frame = 0; !done; frame++)
        {
            // A coroutine that never ends fails here after 10000 frames instead of hanging the
            // test run.
            Assert.True(frame < 10000, "coroutine did not finish");
            EngineLoop.RunFrame();
        }
    }

    static IEnumerator Wrap(IEnumerator routine, Action whenDone)
    {
        // Yielding the nested coroutine waits for it to finish, so whenDone runs only after the
        // whole routine.
        yield return GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(routine);
        whenDone();
    }
}
