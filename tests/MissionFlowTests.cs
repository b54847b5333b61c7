using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using ResultState = MissionFlowController.MissionResultState;

// The mission runs as in the game: the battle scene's objects built blank (BattleScene), MissionFlowController started by the frame
// loop, the player's choices and moves made on the UI's controls. The animator controllers are gone, so the test plays their part:
// the walk cycle's root motion moves the player's mech while it walks on (or off), and a dying mech's death animation ends with its
// "DeathAnimFinished" event, which Unity's animation-event dispatch sends by name to the rig's MechAnimationEventHandler.
public class MissionFlowTests
{
    MissionFlowController controller;
    readonly HashSet<MechAnimationEventHandler> deathsPlayed = new HashSet<MechAnimationEventHandler>();

    static T Asset<T>(string name) where T : Object
    {
        return (T)CampaignData.CurrentCampaign.GetFileFromCampaign(name, typeof(T));
    }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static T Find<T>(string parent, string name) where T : Component
    {
        return GameUtils.FindChildOfTransformRecursive(GameObject.Find(parent).transform, name).GetComponent<T>();
    }

    /// A new campaign on the shipped data, the mission accepted on the map (its details and background loaded), its battle scene opened
    void StartMission(string missionName)
    {
        GameData.LoadCampaign();
        IroncastPersistentData.Instance.TotalGlobalXP = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetTotalGlobalXPNeededForGlobalLevel(1);
        CampaignPhases phases = CampaignData.CurrentCampaign.CampaignPhases;
        PlayerCampaignData.Instance.InitPlayerDataForNewCampaign(phases.TutorialCommander, phases.TutorialMech);
        Player.LoadLoadingScreen();
        LevelLoader.Instance.InitLevelLoader();
        PlayerCampaignData.Instance.CurrentActiveMissionDetails = new PlayerCampaignData.CurrentMissionDetails(Asset<MissionDefinition>(missionName), 0, 1);
        GameData.RunToEnd(CampaignData.CurrentCampaign.LoadBackgroundAssetBundle(phases.GetLocationForMissionFromIndex(1, 0).BackgroundPrefabName, true));
        controller = BattleScene.Build();
    }

