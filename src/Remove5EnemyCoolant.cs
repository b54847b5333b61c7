/*
 * Trades 2 of the owner's coolant for 5 of the enemy's. Activation takes the owner's coolant at
 * once and deactivates. The weapon hit override sets the hit's damage to zero, removes 5 enemy
 * coolant and marks the hit as a non-damage hit that still counts on the mech.
 */
using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Remove 5 enemy coolant for 2 of yours", "Removes 5 enemy coolant at the cost of 2 of yours (can cause overheat)")]
public class Remove5EnemyCoolant : AbilityLogicBase
{
    public Remove5EnemyCoolant()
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
        // No lower bound is checked here, so the amount can drop below zero.
        OwnerMechData.Mech_CurrentCoolantAmount -= 2;
        DeactivateAbility();
        SoundSettings.PlaySound("special_heatray");
    }


    protected override void OnAbilityDeactivated()
    {
       
    }


    protected override bool CheckAbilityActivationConditions()
    {

        return true;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    public override void OnAbilityWeaponHit(MechData.MechSubsystem targetSubSystemOnEnemy, ref int damageDone,
        ref bool countAsHitOnMech, ref bool isNonDamageAttack)
    {
        damageDone = 0;

        // Also unbounded here, so each hit takes the full 5 whatever the enemy holds.
        EnemyMechData.Mech_CurrentCoolantAmount -= 5;
        
        countAsHitOnMech = true;
        isNonDamageAttack = true;
    }
}
