using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests
{
    // The player in a process of its own, as it is started: GameInit runs in a game that nothing has touched yet
    [Fact]
    public void ThePlayerRunsGameInitToTheStartScreenWithTheCampaignLoaded()
    {
        // A separate process is used because this process's singletons are already set by other
        // tests.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll")) { RedirectStandardOutput = true };
        using (Process player = Process.Start(start))
        {
            // Output is read to the end before waiting, so a full pipe buffer cannot leave both
            // sides waiting.
            string output = player.StandardOutput.ReadToEnd();
            player.WaitForExit();

            Assert.Contains("Level: Game_StartScreen, campaign loaded: True", output);
            // the debug window, spawned once by GameInit from the scene's system prefabs, kept through the level loads
            Assert.Contains("Debug windows: 1", output);
            Assert.Equal(0, player.ExitCode);
        }
    }
}
