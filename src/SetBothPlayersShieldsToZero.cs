/*
 * Ability that plays an EMP effect on both mechs and zeroes the shield of each mech that has an
 * energy shield. It disables the owner's shield subsystem for 1 turn and the enemy's for 2. Init
 * creates two particle instances from the same prefab: the owner's is attached to its mech at
 * once, while the enemy's is attached when the effect runs and detached afterwards. Activation
 * starts a coroutine on the global updater that waits 0.5 s before changing the shields and 2 s
 * more before stopping the effects and deactivating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[AbilityLogicEditorHelperAttribute("Active Abilities/Disable both player shields for one turn","Both players shields are disabled for on turn each ")]
public class SetBothPlayersShieldsToZero : AbilityLogicBase
{
    
    //Member variables
    ParticleSystem PlayerEMPEffectPS;
    ParticleSystem EnemyEMPEffectPS;

	public SetBothPlayersShieldsToZero()
	{
	}

    protected override void OnAbilityInit()
    {
        // Both effects clone index 0 of the definition's custom effects, so that list needs at
        // least one entry.
        PlayerEMPEffectPS = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();
        EnemyEMPEffectPS = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();

        // Clearing and stopping right after instantiation keeps both effects idle until
        // activation.
        PlayerEMPEffectPS.Clear(true);
        PlayerEMPEffectPS.Stop(true);
        EnemyEMPEffectPS.Clear(true);
        EnemyEMPEffectPS.Stop(true);

        Transform cachedParticleParent = GameUtils.FindChildOfTransformRecursive(OwnerWorldMech.transform, OwnerMechData.Mech_Chassis.ChassisMainParticleParentBone);
        PlayerEMPEffectPS.transform.parent = cachedParticleParent;
        // The effect sits 20 units toward negative Z from the owner's particle bone; for example,
        // a bone at z=5 places it at z=-15.
        PlayerEMPEffectPS.transform.position = new Vector3(cachedParticleParent.position.x, cachedParticleParent.position.y, cachedParticleParent.position.z - 20.0f);

    }

    protected override void OnAbilityShutdown()
    {
        
    }

    protected override void OnAbilityActivated()
    {
        GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(DoAbility());
    }

    protected override void OnAbilityDeactivated()
    {
        
    }

    protected override bool CheckAbilityActivationConditions()
    {
        //return false if you don't want this ability to be avaliable
        return true;
    }

    protected override void OnAbilityUpdate()
    {
        
    }


    IEnumerator DoAbility()
    {

        // The enemy's particle bone is looked up on each activation rather than cached at init.
        Transform particleParentTransform = GameUtils.FindChildOfTransformRecursive(EnemyWorldMech.transform, EnemyMechData.Mech_Chassis.ChassisMainParticleParentBone);

        EnemyEMPEffectPS.transform.parent = particleParentTransform;
        EnemyEMPEffectPS.transform.position = new Vector3(particleParentTransform.position.x, particleParentTransform.position.y, particleParentTransform.position.z - 20.0f);

        PlayerEMPEffectPS.Play(true);
        EnemyEMPEffectPS.Play(true);


        SoundSettings.PlaySound("special_electromagnetic_blast");

        yield return new WaitForSeconds(0.5f);

        // Mechs with any other shield type keep their shield level and subsystem state.
        if (OwnerMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield)
        {
            OwnerMechData.Mech_CurrentShieldLevel = 0;
            OwnerMechData.ShieldSubsystem_NumTurnsSubsystemDisabled = 1;
        }

        if (EnemyMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield)
        {
            EnemyMechData.Mech_CurrentShieldLevel = 0;
            EnemyMechData.ShieldSubsystem_NumTurnsSubsystemDisabled = 2;
        }

        yield return new WaitForSeconds(2.0f);
        PlayerEMPEffectPS.Stop(true);
        EnemyEMPEffectPS.Stop(true);
        EnemyEMPEffectPS.transform.parent = null;
         

        //End It
        DeactivateAbility();
        yield break;

    }
}
