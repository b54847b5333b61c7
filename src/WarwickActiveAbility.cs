/*
 * Halves hull damage from enemy shots until the owner's next turn starts, leaving subsystem damage
 * alone. Activation registers a turn start listener. The hull damage modifier halves the enemy's
 * hull damage in the multiplicative pass, and the owner's next turn start deactivates the ability,
 * removing the listener.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Ironcast Active Abilities/WarwickActiveAbility", "The Warwick will take 50% less hull damage until the start of your next turn. System damage will be unaffected.")]
public class WarwickActiveAbility : AbilityLogicBase, IAbilityEffect_Mod_CalculatingDamageToEnemyHull
{
    

    public WarwickActiveAbility()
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

        SoundSettings.PlaySound("special_resiliance");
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
        // Enemy turn starts are ignored, so the effect covers the enemy's turn.
        if(e.IdOfPlayerStartingTurn != OwnerMechData.MechUniqueID)
        {
            return;
        }

        DeactivateAbility();
    }

    public void OnCalculateDamageToHull(Guid idOfMechFiring, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int finalDamageToWeaponAArea, int finalDamageToWeaponBArea, int finalDamageToShieldArea, int finalDamageToMovementArea, ref int damageDoneToHull)
    {
        if(idOfMechFiring != EnemyMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Rounded down: 37 hull damage becomes 18, and 1 becomes 0. The per-area damage values
            // are read but not changed.
            damageDoneToHull = Mathf.FloorToInt(damageDoneToHull * 0.5f);
        }
    }
}
