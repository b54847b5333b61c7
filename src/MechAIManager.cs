using UnityEngine;
using System.Collections.Generic;

//This class plays the turns of a mech that has no player (the enemy mechs of a BattleFlowNode).
//  On its mech's turn it makes its matches on the mech's own match grid (gaining resources as the player does), picks a target
//  on its opponent, then acts only through its MechController (so it never spends what it doesn't have): repair, shields, drives, weapons.
//  When nothing is left to do it ends the turn. One step is taken each update, and only while its mech is not busy,
//  so every action plays out before the next.
public class MechAIManager
{
    #region Members

    private MechController mechController;
    private WorldMechManager worldMech;
    private MechData opponentMechData;

    //matches are made first, then each subsystem is activated and repaired at most once a turn
    private bool matchingDoneThisTurn;
    private List<MechData.MechSubsystem> subsystemsActivatedThisTurn = new List<MechData.MechSubsystem>();
    private List<MechData.MechSubsystem> subsystemsRepairedThisTurn = new List<MechData.MechSubsystem>();

    //the order the AI acts in: defend first, then attack
    private static readonly MechData.MechSubsystem[] ActivationOrder = new MechData.MechSubsystem[] { MechData.MechSubsystem.Shield, MechData.MechSubsystem.Movement, MechData.MechSubsystem.WeaponA, MechData.MechSubsystem.WeaponB };
    private static readonly MechData.MechSubsystem[] Subsystems = new MechData.MechSubsystem[] { MechData.MechSubsystem.WeaponA, MechData.MechSubsystem.WeaponB, MechData.MechSubsystem.Shield, MechData.MechSubsystem.Movement };

    #endregion

    #region Construction / Clean Up

