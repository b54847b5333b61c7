/*
 * Two weapon-subsystem abilities change a shot's per-area damage before shields are applied. Both
 * accept WeaponA or WeaponB at activation and act only when the weapon firing is the one they are
 * equipped to. One adds a share of the targeted area's damage to every other area in the additive
 * pass. The other scales all areas by 10% in the multiplicative pass, but only while a flag is
 * true. The flag is set by a weapon-activation event when ammo is full and cleared by the matching
 * finished-activating event.
 */
using UnityEngine;
using System;

[AbilityLogicEditorHelper("Weapon Equipable Abilities/Add 5% Of Damage As Splash Damage", "When Equipped to a Weapon System, Will take 5% of the damage done to the main target area and apply it to the others")]
public class AddsTenPercentOfDamageAsSplashDamage : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.WeaponA && SubsystemAbilityOwner != MechData.MechSubsystem.WeaponB)
            throw new InvalidOperationException("This ability must be equipped to a WEapon System");


    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.WeaponA || SubsystemAbilityOwner == MechData.MechSubsystem.WeaponB;
    }


    protected override void OnAbilityUpdate()
    {
    }

    /// <summary>
    /// This runs for the owner's mech and only for the weapon this ability is equipped to. Shots
    /// from the other weapon are unaffected.
    /// </summary>
    public void ApplyWeaponBaseDamageModifiers(Guid idOfWeaponOwnerMech, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, ref int damageToWeaponAArea, ref int damageToWeaponBArea, ref int damageToShieldArea, ref int damageToMovementArea, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (idOfWeaponOwnerMech != OwnerMechData.MechUniqueID)
            return;

        //is this weapon system?
        if (SubsystemAbilityOwner != weaponBeenFired)
            return;

        //in the primary firing pass
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // This stays 0 when subsystemBeenTargeted is none of the four areas, and the zero
            // check below then ends the method without changes.
            int initialDamage = 0;
            //get what was subsystem was targeted
            switch(subsystemBeenTargeted)
            {
                // The targeted area's damage is the base for the splash. For example, with Shield
                // targeted and 100 on the shield area, bonusDamage later becomes max(1, floor(5))
                // = 5. With 30 on that area, it becomes max(1, floor(1.5)) = 1.
                case MechData.MechSubsystem.WeaponA:
                    initialDamage = damageToWeaponAArea;
                    break;

                case MechData.MechSubsystem.WeaponB:
                    initialDamage = damageToWeaponBArea;
                    break;

                case MechData.MechSubsystem.Shield:
                    initialDamage = damageToShieldArea;
                    break;

                case MechData.MechSubsystem.Movement:
                    initialDamage = damageToMovementArea;
                    break;
            }

            //if we did no damage?
            if (initialDamage == 0)
                return;

            //calculate the bonus 5%
            int bonusDamage = Mathf.Max(1, Mathf.FloorToInt(initialDamage * 0.05f));

            //should we add damage?
            if (subsystemBeenTargeted != MechData.MechSubsystem.WeaponA)
                damageToWeaponAArea = damageToWeaponAArea + bonusDamage;

            // Every area except the targeted one gains the same bonus, so three areas grow and the
            // targeted area keeps its own value. Because the Max forces a bonus of at least 1, any
            // hit with non-zero damage on the targeted area splashes.
            if (subsystemBeenTargeted != MechData.MechSubsystem.WeaponB)
                damageToWeaponBArea = damageToWeaponBArea + bonusDamage;

            if (subsystemBeenTargeted != MechData.MechSubsystem.Shield)
                damageToShieldArea = damageToShieldArea + bonusDamage;

            if (subsystemBeenTargeted != MechData.MechSubsystem.Movement)
                damageToMovementArea = damageToMovementArea + bonusDamage;


        }
    }
}

[AbilityLogicEditorHelper("Weapon Equipable Abilities/If Ammo Full, Weapon Damaged Boosted by 10%", "When Equipped to a Weapon System, If Ammo resource is full, the gun will fire with 10% extra damage")]
public class IfAmmoFullWeaponDamageBoostedByTenPercent : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields
{

