/*
 * Builds the tutorial's first battle, with both mechs, their grids, controllers and world views,
 * and an AI for the enemy. It then plays a player turn and an enemy turn frame by frame. Listeners
 * count the enemy's finished matches and turn ends. One test checks that the enemy matches, hurts
 * the player and ends its turn once. The other checks that with no coolant it still ends its turn
 * without overheating. xUnit makes a new instance for each test and calls Dispose after it,
 * tearing the battle down.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MechAITests : System.IDisposable
{
    /// <summary>
    /// Set by each test; Dispose relies on it having been built.
    /// </summary>
    Battle battle;

    // the battle left as BattleFlowNode leaves it
    public void Dispose()
    {
        battle.EnemyAI.CleanUp();
        battle.Player.CleanUp();
        battle.Enemy.CleanUp();
        MechBattleController.Instance.OnExitFromBattle();
    }

    /// The player's and the enemy's mech of the tutorial battle, built as MissionFlowController.SetupPlayerMech and
    /// BattleFlowNode.CreateEnemyMech / StartNextBattleRound build them, and the enemy's AI
    class Battle
    {
        public MissionFlowController.MechComponents Player = new MissionFlowController.MechComponents();
        public MissionFlowController.MechComponents Enemy = new MissionFlowController.MechComponents();
        public MechAIManager EnemyAI;
        /// <summary>
        /// Raised only by the listeners PlayEnemyTurn adds.
        /// </summary>
        public int EnemyMatches, EnemyTurnsEnded;

        public Battle()
        {
            GameData.LoadCampaign();
            MechBattleController.Instance.OnMissionStart();
            WorldViewManager worldView = new GameObject("WorldView").AddComponent<WorldViewManager>();
            worldView.InitWorldView(null);
            // The enemy is the first enemy of the tutorial mission's first battle node.
            BattleFlowNode.EnemyMechData enemyToSpawn = CampaignData.CurrentCampaign.CampaignPhases.TutorialMissionDefinition.FlowNodes.OfType<BattleFlowNode>().First().EnemyMechsToSpawn[0];

            Build(Player, MechData.CreateNewMechFromMechBlueprint(CampaignData.CurrentCampaign.PlayableMechs[0].MechBlueprint), worldView.AddMechToPlayerWorldView);
            Build(Enemy, MechData.CreateNewMechFromMechBlueprint(enemyToSpawn.EnemyMechBlueprint, 1), worldView.AddMechToEnemyWorldView);
            // The AI drives the enemy's controller and world mech, with the personality the battle
            // node specifies.
            EnemyAI = new MechAIManager(Enemy.MechController, Enemy.WorldMech, enemyToSpawn.EnemyAIPersonality);

            // The battle is entered only after both mechs are built. Opponents and the AI's target
            // are set before the combatants are named and the battle is unpaused.
            MechBattleController.Instance.OnEnterBattle();
            Enemy.WorldMech.SetMechAsFocus();
            Player.WorldMech.SetOpponentMech(Enemy.WorldMech);
            Enemy.WorldMech.SetOpponentMech(Player.WorldMech);
            EnemyAI.SetOpponentMechData(Player.MechData);
            MechBattleController.Instance.SetBattleCombatants(Player.MechData.MechUniqueID, Enemy.MechData.MechUniqueID);
            MechBattleController.Instance.UnpauseBattleToChangeEnemy();
        }

        static void Build(MissionFlowController.MechComponents mech, MechData data, System.Func<MechData, Vector2, WorldMechManager> addToWorldView)
        {
            mech.MechData = data;
            mech.WorldMech = addToWorldView(data, Vector2.zero);
            // Each mech gets its own grid of the campaign's size, owned by that mech's ID.
            mech.MatchGrid = new MatchGrid(CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeX, CampaignData.CurrentCampaign.CampaignGameSettings.GridSizeY, data.MechUniqueID);
            mech.MechController = new MechController(data, mech.WorldMech);
            // Called once all four parts are assigned.
            mech.InitComponents();
        }

        /// The player's turn (the camera pans to the enemy meanwhile), then the enemy's, with its AI updated each frame as BattleFlowNode does
        public void PlayEnemyTurn()
        {
            // Events from the player's side are counted as 0, so only the enemy's grid and turn
            // ends add up.
            EventManager.Instance.AddListener<OnMatchGridNodeMatchEndEvent>(e => EnemyMatches += (e.MatchGridEventOwner == Enemy.MatchGrid) ? 1 : 0);
            EventManager.Instance.AddListener<OnTurnEndEvent>(e => EnemyTurnsEnded += (e.IdOfMechEndingTurn == Enemy.MechData.MechUniqueID) ? 1 : 0);

            MechBattleController.Instance.StartNextTurn();
            // The player's sixty frames pass with no input, then the turn is ended by hand.
            for (int frame = 0; frame < 60; frame++)
            {
                EngineLoop.RunFrame();
            }
            MechBattleController.Instance.EndTurn();
            MechBattleController.Instance.StartNextTurn();

            // The loop stops at the enemy's first turn end, at the end of the battle, or after
            // 2000 frames, so a stalled AI cannot hang the test.
            for (int frame = 0; frame < 2000 && MechBattleController.Instance.BattleInProgress && EnemyTurnsEnded == 0; frame++)
            {
                EnemyAI.UpdateAI();
                EngineLoop.RunFrame();
            }
            // If this extra update ended another turn, EnemyTurnsEnded would be 2 and the assert
            // of 1 would fail.
            EnemyAI.UpdateAI(); // not its turn any more: nothing
        }
    }

    [Fact]
    public void OnItsTurnTheEnemyMatchesOnItsGridFiresAtThePlayerAndEndsItsTurnOnce()
    {
        battle = new Battle();
        // Exactly weapon A's ammo usage, so one weapon A shot is affordable from the turn's start.
        battle.Enemy.MechData.Mech_CurrentAmmoAmount = battle.Enemy.MechData.WeaponASubsystem_AmmoUsage; // left from an earlier turn, whatever its matches give
        int playerHealth = battle.Player.MechData.Mech_CurrentHealth;

        battle.PlayEnemyTurn();
        Assert.Equal(1, battle.EnemyTurnsEnded);
        Assert.True(battle.EnemyMatches > 0);
        // A drop in health shows that at least one attack landed.
        Assert.True(battle.Player.MechData.Mech_CurrentHealth < playerHealth);
    }

    [Fact]
    public void WithoutTheCoolantForItTheEnemyFiresNothingThatWouldOverheatItAndStillEndsItsTurn()
    {
        battle = new Battle();
        // With no coolant and coolant nodes unmatchable, the enemy cannot gain coolant this turn.
        // It is given the ammo for both weapons and the energy for shield and movement, so it has
        // more to spend than it can cool.
        battle.Enemy.MechData.Mech_CurrentCoolantAmount = 0;
        battle.Enemy.MatchGrid.SetIfCanMatchNodeOfType(MatchGrid.NodeType.Coolant, false); // as a ChangeMatchGridDataFlowNode does
        battle.Enemy.MechData.Mech_CurrentAmmoAmount = battle.Enemy.MechData.WeaponASubsystem_AmmoUsage + battle.Enemy.MechData.WeaponBSubsystem_AmmoUsage;
        battle.Enemy.MechData.Mech_CurrentEnergyAmount = battle.Enemy.MechData.ShieldSubsystem_EnergyUsage + battle.Enemy.MechData.MovementSubsystem_EnergyUsage;
        int overheats = 0;
        // Only overheats of the enemy's mech are counted.
        EventManager.Instance.AddListener<OnMechOverheatsEvent>(e => overheats += (e.IdOfMechOverheating == battle.Enemy.MechData.MechUniqueID) ? 1 : 0);

        battle.PlayEnemyTurn();
        Assert.Equal(1, battle.EnemyTurnsEnded);
        Assert.Equal(0, overheats);
    }
}
