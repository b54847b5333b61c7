/*
 * Supplies per-hit damage for an ability that ends as soon as it is activated. OnAbilityActivated
 * calls DeactivateAbility at once and registers nothing. The damage comes from OnAbilityWeaponHit,
 * which sets each hit's damage to a tenth of the targeted enemy subsystem's maximum health.
 */
using UnityEngine;
[AbilityLogicEditorHelperAttribute("Ironcast Active Abilities/DunravenActiveAbility", "Fires a spread of 6 small missiles, each striking a random enemy system for 10% of the system's maximum health as damage.")]
    
public class DunravenActiveAbility : AbilityLogicBase
{
    

    public DunravenActiveAbility()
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
        DeactivateAbility();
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
        ref bool countAsHitOnMech,ref bool isNonDamageAttack)
    {
            // Damage starts at zero, so a target outside the four named subsystems deals nothing.
            damageDone = 0;

            switch (targetSubSystemOnEnemy)
            {
                case MechData.MechSubsystem.WeaponA:
                    // Rounded down: a subsystem with maximum health 85 takes 8, and one with
                    // maximum health below 10 takes 0.
                    damageDone = Mathf.FloorToInt(EnemyMechData.WeaponASubsystem_MaxHealth * 0.1f);
                    break;
                case MechData.MechSubsystem.WeaponB:
                    damageDone = Mathf.FloorToInt(EnemyMechData.WeaponBSubsystem_MaxHealth * 0.1f);
                    break;
                case MechData.MechSubsystem.Shield:
                    damageDone = Mathf.FloorToInt(EnemyMechData.ShieldSubsystem_MaxHealth * 0.1f);
                    break;
                case MechData.MechSubsystem.Movement:
                    damageDone = Mathf.FloorToInt(EnemyMechData.MovementSubsystem_MaxHealth * 0.1f);
                    break;
            }

            // A hit counts on the mech only when it deals damage, so a zero result from a small or
            // unlisted subsystem is not counted.
            countAsHitOnMech = damageDone > 0;
            isNonDamageAttack = false;
    }


}
