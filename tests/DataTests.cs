/*
 * Loads the shipped campaign and checks its contents: the playable commanders and mechs in order,
 * the settings objects present, and five missions whose flow graphs are whole.
 */
using System.Linq;
using Xunit;

public class DataTests
{
    [Fact]
    public void TheShippedCampaignLoadsWithItsCommandersMechsSettingsAndWholeMissionGraphs()
    {
        GameData.LoadCampaign();
        CampaignData campaign = CampaignData.CurrentCampaign;

        Assert.Equal(new[] { "CMD_Ashdown", "CMD_Pemberton" }, campaign.PlayableCommanders.Select(x => x.name));
        Assert.Equal(new[] { "MECH_Barbury", "MECH_Warwick" }, campaign.PlayableMechs.Select(x => x.name));
        Assert.NotEmpty(campaign.CampaignGameSettings.LoadingScreenTips);
        Assert.NotNull(campaign.CampaignProgressionSettings);
        Assert.NotNull(campaign.CampaignGlobalUnlocks);
        Assert.NotNull(campaign.CampaignStartingGear);
        Assert.NotNull(campaign.CampaignMissionVariables);

        var missions = campaign.GetFilesFromCampaign<MissionDefinition>().ToList();
        Assert.Equal(5, missions.Count);
        foreach (MissionDefinition mission in missions)
        {
            // Each mission has one start node, and each output point feeds exactly one connection
            // into a node of the same mission.
            Assert.Single(mission.FlowNodes.OfType<StartFlowNode>());
            foreach (MissionFlowNodeOutputPoint output in mission.FlowNodes.SelectMany(x => x.OutputPoints))
            {
                Assert.Single(mission.FlowNodeConnections, x => x.OutputPoint == output && mission.FlowNodes.Contains(x.InputNode));
            }
        }
    }
}
