/*
 * Adds 50 to the owner's hull health and deactivates immediately, playing the repair sound.
 */
using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Repair Hull by 50 HP", "Repairs the Hull by 50 HP")]
public class RepairHull50Points : AbilityLogicBase
{
    public RepairHull50Points()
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
        // No cap against maximum health is applied here.
        OwnerMechData.Mech_CurrentHealth += 50;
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
