/*
 * These are the Shield-subsystem abilities: a multiplicative shield-value boost, an
 * overdrive-chance bonus for the shield, an energy-for-coolant trade on shield activation, a
 * weapon-damage boost while shields are up, and two chance-based reactions to damage the shield
 * absorbs. Each one throws from OnAbilityActivated, and returns false from
 * CheckAbilityActivationConditions, unless it is equipped to Shield. The reactive abilities run in
 * the after-shields damage step, using the per-area absorbed amounts that step passes in, and roll
 * UnityEngine.Random.value against a fixed chance. The reflect ability writes straight into the
 * enemy's MechData and fires a damage event. The others change values only through ref parameters
 * or the owner's energy.
 */
using UnityEngine;
using System;

[AbilityLogicEditorHelper("Shield Equipable Abilities/Boost Shield by 15%", "When Equipped to a Shield System, Shield strength is boosted by 15%")]
public class BoostShieldByTwentyFivePercent : AbilityLogicBase, IAbilityEffect_Mod_ShieldValue
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        // Throwing here stops an ability placed on a non-shield subsystem from activating at all.
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            throw new InvalidOperationException("This ability must be equipped to a Shield System");

    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Shield;
    }

    protected override void OnAbilityUpdate()
    {
    }



    /// <summary>
    /// This runs for the owner's mech only. isBeenCalculatedForUI is not read, so the shield value
    /// shown in the UI and the value applied in play match.
    /// </summary>
    public void ApplyShieldValueModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, ref int currentShieldValue, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        //is this the shield system
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            return;

        //are we in the multiplicative pass
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // This scales by 1.15 and then floors, so 30 becomes 34 (34.5 rounded down). Values
            // below 7 gain nothing; for example, 6 stays 6 (6.9 rounded down).
            currentShieldValue = Mathf.FloorToInt(currentShieldValue * 1.15f);
        }
    }
}



[AbilityLogicEditorHelper("Shield Equipable Abilities/Boost shield Overdrive By 5%", "Overdrive chance for equipped movement is increased by 5%")]
public class BoostShieldCritBy5Percent : AbilityLogicBase, IAbilityEffect_Mod_OverdriveChance
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            throw new InvalidOperationException("This ability must be equipped to a Shield System");

    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Shield;
    }

    protected override void OnAbilityUpdate()
    {
    }



    /// <summary>
    /// This adds only to the shield's own overdrive chance: the ability must be on Shield, and the
    /// subsystem being computed must be Shield. Weapon and movement overdrive chances are
    /// unchanged.
    /// </summary>
    public void ApplyOverdriveChanceModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystemCalculatingOverdriveChanceFor, ref float currentOverdriveChance)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            return;

        //is this for the shield system
        if (subsystemCalculatingOverdriveChanceFor != MechData.MechSubsystem.Shield)
            return;

        //are we in the first pass?
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // This is an additive 0.05; for example, 0.20 becomes 0.25.
            currentOverdriveChance += 0.05f;
        }
    }
}


[AbilityLogicEditorHelper("Shield Equipable Abilities/Activat shield system -1 Energy, +1 coolant", "When Equipped to a Shield System, whenever you activate the system it will cost one less energy at the cost of 1 additional coolant")]

public class ReduceShieldEnergyCostByOneIncreaseHeatByOne : AbilityLogicBase, IAbilityEffect_Mod_CoolantUsage, IAbilityEffect_Mod_EnergyUsage
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            throw new InvalidOperationException("This ability must be equipped to a Shield System");
    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Shield;
    }

    protected override void OnAbilityUpdate()
    {
    }

    /// <summary>
    /// These modifiers check the mech ID and that the cost being computed is for the Shield
    /// subsystem. The Shield placement itself is checked in OnAbilityActivated and
    /// CheckAbilityActivationConditions.
    /// </summary>
    public void ApplyCoolantUsageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentCoolantUsage, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        //is this effecting the shield system?
        if (subsystem != MechData.MechSubsystem.Shield)
            return;

        //are we the first pass
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // A coolant cost of 2 becomes 3 in the additive pass.
            currentCoolantUsage += 1;
        }

    }

    public void ApplyEnergyUsageModifiers(Guid owningMechID, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem subsystem, ref int currentEnergyUsage, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (owningMechID != OwnerMechData.MechUniqueID)
            return;

        //is this effecting the shield system?
        if (subsystem != MechData.MechSubsystem.Shield)
            return;

        //are we the first pass
        if (abilityFunctionPass == AbilityFunctionPass.AdditivePass)
        {
            // An energy cost of 4 becomes 3. Nothing in this method keeps the cost from going
            // below zero.
            currentEnergyUsage -= 1;
        }

    }

}