    public IfAmmoFullWeaponDamageBoostedByTenPercent()
    {
        // The flag starts false, so damage computed before any activation event gets no boost.
        boostWeaponDamage = false;
    }


    bool boostWeaponDamage
    {
        get;
        set;
    }

    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.WeaponA && SubsystemAbilityOwner != MechData.MechSubsystem.WeaponB)
            throw new InvalidOperationException("This ability must be equipped to a WEapon System");
        EventManager.Instance.AddListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.AddListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);


    }

    protected override void OnAbilityDeactivated()
    {
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemActivatedEvent>(OnMechWeaponSubsystemActivated);
        EventManager.Instance.RemoveListener<OnMechWeaponSubsystemFinishedActivatingEvent>(OnMechWeaponSubsystemFinishedActivating);
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.WeaponA || SubsystemAbilityOwner == MechData.MechSubsystem.WeaponB;
    }


    protected override void OnAbilityUpdate()
    {
    }

    /// <summary>
    /// This sets the flag when the owner's matching weapon starts activating and its ammo is at
    /// maximum once AmmoUsedToActive is added to the current amount. For example, current 8, used 2
    /// and max 10 give 10 &gt;= 10, so the boost applies. With current 7, the sum is 9 and there is
    /// no boost.
    /// </summary>
    void OnMechWeaponSubsystemActivated(OnMechWeaponSubsystemActivatedEvent e)
    {
        //is this for this mech?
        if (e.IdOfMechBeginingToFired != OwnerMechData.MechUniqueID)
            return;

        //is this for this subsystem
        if (SubsystemAbilityOwner != e.IdOfSubsystemThatFired)
            return;

        //is this ammo system full?
        if (OwnerMechData.Mech_CurrentAmmoAmount + e.AmmoUsedToActive >= OwnerMechData.Mech_MaxAmmoStorage)
        {
            boostWeaponDamage = true;
        }
    }

    /// <summary>
    /// This clears the flag when the same weapon finishes, so the boost lasts only between the two
    /// events for that weapon. Both listeners are removed in OnAbilityDeactivated.
    /// </summary>
    void OnMechWeaponSubsystemFinishedActivating(OnMechWeaponSubsystemFinishedActivatingEvent e)
    {
        //is this for this mech?
        if (e.IdOfMechFinishedFiring != OwnerMechData.MechUniqueID)
            return;

        //is this for this subsystem
        if (SubsystemAbilityOwner != e.IdOfSubsystemThatFired)
            return;

        boostWeaponDamage = false;
    }

    

    /// <summary>
    /// This reads the boostWeaponDamage flag set by the event handlers. isBeenCalculatedForUI is
    /// not read, so a UI calculation made outside an activation sees no boost.
    /// </summary>
    public void ApplyWeaponBaseDamageModifiers(Guid idOfWeaponOwnerMech, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, ref int damageToWeaponAArea, ref int damageToWeaponBArea, ref int damageToShieldArea, ref int damageToMovementArea, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (idOfWeaponOwnerMech != OwnerMechData.MechUniqueID)
            return;

        //is this weapon system?
        if (SubsystemAbilityOwner != weaponBeenFired)
            return;

        //in the multiplicative pass and boosting?
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass && boostWeaponDamage)
        {
            // Each area is scaled by 1.1 and floored. For example, 10 becomes 11, 9 stays 9 (9.9
            // rounded down), and areas at 0 stay 0.
            damageToWeaponAArea = Mathf.FloorToInt(damageToWeaponAArea * 1.1f);
            damageToWeaponBArea = Mathf.FloorToInt(damageToWeaponBArea * 1.1f);
            damageToShieldArea = Mathf.FloorToInt(damageToShieldArea * 1.1f);
            damageToMovementArea = Mathf.FloorToInt(damageToMovementArea * 1.1f);
        }
    }
}
