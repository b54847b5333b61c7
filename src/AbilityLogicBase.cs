/*
 * Base class for mech abilities: subclasses fill in six abstract hooks, and the public methods
 * wrap them with shared bookkeeping. InitAbility stores the owner's references, clears the enemy
 * references, spawns stopped particle effects and then calls OnAbilityInit. SetEnemyData has to
 * follow before an ability with an above-enemy effect is activated or updated, because those paths
 * read the enemy fields. ActivateAbility and DeactivateAbility flip IsAbilityRunning, call the
 * hooks, and start, stop, register or unregister the effects with AbilityController. UpdateAbility
 * eases running effects toward their slots, and ShutdownAbility destroys the effects.
 */
using UnityEngine;
using System.Linq;

public abstract class AbilityLogicBase
{
    /// <summary>
    /// Pass label handed to the effect modifier hooks; the effects shown add flat amounts during
    /// AdditivePass and scale values during MultiplicativePass, doing nothing in the other pass.
    /// </summary>
    public enum AbilityFunctionPass
    {
        AdditivePass,
        MultiplicativePass,
    }

    public bool IsAbilityRunning { get; private set; }
    public int AbilityTurnCooldown { get; private set; }

    public bool CanAbilityBeActivated
    {
        // All three must hold: not running, cooldown exactly zero, and the subclass conditions.
        // ActivateAbility checks only IsAbilityRunning, so this gate applies only where a caller
        // reads it.
        get { return !IsAbilityRunning && AbilityTurnCooldown == 0 && CheckAbilityActivationConditions(); }
    }

    protected MechData OwnerMechData { get; set; }
    protected MatchGrid OwnerMatchGrid { get; set; }
    protected WorldMechManager OwnerWorldMech { get; set; }
    protected MechController OwnerMechController { get; set; }

    protected MechData EnemyMechData { get; set; }
    protected MatchGrid EnemyMatchGrid { get; set; }
    protected WorldMechManager EnemyWorldMech { get; set; }
    protected MechController EnemyMechController { get; set; }

    public ParticleSystem ActiveAbilityAboveMechParticleSystem { get; private set; }
    public ParticleSystem ActiveAbilityAboveEnemyMechParticleSystem { get; private set; }

    protected MechData.MechSubsystem SubsystemAbilityOwner { get; set; }

    protected AbilityDefinition ParentAbilityDefinition { get; private set; }

    /// <summary>
    /// Lets an ability modify the damage done by the weapons.
    /// </summary>
    public virtual void OnAbilityWeaponHit(MechData.MechSubsystem targetSubSystemOnEnemy, ref int damageDone, ref bool countAsHitOnMech, ref bool isNonDamageAttack)
    {

    }

    public void InitAbility(MechData ownerMechData, MatchGrid ownerMatchGrid, WorldMechManager owningMechWorldMech, MechController ownerMechController, AbilityDefinition parentAbilityDefinition)
    {
        IsAbilityRunning = false;

        OwnerMechData = ownerMechData;
        OwnerMatchGrid = ownerMatchGrid;
        OwnerWorldMech = owningMechWorldMech;
        OwnerMechController = ownerMechController;
        ParentAbilityDefinition = parentAbilityDefinition;

        // Enemy references are cleared on every init and stay null until SetEnemyData runs.
        EnemyMechData = null;
        EnemyMatchGrid = null;
        EnemyWorldMech = null;
        EnemyMechController = null;

        SubsystemAbilityOwner = MechData.MechSubsystem.NullSystem;

        // Unity's object truth test spawns the effect only when the definition assigns a prefab;
        // it is cleared and stopped so nothing shows until ActivateAbility plays it, and is
        // parented under the owner's Rig bone so it follows the mech.
        if (parentAbilityDefinition.AboveMechActiveParticleEffect)
        {
            GameObject effectGameObject = (GameObject) GameObject.Instantiate(parentAbilityDefinition.AboveMechActiveParticleEffect);
            ActiveAbilityAboveMechParticleSystem = effectGameObject.GetComponent<ParticleSystem>();

            ActiveAbilityAboveMechParticleSystem.Clear(true);
            ActiveAbilityAboveMechParticleSystem.Stop(true);

            Transform rigBone = GameUtils.FindChildOfTransformRecursive(OwnerWorldMech.transform, "Rig");
            effectGameObject.transform.parent = rigBone;
        }
        else
        {
            ActiveAbilityAboveMechParticleSystem = null;
        }

        // The above-enemy effect is spawned stopped but left unparented, since no enemy is known
        // yet; ActivateAbility parents it to the enemy's Rig bone.
        if (parentAbilityDefinition.AboveEnemyMechActiveParticleEffect)
        {
            GameObject effectGameObject = (GameObject)GameObject.Instantiate(parentAbilityDefinition.AboveEnemyMechActiveParticleEffect);
            ActiveAbilityAboveEnemyMechParticleSystem = effectGameObject.GetComponent<ParticleSystem>();

            ActiveAbilityAboveEnemyMechParticleSystem.Clear(true);
            ActiveAbilityAboveEnemyMechParticleSystem.Stop(true);
        }
        else
        {
            ActiveAbilityAboveEnemyMechParticleSystem = null;
        }

        // Called last so the subclass hook can use every field and effect set above.
        OnAbilityInit();
    }

