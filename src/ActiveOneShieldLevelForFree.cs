/*
 * One-shot ability that raises the owner's energy shield by one level, then ends itself within the
 * same activation.
 */
using UnityEngine;
using System;
using System.Linq;

[AbilityLogicEditorHelper("Active Abilities/Active Shields To +1 For free", "Actives Shields to +1 for free (no energy or coolant cost)")]
public class ActiveOneShieldLevelForFree : AbilityLogicBase
{
    protected override void OnAbilityInit()
    {
        
    }
    
    protected override void OnAbilityShutdown()
    {
        
    }
    
    protected override void OnAbilityActivated()
    {
        // Capped at ShieldSubsystem_NumShieldLevels: level 2 of 3 becomes 3, while 3 of 3 stays 3.
        OwnerMechData.Mech_CurrentShieldLevel = Math.Min(OwnerMechData.Mech_CurrentShieldLevel + 1, OwnerMechData.ShieldSubsystem_NumShieldLevels);

        DeactivateAbility();
    }
    
    protected override void OnAbilityDeactivated()
    {
        
    }
    
    protected override bool CheckAbilityActivationConditions()
    {
        // Needs a working energy shield that is still below its top level.
        return OwnerMechData.ShieldSubsystem_CurrentHealth > 0 && OwnerMechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield && OwnerMechData.Mech_CurrentShieldLevel < OwnerMechData.ShieldSubsystem_NumShieldLevels;
    }
    
    protected override void OnAbilityUpdate()
    {
        
    }
}