    /// One frame, the test playing the animations' part first
    void Frame()
    {
        WorldMechManager playerMech = controller.PlayerMechComponents == null ? null : controller.PlayerMechComponents.WorldMech;
        Animator playerRig = playerMech ? GameUtils.FindChildOfTransformRecursive(playerMech.transform, "Rig").GetComponent<Animator>() : null;
        foreach (Animator rig in Object.FindObjectsOfType<Animator>())
        {
            bool walkingOnOrOff = rig == playerRig && controller.CurrentMissionState != MissionFlowController.MissionState.MissionRunning;
            rig.deltaPosition = walkingOnOrOff ? new Vector3(rig.GetFloat("MoveSpeed") * 0.5f, 0f, 0f) : Vector3.zero;

            MechAnimationEventHandler events = rig.GetComponent<MechAnimationEventHandler>();
            if (rig.GetBool("MechDead") && events != null && deathsPlayed.Add(events))
            {
                typeof(MechAnimationEventHandler).GetMethod("OnMechAnimationEventFired", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(events, new object[] { "DeathAnimFinished" });
            }
        }
        EngineLoop.RunFrame();
    }

    void Frames(int count)
    {
        for (int frame = 0; frame < count; frame++)
        {
            Frame();
        }
    }

    void RunUntil(Func<bool> done, int maxFrames = 3000)
    {
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < maxFrames, "the mission got stuck in " + controller.CurrentFlowNode);
            Frame();
        }
    }

    /// The player's turn as the player plays it: chains dragged over matching nodes (the grid renderer adds each node under
    /// the mouse and begins the match when it is let go), systems repaired and raised and (if fighting) weapons fired from
    /// their buttons, then End Turn
    void PlayPlayersTurn(bool fire)
    {
        MatchGrid grid = controller.PlayerMechComponents.MatchGrid;
        while (grid.NumMatchesLeft > 0 && grid.GridState == MatchGrid.MatchGridState.MatchingNodes && DragAChain(grid))
        {
            RunUntil(() => grid.GridState == MatchGrid.MatchGridState.ProcessingMatchedNodes);
            RunUntil(() => grid.GridState != MatchGrid.MatchGridState.ProcessingMatchedNodes && !grid.GridRefreshNeeded);
        }
        foreach (string button in new[] { "WepARepairButton", "WepBRepairButton", "ShieldRepairButton", "EvasionRepairButton", "ShieldActivateButton", "EvasionActivateButton", "WepAFireButton", "WepBFireButton" }.Take(fire ? 8 : 6))
        {
            dfButton click = Find<dfButton>("BattleUI", button);
            for (int times = 0; times < 3; times++)
            {
                Frame();
                click.DoClick();
                RunUntil(() => !controller.PlayerMechComponents.MechController.IsMechBusy);
            }
        }
        dfButton endTurn = Find<dfButton>("EndTurnButton");
        RunUntil(() => endTurn.IsEnabled || !MechBattleController.Instance.BattleInProgress);
        endTurn.DoClick();
    }

    /// A chain of three or more nodes, each a neighbour of the last, that the grid takes
    static bool DragAChain(MatchGrid grid)
    {
        for (int x = 0; x < grid.GridSizeX; x++)
        {
            for (int y = 0; y < grid.GridSizeY; y++)
            {
                grid.CancelMatchInProgress();
                grid.TryAddNodeToMatchChain(x, y, false);
                for (int length = 1; length == grid.GetMatchChainLength() && length < 4; length++)
                {
                    MatchGrid.MatchChainNodeCoord last = grid.GetNodeInMatchChainAt(length - 1);
                    for (int i = 0; i < 9 && grid.GetMatchChainLength() == length; i++)
                    {
                        int nx = last.x + i % 3 - 1, ny = last.y + i / 3 - 1;
                        if (nx >= 0 && ny >= 0 && nx < grid.GridSizeX && ny < grid.GridSizeY && !Enumerable.Range(0, length).Any(n => grid.GetNodeInMatchChainAt(n).x == nx && grid.GetNodeInMatchChainAt(n).y == ny))
                        {
                            grid.TryAddNodeToMatchChain(nx, ny, false);
                        }
                    }
                }
                if (grid.GetMatchChainLength() >= CampaignData.CurrentCampaign.CampaignGameSettings.MinNumNodesForMatch)
                {
                    return true;
                }
            }
        }
        grid.CancelMatchInProgress();
        return false;
    }

    enum Turn { Fight, Defend, Pass }

    /// The battle's turns until it is over: the player's played on the battle UI (or passed, with End Turn alone), the enemy's by its AI
    void PlayBattle(Turn play)
    {
        PlayerCampaignData data = PlayerCampaignData.Instance;
        dfButton endTurn = Find<dfButton>("EndTurnButton");
        for (int turn = 0; controller.CurrentFlowNode is BattleFlowNode; turn++)
        {
            Assert.True(turn < 60, "the battle did not end");
            RunUntil(() => !(controller.CurrentFlowNode is BattleFlowNode) || (MechBattleController.Instance.IsMechTurn(data.PlayerMechData.MechUniqueID) && endTurn.IsEnabled));
            if (controller.CurrentFlowNode is BattleFlowNode && play != Turn.Pass)
            {
                PlayPlayersTurn(play == Turn.Fight);
            }
            else if (controller.CurrentFlowNode is BattleFlowNode)
            {
                endTurn.DoClick();
            }
        }
    }

    /// The end screen's button clicked on until the mission is over and the next scene loads
    void ClickThrough(string button)
    {
        dfButton next = Find<dfButton>(button);
        for (int frame = 0; PlayerCampaignData.Instance.CurrentActiveMissionDetails != null; frame++)
        {
            Assert.True(frame < 3000, "the mission did not end");
            Frame();
            if (frame % 30 == 29)
            {
                next.DoClick();
            }
        }
    }

    [Fact]
    public void TheRaidersMissionRunsFromTheScoutChoiceThroughTheBattleToAWin()
    {
        StartMission("KAE01_Raiders");
        PlayerCampaignData data = PlayerCampaignData.Instance;
        PlayerCampaignData.CurrentMissionDetails details = data.CurrentActiveMissionDetails;
        MissionDefinition mission = details.MissionDefinition;
        int scrap = data.CurrentScrap;

        // the mech walks on, then the briefing: read on, then the second choice, scouting ahead (a weak spot marked on the grid)
        dfPanel choices = Find<dfPanel>("DialogueUI", "TwoChoiceText");
        dfButton next = Find<dfButton>("NormalText", "Button");
        RunUntil(() => controller.CurrentFlowNode != null);
        Assert.True(controller.PlayerMechComponents.WorldMech.MechWorldPos.x > 0);
        Assert.Equal("KAE01_Raiders_Briefing", controller.CurrentFlowNode.name);
        for (int frame = 0; !choices.IsVisible; frame++)
        {
            Assert.True(frame < 3000, "the briefing never offered its choices");
            Frame();
            if (frame % 30 == 29)
            {
                next.DoClick();
            }
        }
        Frames(200);
        Find<dfButton>("TwoChoiceText", "OptionBButton").DoClick();
        RunUntil(() => controller.CurrentFlowNode is BattleFlowNode);
        Assert.True(CampaignData.CurrentCampaign.CampaignMissionVariables.GetBoolVar("ScoutedAhead"));
        Assert.Equal(MatchGrid.NodeType.Overdrive, controller.PlayerMechComponents.MatchGrid.GetNodeTypeAtCell(2, 2));

        // the raider destroyed; the scout bonus, the raiders' cache or a patch-up, then the win
        PlayBattle(Turn.Fight);
        int health = data.PlayerMechData.Mech_CurrentHealth;
        Assert.Equal(ResultState.Win, controller.CurrentMissionResultState);
        Assert.Same(mission.FlowNodes.Single(x => x.name == mission.name + "_EndWin"), controller.CurrentFlowNode);
        Assert.Equal(1, controller.TotalMechsDestroyed);
        Assert.Equal(CampaignData.CurrentCampaign.CampaignProgressionSettings.GetScrapRewardAmountForMission(50, 1, mission.MissionDifficulty), controller.ScrapEarnedFromBonusRewards);
        bool cacheFound = data.CurrentScrap == scrap + 75;
        Assert.True(cacheFound || data.CurrentScrap == scrap);

        // the summary clicked through: the rewards are the player's, the mech walks off, the next mission is ahead
        int earned = controller.ScrapEarnedFromBonusRewards + controller.ScrapEarnedFromMatches + controller.ScrapEarnedFromMechDestroyed + details.ScrapAssetGainOnWin;
        ClickThrough("SummaryNextButton");
        Assert.Equal(scrap + (cacheFound ? 75 : 0) + earned, data.CurrentScrap);
        Assert.Equal(2, data.CurrentMissionNumber);
        Assert.Equal(1, data.NumMissionsWon);
        Assert.True(LevelLoader.Instance.IsCurrentlyLoading);
    }

    [Fact]
    public void ACommanderTalkingToHimselfWhileTheDialogueStillFadesInGetsHisLineTyped()
    {
        StartMission("KAE01_Raiders");
        RunUntil(() => controller.CurrentFlowNode != null);

        // a self-talk dialogue node taking over from the briefing before its top bar has come down
        controller.SetActiveMissionUI(MissionFlowController.MissionUIState.DialogueUI_TalkingToSelf);
        dfButton skip = Find<dfButton>("DialogueUI", "SkipDialogueButton");
        RunUntil(() => skip.Opacity == 1f, 300);
        controller.CleanUpMissionOnExit();
    }

    [Fact]
    public void AMatchOfTwentyNodesInAMissionEarnsItsSteamAchievement()
    {
        StartMission("COL01_Convoy");
        RunUntil(() => controller.CurrentFlowNode is BattleFlowNode && Find<dfButton>("EndTurnButton").IsEnabled);
        MatchGrid grid = controller.PlayerMechComponents.MatchGrid;

        // four rows of energy nodes, dragged through as one chain that snakes from row to row
        for (int y = 0; y < 4; y++)
        {
            for (int x = 0; x < grid.GridSizeX; x++)
            {
                grid.ChangeNode(x, y, MatchGrid.NodeType.Energy);
            }
        }
        for (int y = 0; y < 4; y++)
        {
            for (int x = 0; x < grid.GridSizeX; x++)
            {
                grid.TryAddNodeToMatchChain(y % 2 == 0 ? x : grid.GridSizeX - 1 - x, y, false);
            }
        }
        Assert.Equal(4 * grid.GridSizeX, grid.GetMatchChainLength());
        RunUntil(() => grid.GridState == MatchGrid.MatchGridState.ProcessingMatchedNodes);
        RunUntil(() => grid.GridState != MatchGrid.MatchGridState.ProcessingMatchedNodes && !grid.GridRefreshNeeded);

        bool achieved;
        Assert.True(SteamManager.Initialized);
        Assert.True(SteamUserStats.GetAchievement("ACH_MATCH_MASTER", out achieved) && achieved);

        // the mission left midway, as the pause menu's quit to the title screen leaves it
        controller.CleanUpMissionOnExit();
    }

    [Fact]
    public void TheMissionIsLostOnItsTurnLimitAndTheCampaignIsOverWhenThePlayersMechIsDestroyed()
    {
        // the convoy held off for twelve turns without a shot fired: lost; its summary clicked through, on to the next mission
        StartMission("COL01_Convoy");
        PlayerCampaignData data = PlayerCampaignData.Instance;
        RunUntil(() => controller.CurrentFlowNode is BattleFlowNode);
        PlayBattle(Turn.Defend);
        Assert.Equal(ResultState.Lose, controller.CurrentMissionResultState);
        Assert.Equal(12, controller.CurrentMissionTurn);
        Assert.Equal("COL01_Convoy_EndLost", controller.CurrentFlowNode.name);
        ClickThrough("SummaryNextButton");
        Assert.Equal(2, data.CurrentMissionNumber);
        Assert.Equal(0, data.NumMissionsWon);

        // again, the player only ending turns: the mech destroyed, game over; the game-over screen clicked through, the
        // campaign's XP goes to the global XP and the start screen loads
        StartMission("COL01_Convoy");
        data = PlayerCampaignData.Instance;
        int globalXP = IroncastPersistentData.Instance.TotalGlobalXP;
        RunUntil(() => controller.CurrentFlowNode is BattleFlowNode);
        PlayBattle(Turn.Pass);
        Assert.True(controller.PlayerMechDestroyed);
        Assert.Equal(ResultState.GameOver, controller.CurrentMissionResultState);
        ClickThrough("GameOverQuitButton");
        Assert.Equal(globalXP + data.TotalXP, IroncastPersistentData.Instance.TotalGlobalXP);
        Assert.Equal(1, data.CurrentMissionNumber);
        Assert.True(LevelLoader.Instance.IsCurrentlyLoading);
    }
}
