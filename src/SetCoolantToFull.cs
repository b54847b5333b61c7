/*
 * Ability that, when activated, plays a refill sound, sets the owner's current coolant to its
 * maximum storage and deactivates itself in the same call. Its activation check returns true
 * unconditionally.
 */
using UnityEngine;


[AbilityLogicEditorHelperAttribute("Active Abilities/Restore coolant To full","Sets coolant to max")]
public class SetCoolantToFull : AbilityLogicBase
{
	public SetCoolantToFull()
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
        SoundSettings.PlaySound("special_coolant_refill");
        // This assignment also lowers any amount that was above the maximum down to it.
        OwnerMechData.Mech_CurrentCoolantAmount = OwnerMechData.Mech_MaxCoolantStorage;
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
