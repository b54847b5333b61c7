using UnityEngine;

/// <summary>
/// A mech in the world (a battle world view side, or the hangar with no side). Builds the mech's layout, animator and particle
/// controllers from its data, moves it by the animator's root motion and plays the visuals of its own battle events.
/// </summary>
public class WorldMechManager : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Position of the mech in its world side (the side places the mech object relative to its camera from this)
    /// </summary>
    public Vector2 MechWorldPos { get; set; }

    public MechData WorldMechData { get; private set; }

    public MechAnimatorBase MechAnimator { get; private set; }

    public MechDeathParticleController MechDeathParticleController { get; private set; }

    /// <summary>
    /// Set while an outside caller drives the walk speed of the animator (walk-ons and the like)
    /// </summary>
    public bool OverrideMechWalkingAnimations { get; set; }

    /// <summary>
    /// Is the mech rotated to face right (player side and hangar)?
    /// </summary>
    public bool IsMechFlipped
    {
        get { return MechLayout.MechLayoutFlipped; }
    }

    /// <summary>
    /// Lets the animator take over the sprite fading and the death visuals (rubble does)
    /// </summary>
    public bool OverrideMechSpriteFading
    {
        get { return MechLayout.OverrideMechSpriteFading; }
        set { MechLayout.OverrideMechSpriteFading = value; }
    }

    /// <summary>
    /// The world view side this mech is in, null in the hangar
    /// </summary>
    private WorldViewSideController Side { get; set; }

    private MechLayoutController MechLayout { get; set; }

    /// <summary>
    /// The bone the shield and death particles are put on
    /// </summary>
    private Transform MainParticleBone { get; set; }

    private MechImpactParticleController MechImpactParticleController { get; set; }
    private MechShieldParticleController MechShieldParticleController { get; set; }

    /// <summary>
    /// Weapon A, weapon B, auxiliary A-D (null where the weapon prefab has none)
    /// </summary>
    private MechWeaponParticleController[] WeaponParticleControllers = new MechWeaponParticleController[6];

    /// <summary>
    /// Weapon A, weapon B, shield, movement (the order of MechData.MechSubsystem)
    /// </summary>
    private MechSystemDamageParticleController[] SystemDamageParticleControllers = new MechSystemDamageParticleController[4];

    private bool MechIsDead { get; set; }

    #endregion

    #region Api

    /// <summary>
    /// Builds the mech for this data: layout (rig, weapons, sprites), animator and particles. side is null in the hangar.
    /// </summary>
    public void InitWorldMech(WorldViewSideController side, MechData mechData)
    {
        Side = side;
        WorldMechData = mechData;

        MechLayout = gameObject.AddComponent<MechLayoutController>();
        MechLayout.SetNewMechLayout(mechData);

        MechAnimator = MechLayout.MechSkeletonRoot.GetComponent<MechAnimatorBase>();
        MechAnimator.InitAnimator(mechData.Mech_Chassis, this);
        MechAnimator.SetRootMotionRecievedDelegate(OnRootMotionRecieved);

        InitParticleControllers();

        EventManager.Instance.AddListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.AddListener<OnMechWeaponChargingShotEvent>(OnMechWeaponChargingShot);
        EventManager.Instance.AddListener<OnMechWeaponFiresShotEvent>(OnMechWeaponFiresShot);
        EventManager.Instance.AddListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);
        EventManager.Instance.AddListener<OnStartShotOnMechEvent>(OnStartShotOnMech);
        EventManager.Instance.AddListener<OnMechDefensiveSubsystemLevelChangedEvent>(OnMechDefensiveSubsystemLevelChanged);
        EventManager.Instance.AddListener<OnMechSubsystemHealthChangedEvent>(OnMechSubsystemHealthChanged);
        EventManager.Instance.AddListener<OnMechSubsystemChangedEvent>(OnMechSubsystemChanged);
        EventManager.Instance.AddListener<OnMechActiveAbilityChangedEvent>(OnMechActiveAbilityChanged);
    }

    /// <summary>
    /// Gives the impact particles the opponent's weapons, shown at this mech's hit points
    /// </summary>
    public void SetOpponentMech(WorldMechManager opponentMech)
    {
        MechData opponentData = opponentMech.WorldMechData;
        MechImpactParticleController.SetImpactParticleData(IsMechFlipped, opponentData.WeaponASubsystem_Definition, opponentData.WeaponBSubsystem_Definition,
            GetAuxWeaponDefinition(opponentData, 0), GetAuxWeaponDefinition(opponentData, 1), GetAuxWeaponDefinition(opponentData, 2), GetAuxWeaponDefinition(opponentData, 3),
            FindHitPoint(MechChassisDefinition.WeaponHitPointID.WeaponASubsystemHitPoint), FindHitPoint(MechChassisDefinition.WeaponHitPointID.WeaponBSubsystemHitPoint),
            FindHitPoint(MechChassisDefinition.WeaponHitPointID.ShieldSubsystemHitPoint), FindHitPoint(MechChassisDefinition.WeaponHitPointID.MovementSubsystemHitPoint));
    }

    public void SetMechAsFocus()
    {
        if (Side != null)
        {
            Side.SetCurrentMechFocus(this);
        }
    }

    public Camera GetWorldCameraForMech()
    {
        return (Side != null) ? Side.WorldCamera : null;
    }

    /// <summary>
    /// Leaves an object (a fired shot, an explosion) in the world at worldPos, so it no longer moves with the mech
    /// </summary>
    public void AddObjectToMechWorldView(GameObject otherWorldObject, Vector2 worldPos)
    {
        if (Side != null)
        {
            Side.AddNewOtherWorldObject(otherWorldObject, worldPos);
        }
    }

    /// <summary>
    /// Plays a sound panned to the side of the screen this mech is on
    /// </summary>
    public void PlaySoundWithPanning(string masterAudioGroup)
    {
        PlaySoundResult result = SoundSettings.PlaySound(masterAudioGroup);
        if (result != null && result.ActingVariation != null && Side != null)
        {
            result.ActingVariation.VarAudio.pan = Side.IsLeftWorldView ? -0.5f : 0.5f;
        }
    }

    /// <summary>
    /// The animator events every rig raises
    /// </summary>
    public void HandleCommonAnimationEvents(string eventName)
    {
        switch (eventName)
        {
            case "StartedMoving":
            case "EndedMoving":
                PlaySoundWithPanning(WorldMechData.Mech_Chassis.IdleMovingTransitionEngineSoundName);
                break;

            case "DeathAnimFinished":
                if (!OverrideMechSpriteFading) // an animator that took over the death visuals fires its own explosions
                {
                    FireDeathExplosion();
                }
                break;
        }
    }

    #endregion

    #region Unity

    private void Update()
    {
        bool mechDead = WorldMechData.Mech_CurrentHealth <= 0;
        MechAnimator.SetMechDead(mechDead); // the boss animators delay the death, so they are told every frame

        if (mechDead && !MechIsDead)
        {
            MechLayout.SwitchToDamagedSprites();
            PlaySoundWithPanning(WorldMechData.Mech_Chassis.DeathSoundSequenceName);
        }

        MechIsDead = mechDead;

        // the mech walks while its drives are engaged
        if (!OverrideMechWalkingAnimations)
        {
            MechAnimator.SetMechWalkSpeed(WorldMechData.Mech_IsMechMoving ? (float)WorldMechData.Mech_CurrentMovementLevel / WorldMechData.MovementSubsystem_NumMovementLevels : 0f);
        }
    }

    private void OnDestroy()
    {
        if (WorldMechData == null)
        {
            return;
        }

        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.RemoveListener<OnMechWeaponChargingShotEvent>(OnMechWeaponChargingShot);
        EventManager.Instance.RemoveListener<OnMechWeaponFiresShotEvent>(OnMechWeaponFiresShot);
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);
        EventManager.Instance.RemoveListener<OnStartShotOnMechEvent>(OnStartShotOnMech);
        EventManager.Instance.RemoveListener<OnMechDefensiveSubsystemLevelChangedEvent>(OnMechDefensiveSubsystemLevelChanged);
        EventManager.Instance.RemoveListener<OnMechSubsystemHealthChangedEvent>(OnMechSubsystemHealthChanged);
        EventManager.Instance.RemoveListener<OnMechSubsystemChangedEvent>(OnMechSubsystemChanged);
        EventManager.Instance.RemoveListener<OnMechActiveAbilityChangedEvent>(OnMechActiveAbilityChanged);
    }

    #endregion

    #region Setup

    private void InitParticleControllers()
    {
        MechChassisDefinition chassis = WorldMechData.Mech_Chassis;

        MechImpactParticleController = gameObject.AddComponent<MechImpactParticleController>();
        MechShieldParticleController = gameObject.AddComponent<MechShieldParticleController>();
        MechDeathParticleController = gameObject.AddComponent<MechDeathParticleController>();

        MainParticleBone = GameUtils.FindChildOfTransformRecursive(transform, chassis.ChassisMainParticleParentBone);
        if (MainParticleBone != null)
        {
            ShieldSubsystemDefinition shield = WorldMechData.ShieldSubsystem_Definition;
            if (shield != null)
            {
                MechShieldParticleController.InitShieldParticleController(MainParticleBone, IsMechFlipped, shield.ShieldActivateParticleEffect, shield.ShieldSustainedParticleEffect, shield.ShieldHitParticleEffect);
            }

            MechDeathParticleController.InitDeathParticleController(MainParticleBone, IsMechFlipped, this, chassis.DeathExplosionPrefab);
        }

        InitSystemDamageParticles(MechData.MechSubsystem.WeaponA, MechChassisDefinition.WeaponHitPointID.WeaponASubsystemHitPoint, chassis.WeaponAHalfDamageParticles, chassis.WeaponADestroyedParticles);
        InitSystemDamageParticles(MechData.MechSubsystem.WeaponB, MechChassisDefinition.WeaponHitPointID.WeaponBSubsystemHitPoint, chassis.WeaponBHalfDamageParticles, chassis.WeaponBDestroyedParticles);
        InitSystemDamageParticles(MechData.MechSubsystem.Shield, MechChassisDefinition.WeaponHitPointID.ShieldSubsystemHitPoint, chassis.ShieldHalfDamageParticles, chassis.ShieldDestroyedParticles);
        InitSystemDamageParticles(MechData.MechSubsystem.Movement, MechChassisDefinition.WeaponHitPointID.MovementSubsystemHitPoint, chassis.EvasionHalfDamageParticles, chassis.EvasionDestroyedParticles);

        MechLayout.FindMechWeaponParticleControllers(out WeaponParticleControllers[0], out WeaponParticleControllers[1], out WeaponParticleControllers[2],
            out WeaponParticleControllers[3], out WeaponParticleControllers[4], out WeaponParticleControllers[5]);

        InitWeaponParticles(WeaponParticleControllers[0], WorldMechData.WeaponASubsystem_Definition);
        InitWeaponParticles(WeaponParticleControllers[1], WorldMechData.WeaponBSubsystem_Definition);
        for (int i = 0; i < 4; i++)
        {
            InitWeaponParticles(WeaponParticleControllers[2 + i], GetAuxWeaponDefinition(WorldMechData, i));
        }
    }

    private void InitSystemDamageParticles(MechData.MechSubsystem subsystem, MechChassisDefinition.WeaponHitPointID hitPointID, GameObject halfDamagePrefab, GameObject destroyedPrefab)
    {
        MechSystemDamageParticleController controller = gameObject.AddComponent<MechSystemDamageParticleController>();
        SystemDamageParticleControllers[(int)subsystem] = controller;

        GameObject hitPoint = FindHitPoint(hitPointID);
        if (hitPoint != null)
        {
            controller.InitSystemDamageParticleController(hitPoint.transform, hitPoint.transform, IsMechFlipped, halfDamagePrefab, destroyedPrefab);
        }
    }

    private void InitWeaponParticles(MechWeaponParticleController controller, WeaponSubsystemDefinition weaponDefinition)
    {
        if (controller != null)
        {
            controller.InitWeaponParticleController(weaponDefinition, IsMechFlipped, this);
        }
    }

    #endregion

    #region Battle Events

    private void OnMechWeaponSubsystemActivated(OnMechWeaponSubsystemActivatedEvent e)
    {
        if (e.IdOfMechBeginingToFired == WorldMechData.MechUniqueID && IsArmWeapon(e.IdOfSubsystemThatFired))
        {
            MechAnimator.SetWeaponFiring(e.IdOfSubsystemThatFired, true);
        }
    }

    private void OnMechWeaponChargingShot(OnMechWeaponChargingShotEvent e)
    {
        if (e.IdOfMechChargingShot != WorldMechData.MechUniqueID)
        {
            return;
        }

        MechWeaponParticleController controller = GetWeaponParticleController(e.IDOfSubsystemChargingShot);
        if (controller != null)
        {
            controller.OnMechWeaponChargingShot();
        }

        PlaySoundWithPanning(e.WeaponChargingShot.OnWeaponChargingSoundName);
    }

    private void OnMechWeaponFiresShot(OnMechWeaponFiresShotEvent e)
    {
        if (e.IdOfMechThatFired != WorldMechData.MechUniqueID)
        {
            return;
        }

        if (IsArmWeapon(e.IdOfSubsystemThatFired))
        {
            MechAnimator.TriggerWeaponShotFired(e.IdOfSubsystemThatFired);
        }

        MechWeaponParticleController controller = GetWeaponParticleController(e.IdOfSubsystemThatFired);
        if (controller != null)
        {
            controller.OnMechWeaponFiresShot();
        }

        PlaySoundWithPanning(e.WeaponFired.OnWeaponFireSoundName);
    }

    private void OnMechWeaponSubsystemFinishedActivating(OnMechWeaponSubsystemFinishedActivatingEvent e)
    {
        if (e.IdOfMechFinishedFiring == WorldMechData.MechUniqueID && IsArmWeapon(e.IdOfSubsystemThatFired))
        {
            MechAnimator.SetWeaponFiring(e.IdOfSubsystemThatFired, false);
        }
    }

    /// <summary>
    /// A shot reaches this mech: impact (or miss) particles, the hit animation and the shield flare
    /// </summary>
    private void OnStartShotOnMech(OnStartShotOnMechEvent e)
    {
        if (e.IdOfMechBeenShotAt != WorldMechData.MechUniqueID)
        {
            return;
        }

        MechImpactParticleController.StartImpactEffect(e.IDOfWeaponSubsystemFiredAtMech, e.SubsystemBeenShotAt, e.ShotHitTarget);

        if (e.ShotHitTarget)
        {
            MechAnimator.TriggerMechHitAnimation(e.SubsystemBeenShotAt);
            MechShieldParticleController.OnShieldsHit();
            PlaySoundWithPanning(e.WeaponFiredAtMech.OnWeaponImpactSoundName);
        }
        else
        {
            PlaySoundWithPanning(e.WeaponFiredAtMech.OnWeaponMissSoundName);
        }
    }

    private void OnMechDefensiveSubsystemLevelChanged(OnMechDefensiveSubsystemLevelChangedEvent e)
    {
        if (e.MechID != WorldMechData.MechUniqueID || e.DefensiveSystemChanged != MechData.MechSubsystem.Shield)
        {
            return;
        }

        ShieldSubsystemDefinition shield = WorldMechData.ShieldSubsystem_Definition;
        if (e.NewLevel == 0)
        {
            MechShieldParticleController.StopShieldParticleSystem();
            PlaySoundWithPanning(shield.OnShieldsDeactivateSoundGroupName);
        }
        else if (e.OldLevel == 0)
        {
            MechShieldParticleController.StartShieldParticleSystem();
            PlaySoundWithPanning(shield.OnShieldsActivateSoundGroupName);
        }
        else if (e.NewLevel > e.OldLevel)
        {
            MechShieldParticleController.OnShieldLevelIncrease();
            PlaySoundWithPanning(shield.OnShieldsIncreaseSoundGroupName);
        }
    }

    /// <summary>
    /// Sparks under half health, fire when destroyed, both go out when repaired
    /// </summary>
    private void OnMechSubsystemHealthChanged(OnMechSubsystemHealthChangedEvent e)
    {
        if (e.MechID != WorldMechData.MechUniqueID)
        {
            return;
        }

        MechSystemDamageParticleController controller = SystemDamageParticleControllers[(int)e.MechSubsystem];
        float halfHealth = e.MaxHealth * 0.5f;

        if (e.NewHealth < halfHealth && e.OldHealth >= halfHealth)
        {
            controller.OnSystemReachedHalfDamage();
            PlaySoundWithPanning(WorldMechData.Mech_Chassis.SubsytemSparkingSound);
        }
        else if (e.NewHealth >= halfHealth && e.OldHealth < halfHealth)
        {
            controller.OnSystemRepairedFromHalfDamage();
        }

        if (e.NewHealth == 0 && e.OldHealth > 0)
        {
            controller.OnSystemDestroyed();
            PlaySoundWithPanning(WorldMechData.Mech_Chassis.SubsytemOnFireSound);
        }
        else if (e.NewHealth > 0 && e.OldHealth == 0)
        {
            controller.OnSystemRepairedFromDestroyed();
        }
    }

    /// <summary>
    /// New equipment (hangar): put the new weapons on the rig
    /// </summary>
    private void OnMechSubsystemChanged(OnMechSubsystemChangedEvent e)
    {
        if (e.MechID != WorldMechData.MechUniqueID)
        {
            return;
        }

        if (e.MechSubsystemChanged == MechData.MechSubsystem.WeaponA)
        {
            MechLayout.RefreshWeaponA();
        }
        else if (e.MechSubsystemChanged == MechData.MechSubsystem.WeaponB)
        {
            MechLayout.RefreshWeaponB();
        }
    }

    private void OnMechActiveAbilityChanged(OnMechActiveAbilityChangedEvent e)
    {
        if (e.MechID == WorldMechData.MechUniqueID)
        {
            MechLayout.RefreshAbilityAuxWeapons();
        }
    }

    #endregion

    #region Helpers

    private void OnRootMotionRecieved(Vector2 rootMotion)
    {
        MechWorldPos += rootMotion;
    }

    /// <summary>
    /// The explosion at the end of the death animation: particles left in the world, sound and shake of this side
    /// </summary>
    private void FireDeathExplosion()
    {
        MechChassisDefinition chassis = WorldMechData.Mech_Chassis;

        if (MainParticleBone != null && chassis.DeathExplosionPrefab != null)
        {
            MechDeathParticleController.FireDeathParticleSystem();
        }

        PlaySoundWithPanning(chassis.ExplosionSoundName);
        PlaySoundWithPanning(chassis.DeathExplosionSweatener);

        if (Side != null)
        {
            ShakeManager.Instance.SetGroupShaking(Side.IsLeftWorldView ? ShakeManager.ShakeGroupID.PlayerView : ShakeManager.ShakeGroupID.EnemyView, chassis.DeathExplosionCameraShakeIntensity, chassis.DeathExplosionCameraShakeDecayPerSecond);
            ShakeManager.Instance.SetGroupShaking(Side.IsLeftWorldView ? ShakeManager.ShakeGroupID.PlayerMechHud : ShakeManager.ShakeGroupID.EnemyMechHud, chassis.DeathExplosionHudShakeIntensity, chassis.DeathExplosionHudShakeDecayPerSecond);
        }
    }

    /// <summary>
    /// Only the arm weapons have firing animations (tank and boss animators throw for any other subsystem)
    /// </summary>
    private static bool IsArmWeapon(MechData.MechSubsystem subsystem)
    {
        return subsystem == MechData.MechSubsystem.WeaponA || subsystem == MechData.MechSubsystem.WeaponB;
    }

    /// <summary>
    /// The particle controller of a weapon, if that weapon has fire particles
    /// </summary>
    private MechWeaponParticleController GetWeaponParticleController(MechData.MechSubsystem weaponSubsystem)
    {
        int index = IsArmWeapon(weaponSubsystem) ? (int)weaponSubsystem : 2 + (weaponSubsystem - MechData.MechSubsystem.AuxA);
        MechWeaponParticleController controller = WeaponParticleControllers[index];
        return (controller != null && controller.OnFireParticleSystem != null) ? controller : null;
    }

    private static WeaponSubsystemDefinition GetAuxWeaponDefinition(MechData mechData, int abilityIndex)
    {
        AbilityDefinition ability = mechData.Mech_EquippedActiveAbilities[abilityIndex];
        return (ability != null) ? ability.AbilityAuxWeaponDef : null;
    }

    private GameObject FindHitPoint(MechChassisDefinition.WeaponHitPointID hitPointID)
    {
        Transform hitPoint = GameUtils.FindChildOfTransformRecursive(transform, hitPointID.ToString());
        return (hitPoint != null) ? hitPoint.gameObject : null;
    }

    #endregion
}
