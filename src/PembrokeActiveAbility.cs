/*
 * Makes each enemy subsystem activation use one more coolant until the owner's next turn starts,
 * and shows a particle effect on the enemy. The effect is created and stopped once at init.
 * Activation registers a turn start listener, attaches the effect to the enemy's movement hit
 * point bone and plays it. Deactivation stops and detaches it and removes the listener. The
 * coolant modifier adds one in the additive pass, for the enemy only.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Ironcast Active Abilities/PembrokeActiveAbility", "Until the start of your next turn, all enemy system activations will generate 1 more heat.")]
public class PembrokeActiveAbility : AbilityLogicBase, IAbilityEffect_Mod_CoolantUsage
{
    private ParticleSystem StopEffectPS;

    public PembrokeActiveAbility()
    {

    }

    protected override void OnAbilityInit()
    {
        StopEffectPS = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();
        StopEffectPS.Clear(true);
        StopEffectPS.Stop(true);
    }

    protected override void OnAbilityShutdown()
    {
        
    }

    protected override void OnAbilityActivated()
    {
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);

        // The bone is found by the name of the movement hit point identifier, and the effect sits
        // 5 units along negative z from it.
        Transform targetBone = GameUtils.FindChildOfTransformRecursive(EnemyWorldMech.transform, MechChassisDefinition.WeaponHitPointID.MovementSubsystemHitPoint.ToString());
        StopEffectPS.transform.parent = targetBone;
        StopEffectPS.transform.position = new Vector3(targetBone.position.x, targetBone.position.y, targetBone.position.z - 5f);
        SoundSettings.PlaySound("special_pembroke_heat_ability");
        StopEffectPS.Play(true);
    }

    protected override void OnAbilityDeactivated()
    {
        StopEffectPS.Stop(true);
        // Detached so the effect no longer follows the enemy mech; the next activation parents it
        // again.
        StopEffectPS.transform.parent = null;

        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
    }


    protected override bool CheckAbilityActivationConditions()
    {
        return true;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        // Enemy turn starts are ignored, so the extra cost covers the enemy's turn.
        if (e.IdOfPlayerStartingTurn != OwnerMechData.MechUniqueID)
        {
            return;
        }

        DeactivateAbility();
    }

    public void ApplyCoolantUsageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentCoolantUsage, bool isBeenCalculatedForUI)
    {
        if(owningMechID != EnemyMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // An activation using 2 coolant uses 3; the UI flag is not checked, so displayed costs
            // change too.
            currentCoolantUsage += 1;
        }
    }
}
