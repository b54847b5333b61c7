using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using ResultState = MissionFlowController.MissionResultState;

// The mission's dialogue and battle nodes need the battle scene's UI controllers, which are gone. So the tests start the mission
// as the battle scene does (MissionFlowController.Start runs StartMission up to the UI set-up), set the nodes up as StartMission
// then would, and step the graph with the controller's own (private) ChangeToNewNode from the outputs through which a dialogue or
// battle node hands on. A battle in progress is marked as the current node, so a chain that leads into it ends there, as in the game.
public class MissionFlowTests : System.IDisposable
{
    MissionFlowController controller;

    // the mission left as CleanUpMissionOnExit leaves the player's mech: its abilities and listeners gone
    public void Dispose()
    {
        controller.PlayerMechComponents.CleanUp();
    }

    static T Asset<T>(string name) where T : Object
    {
        return (T)CampaignData.CurrentCampaign.GetFileFromCampaign(name, typeof(T));
    }

    static MissionDefinition Mission { get { return PlayerCampaignData.Instance.CurrentActiveMissionDetails.MissionDefinition; } }

    static MissionFlowNodeBase Node(string name)
    {
        return Mission.FlowNodes.Single(x => x.name == Mission.name + "_" + name);
    }

    /// The node an output leads to
    static MissionFlowNodeBase Next(MissionFlowNodeOutputPoint output)
    {
        return Mission.FlowNodeConnections.Single(x => x.OutputPoint == output).InputNode;
    }

    static void ChangeToNewNode(MissionFlowController controller, MissionFlowNodeBase node)
    {
        typeof(MissionFlowController).GetMethod("ChangeToNewNode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, new object[] { node });
    }

    static void SetCurrentNode(MissionFlowController controller, MissionFlowNodeBase node)
    {
        typeof(MissionFlowController).GetProperty("CurrentFlowNode").SetValue(controller, node);
    }

    /// A new campaign on the shipped data, the mission chosen on the map, its battle scene started
    MissionFlowController StartMission(string missionName)
    {
        GameData.LoadCampaign();
        IroncastPersistentData.Instance.TotalGlobalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(1);
        CampaignPhases phases = CampaignData.CurrentCampaign.CampaignPhases;
        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(phases.TutorialCommander, phases.TutorialMech);
        PlayerCampaignData.Instance.CurrentActiveMissionDetails = new PlayerCampaignData.CurrentMissionDetails(Asset<MissionDefinition>(missionName), 0, 1);
        GameData.RunToEnd(CampaignData.CurrentCampaign.LoadBackgroundAssetBundle(phases.GetLocationForMissionFromIndex(1, 0).BackgroundPrefabName, true));

        controller = new GameObject("MissionFlowController").AddComponent<MissionFlowController>();
        EngineLoop.RunFrame();
        foreach (MissionFlowNodeBase node in Mission.FlowNodes)
        {
            node.OnSetupBeforeMissionStart(controller);
        }
        return controller;
    }

    [Fact]
    public void TheRaidersMissionRunsFromTheScoutChoiceThroughTheBattleToAWin()
    {
        MissionFlowController controller = StartMission("KAE01_Raiders");
        PlayerCampaignData data = PlayerCampaignData.Instance;
        MechData mech = data.PlayerMechData;
        mech.Mech_CurrentHealth = 100;
        int scrap = data.CurrentScrap;
        Assert.NotNull(controller.PlayerMechComponents.MatchGrid);
        Assert.False(CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar("ScoutedAhead"));

        // the briefing's second choice: scout ahead, which marks a weak spot on the grid, then the battle
        SetCurrentNode(controller, Node("Battle"));
        ChangeToNewNode(controller, Next(Node("Briefing").OutputPoints[1]));
        Assert.True(CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar("ScoutedAhead"));
        Assert.Equal(MatchGrid.NodeType.Overdrive, controller.PlayerMechComponents.MatchGrid.GetNodeTypeAtCell(2, 2));
        Assert.Same(Node("Battle"), controller.CurrentFlowNode);

        // the battle won (its exit undoes what entering it set up, so the test steps from its output alone): the scout
        // bonus, the raiders' cache or a patch-up, then the win
        SetCurrentNode(controller, null);
        ChangeToNewNode(controller, Next(Node("Battle").OutputPoints[0]));

        Assert.Same(Node("EndWin"), controller.CurrentFlowNode);
        Assert.Equal(ResultState.Win, controller.CurrentFlowNode.UpdateMissionStateFromNode(ResultState.InProgress));
        Assert.Equal(CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapRewardAmountForMission(50, 1, Mission.MissionDifficulty), controller.ScrapEarnedFromBonusRewards);
        bool cacheFound = data.CurrentScrap == scrap + 75;
        Assert.True(cacheFound ? mech.Mech_CurrentHealth == 100 : mech.Mech_CurrentHealth == 100 + mech.Mech_MaxHealth / 4 && data.CurrentScrap == scrap);
    }

    [Fact]
    public void WithoutScoutingThereIsNoBonusAndTheRandomBranchIsTakenByItsWeight()
    {
        MissionFlowController controller = StartMission("KAE01_Raiders");
        PlayerCampaignData data = PlayerCampaignData.Instance;
        MechData mech = data.PlayerMechData;
        int caches = 0, repairs = 0;

        for (int run = 0; run < 200; run++)
        {
            SetCurrentNode(controller, null);
            mech.Mech_CurrentHealth = 100;
            int scrap = data.CurrentScrap;
            ChangeToNewNode(controller, Next(Node("Battle").OutputPoints[0]));

            Assert.Same(Node("EndWin"), controller.CurrentFlowNode);
            caches += data.CurrentScrap == scrap + 75 && mech.Mech_CurrentHealth == 100 ? 1 : 0;
            repairs += data.CurrentScrap == scrap && mech.Mech_CurrentHealth == 175 ? 1 : 0;
        }

        Assert.Equal(0, controller.ScrapEarnedFromBonusRewards);
        Assert.Equal(200, caches + repairs);
        Assert.InRange(caches, 60, 140);   // weights 50 : 50
    }

    [Fact]
    public void TheMissionIsLostOnItsTurnLimitAndOverWhenThePlayersMechIsDestroyed()
    {
        MissionFlowController controller = StartMission("COL01_Convoy");
        MissionFlowNodeBase fromAny = Node("FromAny");
        MissionFlowNodeOutputPoint output;
        SetCurrentNode(controller, Node("Battle"));
        Assert.Equal(12, PlayerCampaignData.Instance.CurrentActiveMissionDetails.TurnLimit);

        controller.CurrentMissionTurn = 11;
        Assert.False(fromAny.CheckIfCanExitNode(out output));
        controller.CurrentMissionTurn = 12;
        Assert.True(fromAny.CheckIfCanExitNode(out output));
        SetCurrentNode(controller, null);
        ChangeToNewNode(controller, Next(output));
        Assert.Equal(ResultState.Lose, controller.CurrentFlowNode.UpdateMissionStateFromNode(ResultState.InProgress));

        controller.CurrentMissionTurn = 0;
        controller.PlayerMechDestroyed = true;
        Assert.True(fromAny.CheckIfCanExitNode(out output));
        ChangeToNewNode(controller, Next(output));
        Assert.Equal(ResultState.GameOver, controller.CurrentFlowNode.UpdateMissionStateFromNode(ResultState.InProgress));
    }
}