    public void ShutdownAbility()
    {
        // The subclass hook runs while the effect objects still exist; the truth tests below skip
        // effects that were never spawned.
        OnAbilityShutdown();

        if (ActiveAbilityAboveMechParticleSystem)
        {
            GameObject.Destroy(ActiveAbilityAboveMechParticleSystem.gameObject);
        }

        if (ActiveAbilityAboveEnemyMechParticleSystem)
        {
            GameObject.Destroy(ActiveAbilityAboveEnemyMechParticleSystem.gameObject);
        }
    }

    public void SetEnemyData(MechData enemyMechData, MatchGrid enemyMatchGrid, WorldMechManager enemyMechWorldMech, MechController enemyMechController)
    {
        EnemyMechData = enemyMechData;
        EnemyMatchGrid = enemyMatchGrid;
        EnemyWorldMech = enemyMechWorldMech;
        EnemyMechController = enemyMechController;
    }

    public void SetSubsystemAbilityOwner(MechData.MechSubsystem abilityOwner)
    {
        SubsystemAbilityOwner = abilityOwner;
    }

    public void UpdateAbility()
    {
        if (IsAbilityRunning)
        {
            OnAbilityUpdate();

            if (ActiveAbilityAboveMechParticleSystem != null)
            {
                // Target comes from AbilityController's slot for this mech and definition, passed
                // through Scale with the chassis AbilityIconVertRad on both axes, shifted left by
                // 0.5 and raised by AbilityIconVertDist; z is 10 when flipped and -10 otherwise.
                Vector2 abilityIdent = AbilityController.Instance.GetPositionForActiveAbilityAboveMechEffect(OwnerMechData.MechUniqueID, ParentAbilityDefinition);

                abilityIdent = abilityIdent.Scale(OwnerMechData.Mech_Chassis.AbilityIconVertRad, OwnerMechData.Mech_Chassis.AbilityIconVertRad);
                abilityIdent.x -= 0.5f;
                abilityIdent.y += OwnerMechData.Mech_Chassis.AbilityIconVertDist;

                // Lerping by Time.deltaTime * 2.5 closes that fraction of the gap per call, so at
                // 60 fps the effect moves about 4% of the remaining distance each frame and glides
                // when its slot shifts.
                ActiveAbilityAboveMechParticleSystem.transform.localPosition = Vector3.Lerp(ActiveAbilityAboveMechParticleSystem.transform.localPosition, new Vector3(abilityIdent.x, abilityIdent.y, OwnerWorldMech.IsMechFlipped ? 10.0f : -10.0f), Time.deltaTime * 2.5f);
            }

            if (ActiveAbilityAboveEnemyMechParticleSystem != null)
            {
                Vector2 abilityIdent = AbilityController.Instance.GetPositionForActiveAbilityAboveEnemyMechEffect(OwnerMechData.MechUniqueID, ParentAbilityDefinition);

                // Same layout, sized by the enemy chassis, so EnemyMechData and EnemyWorldMech
                // must be set while this effect exists and the ability runs.
                abilityIdent = abilityIdent.Scale(EnemyMechData.Mech_Chassis.AbilityIconVertRad, EnemyMechData.Mech_Chassis.AbilityIconVertRad);
                abilityIdent.x -= 0.5f;
                abilityIdent.y += EnemyMechData.Mech_Chassis.AbilityIconVertDist;

                ActiveAbilityAboveEnemyMechParticleSystem.transform.localPosition = Vector3.Lerp(ActiveAbilityAboveEnemyMechParticleSystem.transform.localPosition, new Vector3(abilityIdent.x, abilityIdent.y, EnemyWorldMech.IsMechFlipped ? 10.0f : -10.0f), Time.deltaTime * 2.5f);
            }
        }
    }

    public void SetCoolDown(int cooldown)
    {
        AbilityTurnCooldown = cooldown;
    }

    public void TickDownCooldown()
    {
        // Clamped at zero: 2 becomes 1, then 0, then stays 0; a negative value from SetCoolDown
        // also becomes 0 on the next tick.
        AbilityTurnCooldown = Mathf.Max(0, AbilityTurnCooldown - 1);
    }

