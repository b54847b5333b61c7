/*
 * While active, sends a tenth of the total damage of each enemy shot back onto the enemy weapon
 * that fired it, until two of the owner's turns have started. It can be activated only when the
 * owner's shield subsystem has health and is an energy shield. Activation sets a counter of 2 and
 * registers a turn start listener. In the multiplicative pass, the damage after shields callback
 * subtracts the reflected damage from the firing weapon's health and the enemy hull and fires a
 * damage event. The countdown then deactivates the ability.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Reflect 25% of damange absorbed by shield", "10% of all damage asorbed by shield is reflected back to the firing weapon for 2 turns")]
public class Reflect25PercentOfShotDamageBackOnEnemy : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields
{
    private int turnCount;

    public Reflect25PercentOfShotDamageBackOnEnemy()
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
        SoundSettings.PlaySound("special_reflective_shields");
    }
    

    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
        
    }


    protected override bool CheckAbilityActivationConditions()
    {
        return OwnerMechData.ShieldSubsystem_CurrentHealth > 0
            && OwnerMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    public void OnWeaponCalculatingDamageAfterShields(Guid idOfMechFiring, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired,
        MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int damageAbsorbedByShieldsForWeaponAArea, int damageAbsorbedByShieldsForWeaponBArea, int damageAbsorbedByShieldsForShieldArea, int damageAbsorbedByShieldsForMovementArea,
        ref int finalDamageToWeaponAArea, ref int finalDamageToWeaponBArea, ref int finalDamageToShieldArea, ref int finalDamageToMovementArea)
    {
        if(idOfMechFiring != EnemyMechData.MechUniqueID)
        {
            return;
        }

        // Nothing is reflected while the owner's shields are down, even though the ability stays
        // active.
        if(OwnerMechData.Mech_HasShieldsUp == false)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Sums damage that got through and damage absorbed by shields across all four areas,
            // so the total counts both parts of the shot.
            int totalMissed = finalDamageToWeaponAArea + damageAbsorbedByShieldsForWeaponAArea 
                + finalDamageToWeaponBArea + damageAbsorbedByShieldsForWeaponBArea
                + finalDamageToShieldArea + damageAbsorbedByShieldsForShieldArea
                + finalDamageToMovementArea + damageAbsorbedByShieldsForMovementArea;

            // Rounded down: 30 through plus 47 absorbed gives 77, and 7 is reflected; totals below
            // 10 reflect 0.
            int damageReflected = Mathf.FloorToInt(totalMissed * 0.1f);
            // Only weapon A and weapon B are handled; any other firing subsystem throws
            // InvalidOperationException.
            switch(weaponBeenFired)
            {
                case MechData.MechSubsystem.WeaponA:
                    EnemyMechData.WeaponASubsystem_CurrentHealth = EnemyMechData.WeaponASubsystem_CurrentHealth - (damageReflected);
                    // The event reports the reflected amount against the enemy's firing weapon
                    // subsystem.
                    EventManager.Instance.FireEvent(new OnMechOtherDamageDoneEvent(EnemyMechData.MechUniqueID, MechData.MechSubsystem.WeaponA, damageReflected));
                    break;
                case MechData.MechSubsystem.WeaponB:
                    EnemyMechData.WeaponBSubsystem_CurrentHealth = EnemyMechData.WeaponBSubsystem_CurrentHealth - (damageReflected);
                    EventManager.Instance.FireEvent(new OnMechOtherDamageDoneEvent(EnemyMechData.MechUniqueID, MechData.MechSubsystem.WeaponB, damageReflected));
                    break;
                default:
                    throw new InvalidOperationException("Invalid Weapon");
            }
            // The same amount also comes off the enemy's hull health, on top of the weapon
            // subsystem loss.
            EnemyMechData.Mech_CurrentHealth = EnemyMechData.Mech_CurrentHealth - (damageReflected);

        }
    }

    private void OnTurnStart(OnTurnStartEvent e)
    {
        if(e.IdOfPlayerStartingTurn == OwnerMechData.MechUniqueID)
        {
            // Counts owner turn starts only; the second one ends the effect.
            turnCount -= 1;
            if (turnCount <= 0)
            {
                DeactivateAbility();
            }
        }
    }
}
