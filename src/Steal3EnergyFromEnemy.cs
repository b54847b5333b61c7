/*
 * Ability that takes 3 energy from the enemy and gives 3 to the owner over about 2.2 seconds of
 * leech animation. The owner-side effect is created and attached to the owner's mech once at init.
 * The enemy-side effect is attached to the enemy's particle bone each time the coroutine runs and
 * unparented at its end. The enemy's loss at 0.9 s and the owner's gain at 2.0 s are separate
 * steps, so the owner gains 3 regardless of the enemy's energy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[AbilityLogicEditorHelperAttribute("Active Abilities/Steal 3 Energy from enemy","Will steal 3 Energy from enemy and give to you (Will still give you 3 even if they have less)")]
public class Steal3EnergyFromEnemy : AbilityLogicBase
{

    //Member variables
    ParticleSystem PlayerLeechEffect;
    ParticleSystem EnemyLeechEffect;

	public Steal3EnergyFromEnemy()
	{
	}

    protected override void OnAbilityInit()
    {
        // Effects come from custom particle prefabs 0 (owner) and 1 (enemy), so at least two must
        // be set on the definition.
        PlayerLeechEffect = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();
        EnemyLeechEffect = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[1])).GetComponent<ParticleSystem>();

        PlayerLeechEffect.Clear(true);
        PlayerLeechEffect.Stop(true);
        EnemyLeechEffect.Clear(true);
        EnemyLeechEffect.Stop(true);

        Transform cachedParticleParent = GameUtils.FindChildOfTransformRecursive(OwnerWorldMech.transform, OwnerMechData.Mech_Chassis.ChassisMainParticleParentBone);
        PlayerLeechEffect.transform.parent = cachedParticleParent;
        PlayerLeechEffect.transform.position = new Vector3(cachedParticleParent.position.x, cachedParticleParent.position.y, cachedParticleParent.position.z - 20.0f);
        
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
        Transform particleParentTransform = GameUtils.FindChildOfTransformRecursive(EnemyWorldMech.transform, EnemyMechData.Mech_Chassis.ChassisMainParticleParentBone);

        EnemyLeechEffect.transform.parent = particleParentTransform;
        EnemyLeechEffect.transform.position = new Vector3(particleParentTransform.position.x, particleParentTransform.position.y, particleParentTransform.position.z - 20.0f);
        EnemyLeechEffect.Play(true);

        SoundSettings.PlaySound("special_ammo_leech_pt1");
        yield return new WaitForSeconds(0.9f);
        // No lower bound is applied to the enemy's energy in this method.
        EnemyMechData.Mech_CurrentEnergyAmount -= 3;

        yield return new WaitForSeconds(0.2f);
        PlayerLeechEffect.Play(true);

        SoundSettings.PlaySound("special_ammo_leech_pt2");

        yield return new WaitForSeconds(0.9f);
        OwnerMechData.Mech_CurrentEnergyAmount += 3;

        yield return new WaitForSeconds(0.2f);
        // Unparenting stops the enemy effect from following the enemy mech after the ability ends.
        EnemyLeechEffect.transform.parent = null;

        DeactivateAbility();
        yield break;

    }
}