    public void ActivateAbility()
    {
        if (!IsAbilityRunning)
        {
            // Set before the hook so a one-shot subclass can call DeactivateAbility inside
            // OnAbilityActivated and have it take effect; the guard above makes repeat calls while
            // running do nothing.
            IsAbilityRunning = true;

            OnAbilityActivated();

            //See if the ability has an aux weapon that needs firing as well
            if (ParentAbilityDefinition.AbilityAuxWeaponDef)
            {
                //Get the subsystem that has the aux weapon
                MechData.MechSubsystem subsystemAuxIsAttachedTo = OwnerMechController.GetAuxWeaponIDForAbility(ParentAbilityDefinition);

                // NullSystem means no subsystem carries the aux weapon, so nothing is fired.
                if (subsystemAuxIsAttachedTo != MechData.MechSubsystem.NullSystem)
                {
                    //Tell the mech to fire that system...
                    OwnerMechController.FireWeaponSubsystem(subsystemAuxIsAttachedTo);
                }
            }

            //Log an event that this ability was activated
            EventManager.Instance.FireEvent(new OnMechActivatesAbilityEvent(OwnerMechData.MechUniqueID, ParentAbilityDefinition));

            if (ActiveAbilityAboveMechParticleSystem != null)
            {
                ActiveAbilityAboveMechParticleSystem.Play(true);

                Vector2 abilityIdent = AbilityController.Instance.GetPositionForActiveAbilityAboveMechEffect(OwnerMechData.MechUniqueID, ParentAbilityDefinition);

                abilityIdent = abilityIdent.Scale(OwnerMechData.Mech_Chassis.AbilityIconVertRad, OwnerMechData.Mech_Chassis.AbilityIconVertRad);
                abilityIdent.x -= 0.5f;
                abilityIdent.y += OwnerMechData.Mech_Chassis.AbilityIconVertDist;

                ActiveAbilityAboveMechParticleSystem.transform.localPosition = new Vector3(abilityIdent.x, abilityIdent.y, OwnerWorldMech.IsMechFlipped ? 10.0f : -10.0f);

                AbilityController.Instance.AddActiveAbilitiesWithAboveIcons(OwnerMechData.MechUniqueID, ParentAbilityDefinition);
            }

            if (ActiveAbilityAboveEnemyMechParticleSystem != null)
            {
                //Get the bone that we can parent the particle system to
                Transform rigBone = GameUtils.FindChildOfTransformRecursive(EnemyWorldMech.transform, "Rig");
                // Parented only now because enemy references arrive after InitAbility;
                // EnemyWorldMech must be set by this point.
                ActiveAbilityAboveEnemyMechParticleSystem.transform.parent = rigBone;

                ActiveAbilityAboveEnemyMechParticleSystem.Play(true);

                Vector2 abilityIdent = AbilityController.Instance.GetPositionForActiveAbilityAboveMechEffect(OwnerMechData.MechUniqueID, ParentAbilityDefinition);

                abilityIdent = abilityIdent.Scale(EnemyMechData.Mech_Chassis.AbilityIconVertRad, EnemyMechData.Mech_Chassis.AbilityIconVertRad);
                abilityIdent.x -= 0.5f;
                abilityIdent.y += EnemyMechData.Mech_Chassis.AbilityIconVertDist;

                ActiveAbilityAboveEnemyMechParticleSystem.transform.localPosition = new Vector3(abilityIdent.x, abilityIdent.y, EnemyWorldMech.IsMechFlipped ? 10.0f : -10.0f);

                AbilityController.Instance.AddActiveAbilitiesWithAboveIconsOnEnemy(OwnerMechData.MechUniqueID, ParentAbilityDefinition);
            }
        }
    }

    public void DeactivateAbility()
    {
        if (IsAbilityRunning)
        {
            // The subclass hook sees IsAbilityRunning still true; the flag is cleared before the
            // effects are stopped and unregistered.
            OnAbilityDeactivated();

            IsAbilityRunning = false;

            if (ActiveAbilityAboveMechParticleSystem != null)
            {
                ActiveAbilityAboveMechParticleSystem.Stop(true);

                AbilityController.Instance.RemoveActiveAbilitiesWithAboveIcons(OwnerMechData.MechUniqueID, ParentAbilityDefinition);
            }

            if (ActiveAbilityAboveEnemyMechParticleSystem != null)
            {
                ActiveAbilityAboveEnemyMechParticleSystem.Stop(true);
                // Detached so each activation reparents it to whichever enemy SetEnemyData last
                // supplied.
                ActiveAbilityAboveEnemyMechParticleSystem.transform.parent = null;

                AbilityController.Instance.RemoveActiveAbilitiesWithAboveIconsOnEnemy(OwnerMechData.MechUniqueID, ParentAbilityDefinition);
            }
        }
    }

    /// <summary>
    /// Init and shutdown bracket the ability's life, activated and deactivated bracket each run,
    /// the condition feeds CanAbilityBeActivated, and update runs on each UpdateAbility call while
    /// running.
    /// </summary>
    protected abstract void OnAbilityInit();
    protected abstract void OnAbilityShutdown();
    protected abstract void OnAbilityActivated();
    protected abstract void OnAbilityDeactivated();
    protected abstract bool CheckAbilityActivationConditions();
    protected abstract void OnAbilityUpdate();
}
