/*
 * Ability that, once activated, runs a coroutine on the global updater. The coroutine plays a
 * two-part sound with a two-second gap, resets the cooldown of the other equipped active abilities
 * on the owner's mech, and then deactivates the ability. Activation has no condition, and the
 * ability stays active until the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[AbilityLogicEditorHelperAttribute("Active Abilities/Reset ability cooldowns","Resets the cooldown on all abilities but this one")]
public class ResetCooldownOnAllAbilitiesButThis : AbilityLogicBase
{
	public ResetCooldownOnAllAbilitiesButThis()
	{
	}

    protected override void OnAbilityInit()
    {
        
    }

    protected override void OnAbilityShutdown()
    {
        
    }

    /// <summary>
    /// The work is started as a coroutine so the sound delay does not block the caller;
    /// deactivation happens only when the coroutine finishes.
    /// </summary>
    protected override void OnAbilityActivated()
    {
        //Activate ability
        GlobalSystemsUpdater.StartCoroutineOnGlobalUpdater(DoAbility());
    }

    protected override void OnAbilityDeactivated()
    {
        //Deactivate Ability
        
    }

    protected override bool CheckAbilityActivationConditions()
    {
        //return false if you don't want this ability to be avaliable
        return true;
        
    }

    protected override void OnAbilityUpdate()
    {
        
    }


    IEnumerator DoAbility()
    {


        SoundSettings.PlaySound("special_cooldown_override_pt1");

        yield return new WaitForSeconds(2.0f);

        SoundSettings.PlaySound("special_cooldown_override_pt2");


        //----------------
        //ACTIVATION PART
        //----------------
        for (int i = 0; i < OwnerMechData.Mech_EquippedActiveAbilities.Length; i++)
        {
            // Empty slots are skipped, and any slot holding this logic's own definition is left
            // out, so its own cooldown is not reset. If that definition sits in two slots, both
            // are skipped.
            if (OwnerMechData.Mech_EquippedActiveAbilities[i] != null && OwnerMechData.Mech_EquippedActiveAbilities[i] != ParentAbilityDefinition)
            {
                AbilityController.Instance.ResetActiveAbilityCooldown(OwnerMechData.MechUniqueID, OwnerMechData.Mech_EquippedActiveAbilities[i]);
            }
        }

       

        //End It
        DeactivateAbility();
        yield break;

    }
}