    //the personality asset holds no settings: the choices come from the mech's own state
    public MechAIManager(MechController mechController, WorldMechManager worldMech, AIPersonalityDefinition personality)
    {
        this.mechController = mechController;
        this.worldMech = worldMech;

        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);
    }

    public void CleanUp()
    {
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
    }

    public void SetOpponentMechData(MechData opponent)
    {
        this.opponentMechData = opponent;
    }

    #endregion

    #region Update

    public void UpdateAI()
    {
        //the opponent cannot act on our turn, and a turn only starts once neither mech is busy, so waiting on our own mech is enough
        if (!MechBattleController.Instance.IsMechTurn(mechController.MechData.MechUniqueID) ||
            mechController.IsMechBusy || worldMech.MechAnimator.GetIfMechIsBusyWithAnimations())
        {
            return;
        }

        if (!matchingDoneThisTurn)
        {
            matchingDoneThisTurn = !TryMakeMatch();
            return;
        }

        if (mechController.CanChangeTargetEnemySubsystem())
        {
            mechController.TargetEnemySubsystem = ChooseTargetSubsystem();
        }

        if (TryRepairSubsystem() || TryActivateSubsystem())
        {
            return;
        }

        MechBattleController.Instance.EndTurn();
    }

    #endregion

    #region Matching

    //makes one match on the mech's grid: the first chain (long enough) that can be grown node by node from a cell, then consumes it
    private bool TryMakeMatch()
    {
        MatchGrid matchGrid = mechController.MechMatchGrid;
        if (matchGrid == null || matchGrid.GridState != MatchGrid.MatchGridState.MatchingNodes || matchGrid.NumMatchesLeft <= 0)
        {
            return false;
        }

        for (int x = 0; x < matchGrid.GridSizeX; x++)
        {
            for (int y = 0; y < matchGrid.GridSizeY; y++)
            {
                matchGrid.CancelMatchInProgress();
                matchGrid.TryAddNodeToMatchChain(x, y, false);

                bool chainGrown = matchGrid.GetMatchChainLength() > 0;
                while (chainGrown)
                {
                    chainGrown = TryGrowMatchChain(matchGrid);
                }

                if (matchGrid.GetMatchChainLength() >= CampaignData.CurrentCampaign.CampaignGameSettings.MinNumNodesForMatch && matchGrid.TryBeginMatch(false))
                {
                    while (matchGrid.GetMatchChainLength() > 0)
                    {
                        matchGrid.ConsumeNextMatchChainNode();
                    }
                    matchGrid.FinishMatch();
                    return true;
                }
            }
        }

        matchGrid.CancelMatchInProgress();
        return false;
    }

    //adds a neighbour of the chain's last node, the grid itself deciding if the node can join the chain
    private bool TryGrowMatchChain(MatchGrid matchGrid)
    {
        int chainLength = matchGrid.GetMatchChainLength();
        MatchGrid.MatchChainNodeCoord lastNode = matchGrid.GetNodeInMatchChainAt(chainLength - 1);

        for (int x = Mathf.Max(lastNode.x - 1, 0); x <= Mathf.Min(lastNode.x + 1, matchGrid.GridSizeX - 1); x++)
        {
            for (int y = Mathf.Max(lastNode.y - 1, 0); y <= Mathf.Min(lastNode.y + 1, matchGrid.GridSizeY - 1); y++)
            {
                if (IsNodeInMatchChain(matchGrid, x, y))
                {
                    continue;
                }

                matchGrid.TryAddNodeToMatchChain(x, y, false);
                if (matchGrid.GetMatchChainLength() > chainLength)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static bool IsNodeInMatchChain(MatchGrid matchGrid, int x, int y)
    {
        for (int i = 0; i < matchGrid.GetMatchChainLength(); i++)
        {
            if (matchGrid.GetNodeInMatchChainAt(i).x == x && matchGrid.GetNodeInMatchChainAt(i).y == y)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #region Actions

    //aim at the opponent's weakest subsystem that still works
    private MechData.MechSubsystem ChooseTargetSubsystem()
    {
        MechData.MechSubsystem target = mechController.TargetEnemySubsystem;
        if (opponentMechData == null)
        {
            return target;
        }

        int lowestHealth = int.MaxValue;
        foreach (MechData.MechSubsystem subsystem in Subsystems)
        {
            int health = opponentMechData.GetSubsystemCurrentHealth(subsystem);
            if (health > 0 && health < lowestHealth)
            {
                lowestHealth = health;
                target = subsystem;
            }
        }

        return target;
    }

    private bool TryRepairSubsystem()
    {
        foreach (MechData.MechSubsystem subsystem in Subsystems)
        {
            if (!subsystemsRepairedThisTurn.Contains(subsystem) && mechController.CanRepairSubSystem(subsystem))
            {
                subsystemsRepairedThisTurn.Add(subsystem);
                mechController.RepairMechSubsystem(subsystem);
                return true;
            }
        }

        return false;
    }

    //raise the shields, engage the drives and fire the weapons, but never into an overheat
    private bool TryActivateSubsystem()
    {
        MechData mechData = mechController.MechData;
        foreach (MechData.MechSubsystem subsystem in ActivationOrder)
        {
            if (subsystemsActivatedThisTurn.Contains(subsystem) || !mechController.CanActivateSubSystem(subsystem) ||
                mechData.Mech_CurrentCoolantAmount < mechData.CalculateCoolantUsedBySystem(subsystem))
            {
                continue;
            }

            subsystemsActivatedThisTurn.Add(subsystem);
            if (subsystem == MechData.MechSubsystem.Shield || subsystem == MechData.MechSubsystem.Movement)
            {
                mechController.ActivateDefensiveSubsystem(subsystem);
            }
            else
            {
                mechController.FireWeaponSubsystem(subsystem);
            }
            return true;
        }

        return false;
    }

    #endregion

    #region Events

    private void OnTurnStart(OnTurnStartEvent e)
    {
        if (e.IdOfPlayerStartingTurn != mechController.MechData.MechUniqueID)
        {
            return;
        }

        matchingDoneThisTurn = false;
        subsystemsActivatedThisTurn.Clear();
        subsystemsRepairedThisTurn.Clear();
    }

    #endregion
}
