/*
 * Lowers the miss chance of the owner's weapons by 0.15 until the owner's next turn begins.
 * Activation registers a turn start listener and plays a sound. The miss modifier applies in the
 * additive pass, and the owner's next turn start deactivates the ability, whose deactivation
 * removes that listener.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Ironcast Active Abilities/BarburyActiveAbility", "All friendly weapons have their accuracy boosted by 15% until the start of your next turn.")]
public class BarburyActiveAbility : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingIfMiss
{
    

    public BarburyActiveAbility()
    {

    }

    protected override void OnAbilityInit()
    {
       
    }

    protected override void OnAbilityShutdown()
    {
       
    }

    protected override void OnAbilityActivated()
    {
        

        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);

        SoundSettings.PlaySound("special_focussing_lenses");
    }

 

    protected override void OnAbilityDeactivated()
    {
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
        // Turn starts of the other player are ignored, so the effect covers the enemy's turn and
        // ends as the owner's own turn begins.
        if(e.IdOfPlayerStartingTurn != OwnerMechData.MechUniqueID)
        {
            return;
        }

        DeactivateAbility();
    }

    public void ApplyWeaponMissPercentModifiers(Guid idOfMechFiringWeapon, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, 
        MechData.MechSubsystem TargetSubsystemOnEnemyMech, ref float missPercentage)
    {
        if(idOfMechFiringWeapon != OwnerMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // Clamped to the 0 to 1 range: a miss chance of 0.1 drops to 0 rather than -0.05, and
            // 0.4 becomes 0.25.
            missPercentage = Mathf.Clamp01(missPercentage - 0.15f);
        }

    }

}
