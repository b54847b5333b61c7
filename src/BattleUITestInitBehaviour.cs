/*
 * Builds a self-contained battle test on Awake. It creates two mechs from the same blueprint and
 * wraps each in a controller. It then hands both to the scene's BattleUI and registers them with
 * the battle controller singleton.
 */
using UnityEngine;

public class BattleUITestInitBehaviour : MonoBehaviour
{
    public MechBlueprint BlueprintToUse;

    public MechData PlayerMechData { get; private set; }
    public MechController PlayerMechController { get; private set; }

    public MechData EnemyMechData { get; private set; }
    public MechController EnemyMechController { get; private set; }

    void Awake()
    {
        // setup data
        PlayerMechData = MechData.CreateNewMechFromMechBlueprint(BlueprintToUse);
        PlayerMechController = new MechController(PlayerMechData, this);

        // The enemy is built from BlueprintToUse as well, so both sides start from the same
        // blueprint.
        EnemyMechData = MechData.CreateNewMechFromMechBlueprint(BlueprintToUse);
        EnemyMechController = new MechController(EnemyMechData, this);

        // setup UI
        GameObject battleUIObj = GameObject.Find("BattleUI");
        BattleUIController battleUIController = battleUIObj.GetComponent<BattleUIController>();
        battleUIController.InitBattleUIController(null);
        battleUIController.SetPlayerData(PlayerMechData, PlayerMechController, null, null);
        battleUIController.SetEnemyData(EnemyMechData, EnemyMechController, null, null);
        battleUIController.ShowBattleUI(true);

        // setup battle logic
        MechBattleController.Instance.SetBattleCombatants(PlayerMechData.MechUniqueID, EnemyMechData.MechUniqueID);
        MechBattleController.Instance.OnEnterBattle();
    }
}
