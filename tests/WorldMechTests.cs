/*
 * Checks a mech placed in the world view: it keeps the MechData it was given and its start
 * position, and it moves by whatever its rig's animator reports as root motion each frame. It also
 * plays its opponent's weapon impact effect at its shield hit point when a shot event names it.
 * Both mechs come from the loaded campaign: the player's from the first playable blueprint, and
 * the enemy's from the tutorial mission's first battle.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldMechTests
{
    [Fact]
    public void AMechAddedToTheWorldViewHoldsItsDataMovesByRootMotionAndShowsItsOpponentsShotsHittingIt()
    {
        GameData.LoadCampaign();
        WorldViewManager worldView = new GameObject("WorldView").AddComponent<WorldViewManager>();
        worldView.InitWorldView(null);
        BattleFlowNode battle = CampaignData.CurrentCampaign.CampaignPhases.TutorialMissionDefinition.FlowNodes.OfType<BattleFlowNode>().First();
        MechData playerData = MechData.CreateNewMechFromMechBlueprint(CampaignData.CurrentCampaign.PlayableMechs[0].MechBlueprint);
        MechData enemyData = MechData.CreateNewMechFromMechBlueprint(battle.EnemyMechsToSpawn[0].EnemyMechBlueprint);

        WorldMechManager player = worldView.AddMechToPlayerWorldView(playerData, new Vector2(-10f, 0f));
        WorldMechManager enemy = worldView.AddMechToEnemyWorldView(enemyData, Vector2.zero);
        EngineLoop.RunFrame();
        // Same instance, not an equal copy.
        Assert.Same(playerData, player.WorldMechData);
        Assert.Equal(new Vector2(-10f, 0f), player.MechWorldPos);

        // the rig's animator moves the mech by its root motion, once a frame
        GameUtils.FindChildOfTransformRecursive(player.transform, "Rig").GetComponent<Animator>().deltaPosition = new Vector3(2f, 0.5f, 0f);
        // Root motion (2, 0.5, 0) added to (-10, 0) gives (-8, 0.5); the z part is dropped from
        // the 2D world position.
        EngineLoop.RunFrame();
        Assert.Equal(new Vector2(-8f, 0.5f), player.MechWorldPos);

        // a shot of the opponent it was given lands on its shield hit point
        player.SetOpponentMech(enemy);
        EventManager.Instance.FireEvent(new OnStartShotOnMechEvent(playerData.MechUniqueID, MechData.MechSubsystem.WeaponA, enemyData.WeaponASubsystem_Definition, MechData.MechSubsystem.Shield, false, true));
        Vector3 hitPoint = GameUtils.FindChildOfTransformRecursive(player.transform, "ShieldSubsystemHitPoint").position;
        // The effect's name starts with the impact prefab's name, as the names of instantiated
        // copies do, and it sits at the hit point with z 10 less.
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.isPlaying && p.name.StartsWith(enemyData.WeaponASubsystem_Definition.ImpactParticleSystemPrefab.name) &&
            p.transform.position.Equals(new Vector3(hitPoint.x, hitPoint.y, hitPoint.z - 10f)));
    }
}
