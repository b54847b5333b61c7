/*
 * Keeps a shake offset for each of five screen groups: each view, each mech HUD and the center
 * HUD. Battle and match events reach it through EventManager listeners registered in the
 * constructor, and these call SetGroupShaking to start or strengthen a group. Update, called by
 * its owner each frame, moves each active group to a random point within its intensity radius and
 * decays the intensity linearly. Other code reads the result through GetShakeForGroup. The single
 * instance is built in the static constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShakeManager
{
    /// <summary>
    /// The numeric values index shakeGroupData, so they must stay contiguous from 0, with
    /// TotalShakeGroups last.
    /// </summary>
    public enum ShakeGroupID
    {
        PlayerView = 0,
        EnemyView = 1,
        PlayerMechHud = 2,
        EnemyMechHud = 3,
        CenterHud = 4,

        // always the last item in the List. Used to get the total number of shake groups easily.
        TotalShakeGroups,
    }

    public static ShakeManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// An idle group has its decay reset so the new rate applies as given. A group that is already
    /// shaking keeps the larger of old and new for both values. Example: a group at intensity 2.0
    /// with decay 8 that receives (4.1, 5) becomes 4.1 with decay 8; an idle group receiving (4.1,
    /// 5) gets 4.1 with decay 5.
    /// </summary>
    public void SetGroupShaking(ShakeGroupID groupID, float startingShakeIntensity, float shakeDecayPerSecond)
    {
        if (shakeGroupData[(int)groupID].shakeIntensity <= 0.0f) shakeGroupData[(int)groupID].shakeDecayPerSecond = 0.0f;
        shakeGroupData[(int)groupID].shakeIntensity = Mathf.Max(startingShakeIntensity, shakeGroupData[(int)groupID].shakeIntensity);
        shakeGroupData[(int)groupID].shakeDecayPerSecond = Mathf.Max(shakeDecayPerSecond, shakeGroupData[(int)groupID].shakeDecayPerSecond);
    }

    public void ResetGroup(ShakeGroupID groupID)
    {
        shakeGroupData[(int)groupID].shakeX = 0.0f;
        shakeGroupData[(int)groupID].shakeY = 0.0f;
        shakeGroupData[(int)groupID].shakeIntensity = 0.0f;
        shakeGroupData[(int)groupID].shakeDecayPerSecond = 0.0f;
    }

    /// <summary>
    /// Returns the offset computed by the last Update, which is zero once the group has gone idle.
    /// </summary>
    public Vector2 GetShakeForGroup(ShakeGroupID groupID)
    {
        return new Vector2(shakeGroupData[(int)groupID].shakeX, shakeGroupData[(int)groupID].shakeY);
    }

    /// <summary>
    /// Removes the three listeners added in the constructor.
    /// </summary>
    ~ShakeManager()
    {
        EventManager.Instance.RemoveListener<OnMatchGridNodeJustStartedConsumingEvent>(OnMatchGridNodeJustStartedConsumingTriggered);
        EventManager.Instance.RemoveListener<OnMechWeaponFiresShotEvent>(OnMechOffensiveSubsystemFiresShotEventTriggered);
        EventManager.Instance.RemoveListener<OnAttackHitsMechEvent>(OnAttackHitsMechEventTriggered);

    }

    /// <summary>
    /// Every group starts at rest before any event can arrive.
    /// </summary>
    private ShakeManager()
    {
        for (int i = 0; i < (int)ShakeGroupID.TotalShakeGroups; ++i)
        {
            ResetGroup((ShakeGroupID)i);
        }

        EventManager.Instance.AddListener<OnMatchGridNodeJustStartedConsumingEvent>(OnMatchGridNodeJustStartedConsumingTriggered);
        EventManager.Instance.AddListener<OnMechWeaponFiresShotEvent>(OnMechOffensiveSubsystemFiresShotEventTriggered);
        EventManager.Instance.AddListener<OnAttackHitsMechEvent>(OnAttackHitsMechEventTriggered);
    }

    /// <summary>
    /// Example: intensity 4.1, decay 8 and deltaTime 0.1 give an offset of up to 4.1 this frame and
    /// 3.3 next time. The decay is applied after the offset, so the last active frame still shakes.
    /// </summary>
    public void Update(float deltaTime)
    {
        if (Time.timeScale <= 0.0f) // NOTE: dividing by zero was previously causing repeated NaNs in shakeGroupData after a time freeze tilt was activated.
        {
            // While time is frozen, offsets keep their last values.
            return;
        }

        for (int i = 0; i < (int)ShakeGroupID.TotalShakeGroups; ++i)
        {
            if (shakeGroupData[i].shakeIntensity > 0.0f)
            {
                //move element to a random point inside our unit circle.
                Vector2 rand = UnityEngine.Random.insideUnitCircle;
                shakeGroupData[i].shakeX = rand.x * shakeGroupData[i].shakeIntensity;
                shakeGroupData[i].shakeY = rand.y * shakeGroupData[i].shakeIntensity;

                shakeGroupData[i].shakeIntensity = Mathf.Max(shakeGroupData[i].shakeIntensity - (shakeGroupData[i].shakeDecayPerSecond * deltaTime), 0.0f);
            }
            else
            {
                shakeGroupData[i].shakeX = 0.0f;
                shakeGroupData[i].shakeY = 0.0f;
            }
        }
    }

    private void OnMatchGridNodeJustStartedConsumingTriggered(OnMatchGridNodeJustStartedConsumingEvent e)
    {
        // Uses fixed values for the center HUD: intensity 4.1 decaying at 8 per second, which
        // lasts about 0.51 s.
        SetGroupShaking(ShakeGroupID.CenterHud, 4.1f, 8.0f);
    }

    private void OnMechOffensiveSubsystemFiresShotEventTriggered(OnMechWeaponFiresShotEvent e)
    {
        // Firing shakes the HUD and view of the side that fired; any other mech ID is ignored.
        if (e.IdOfMechThatFiredInBattle == MechBattleController.IdOfMechInBattleEnum.PlayerMech)
        {
            SetGroupShaking(ShakeGroupID.PlayerMechHud, e.WeaponFired.OnFireHudShakeIntensity, e.WeaponFired.OnFireHudShakeDecayPerSecond);
            SetGroupShaking(ShakeGroupID.PlayerView, e.WeaponFired.OnFireCameraShakeIntensity, e.WeaponFired.OnFireCameraShakeDecayPerSecond);
        }
        else if (e.IdOfMechThatFiredInBattle == MechBattleController.IdOfMechInBattleEnum.EnemyMech)
        {
            SetGroupShaking(ShakeGroupID.EnemyMechHud, e.WeaponFired.OnFireHudShakeIntensity, e.WeaponFired.OnFireHudShakeDecayPerSecond);
            SetGroupShaking(ShakeGroupID.EnemyView, e.WeaponFired.OnFireCameraShakeIntensity, e.WeaponFired.OnFireCameraShakeDecayPerSecond);
        }
    }

    private void OnAttackHitsMechEventTriggered(OnAttackHitsMechEvent e)
    {
        // A hit shakes the side that was hit, using the weapon's on-hit values.
        if (e.IdOfMechHitInBattle == MechBattleController.IdOfMechInBattleEnum.PlayerMech)
        {
            SetGroupShaking(ShakeGroupID.PlayerMechHud, e.WeaponFiredAtMech.OnHitHudShakeIntensity, e.WeaponFiredAtMech.OnHitHudShakeDecayPerSecond);
            SetGroupShaking(ShakeGroupID.PlayerView, e.WeaponFiredAtMech.OnHitCameraShakeIntensity, e.WeaponFiredAtMech.OnHitCameraShakeDecayPerSecond);
        }
        else if (e.IdOfMechHitInBattle == MechBattleController.IdOfMechInBattleEnum.EnemyMech)
        {
            SetGroupShaking(ShakeGroupID.EnemyMechHud, e.WeaponFiredAtMech.OnHitHudShakeIntensity, e.WeaponFiredAtMech.OnHitHudShakeDecayPerSecond);
            SetGroupShaking(ShakeGroupID.EnemyView, e.WeaponFiredAtMech.OnHitCameraShakeIntensity, e.WeaponFiredAtMech.OnHitCameraShakeDecayPerSecond);
        }
    }

    /// <summary>
    /// ShakeGroup is a struct, so code writes through shakeGroupData[i] directly; writing to a copy
    /// in a local would leave the array unchanged.
    /// </summary>
    private struct ShakeGroup
    {
        public float shakeX;
        public float shakeY;
        public float shakeIntensity;
        public float shakeDecayPerSecond;
    }
    private static readonly ShakeManager instance;
    /// <summary>
    /// One entry for each group ID below TotalShakeGroups.
    /// </summary>
    private ShakeGroup[] shakeGroupData = new ShakeGroup[(int)ShakeGroupID.TotalShakeGroups];

    static ShakeManager()
    {
        ShakeManager.instance = new ShakeManager();
    }
}
