/*
 * Gives the owner's weapons one extra shot until the owner finishes firing a weapon. Activation
 * registers a listener for the weapon finished event. The shot count modifier adds one in the
 * additive pass, and the first finish event for the owner deactivates the ability, which removes
 * that listener.
 */
using System;

using UnityEngine;

[AbilityLogicEditorHelperAttribute("Active Abilities/Next Weapon Fired Gets Extra Shot", "Next weapon fired will get a extra shot")]
public class NextWeaponFiredGetsExtraShot : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingNumShots
{
    public NextWeaponFiredGetsExtraShot()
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
        EventManager.Instance.AddListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);
        SoundSettings.PlaySound("special_additional_shot");

    }
    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);
    }


    protected override bool CheckAbilityActivationConditions()
    {
        return true;
    }

    protected override void OnAbilityUpdate()
    {
        
    }

    public void ApplyNumberOfShotsModifiers(Guid weaponOwnerMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, 
        MechData.MechSubsystem targetSubsystemOnEnemyMech, ref int numOfShots, bool isBeenCalculatedForUI)
    {
        // The enemy's weapons keep their shot count.
        if(weaponOwnerMechID != OwnerMechData.MechUniqueID)
        {
            return;
        }

        if(abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // A weapon firing 3 shots fires 4; the UI flag is not checked, so counts computed for
            // the UI include the extra shot too.
            numOfShots += 1;
        }
    }

    private void OnMechWeaponSubsystemFinishedActivating(OnMechWeaponSubsystemFinishedActivatingEvent e)
    {
        // Any weapon type ends the effect, and only while running, so it is used up by the first
        // weapon the owner finishes firing after activation.
        if (e.IdOfMechFinishedFiring == OwnerMechData.MechUniqueID)
        {
            if (IsAbilityRunning == true)
            {
                DeactivateAbility();
            }
        }
    }

}
