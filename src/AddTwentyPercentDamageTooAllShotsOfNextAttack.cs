using UnityEngine;
using System;
using System.Linq;

[AbilityLogicEditorHelper("Active Abilities/Add 20% Damage To All Shots Of Next Attack", "All shot from the next weapon to attack will have 20% extra damage added")]
public class AddTwentyPercentDamageTooAllShotsOfNextAttack : AbilityLogicBase, IAbilityEffectBase, IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields
{
    /// <summary>
    /// One effect sits on each weapon attachment point. Both are spawned from the first entry of
    /// OtherCustomParticleEffect.
    /// </summary>
    ParticleSystem WeaponEffectParticleSystemA;
    ParticleSystem WeaponEffectParticleSystemB;

    protected override void OnAbilityInit()
    {
        // Requires OtherCustomParticleEffect to have at least one entry.
        WeaponEffectParticleSystemA = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();
        WeaponEffectParticleSystemB = ((GameObject)GameObject.Instantiate(ParentAbilityDefinition.OtherCustomParticleEffect[0])).GetComponent<ParticleSystem>();

        WeaponEffectParticleSystemA.Clear(true);
        WeaponEffectParticleSystemA.Stop(true);
        WeaponEffectParticleSystemB.Clear(true);
        WeaponEffectParticleSystemB.Stop(true);

        //Parent effect A to bones
        Transform bone = GameUtils.FindChildOfTransformRecursive(OwnerWorldMech.transform, MechChassisDefinition.AttachmentPointID.WeaponAAttachmentPoint.ToString());
        WeaponEffectParticleSystemA.transform.parent = bone;
        // A local position of zero puts the effect at the bone's origin.
        WeaponEffectParticleSystemA.transform.localPosition = Vector2.zero;

        bone = GameUtils.FindChildOfTransformRecursive(OwnerWorldMech.transform, MechChassisDefinition.AttachmentPointID.WeaponBAttachmentPoint.ToString());
        WeaponEffectParticleSystemB.transform.parent = bone;
        WeaponEffectParticleSystemB.transform.localPosition = Vector2.zero;
    }

    protected override void OnAbilityShutdown()
    {

    }

    protected override void OnAbilityActivated()
    {
        // Ends once the owner's next weapon finishes activating, so the bonus covers exactly one
        // attack.
        EventManager.Instance.AddListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);

        WeaponEffectParticleSystemA.Play(true);
        WeaponEffectParticleSystemB.Play(true);

        SoundSettings.PlaySound("special_improved_ballistics");

    }

    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);

        WeaponEffectParticleSystemA.Stop(true);
        WeaponEffectParticleSystemB.Stop(true);
    }

    protected override bool CheckAbilityActivationConditions()
    {
        // No extra condition; only the running flag and the cooldown gate it.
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
            // Enemy weapons are ignored, so their attacks neither use up the bonus nor end it.
            return;
        }

        DeactivateAbility();
    }

    public void ApplyWeaponBaseDamageModifiers(Guid idOfWeaponOwnerMech, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, ref int damageToWeaponAArea, ref int damageToWeaponBArea, ref int damageToShieldArea, ref int damageToMovementArea, bool isBeenCalculatedForUI)
    {
        /* This function will be executed twice. Once in the Additive stage and once in the Multiplicative pass
         */

        //Check the current mech ID matches the mech who owns the ability, ignore passes to the function otherwise (I'm assuming that the owner (mechID) changes when powerups are hijacked for example).
        if (idOfWeaponOwnerMech != OwnerMechData.MechUniqueID)
        {
            // The bonus applies only to the owner's own weapons.
            return;
        }

        //Apply any modifications that you want to the damage done... remember, you will be passed an abilityFunctionPass that sais you're in either your addtive or multiplicative pass. Pick what you need to do accordingly.
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // Applied in the multiplicative pass only, and floored for each area. 7 becomes 8
            // (from 8.4), 4 stays 4 (from 4.8), and 0 stays 0.
            damageToWeaponAArea = Mathf.FloorToInt(damageToWeaponAArea * 1.2f);
            damageToWeaponBArea = Mathf.FloorToInt(damageToWeaponBArea * 1.2f);
            damageToShieldArea = Mathf.FloorToInt(damageToShieldArea * 1.2f);
            damageToMovementArea = Mathf.FloorToInt(damageToMovementArea * 1.2f);
        }
    }
}
