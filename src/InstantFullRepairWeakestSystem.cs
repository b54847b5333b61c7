/*
 * Restores to full the owner's subsystem that is missing the most health, then deactivates
 * straight away. OnAbilityActivated compares missing health across the two weapons, the shield and
 * movement in that order, keeping the largest. It then sets the chosen subsystem's current health
 * to its maximum.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Fully Repair Weakest System", "Repairs the Weakest System To Full strength (Ties decided at random)")]
public class InstantFullRepairWeakestSystem : AbilityLogicBase
{
    public InstantFullRepairWeakestSystem()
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
        SoundSettings.PlaySound("special_hull_repairs");

        MechData.MechSubsystem systemToRepair = MechData.MechSubsystem.WeaponA; // Default value on false compare
        // Weapon A is the starting candidate; each later subsystem replaces the current choice
        // when it is missing more health, or on a coin flip when it is missing the same amount.
        int maxPointsCanHeal = OwnerMechData.WeaponASubsystem_MaxHealth - OwnerMechData.WeaponASubsystem_CurrentHealth;

        int weaponBHealthDiff = OwnerMechData.WeaponBSubsystem_MaxHealth - OwnerMechData.WeaponBSubsystem_CurrentHealth;
        // Ties are broken pairwise in order, so they are not equally likely: if all four are
        // missing 20, movement wins about half the time, shield a quarter and each weapon an
        // eighth. Example: weapon A missing 10, weapon B 30, shield 30 and movement 5 picks weapon
        // B or shield on a coin flip.
        if (weaponBHealthDiff > maxPointsCanHeal || (weaponBHealthDiff == maxPointsCanHeal && UnityEngine.Random.value > 0.5f))
        {
            systemToRepair = MechData.MechSubsystem.WeaponB;
            maxPointsCanHeal = weaponBHealthDiff;
        }

        int shieldHealthDiff = OwnerMechData.ShieldSubsystem_MaxHealth - OwnerMechData.ShieldSubsystem_CurrentHealth;
        if (shieldHealthDiff > maxPointsCanHeal || (shieldHealthDiff == maxPointsCanHeal && UnityEngine.Random.value > 0.5f))
        {
            systemToRepair = MechData.MechSubsystem.Shield;
            maxPointsCanHeal = shieldHealthDiff;
        }

        int movementHealthDiff = OwnerMechData.MovementSubsystem_MaxHealth - OwnerMechData.MovementSubsystem_CurrentHealth;
        if (movementHealthDiff > maxPointsCanHeal || (movementHealthDiff == maxPointsCanHeal && UnityEngine.Random.value > 0.5f))
        {
            systemToRepair = MechData.MechSubsystem.Movement;
            maxPointsCanHeal = movementHealthDiff;
        }

        // If every subsystem is already full, all differences are 0, so one is picked by the tie
        // flips and set to the maximum it already has.
        switch (systemToRepair)
        {
            case MechData.MechSubsystem.WeaponA:
                OwnerMechData.WeaponASubsystem_CurrentHealth = OwnerMechData.WeaponASubsystem_MaxHealth;
                break;
            case MechData.MechSubsystem.WeaponB:
                OwnerMechData.WeaponBSubsystem_CurrentHealth = OwnerMechData.WeaponBSubsystem_MaxHealth;
                break;
            case MechData.MechSubsystem.Shield:
                OwnerMechData.ShieldSubsystem_CurrentHealth = OwnerMechData.ShieldSubsystem_MaxHealth;
                break;
            case MechData.MechSubsystem.Movement:
                OwnerMechData.MovementSubsystem_CurrentHealth = OwnerMechData.MovementSubsystem_MaxHealth;
                break;
        }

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

}
