/*
 * Tests a mech controller against a real campaign battle: each test's setup loads the campaign,
 * builds the player's Warwick and an enemy Raider, registers both with the battle and ability
 * controllers, and starts the player's first turn. Tests then change MechData fields directly,
 * call controller methods, and check resources, levels and the events raised. Record subscribes to
 * events on the shared EventManager, and Dispose unsubscribes them before cleaning up. NextTurn
 * passes the turn, RunUntilIdle advances frames until a weapon finishes, and ChainBottomRow with
 * MatchChain reproduces a drag-and-release match on a grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit creates a new instance for every Fact and disposes it afterwards. The constructor and
/// Dispose therefore wrap each test, and only the singletons they touch carry over between tests.
/// </summary>
public class MechControllerTests : IDisposable
{
    // Any MonoBehaviour can host a mech's weapon timing (the test scenes pass themselves)
    class BattleHost : MonoBehaviour { }

    readonly MissionFlowController.MechComponents player;
    readonly MissionFlowController.MechComponents enemy;
    /// <summary>
    /// Every recorded event, in the order it arrived. Tests compare this list's EventName sequence
    /// with the sequence they expect.
    /// </summary>
    readonly List<TorneroEventBase> events = new List<TorneroEventBase>();
    /// <summary>
    /// One unsubscribe action per Record call. Without them, handlers would stay on the singleton
    /// EventManager and add events to a finished test's list.
    /// </summary>
    readonly List<Action> removeListeners = new List<Action>();
    /// <summary>
    /// Set by the clean-up test so that Dispose does not call CleanUp on the player a second time.
    /// </summary>
    bool playerCleanedUp;

    /// The player's Warwick against a Raider, joined as MissionFlowController.SetupPlayerMech, BattleFlowNode.CreateEnemyMech,
    /// OnEnterNode and StartNextBattleRound join them (minus the scene), up to the player's first turn
    public MechControllerTests()
    {
        GameData.LoadCampaign();
        MechBattleController.Instance.OnMissionStart();
        MonoBehaviour host = new GameObject("MechHost").AddComponent<BattleHost>();

        PlayerMechDefinition warwick = CampaignData.CurrentCampaign.PlayableMechs.Single(m => m.name == "MECH_Warwick");
        MechData playerData = MechData.CreateNewMechFromMechBlueprint(warwick.MechBlueprint);
        playerData.SetNewActiveAbility(warwick.MechSignatureActiveAbility, 0);
        player = NewMech(playerData, host);
        // This is set before InitComponents. The StartNextTurn at the end of the constructor
        // counts it down once, so tests begin with 1 charging turn left.
        player.MechData.Mech_NumTurnsLeftChargingWeapons = 2;
        player.InitComponents();

        MechBlueprint raider = (MechBlueprint)CampaignData.CurrentCampaign.GetFileFromCampaign<MechBlueprint>("BP_EnemyRaider");
        enemy = NewMech(MechData.CreateNewMechFromMechBlueprint(raider, 1), host);
        enemy.InitComponents();

        // Without this the player's grid would refuse the chains that the match tests build.
        player.MatchGrid.DisableAllMatching = false;
        MechBattleController.Instance.OnEnterBattle();
        AbilityController.Instance.SetEnemyDataForAbilites(player.MechData, player.MatchGrid, null, player.MechController, enemy.MechData, enemy.MatchGrid, null, enemy.MechController);
        // The player is passed first, and the tests rely on the turn started below being the
        // player's.
        MechBattleController.Instance.SetBattleCombatants(player.MechData.MechUniqueID, enemy.MechData.MechUniqueID);
        MechBattleController.Instance.UnpauseBattleToChangeEnemy();
        MechBattleController.Instance.StartNextTurn();
    }

    public void Dispose()
    {
        // Listeners are removed first, so any events raised during clean-up are not recorded.
        removeListeners.ForEach(remove => remove());
        if (!playerCleanedUp)
        {
            player.CleanUp();
        }
        enemy.CleanUp();
        MechBattleController.Instance.OnExitFromBattle();
    }

    /// <summary>
    /// InitComponents is not called here. The constructor calls it only after changing the data,
    /// for example the charging turns. The grid is sized from the campaign settings and tagged with
    /// the mech's unique ID.
    /// </summary>
    static MissionFlowController.MechComponents NewMech(MechData mechData, MonoBehaviour host)
    {
        MissionFlowController.MechComponents mech = new MissionFlowController.MechComponents();
        mech.MechData = mechData;
        mech.MatchGrid = new MatchGrid(CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeX, CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeY, mechData.MechUniqueID);
        mech.MechController = new MechController(mechData, host);
        return mech;
    }

    /// <summary>
    /// The handler is kept in a local so that the exact same delegate instance is later passed to
    /// RemoveListener. A second lambda would be a different delegate and would not match.
    /// </summary>
    void Record<T>() where T : TorneroEventBase
    {
        EventManager.TorneroEventHandler<T> handler = e => events.Add(e);
        EventManager.Instance.AddListener(handler);
        removeListeners.Add(() => EventManager.Instance.RemoveListener(handler));
    }

    /// <summary>
    /// Ends the current turn and starts the other combatant's. Two calls return the turn to the
    /// same mech, which is how tests reach the player's next turn.
    /// </summary>
    static void NextTurn()
    {
        MechBattleController.Instance.EndTurn();
        MechBattleController.Instance.StartNextTurn();
    }

    static void RunUntilIdle(MechController mech)
    {
        // The loop is capped at 1000 frames, so a weapon that stays busy fails the test instead of
        // hanging it.
        for (int frame = 0; mech.IsMechBusy; frame++)
        {
            Assert.True(frame < 1000, "the weapon never finished");
            EngineLoop.RunFrame();
        }
    }

    /// Puts these nodes along the bottom row (as ChangeMatchGridDataFlowNode does) and drags a chain over them (as MatchGridRenderer does)
    static void ChainBottomRow(MatchGrid grid, params MatchGrid.NodeType[] nodes)
    {
        // Each node at (x, 0) is set and then added, left to right. Each new node is therefore the
        // right-hand neighbour of the last one in the chain.
        for (int x = 0; x < nodes.Length; x++)
        {
            grid.ChangeNode(x, 0, nodes[x]);
            grid.TryAddNodeToMatchChain(x, 0, false);
        }
    }

    /// Consumes the chain as MatchGridRenderer does once the player lets go
    static void MatchChain(MatchGrid grid)
    {
        // Any failure to begin the match fails the test. The chain is then consumed node by node
        // until it is empty, and only after that is the match finished.
        Assert.True(grid.TryBeginMatch(false));
        while (grid.GetMatchChainLength() > 0)
        {
            grid.ConsumeNextMatchChainNode();
        }
        grid.FinishMatch();
    }

    [Fact]
    public void AWeaponSpendsAmmoAndCoolantAndFiresEachShotAtTheTargetThroughTheShieldAndTheHullPass()
    {
        MechData target = player.MechData;
        // Keeps stored overdrive out of the shield activation. Energy 2 pays the ArcShield's cost.
        target.Mech_DisableOverdrive = true;
        target.Mech_CurrentEnergyAmount = 2;
        player.MechController.ActivateDefensiveSubsystem(MechData.MechSubsystem.Shield);
        // Warwick's signature ability, which affects the hull damage checked at the end.
        AbilityController.Instance.ActivateActiveAbility(target.MechUniqueID, target.Mech_EquippedActiveAbilities[0]);
        // Passes the turn to the Raider, so that it can fire. Listeners are added only afterwards,
        // so the shield's own events are not recorded.
        NextTurn();
        Record<OnMechWeaponSubsystemActivatedEvent>();
        Record<OnMechWeaponChargingShotEvent>();
        Record<OnMechWeaponFiresShotEvent>();
        Record<OnStartShotOnMechEvent>();
        Record<OnAttackHitsMechEvent>();
        Record<OnAttackMissedMechEvent>();
        Record<OnMechWeaponSubsystemFinishedActivatingEvent>();

        MechData raider = enemy.MechData;
        raider.Mech_DisableOverdrive = true;
        raider.Mech_CurrentAmmoAmount = raider.Mech_MaxAmmoStorage;
        enemy.MechController.TargetEnemySubsystem = MechData.MechSubsystem.Shield;
        enemy.MechController.FireWeaponSubsystem(MechData.MechSubsystem.WeaponB);
        RunUntilIdle(enemy.MechController);

        // the Raider's WeaponB is the AutoCannon: 2 ammo, 1 coolant, 3-4 shots of 8-10, against Warwick's shield at level 1 (4 a shot)
        Assert.Equal(raider.Mech_MaxAmmoStorage - 2, raider.Mech_CurrentAmmoAmount);
        Assert.Equal(raider.Mech_MaxCoolantStorage - 1, raider.Mech_CurrentCoolantAmount);
        // The number of shots from the activation event sets the expected sequence. For example, 3
        // shots give 1 + 3×4 + 1 = 14 event names.
        int numShots = events.OfType<OnMechWeaponSubsystemActivatedEvent>().Single().NumShotsToFire;
        Assert.InRange(numShots, 3, 4);
        IEnumerable<string> eachShot = new[] { "OnMechWeaponChargingShotEvent", "OnMechWeaponFiresShotEvent", "OnStartShotOnMechEvent", "OnAttackHitsMechEvent" };
        IEnumerable<string> expected = new[] { "OnMechWeaponSubsystemActivatedEvent" }.Concat(Enumerable.Repeat(eachShot, numShots).SelectMany(s => s)).Concat(new[] { "OnMechWeaponSubsystemFinishedActivatingEvent" });
        Assert.Equal(expected, events.Select(e => e.EventName));

        List<OnAttackHitsMechEvent> hits = events.OfType<OnAttackHitsMechEvent>().ToList();
        Assert.All(hits, hit => Assert.Equal(MechData.MechSubsystem.Shield, hit.SubsystemHit));
        Assert.All(hits, hit => Assert.True(hit.AnyDamagedAsorbedByShields));
        // The AutoCannon's 8 to 10 damage minus the shield's 4 leaves 4 to 6 per hit.
        Assert.All(hits, hit => Assert.InRange(hit.DamageDoneToSubsystem, 8 - 4, 10 - 4));
        // Example: hits of 5, 4 and 6 take 15 off the shield. The hull loses 2 + 2 + 3 = 7,
        // because the halving uses integer division on each hit.
        Assert.Equal(target.ShieldSubsystem_MaxHealth - hits.Sum(hit => hit.DamageDoneToSubsystem), target.ShieldSubsystem_CurrentHealth);
        // Warwick's ability halves the damage to the hull, not to the subsystem
        Assert.Equal(target.Mech_MaxHealth - hits.Sum(hit => hit.DamageDoneToSubsystem / 2), target.Mech_CurrentHealth);
    }

    [Fact]
    public void ArmourCannotBeRaisedAndTakesItsPercentageOffEachShot()
    {
        MechData target = player.MechData;
        // Swaps the shield definition for IronPlating, the armour under test.
        target.ShieldSubsystem_Definition = (ShieldSubsystemDefinition)CampaignData.CurrentCampaign.GetFileFromCampaign<ShieldSubsystemDefinition>("SHD_IronPlating");
        target.Mech_CurrentEnergyAmount = 10;
        // Even with 10 energy the armour cannot be activated. The next call must leave energy at
        // 10 and the level at 0.
        Assert.False(player.MechController.CanActivateSubSystem(MechData.MechSubsystem.Shield));
        player.MechController.ActivateDefensiveSubsystem(MechData.MechSubsystem.Shield);
        Assert.Equal(new[] { 10, 0 }, new[] { target.Mech_CurrentEnergyAmount, target.Mech_CurrentShieldLevel });
        NextTurn();
        Record<OnAttackHitsMechEvent>();

        enemy.MechData.Mech_DisableOverdrive = true;
        enemy.MechData.Mech_CurrentAmmoAmount = enemy.MechData.Mech_MaxAmmoStorage;
        // The Raider aims at Movement, yet every hit is still reported as absorbed. The armour
        // applies whatever subsystem is targeted.
        enemy.MechController.TargetEnemySubsystem = MechData.MechSubsystem.Movement;
        enemy.MechController.FireWeaponSubsystem(MechData.MechSubsystem.WeaponB);
        RunUntilIdle(enemy.MechController);

        // IronPlating takes 20% (rounded) off the AutoCannon's 8-10
        Assert.NotEmpty(events);
        // Traced bounds: 20% of 8 is 1.6, which rounds to 2 and leaves 6. 20% of 10 is 2 and
        // leaves 8.
        Assert.All(events.OfType<OnAttackHitsMechEvent>(), hit => Assert.InRange(hit.DamageDoneToSubsystem, 8 - 2, 10 - 2));
        Assert.All(events.OfType<OnAttackHitsMechEvent>(), hit => Assert.True(hit.AnyDamagedAsorbedByShields));
    }

    [Fact]
    public void RaisingTheShieldAndEngagingTheDrivesSpendEnergyAndCoolantAndRaiseTheirLevels()
    {
        MechData mech = player.MechData;
        mech.Mech_CurrentEnergyAmount = 10;
        // One stored overdrive, available to the first activation only.
        mech.Mech_CurrentOverdriveAmount = 1;
        Record<OnMechShieldSubsystemActivatedEvent>();
        Record<OnMechShieldSubsystemFinishedActivatingEvent>();
        Record<OnMechMovementSubsystemActivatedEvent>();
        Record<OnMechMovementSubsystemFinishedActivatingEvent>();

        player.MechController.ActivateDefensiveSubsystem(MechData.MechSubsystem.Shield);
        // Overdrive is disabled between the two activations, so the stored point can only go into
        // the shield.
        mech.Mech_DisableOverdrive = true;
        player.MechController.ActivateDefensiveSubsystem(MechData.MechSubsystem.Movement);

        // ArcShield: 2 energy, 1 coolant; ClockworkLegs: 1 energy, 1 coolant, 8% evasion at level 1
        Assert.Equal(10 - 2 - 1, mech.Mech_CurrentEnergyAmount);
        // Each activation costs 1 coolant, so coolant ends 2 below its maximum.
        Assert.Equal(mech.Mech_MaxCoolantStorage - 2, mech.Mech_CurrentCoolantAmount);
        Assert.Equal(new[] { 1, 1 }, new[] { mech.Mech_CurrentShieldLevel, mech.Mech_CurrentMovementLevel });
        // the stored overdrive went into the shield
        Assert.Equal(new[] { 0, 1, 0 }, new[] { mech.Mech_CurrentOverdriveAmount, mech.Mech_CurrentNumShieldOverdrives, mech.Mech_CurrentNumMovementOverdrives });
        Assert.True(events.OfType<OnMechShieldSubsystemActivatedEvent>().Single().ActivatedWithOverdrive);
        Assert.Equal(8, mech.Mech_CurrentEvasionPercentage);
        // Each activation raises its start event and then its finish event, in the order the
        // activations were called.
        Assert.Equal(new[] { "OnMechShieldSubsystemActivatedEvent", "OnMechShieldSubsystemFinishedActivatingEvent", "OnMechMovementSubsystemActivatedEvent", "OnMechMovementSubsystemFinishedActivatingEvent" },
            events.Select(e => e.EventName));
    }

    [Fact]
    public void RepairingASubsystemPaysTheRepairCostAndRestoresThePartOfItsHealthMechDataComputes()
    {
        MechData mech = player.MechData;
        // 10 of the weapon's 40 health. The 12 repair on hand covers the cost of 5.
        mech.WeaponASubsystem_CurrentHealth = 10;
        mech.Mech_CurrentRepairAmount = 12;

        player.MechController.RepairMechSubsystem(MechData.MechSubsystem.WeaponA);

        // GameSettings: 5 repair a repair, 35% of the AutoCannon's 40 health
        Assert.Equal(new[] { 5, 14 }, new[] { mech.CalculateNumRepairNeededToRepairSubsystem(MechData.MechSubsystem.WeaponA), mech.CalculateAmountOfHealthRestoredWhenRepairingSubsystem(MechData.MechSubsystem.WeaponA) });
        Assert.Equal(12 - 5, mech.Mech_CurrentRepairAmount);
        Assert.Equal(10 + 14, mech.WeaponASubsystem_CurrentHealth);
    }

    [Fact]
    public void MatchedNodesOfTheMechsGridGiveTheResourcesTheMatchToolTipShows()
    {
        GameObject toolTipObject = new GameObject("NodeMatchToolTip");
        NodeMatchToolTipData toolTip = toolTipObject.AddComponent<NodeMatchToolTipData>();
        // One frame lets the new tooltip component run its Unity start-up before it is asked for
        // its string.
        EngineLoop.RunFrame();
        MechData mech = player.MechData;
        // a campaign allowing more matches a turn than this chain has nodes: the tooltip still shows, from the match's minimum length
        CampaignData.CurrentCampaign.CampaignGameSettings.MatchTurnLimit = 6;

        // Five nodes: three Repair, one Overdrive and one MissionResource, with no Energy nodes.
        ChainBottomRow(player.MatchGrid, MatchGrid.NodeType.Repair, MatchGrid.NodeType.Repair, MatchGrid.NodeType.Overdrive, MatchGrid.NodeType.MissionResource, MatchGrid.NodeType.Repair);
        // The string is read while the chain is still held, before the match is consumed.
        string shown = toolTip.GetToolTipString();
        MatchChain(player.MatchGrid);
        UnityEngine.Object.DestroyImmediate(toolTipObject);

        // The tooltip's figure, padded to width 2, must equal what the mech actually holds after
        // the match.
        Assert.Contains(string.Format("[sprite +]{0,2}[sprite wrench]", mech.Mech_CurrentRepairAmount), shown);
        Assert.Contains(string.Format("[sprite +]{0,2}[sprite Overdrive]", mech.Mech_CurrentOverdriveAmount), shown);
        Assert.Contains(string.Format("[sprite +]{0,2}[sprite MissionNode]", mech.Mech_CurrentMissionResourceAmount), shown);
        // With no Energy nodes, energy stays 0. Only the grid's own mech gains resources, so the
        // enemy's repair is untouched.
        Assert.Equal(new[] { 0, 0 }, new[] { mech.Mech_CurrentEnergyAmount, enemy.MechData.Mech_CurrentRepairAmount });
        Assert.Same(player.MatchGrid, player.MechController.MechMatchGrid);
    }

    [Fact]
    public void CoolantRunningOutDamagesTheSubsystemThatOverheated()
    {
        MechData mech = player.MechData;
        mech.Mech_CurrentEnergyAmount = 2;
        // With no coolant left, the shield activation overheats.
        mech.Mech_CurrentCoolantAmount = 0;
        Record<OnMechOverheatsEvent>();

        player.MechController.ActivateDefensiveSubsystem(MechData.MechSubsystem.Shield);

        // GameSettings: an overheat costs 25% of the ArcShield's 40 health
        Assert.Equal(10, mech.CalculateAmountOfHealthLoseWhenSubsystemOverheats(MechData.MechSubsystem.Shield));
        Assert.Equal(mech.ShieldSubsystem_MaxHealth - 10, mech.ShieldSubsystem_CurrentHealth);
        Assert.Equal(mech.MovementSubsystem_MaxHealth, mech.MovementSubsystem_CurrentHealth);
        Assert.Single(events);
    }

    [Fact]
    public void ChargingWeaponsAndDisabledSubsystemsCountDownOnTheMechsOwnTurnsOnly()
    {
        MechData mech = player.MechData;
        mech.Mech_CurrentAmmoAmount = mech.Mech_MaxAmmoStorage;
        mech.WeaponBSubsystem_NumTurnsSubsystemDisabled = 2;
        mech.ShieldSubsystem_NumTurnsRepairDisabled = 1;
        // Already 1, because the constructor's first player turn counted the starting 2 down once.
        Assert.Equal(1, mech.Mech_NumTurnsLeftChargingWeapons);
        Assert.False(player.MechController.CanActivateSubSystem(MechData.MechSubsystem.WeaponA));

        // The enemy's turn: none of the three counters moves.
        NextTurn();
        Assert.Equal(new[] { 1, 2, 1 }, new[] { mech.Mech_NumTurnsLeftChargingWeapons, mech.WeaponBSubsystem_NumTurnsSubsystemDisabled, mech.ShieldSubsystem_NumTurnsRepairDisabled });

        // The player's turn again: each counter drops by one. WeaponA is ready, while WeaponB
        // still has 1 disabled turn left.
        NextTurn();
        Assert.Equal(new[] { 0, 1, 0 }, new[] { mech.Mech_NumTurnsLeftChargingWeapons, mech.WeaponBSubsystem_NumTurnsSubsystemDisabled, mech.ShieldSubsystem_NumTurnsRepairDisabled });
        Assert.True(player.MechController.CanActivateSubSystem(MechData.MechSubsystem.WeaponA));
        Assert.False(player.MechController.CanActivateSubSystem(MechData.MechSubsystem.WeaponB));
    }

    [Fact]
    public void TheGuardsAnswerFromTheTurnTheFiringAndTheResourcesAndAMistakeSpendsNothing()
    {
        MechData mech = player.MechData;
        MechController controller = player.MechController;
        // Charging is cleared so that only the ammo can block the first fire. 1 ammo is below the
        // AutoCannon's 2.
        mech.Mech_NumTurnsLeftChargingWeapons = 0;
        mech.Mech_CurrentAmmoAmount = 1;
        mech.Mech_CurrentRepairAmount = 5;
        Record<OnMechWeaponSubsystemActivatedEvent>();

        Assert.False(controller.CanActivateSubSystem(MechData.MechSubsystem.WeaponA));
        Assert.False(controller.CanRepairSubSystem(MechData.MechSubsystem.WeaponA));
        // Firing anyway spends no ammo or coolant, raises no event and leaves the mech idle.
        controller.FireWeaponSubsystem(MechData.MechSubsystem.WeaponA);
        Assert.Equal(new[] { 1, mech.Mech_MaxCoolantStorage }, new[] { mech.Mech_CurrentAmmoAmount, mech.Mech_CurrentCoolantAmount });
        Assert.Empty(events);
        Assert.False(controller.IsMechBusy);

        mech.Mech_CurrentAmmoAmount = 4;
        // At 1 health WeaponB can be repaired with the 5 repair on hand.
        mech.WeaponBSubsystem_CurrentHealth = 1;
        Assert.True(controller.CanRepairSubSystem(MechData.MechSubsystem.WeaponB));
        controller.FireWeaponSubsystem(MechData.MechSubsystem.WeaponA);
        // While the weapon fires, the mech is busy and activation, repair and retargeting are all
        // refused. They come back once it is idle.
        Assert.True(controller.IsMechBusy);
        Assert.False(controller.CanActivateSubSystem(MechData.MechSubsystem.WeaponA));
        Assert.False(controller.CanRepairSubSystem(MechData.MechSubsystem.WeaponB));
        Assert.False(controller.CanChangeTargetEnemySubsystem());
        RunUntilIdle(controller);
        Assert.True(controller.CanChangeTargetEnemySubsystem());
        Assert.True(controller.CanRepairSubSystem(MechData.MechSubsystem.WeaponB));

        // The turn is now the enemy's, so the player's controller refuses everything again.
        NextTurn();
        Assert.False(controller.CanChangeTargetEnemySubsystem());
        Assert.False(controller.CanActivateSubSystem(MechData.MechSubsystem.WeaponA));
        Assert.False(controller.CanRepairSubSystem(MechData.MechSubsystem.WeaponB));
    }

    [Fact]
    public void AfterCleanUpTheControllerNoLongerHearsTurnsMatchesOrNewGrids()
    {
        MechData mech = player.MechData;
        MatchGrid oldGrid = player.MatchGrid;
        // Clean-up happens inside the test, so the flag stops Dispose from repeating it.
        player.CleanUp();
        playerCleanedUp = true;

        // The new grid has the same size and mech ID as the old one, so the controller could only
        // ignore it by no longer listening.
        MatchGrid newGrid = new MatchGrid(oldGrid.GridSizeX, oldGrid.GridSizeY, mech.MechUniqueID);
        newGrid.GenerateNewGrid();
        // A three-Repair match on the new grid. It would add repair if the controller still heard
        // matches.
        ChainBottomRow(newGrid, MatchGrid.NodeType.Repair, MatchGrid.NodeType.Repair, MatchGrid.NodeType.Repair);
        MatchChain(newGrid);
        newGrid.ClearUp();
        // Two turn changes return to the player's turn, which would count charging down if the
        // controller still heard turns.
        NextTurn();
        NextTurn();

        Assert.Same(oldGrid, player.MechController.MechMatchGrid);
        Assert.Equal(0, mech.Mech_CurrentRepairAmount);
        // Still 1 after the player's turn has passed, so no countdown happened.
        Assert.Equal(1, mech.Mech_NumTurnsLeftChargingWeapons);
    }
}
