using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void GameInitRunAsThePlayerRunsItReachesTheStartScreenWithTheCampaignLoaded()
    {
        CampaignData loadedBefore = CampaignData.CurrentCampaign;
        EngineLoop.Reset();
        Application.dataPath = Player.FindDataFolder(System.AppContext.BaseDirectory);
        Player.LoadPreLoadScene();

        for (int frame = 0; frame < 5000 && !Player.StartScreenLoaded(); frame++)
        {
            EngineLoop.RunFrame();
        }

        Assert.True(Player.StartScreenLoaded());
        Assert.NotSame(loadedBefore, CampaignData.CurrentCampaign);
        Assert.Equal("CAMP1_MainCampaign", CampaignData.CurrentCampaign.CampaignName);
    }
}
