/*
 * Drives MatchGrid inside a battle started through MechBattleController. A grid sized from the
 * campaign settings is generated, then the battle's combatants are set. The tests check several
 * things: that a chain of three like nodes is matched, consumed and refilled from above; that the
 * turn's match count runs out and locks the grid until the owner's next turn; that broken chains
 * are rejected; that the unmatchable scan works; and which node types a refill draws. Each test
 * ends with ClearUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using NodeType = MatchGrid.NodeType;

public class MatchGridTests
{
    /// The player's grid as a mission sets it up (SetupPlayerMech), in a battle against one enemy
    static MatchGrid NewBattleGrid(out Guid enemyID)
    {
        GameData.LoadCampaign();
        GameSettings settings = CampaignData.CurrentCampaign.CampaignGameSettings;
        Guid playerID = Guid.NewGuid();
        enemyID = Guid.NewGuid();
        MatchGrid grid = new MatchGrid(settings.GridSizeX, settings.GridSizeY, playerID);
        grid.GenerateNewGrid();
        MechBattleController.Instance.OnMissionStart();
        MechBattleController.Instance.SetBattleCombatants(playerID, enemyID);
        MechBattleController.Instance.OnEnterBattle();
        return grid;
    }

    static IEnumerable<NodeType> AllCells(MatchGrid grid)
    {
        // Cells are read row by row from a flat index. With a width of 6, index 8 gives x = 8 % 6
        // = 2 and y = 8 / 6 = 1.
        return Enumerable.Range(0, grid.GridSizeX * grid.GridSizeY).Select(i => grid.GetNodeTypeAtCell(i % grid.GridSizeX, i / grid.GridSizeX));
    }

    /// Three Energy nodes at the bottom of column 0, matched, consumed one by one (as the renderer does), the grid refilled
    static void MatchBottomOfFirstColumn(MatchGrid grid)
    {
        // Sets rows 3, 4 and 5 of column 0, three cells in all, to Energy.
        for (int y = 3; y < 6; y++)
        {
            grid.ChangeNode(0, y, NodeType.Energy);
        }
        grid.TryAddNodeToMatchChain(0, 3, false);
        grid.TryAddNodeToMatchChain(0, 5, false);
        Assert.True(grid.TryBeginMatch(false));
        // Every node must be consumed before FinishMatch, which refills the grid.
        while (grid.GetMatchChainLength() > 0)
        {
            grid.ConsumeNextMatchChainNode();
        }
        grid.FinishMatch();
    }

    [Fact]
    public void AChainOfThreeIsMatchedConsumedAndTheGridRefilledWithinTheTurnsMatchLimit()
    {
        Guid enemyID;
        MatchGrid grid = NewBattleGrid(out enemyID);
        var consumed = new List<NodeType>();
        EventManager.TorneroEventHandler<OnMatchGridNodeConsumedEvent> onConsumed = e => consumed.Add(e.ConsumedNodeType);
        EventManager.Instance.AddListener(onConsumed);
        MechBattleController.Instance.StartNextTurn();
        // Column 0's top three nodes are recorded first. After rows 3 to 5 are removed, each falls
        // three rows, so (0,0) ends at (0,3), (0,1) at (0,4) and (0,2) at (0,5).
        NodeType[] aboveTheChain = { grid.GetNodeTypeAtCell(0, 0), grid.GetNodeTypeAtCell(0, 1), grid.GetNodeTypeAtCell(0, 2) };

        // A freshly generated grid has no empty cells.
        Assert.DoesNotContain(NodeType.NullType, AllCells(grid));
        grid.ChangeNode(0, 3, NodeType.Energy);
        grid.ChangeNode(0, 4, NodeType.Energy);
        grid.ChangeNode(0, 5, NodeType.Energy);
        grid.TryAddNodeToMatchChain(0, 3, false);
        grid.TryAddNodeToMatchChain(0, 5, false);   // the node between is taken in too
        Assert.Equal(3, grid.GetMatchChainLength());
        Assert.True(grid.TryBeginMatch(false));
        Assert.Equal(MatchGrid.MatchGridState.ProcessingMatchedNodes, grid.GridState);
        while (grid.GetMatchChainLength() > 0)
        {
            grid.ConsumeNextMatchChainNode();
        }
        grid.FinishMatch();
        EventManager.Instance.RemoveListener(onConsumed);

        Assert.Equal(new[] { NodeType.Energy, NodeType.Energy, NodeType.Energy }, consumed);
        Assert.Equal(aboveTheChain, new[] { grid.GetNodeTypeAtCell(0, 3), grid.GetNodeTypeAtCell(0, 4), grid.GetNodeTypeAtCell(0, 5) });
        Assert.DoesNotContain(NodeType.NullType, AllCells(grid));
        // One match leaves 2, and two more matches lock the grid out, so here the turn's limit is
        // three matches.
        Assert.Equal(2, grid.NumMatchesLeft);

        // the turn's last two matches lock the grid out until the player's next turn
        MatchBottomOfFirstColumn(grid);
        MatchBottomOfFirstColumn(grid);
        Assert.Equal(MatchGrid.MatchGridState.LockedOut, grid.GridState);
        // A locked-out grid throws instead of returning false.
        Assert.Throws<InvalidOperationException>(() => grid.TryBeginMatch(false));
        MechBattleController.Instance.EndTurn();
        MechBattleController.Instance.StartNextTurn();   // the enemy's
        // The enemy's turn does not unlock the player's grid.
        Assert.Equal(MatchGrid.MatchGridState.LockedOut, grid.GridState);
        MechBattleController.Instance.EndTurn();
        MechBattleController.Instance.StartNextTurn();
        Assert.Equal(MatchGrid.MatchGridState.MatchingNodes, grid.GridState);
        // Only the owner's next turn unlocks the grid and restores the full match count.
        Assert.Equal(CampaignData.CurrentCampaign.CampaignGameSettings.MatchTurnLimit, grid.NumMatchesLeft);
        grid.ClearUp();
    }

    [Fact]
    public void ALineBrokenByAnUnlikeNodeOrAChainTooShortIsNotMatched()
    {
        Guid enemyID;
        MatchGrid grid = NewBattleGrid(out enemyID);
        MechBattleController.Instance.StartNextTurn();
        grid.ChangeNode(0, 3, NodeType.Energy);
        grid.ChangeNode(0, 4, NodeType.Ammo);
        grid.ChangeNode(0, 5, NodeType.Energy);

        grid.TryAddNodeToMatchChain(0, 3, false);
        grid.TryAddNodeToMatchChain(0, 5, false);

        // The unlike Ammo node between the ends breaks the line, so only the first Energy node
        // stays in the chain.
        Assert.Equal(1, grid.GetMatchChainLength());
        Assert.False(grid.TryBeginMatch(false));
        // A failed start clears the chain and uses up no match.
        Assert.Equal(0, grid.GetMatchChainLength());
        Assert.Equal(MatchGrid.MatchGridState.MatchingNodes, grid.GridState);
        Assert.Equal(CampaignData.CurrentCampaign.CampaignGameSettings.MatchTurnLimit, grid.NumMatchesLeft);
        grid.ClearUp();
    }

    [Fact]
    public void AGridWithNoThreeLinkedNodesIsFoundUnmatchableAndItsRefillBringsNoSpecialNodes()
    {
        Guid enemyID;
        MatchGrid grid = NewBattleGrid(out enemyID);
        // Tiling by x % 2 and y % 2 puts (0,0) Energy, (1,0) Ammo, (0,1) Coolant and (1,1) Repair.
        // Like nodes sit two cells apart in some direction, so no two touch, even diagonally.
        NodeType[,] tile = { { NodeType.Energy, NodeType.Coolant }, { NodeType.Ammo, NodeType.Repair } };
        for (int x = 0; x < grid.GridSizeX; x++)
        {
            for (int y = 0; y < grid.GridSizeY; y++)
            {
                grid.ChangeNode(x, y, tile[x % 2, y % 2]);
            }
        }

        grid.ScanGridToCheckIfUnmatchable();
        Assert.True(grid.GridRefreshNeeded);

        // Linking through (1,1) makes the grid matchable, so diagonal neighbours count as links.
        grid.ChangeNode(1, 1, NodeType.Energy);   // now (0,0), (1,1), (2,2) are Energy
        grid.ScanGridToCheckIfUnmatchable();
        Assert.False(grid.GridRefreshNeeded);

        // the refresh (MatchGridRenderer) draws plain nodes only, also in a battle that spawns mission resources
        grid.SetMissionResourceNodeBaseRate(0.1f);
        // A base rate of 0.1 over 2000 draws gives MissionResource nodes ample chance to appear if
        // these arguments allowed them.
        var drawn = Enumerable.Range(0, 2000).Select(i => grid.GetNewRandomNodeType(false, true)).ToList();
        Assert.DoesNotContain(NodeType.MissionResource, drawn);
        Assert.DoesNotContain(NodeType.Link, drawn);
        Assert.DoesNotContain(NodeType.Overdrive, drawn);
        grid.ClearUp();
    }
}