[AbilityLogicEditorHelper("Shield Equipable Abilities/25% Chance If Shield Hit Gain One Energy", "25% Chance any time shield is hit, gain one energy")]

public class TwentyFivePercentChanceIfShieldHitGainOneEnergy : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            throw new InvalidOperationException("This ability must be equipped to a Shield System");
    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Shield;
    }

    protected override void OnAbilityUpdate()
    {
    }

    /// <summary>
    /// This reacts to shots fired by the mech held in EnemyMechData, not by the owner. The absorbed
    /// amounts are the parts of each area's damage that the shields took. The ref final-damage
    /// values are left unchanged.
    /// </summary>
    public void OnWeaponCalculatingDamageAfterShields(Guid idOfMechFiring, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int damageAbsorbedByShieldsForWeaponAArea, int damageAbsorbedByShieldsForWeaponBArea, int damageAbsorbedByShieldsForShieldArea, int damageAbsorbedByShieldsForMovementArea, ref int finalDamageToWeaponAArea, ref int finalDamageToWeaponBArea, ref int finalDamageToShieldArea, ref int finalDamageToMovementArea)
    {
        //is this ability for this mech?
        if (idOfMechFiring != EnemyMechData.MechUniqueID)
            return;

        //are we in the multiplicative pass
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            // This sums what the shields absorbed across all four areas, so a hit spread over
            // several areas still gets a single roll.
            int totalDamagedBeenTaken = damageAbsorbedByShieldsForWeaponAArea + damageAbsorbedByShieldsForWeaponBArea + damageAbsorbedByShieldsForShieldArea + damageAbsorbedByShieldsForMovementArea;
            // Both conditions are needed: the owner's shields must be up, and at least one point
            // must have been absorbed. A shot that passed fully through the shields gives 0, so no
            // roll is made.
            if (OwnerMechData.Mech_HasShieldsUp && totalDamagedBeenTaken > 0)
            {
                // Random.value lies in [0,1], so a test of <= 0.25 passes about a quarter of the
                // time. At most one energy is gained per qualifying shot.
                if (UnityEngine.Random.value <= 0.25f)
                {
                    OwnerMechData.Mech_CurrentEnergyAmount += 1;
                }
            }
        }
    }
}

