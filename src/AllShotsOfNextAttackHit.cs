using UnityEngine;
using System;
using System.Linq;

[AbilityLogicEditorHelper("Active Abilities/All shots of Next Attack Hit", "All shot from the next weapon to attack will hit 100%")]
public class AllShotsOfNextAttackHit : AbilityLogicBase, IAbilityEffectBase, IAbilityEffect_Mod_WeaponCalculatingIfMiss
{

    protected override void OnAbilityInit()
    {

    }

    protected override void OnAbilityShutdown()
    {

    }

    /// <summary>
    /// Ends once the owner's next weapon finishes activating, so it covers exactly one attack.
    /// </summary>
    protected override void OnAbilityActivated()
    {
        EventManager.Instance.AddListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);

        SoundSettings.PlaySound("special_targetting_lens");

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

    private void OnMechWeaponSubsystemFinishedActivating(OnMechWeaponSubsystemFinishedActivatingEvent e)
    {
        //Check this is meant for this ability? (same mech that had its subsystem activate)
        if (e.IdOfMechFinishedFiring != OwnerMechData.MechUniqueID)
        {
            // Enemy weapons are ignored, so their attacks do not end the ability.
            return;
        }

        DeactivateAbility();
    }

    public void ApplyWeaponMissPercentModifiers(Guid idOfMechFiringWeapon, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem TargetSubsystemOnEnemyMech, ref float missPercentage)
    {
        //Check the current mech ID matches the mech who owns the ability, ignore passes to the function otherwise (I'm assuming that the owner (mechID) changes when powerups are hijacked for example).
        if (idOfMechFiringWeapon != OwnerMechData.MechUniqueID)
        {
            // Only the owner's own shots get the guaranteed hit.
            return;
        }

        //Apply any modifications that you want to the miss percentage... remember, you will be passed an abilityFunctionPass that sais you're in either your addtive or multiplicative pass. Pick what you need to do accordingly.
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // In the multiplicative pass, multiplying by zero sets the miss chance to 0, whatever
            // the additive pass produced.
            missPercentage *= 0.0f;
        }
    }
}
