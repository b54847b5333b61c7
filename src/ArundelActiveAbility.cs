/*
 * Makes the owner's next energy weapon shot ignore three quarters of the enemy's shield value.
 * Activation registers two weapon events and resets a flag. When the owner begins firing an energy
 * weapon the flag is set, and the shield modifier then cuts the enemy shield value in the
 * multiplicative pass. When that energy weapon finishes firing, the ability deactivates, which
 * removes both listeners and stops the particle effect created at init.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Ironcast Active Abilities/ArundleActiveAbility", "The next energy based weapon to be fired will ignore 75% of the enemy's Shield strength.")]
public class ArundelActiveAbility : AbilityLogicBase, IAbilityEffect_Mod_ShieldValue
{
    

    private ParticleSystem AbilityPS;

    public ArundelActiveAbility()
    {

    }

    /// <summary>
    /// Set only between the start of an energy shot by the owner and deactivation; it gates both
    /// the shield reduction and the deactivation in the finish handler.
    /// </summary>
    private bool ReduceEnemyShield
    {
        get;
        set;
    }

    

     protected override void OnAbilityInit()
     {
        // The effect is created once at init from the first custom particle effect in the ability
        // definition, cleared and stopped so it stays hidden until activation, then attached to
        // the owner chassis bone named by the chassis definition.
        AbilityPS = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();
        AbilityPS.Clear(true);
        AbilityPS.Stop(true);
        Transform chassisMainParticleParentBone = GameUtils.FindChildOfTransformRecursive(OwnerWorldMech.transform, OwnerMechData.Mech_Chassis.ChassisMainParticleParentBone);
        AbilityPS.transform.parent = chassisMainParticleParentBone;
        // Placed 20 units along negative z from the bone, keeping the bone's x and y.
        AbilityPS.transform.position = new Vector3(chassisMainParticleParentBone.position.x, chassisMainParticleParentBone.position.y, chassisMainParticleParentBone.position.z - 20f);
     }

     protected override void OnAbilityShutdown()
     {
         
     }

    protected override void OnAbilityActivated()
    {
        EventManager.Instance.AddListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.AddListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);

        // Reset so shield values computed before the owner actually fires an energy weapon,
        // including those for the UI, are left unchanged.
        ReduceEnemyShield = false;
        AbilityPS.Play(true);
        SoundSettings.PlaySound("special_voltite_reactors");
    }


    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);

        AbilityPS.Stop(true);
    }


    protected override bool CheckAbilityActivationConditions()
    {
        // Activation is allowed only when an enemy exists and its shields are up.
        return EnemyMechData != null && EnemyMechData.Mech_HasShieldsUp;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    private void OnMechWeaponSubsystemActivated(OnMechWeaponSubsystemActivatedEvent e)
    {
        // Only the owner's energy weapons arm the reduction; other weapon types and the enemy's
        // shots leave the flag untouched.
        if (e.IdOfMechBeginingToFired == OwnerMechData.MechUniqueID
            && e.WeaponToBeFired.WeaponType == WeaponSubsystemDefinition.WeaponSubsystemType.Energy)
        {
            ReduceEnemyShield = true;
        }

    }

    private void OnMechWeaponSubsystemFinishedActivating(OnMechWeaponSubsystemFinishedActivatingEvent e)
    {
        if (e.IdOfMechFinishedFiring == OwnerMechData.MechUniqueID 
            && e.WeaponFired.WeaponType == WeaponSubsystemDefinition.WeaponSubsystemType.Energy)
        {
            // Requiring the flag means a finish event for a shot whose start came before
            // activation, and so never set the flag, does not end the ability.
            if (IsAbilityRunning == true && ReduceEnemyShield == true)
            {
                DeactivateAbility();
            }
        }
    }

    public void ApplyShieldValueModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentShieldValue, bool isBeenCalculatedForUI)
    {
        if(owningMechID != EnemyMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass && ReduceEnemyShield == true)
        {
            // Keeps a quarter of the shield, rounded down: a shield of 50 becomes 12.
            currentShieldValue = Mathf.FloorToInt(currentShieldValue * 0.25f);
        }

    }
}