[AbilityLogicEditorHelper("Shield Equipable Abilities/20% Chance for shot damage reflected", "20% chance for 10% of all damage absorbed by the shield to be reflected back at attaching weapon")]
public class TwentyPercentChanceShotDamageReflectedUpToShieldRating : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            throw new InvalidOperationException("This ability must be equipped to a Shield System");
    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Shield;
    }

    protected override void OnAbilityUpdate()
    {
    }

    /// <summary>
    /// This uses the same enemy-shot filter and multiplicative pass as the energy ability, but it
    /// damages the weapon that fired instead of granting a resource.
    /// </summary>
    public void OnWeaponCalculatingDamageAfterShields(Guid idOfMechFiring, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int damageAbsorbedByShieldsForWeaponAArea, int damageAbsorbedByShieldsForWeaponBArea, int damageAbsorbedByShieldsForShieldArea, int damageAbsorbedByShieldsForMovementArea, ref int finalDamageToWeaponAArea, ref int finalDamageToWeaponBArea, ref int finalDamageToShieldArea, ref int finalDamageToMovementArea)
    {
        //is this ability for this mech?
        if (idOfMechFiring != EnemyMechData.MechUniqueID)
            return;

        //are we in the multiplicative pass
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {
            //what are we hitting
            int totalDamagedBeenTaken = damageAbsorbedByShieldsForWeaponAArea + damageAbsorbedByShieldsForWeaponBArea + damageAbsorbedByShieldsForShieldArea + damageAbsorbedByShieldsForMovementArea;
            // This reflects 10% of the absorbed total, capped by the owner's current shield value
            // and rounded down. For example, 40 absorbed with a shield of 25 gives min 25, then
            // 2.5, so 2. If only 9 is absorbed, the result is 0.9, so 0 and nothing is reflected.
            int shieldedDamageBeenTaken = Mathf.FloorToInt(Mathf.Min(totalDamagedBeenTaken, OwnerMechData.Mech_CurrentShieldValue) * 0.1f);

            if (shieldedDamageBeenTaken > 0)
            {
                // The 20% roll happens only once a non-zero amount is known, so shots that would
                // reflect 0 never use a roll.
                if (UnityEngine.Random.value <= 0.2f)
                {
                    // The reflected damage goes to the subsystem of the weapon that fired. A
                    // weaponBeenFired other than WeaponA or WeaponB throws, but only after the
                    // roll has already passed.
                    switch (weaponBeenFired)
                    {
                        case MechData.MechSubsystem.WeaponA:
                            EnemyMechData.WeaponASubsystem_CurrentHealth -= shieldedDamageBeenTaken;
                            // This event reports the subsystem damage to listeners. The
                            // mech-health loss applied after the switch gets no separate event
                            // here.
                            EventManager.Instance.FireEvent(new OnMechOtherDamageDoneEvent(EnemyMechData.MechUniqueID, MechData.MechSubsystem.WeaponA, shieldedDamageBeenTaken));
                            break;

                        case MechData.MechSubsystem.WeaponB:
                            EnemyMechData.WeaponBSubsystem_CurrentHealth -= shieldedDamageBeenTaken;
                            EventManager.Instance.FireEvent(new OnMechOtherDamageDoneEvent(EnemyMechData.MechUniqueID, MechData.MechSubsystem.WeaponB, shieldedDamageBeenTaken));
                            break;

                        default:
                            throw new InvalidOperationException("Invalid Weapon");
                    }

                    //Hit The Mech
                    EnemyMechData.Mech_CurrentHealth -= shieldedDamageBeenTaken;
                }
            }
        }
    }
}

[AbilityLogicEditorHelper("Shield Equipable Abilities/When Shield Active, weapon damage boosed by 5%", "When Equipped to a Shield System, When the shields are activated, weapon damaged boosted by 5%")]
public class WhenShieldsAreActiveWeaponDamagePlus5Percent : AbilityLogicBase, IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields
{
    protected override void OnAbilityInit()
    {
    }

    protected override void OnAbilityShutdown()
    {
    }

    protected override void OnAbilityActivated()
    {
        if (SubsystemAbilityOwner != MechData.MechSubsystem.Shield)
            throw new InvalidOperationException("This ability must be equipped to a Shield System");
    }

    protected override void OnAbilityDeactivated()
    {
    }

    protected override bool CheckAbilityActivationConditions()
    {
        return SubsystemAbilityOwner == MechData.MechSubsystem.Shield;
    }

    protected override void OnAbilityUpdate()
    {
    }

    /// <summary>
    /// This boosts the owner's outgoing damage while Mech_HasShieldsUp is true. It filters on the
    /// weapon owner's ID, not on which weapon fired, so shots from both weapons are boosted.
    /// </summary>
    public void ApplyWeaponBaseDamageModifiers(Guid idOfWeaponOwnerMech, AbilityFunctionPass abilityFunctionPass, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, ref int damageToWeaponAArea, ref int damageToWeaponBArea, ref int damageToShieldArea, ref int damageToMovementArea, bool isBeenCalculatedForUI)
    {
        //is this ability for this mech?
        if (idOfWeaponOwnerMech != OwnerMechData.MechUniqueID)
            return;

        //if we don't have shields up don't continue
        if (!OwnerMechData.Mech_HasShieldsUp)
            return;

        //are we in the multiplicative pass
        if (abilityFunctionPass == AbilityFunctionPass.MultiplicativePass)
        {

            //hit it
            damageToWeaponAArea = Mathf.FloorToInt(damageToWeaponAArea * 1.05f);
            // Each area is scaled and floored separately. For example, 20 becomes 21, but 19 stays
            // 19 (19.95 rounded down), so areas with less than 20 damage gain nothing, and 0 stays
            // 0.
            damageToWeaponBArea = Mathf.FloorToInt(damageToWeaponBArea * 1.05f);
            damageToShieldArea = Mathf.FloorToInt(damageToShieldArea * 1.05f);
            damageToMovementArea = Mathf.FloorToInt(damageToMovementArea * 1.05f);

                
        }
    }

        
}
