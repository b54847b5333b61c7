/*
 * Cuts damage dealt to the owner by enemy fire by 15% after shields, until two of the owner's
 * turns have started. Activation sets a counter of 2 and registers a turn start listener. The
 * damage modifier scales each area's damage after shields in the multiplicative pass. The turn
 * start handler counts down and deactivates the ability, which removes the listener.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Reduce Damage By 15 Percent For Two Turns", "All damage received to the mech (After shields) will be reduced by 15%")]
public class ReduceDamageBy15PercentForTwoTurns : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields
{
    /// <summary>
    /// Owner turn starts remaining before the effect ends; set to 2 on each activation.
    /// </summary>
    private int turnCount;

    public ReduceDamageBy15PercentForTwoTurns()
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
        turnCount = 2;
        SoundSettings.PlaySound("special_damage_reduction_field");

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

    public void OnWeaponCalculatingDamageAfterShields(Guid idOfMechFiring, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired,
        MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int damageAbsorbedByShieldsForWeaponAArea, int damageAbsorbedByShieldsForWeaponBArea, int damageAbsorbedByShieldsForShieldArea, int damageAbsorbedByShieldsForMovementArea,
        ref int finalDamageToWeaponAArea, ref int finalDamageToWeaponBArea, ref int finalDamageToShieldArea, ref int finalDamageToMovementArea)
    {
        // Only shots fired by the enemy are reduced.
        if(idOfMechFiring != EnemyMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Each of the four areas is scaled and rounded down separately: 20 becomes 17, and 1
            // becomes 0.
            finalDamageToWeaponAArea = Mathf.FloorToInt(finalDamageToWeaponAArea * 0.85f);
            finalDamageToWeaponBArea = Mathf.FloorToInt(finalDamageToWeaponBArea * 0.85f);
            finalDamageToMovementArea = Mathf.FloorToInt(finalDamageToMovementArea * 0.85f);
            finalDamageToShieldArea = Mathf.FloorToInt(finalDamageToShieldArea * 0.85f);
        }
    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        if(e.IdOfPlayerStartingTurn == OwnerMechData.MechUniqueID)
        {
            // Only the owner's turn starts count, so when activated mid-turn the effect lasts
            // until the second owner turn start after activation.
            turnCount -= 1;
            if (turnCount <= 0)
            {
                DeactivateAbility();
            }
        }
    }
}
