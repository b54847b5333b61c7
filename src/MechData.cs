/*
 * Holds one mech's state, both what lasts across missions and what lasts for one mission: health,
 * resource pools, the four equipped subsystem definitions, ability slots and per-turn status
 * counters. Most public setters pass the value to a private On...Changed handler. The handler
 * returns at once if IgnoreAllDataChanges is set, otherwise it clamps the value into range and
 * fires an EventManager event when the stored value really changed and an EventManager instance
 * exists. Derived ratings such as shield value, armour, evasion, resource usage and overdrive
 * chance start from the equipped definitions, and AbilityController then adjusts them, keyed by
 * MechUniqueID. CreateNewMechFromMechBlueprint builds a mech by writing fields directly and then
 * calling ResetAllMechSettings. ResetMechSettingsBetweenMissions restores per-mission state and
 * keeps mech health, maximums and upgrade counts.
 */
using System;
using System.Linq;
using UnityEngine;

//This class contains mechs data that needs to persist between mission (like health, name, etc.)
//  This class will have a whole bunch of get/set functions for the data.  We won't make these data members public for a number
//  of reasons.  
//      1) Improve readability by giving the variables more meaningful name (eg. "WeaponASubsystem_DamagePerShot) instead of just "DamagePerShot"
//          the Unity's serialized fields and array element names are public variables that appear in the inspector (duh)
//      2) Flexibility -  If we decided to change an explicit variable into something more calculated - we won't have to change 
//          any reference from explicit variable to a method
//      3) Ability to record when a data value has changed,
//      4) Perform background processing when a data value has changed.  Eg. Calculate when overheat happens for Coolant, Or distribute limited amounts of remaining resources
//          to valid mech subsystems, or Make sure during a change of value, that value doesn't become negative, or more than maximum 
//      5) We can check if this is an enemy/player mech to make sure some of their ability doesn't change (eg. like the max values of resources for enemy that we pre-determined)
[System.Serializable]
public class MechData {
    /// <summary>
    /// Every instance gets a fresh GUID here, including those built by the factory. MechUniqueID
    /// has no setter, so this identity is fixed for the object's lifetime. It is the key passed to
    /// every AbilityController call and carried by every event this class raises.
    /// </summary>
    public MechData() {
        mechUniqueID = System.Guid.NewGuid();
    }

    public System.Guid MechUniqueID {
        get {
            return mechUniqueID;
        }
    }

    /// <summary>
    /// When true, every setter that goes through an On...Changed handler returns without storing
    /// anything, so those writes are silently dropped. Some writes still apply: the direct field
    /// writes in the reset and fill methods, and setters that skip the handlers, such as Mech_Name,
    /// Mech_NumTurnsLeftChargingWeapons and the repair-disabled turn counters.
    /// </summary>
    public bool IgnoreAllDataChanges {
        get {
            return ignoreAllDataChanges;
        }
        set {
            ignoreAllDataChanges = value;
        }
    }

    //-------------------------
    //MECH SPECIFIC METHODS
    //-------------------------

    //SET METHODS
    public int Mech_CurrentHealth {
        get {
            return currentMechHealth;
        }
        // Goes through OnMechHealthChanged. That handler clamps the value to 0..Mech_MaxHealth,
        // drops shield and movement levels when health reaches 0, and raises the health-changed
        // and destroyed events.
        set {
            OnMechHealthChanged(value);
        }
    }

    public int Mech_MaxHealth {
        get {
            return currentMechMaxHealth;
        }
        // Changing the maximum also moves current health: a raise adds the same amount to current
        // health, and a cut pulls current health down if it now exceeds the new maximum.
        set {
            OnMechMaxHealthChanged(value);
        }
    }

    /// <summary>
    /// Set once at creation from the blueprint's health range, scaled for the mission level.
    /// Upgrades change only Mech_MaxHealth, so the gap between the two values is the health gained
    /// from upgrades.
    /// </summary>
    public int Mech_BaseMaxHealth {
        get {
            return baseMaxMechHealth;
        }
    }

    /// <summary>
    /// Checks only the shield level and the shield subsystem's health. The disabled-turns handler
    /// and the shield-health handler already force the level to 0 when the subsystem is disabled or
    /// destroyed, which keeps this result false in those cases.
    /// </summary>
    public bool Mech_HasShieldsUp {
        get {
            return shieldLevel > 0 && ShieldSubsystem_CurrentHealth > 0;
        }
    }

    public int Mech_CurrentShieldLevel {
        get {
            return shieldLevel;
        }
        set {
            // The handler refuses any change while the mech has 0 health. For an Armor shield it
            // forces the level to 0 and clamps other values to 0..ShieldSubsystem_NumShieldLevels.
            OnMechShieldLevelChanged(value);
        }
    }

    public int Mech_CurrentNumShieldOverdrives {
        get {
            return shieldOverdriveLevel;
        }
        set {
            // Overdrive counts only have a floor of 0 in their handlers. No upper limit is applied
            // here, so each extra overdrive keeps adding ShieldValuePerOverdriveLevel to the
            // shield rating.
            OnMechShieldOverdriveLevelChanged(value);
        }
    }

    /// <summary>
    /// Mirrors Mech_HasShieldsUp for movement: a positive movement level and a movement subsystem
    /// with health left. Disabling or destroying movement resets the level through the handlers.
    /// </summary>
    public bool Mech_IsMechMoving {
        get {
            return movementLevel > 0 && MovementSubsystem_CurrentHealth > 0;
        }
    }

    public int Mech_CurrentMovementLevel {
        get {
            return movementLevel;
        }
        set {
            OnMechMovementLevelChanged(value);
        }
    }

    public int Mech_CurrentNumMovementOverdrives {
        get {
            return movementOverdriveLevel;
        }
        set {
            OnMechMovementOverdriveLevelChanged(value);
        }
    }

    public int Mech_CurrentEvasionPercentage {
        get {
            // Passes false for isForUI, which is the same flag CalculateCurrentEvasionPercentage
            // forwards to the ability modifiers.
            return CalculateCurrentEvasionPercentage(false);
        }
    }

    public string Mech_Name {
        get {
            return mechName;
        }
        set {
            // Written directly, with no event and no check of IgnoreAllDataChanges.
            mechName = value;
        }
    }

    public MechChassisDefinition Mech_Chassis {
        get {
            return equippedChassis;
        }
    }

    public bool Mech_IsChargingWeapons {
        get {
            // True while the charge countdown is above 0. The counter itself is changed only
            // through Mech_NumTurnsLeftChargingWeapons, and the reset methods set it to 0.
            return numTurnsChargingWeapons > 0;
        }
    }

    public int Mech_NumTurnsLeftChargingWeapons {
        get {
            return numTurnsChargingWeapons;
        }
        set {
            // Negative input is floored to 0. No event fires, and IgnoreAllDataChanges does not
            // block this write.
            numTurnsChargingWeapons = Mathf.Max(value, 0);
        }
    }

    public int Mech_CurrentCoolantAmount {
        get {
            return currentCoolant;
        }
        set {
            // Negative values are accepted on purpose. The handler stores 0 but uses the negative
            // request to fire the overheat event.
            OnMechCoolantChanged(value);
        }
    }

    public int Mech_MaxCoolantStorage {
        get {
            return maxCoolantStorage;
        }
        // The max-storage handlers only floor the new value at 0. They do not lower a current
        // amount that is above a reduced maximum; that only happens the next time the current
        // value is set and clamped.
        set {
            OnMechMaxCoolantChanged(value);
        }
    }

    public int Mech_CurrentEnergyAmount {
        get {
            return currentEnergy;
        }
        set {
            // Clamped by the handler to 0..Mech_MaxEnergyStorage, with a resource-changed event on
            // a real change.
            OnMechEnergyChanged(value);
        }
    }

    public int Mech_MaxEnergyStorage {
        get {
            return maxEnergyStorage;
        }
        set {
            OnMechMaxEnergyChanged(value);
        }
    }

    public int Mech_CurrentAmmoAmount {
        get {
            return currentAmmo;
        }
        set {
            // Clamped to 0..Mech_MaxAmmoStorage, like energy.
            OnMechAmmoChanged(value);
        }
    }

    public int Mech_MaxAmmoStorage {
        get {
            return maxAmmoStorage;
        }
        set {
            OnMechMaxAmmoChanged(value);
        }
    }

    public int Mech_CurrentRepairAmount {
        get {
            return currentRepairAmount;
        }
        set {
            // Clamped to 0..Mech_MaxRepairStorage, with a Repair resource event on a real change.
            OnMechRepairAmountChanged(value);
        }
    }

    public int Mech_MaxRepairStorage {
        get {
            return maxRepairStorage;
        }
        set {
            OnMechMaxRepairChanged(value);
        }
    }

    public int Mech_CurrentOverdriveAmount {
        get {
            return currentOverdriveAmount;
        }
        set {
            // Overdrive has no per-mech storage field. It is clamped to 0..MaxNumOverdrives, which
            // is 3, so a request of 5 stores 3.
            OnMechOverdriveAmountChanged(value);
        }
    }

    public int Mech_CurrentMissionResourceAmount {
        get {
            return currentMissionResourceAmount;
        }
        set {
            // Mission resource is only floored at 0 and has no upper cap.
            OnMechMissionResourceAmountChanged(value);
        }
    }

    //-------------------------
    //GET METHODS
    //-------------------------

    public int Mech_CurrentShieldValue {
        get {
            // Computed on every read, with ability modifiers applied; isForUI is false. The result
            // is 0 for Armor shields and for a shield with no level, no health or disabled turns
            // left.
            return CalculateCurrentShieldRating(false);
        }
    }

    public int Mech_CurrentArmourPercentage {
        get {
            // Computed on every read and clamped to 0..100. The result is 0 for EnergyShield types
            // and for a destroyed or disabled shield.
            return CalculateCurrentArmourPercentage(false);
        }
    }

    public AbilityDefinition[] Mech_EquippedGeneralPassiveAbilities {
        get {
            // Returns the backing array itself, not a copy. Writing its elements from outside goes
            // straight into this mech's slots and skips the passive-type check in
            // SetNewGeneralPassiveAbility.
            return equippedGeneralPassiveAbilities;
        }
    }

    public AbilityDefinition[] Mech_EquippedActiveAbilities {
        get {
            return equippedActiveAbilities;
        }
    }

    public int Mech_NumMaxHealthUpgrades {
        get {
            // The upgrade counters are only increased, by GiveMechUpgrade, and no reset method
            // clears them. The factory starts them at 0.
            return numMechHealthUpgrades;
        }
    }

    public int Mech_NumMaxEnergyUpgrades {
        get {
            return numMechEnergyUpgrades;
        }
    }

    public int Mech_NumMaxAmmoUpgrades {
        get {
            return numMechAmmoUpgrades;
        }
    }

    public int Mech_NumMaxCoolantUpgrades {
        get {
            return numMechCoolantUpgrades;
        }
    }

    public int Mech_NumMaxRepairUpgrades {
        get {
            return numMechRepairUpgrades;
        }
    }

    public bool Mech_DisableOverdrive {
        get {
            return disableOverdrive;
        }
        set {
            // Plain flag with a direct write. ResetMechSettingsBetweenMissions clears it.
            disableOverdrive = value;
        }
    }

    //---------------------------------
    //WEAPON A SUBSYSTEM SPECIFIC METHODS
    //---------------------------------

    //SET METHODS
    public int WeaponASubsystem_CurrentHealth {
        get {
            return weaponACurrentHealth;
        }
        set {
            // Clamped by OnWeaponAHealthChanged to 0..WeaponASubsystem_MaxHealth. Unlike shield
            // and movement, weapon health reaching 0 changes no other state here.
            OnWeaponAHealthChanged(value);
        }
    }

    public int WeaponASubsystem_MaxHealth {
        get {
            // Read from the equipped definition rather than stored. Every caller, including the
            // reset and fill methods, therefore needs equippedWeaponASubsystem to be set, or a
            // NullReferenceException follows.
            return equippedWeaponASubsystem.MaxHealth;
        }
    }

    public int WeaponASubsystem_NumTurnsSubsystemDisabled {
        get {
            return numTurnsWeaponASubsystemDisabled;
        }
        set {
            // Floored at 0 by the handler and blocked by IgnoreAllDataChanges. For weapons,
            // disabling changes no other state.
            OnNumTurnsWeaponASubsystemDisabledChanged(value);
        }
    }

    public bool WeaponASubsystem_IsSubsystemDisabled {
        get {
            // Disabled for as long as the turn counter is positive. Nothing in this class counts
            // it down; it only changes when the setter is called or a reset runs.
            return numTurnsWeaponASubsystemDisabled > 0;
        }
    }

    public bool WeaponASubsystem_IsRepairDisabled {
        get {
            return numTurnsWeaponARepairDisabled > 0;
        }
    }

    public int WeaponASubsystem_NumTurnsRepairDisabled {
        get {
            return numTurnsWeaponARepairDisabled;
        }
        set {
            // Floored at 0 directly, with no handler, no event and no check of
            // IgnoreAllDataChanges.
            numTurnsWeaponARepairDisabled = Mathf.Max(value, 0);
        }
    }

    public bool WeaponASubsystem_PreventActivationForTutorial {
        get {
            return preventWeaponAActivationForTutorial;
        }
        set {
            preventWeaponAActivationForTutorial = value;
        }
    }

    //-------------------------
    //GET METHODS
    //-------------------------

    public int WeaponASubsystem_CoolantUsed {
        get {
            // Recomputed on every read, starting from the definition's CoolantUsed and passing
            // through the ability coolant modifiers, floored at 0.
            return CalculateCoolantUsedBySystem(MechSubsystem.WeaponA);
        }
    }

    public int WeaponASubsystem_AmmoUsage {
        get {
            // Recomputed on every read from the definition's AmmoUsage plus ability ammo
            // modifiers, floored at 0.
            return CalculateAmmoUsedBySystem(MechSubsystem.WeaponA);
        }
    }

    public string WeaponASubsystem_SystemName {
        get {
            // This and the forwarding properties below read straight from the equipped weapon A
            // definition, so swapping the definition changes them all at once.
            return equippedWeaponASubsystem.WeaponSystemName;
        }
    }

    public RangeIntVariable WeaponASubsystem_DamagePerShot {
        get {
            return equippedWeaponASubsystem.DamagePerShot;
        }
    }

    public RangeIntVariable WeaponASubsystem_DamagePerShotToAllAreas {
        get {
            return equippedWeaponASubsystem.DamagePerShotToAllAreas;
        }
    }

    public RangeIntVariable WeaponASubsystem_NumberOfShots {
        get {
            return equippedWeaponASubsystem.NumberOfShots;
        }
    }

    public float WeaponASubsystem_TimeBetweenShot {
        get {
            return equippedWeaponASubsystem.TimeBetweenShots;
        }
    }

    public float WeaponASubsystem_ShotFireLeadUpTime{
        get {
            return equippedWeaponASubsystem.ShotFireLeadUpTime;
        }
    }

    public float WeaponASubsystem_DelayTillShotReachesOtherSide {
        get {
            return equippedWeaponASubsystem.DelayTillShotReachesOtherSide;
        }
    }

    public float WeaponASubsystem_TimeTillImpactEffectHit {
        get {
            return equippedWeaponASubsystem.TimeTillImpactEffectHit;
        }
    }

    public float WeaponASubsystem_NaturalOverdriveChancePercent {
        get {
            // Despite the name, the value is a fraction from 0 to 1, not a percentage: a
            // definition value of 15 comes back as 0.15 before ability modifiers and Clamp01.
            return CalculateNaturalOverdriveChanceForSystem(MechSubsystem.WeaponA);
        }
    }

    public RangeIntVariable WeaponASubsystem_ExtraShotsOnOverdrive {
        get {
            return equippedWeaponASubsystem.ExtraShotsOnOverdrive;
        }
    }

    public RangeIntVariable WeaponASubsystem_ExtraDamagePercentagePerShotOnOverdrive {
        get {
            return equippedWeaponASubsystem.ExtraDamagePercentagePerShotOnOverdrive;
        }
    }

    public RangeIntVariable WeaponASubsystem_ExtraDamagePercentagePerShotToAllAreasOnOverdrive {
        get {
            return equippedWeaponASubsystem.ExtraDamagePercentagePerShotToAllAreasOnOverdrive;
        }
    }

    public AbilityDefinition WeaponASubsystem_EquippedPassiveAbility {
        get {
            return equippedWeaponAPassiveAbility;
        }
        set {
            // The handler throws ArgumentException for a non-null ability that is not Passive.
            // Null is accepted and clears the slot, and no event is fired.
            OnWeaponAPassiveAbilityChanged(value);
        }
    }

    public WeaponSubsystemDefinition.WeaponSubsystemType WeaponASubsystem_Type {
        get {
            return equippedWeaponASubsystem.WeaponType;
        }
    }

    public WeaponSubsystemDefinition WeaponASubsystem_Definition {
        get {
            return equippedWeaponASubsystem;
        }
        set {
            // Assigning a different definition resets weapon A's current health to the new
            // definition's maximum and raises OnMechSubsystemChangedEvent. Assigning the same
            // definition again does nothing.
            OnWeaponAChanged(value);
        }
    }

    //---------------------------------
    //WEAPON B SUBSYSTEM SPECIFIC METHODS
    //---------------------------------

    //SET METHODS
    public int WeaponBSubsystem_CurrentHealth {
        get {
            return weaponBCurrentHealth;
        }
        set {
            // Same rules as weapon A: clamped to 0..WeaponBSubsystem_MaxHealth, with an event on a
            // real change.
            OnWeaponBHealthChanged(value);
        }
    }

    public int WeaponBSubsystem_MaxHealth {
        get {
            // Reads the equipped weapon B definition, which must be set.
            return equippedWeaponBSubsystem.MaxHealth;
        }
    }

    public int WeaponBSubsystem_NumTurnsSubsystemDisabled {
        get {
            return numTurnsWeaponBSubsystemDisabled;
        }
        set {
            // Floored at 0 by the handler and blocked by IgnoreAllDataChanges.
            OnNumTurnsWeaponBSubsystemDisabledChanged(value);
        }
    }

    public bool WeaponBSubsystem_IsSubsystemDisabled {
        get {
            return numTurnsWeaponBSubsystemDisabled > 0;
        }
    }

    public bool WeaponBSubsystem_PreventActivationForTutorial {
        get {
            return preventWeaponBActivationForTutorial;
        }
        set {
            preventWeaponBActivationForTutorial = value;
        }
    }

    public bool WeaponBSubsystem_IsRepairDisabled {
        get {
            return numTurnsWeaponBRepairDisabled > 0;
        }
    }

    public int WeaponBSubsystem_NumTurnsRepairDisabled {
        get {
            return numTurnsWeaponBRepairDisabled;
        }
        set {
            // Direct floored write, with no event and no check of IgnoreAllDataChanges.
            numTurnsWeaponBRepairDisabled = Mathf.Max(value, 0);
        }
    }

    //-------------------------
    //GET METHODS
    //-------------------------
    public int WeaponBSubsystem_CoolantUsed {
        get {
            // Weapon B coolant and ammo use the same per-read calculations as weapon A, with
            // MechSubsystem.WeaponB passed to the ability modifiers.
            return CalculateCoolantUsedBySystem(MechSubsystem.WeaponB);
        }
    }

    public int WeaponBSubsystem_AmmoUsage {
        get {
            return CalculateAmmoUsedBySystem(MechSubsystem.WeaponB);
        }
    }

    public string WeaponBSubsystem_SystemName {
        get {
            return equippedWeaponBSubsystem.WeaponSystemName;
        }
    }

    public RangeIntVariable WeaponBSubsystem_DamagePerShot {
        get {
            return equippedWeaponBSubsystem.DamagePerShot;
        }
    }

    public RangeIntVariable WeaponBSubsystem_DamagePerShotToAllAreas {
        get {
            return equippedWeaponBSubsystem.DamagePerShotToAllAreas;
        }
    }

    public RangeIntVariable WeaponBSubsystem_NumberOfShots {
        get {
            return equippedWeaponBSubsystem.NumberOfShots;
        }
    }

    public float WeaponBSubsystem_TimeBetweenShot {
        get {
            return equippedWeaponBSubsystem.TimeBetweenShots;
        }
    }

    public float WeaponBSubsystem_ShotFireLeadUpTime {
        get {
            return equippedWeaponBSubsystem.ShotFireLeadUpTime;
        }
    }

    public float WeaponBSubsystem_DelayTillShotReachesOtherSide {
        get {
            return equippedWeaponBSubsystem.DelayTillShotReachesOtherSide;
        }
    }

    public float WeaponBSubsystem_TimeTillImpactEffectHit {
        get {
            return equippedWeaponBSubsystem.TimeTillImpactEffectHit;
        }
    }

    public float WeaponBSubsystem_NaturalOverdriveChancePercent {
        get {
            // A fraction from 0 to 1 despite the Percent name, as for weapon A.
            return CalculateNaturalOverdriveChanceForSystem(MechSubsystem.WeaponB);
        }
    }

    public RangeIntVariable WeaponBSubsystem_ExtraShotsOnOverdrive {
        get {
            return equippedWeaponBSubsystem.ExtraShotsOnOverdrive;
        }
    }

    public RangeIntVariable WeaponBSubsystem_ExtraDamagePercentagePerShotOnOverdrive {
        get {
            return equippedWeaponBSubsystem.ExtraDamagePercentagePerShotOnOverdrive;
        }
    }

    public RangeIntVariable WeaponBSubsystem_ExtraDamagePercentagePerShotToAllAreasOnOverdrive {
        get {
            return equippedWeaponBSubsystem.ExtraDamagePercentagePerShotToAllAreasOnOverdrive;
        }
    }

    public AbilityDefinition WeaponBSubsystem_EquippedPassiveAbility {
        get {
            return equippedWeaponBPassiveAbility;
        }
        set {
            // Passive-only check, same as the weapon A slot.
            OnWeaponBPassiveAbilityChanged(value);
        }
    }

    public WeaponSubsystemDefinition.WeaponSubsystemType WeaponBSubsystem_Type {
        get {
            return equippedWeaponBSubsystem.WeaponType;
        }
    }

    public WeaponSubsystemDefinition WeaponBSubsystem_Definition {
        get {
            return equippedWeaponBSubsystem;
        }
        set {
            // A different definition resets weapon B health to the new maximum and fires
            // OnMechSubsystemChangedEvent with weapon B's old and new values.
            OnWeaponBChanged(value);
        }
    }

    //---------------------------------
    //SHIELD SUBSYSTEM SPECIFIC METHODS
    //---------------------------------

    //SET METHODS
    public int ShieldSubsystem_CurrentHealth {
        get {
            return shieldCurrentHealth;
        }
        set {
            // Reaching 0 shield health also sets the shield level and shield overdrives to 0. That
            // happens before the health event is fired.
            OnShieldHealthChanged(value);
        }
    }

    public int ShieldSubsystem_MaxHealth {
        get {
            // Reads the equipped shield definition, which must be set.
            return equippedShieldSubsystem.MaxHealth;
        }
    }

    public int ShieldSubsystem_NumTurnsSubsystemDisabled {
        get {
            return numTurnsShieldSubsystemDisabled;
        }
        set {
            // A positive turn count immediately drops the shield level and overdrives to 0.
            // Setting the count back to 0 does not restore them.
            OnNumTurnsShieldSubsystemDisabledChanged(value);
        }
    }

    public bool ShieldSubsystem_IsSubsystemDisabled {
        get {
            return numTurnsShieldSubsystemDisabled > 0;
        }
    }

    public bool ShieldSubsystem_PreventActivationForTutorial {
        get {
            return preventShieldActivationForTutorial;
        }
        set {
            preventShieldActivationForTutorial = value;
        }
    }

    public bool ShieldSubsystem_IsRepairDisabled {
        get {
            return numTurnsShieldRepairDisabled > 0;
        }
    }

    public int ShieldSubsystem_NumTurnsRepairDisabled {
        get {
            return numTurnsShieldRepairDisabled;
        }
        set {
            numTurnsShieldRepairDisabled = Mathf.Max(value, 0);
        }
    }

    //-------------------------
    //GET METHODS
    //-------------------------

    public ShieldSubsystemDefinition.ShieldType ShieldSubsystem_ShieldType {
        get {
            // The shield type decides which defence applies: EnergyShield gives a flat value
            // through CalculateCurrentShieldRating, and Armor gives a percentage through
            // CalculateCurrentArmourPercentage. Each calculation returns 0 for the other type.
            return equippedShieldSubsystem.ShieldSystemType;
        }
    }

    public int ShieldSubsystem_CoolantUsed {
        get {
            return CalculateCoolantUsedBySystem(MechSubsystem.Shield);
        }
    }

    public int ShieldSubsystem_EnergyUsage {
        get {
            // Only Shield and Movement have an energy cost. CalculateEnergyUsedBySystem throws for
            // any other subsystem.
            return CalculateEnergyUsedBySystem(MechSubsystem.Shield);
        }
    }

    public string ShieldSubsystem_SystemName {
        get {
            return equippedShieldSubsystem.ShieldSystemName;
        }
    }

    public float ShieldSubsystem_NaturalOverdriveChancePercent {
        get {
            return CalculateNaturalOverdriveChanceForSystem(MechSubsystem.Shield);
        }
    }

    public int ShieldSubsystem_NumShieldLevels {
        get {
            // The upper bound used when clamping Mech_CurrentShieldLevel, and the number of levels
            // ShieldValueAtLevel is indexed by.
            return equippedShieldSubsystem.NumShieldLevels;
        }
    }

    public int ShieldSubsystem_ArmorProtectionPercentage {
        get {
            // The raw definition value, without the ability modifiers, destroyed or disabled
            // checks and clamping that Mech_CurrentArmourPercentage applies.
            return equippedShieldSubsystem.ArmorPercentageRating;
        }
    }

    public AbilityDefinition ShieldSubsystem_EquippedPassiveAbility {
        get {
            return equippedShieldPassiveAbility;
        }
        set {
            OnShieldPassiveAbilityChanged(value);
        }
    }

    public ShieldSubsystemDefinition ShieldSubsystem_Definition {
        get {
            return equippedShieldSubsystem;
        }
        set {
            // A different definition refills shield health to the new maximum. The event fills
            // only the shield pair of old and new slots and leaves the weapon and movement pairs
            // null.
            OnShieldChanged(value);
        }
    }

    //---------------------------------
    //MOVEMENT SUBSYSTEM SPECIFIC METHODS
    //---------------------------------

    //SET METHODS
    public int MovementSubsystem_CurrentHealth {
        get {
            return movementCurrentHealth;
        }
        set {
            // Reaching 0 movement health drops the movement level and movement overdrives to 0
            // before the health event fires.
            OnMovementHealthChanged(value);
        }
    }

    public int MovementSubsystem_MaxHealth {
        get {
            // Reads the equipped movement definition, which must be set.
            return equippedMovementSubsystem.MaxHealth;
        }
    }

    public int MovementSubsystem_NumTurnsSubsystemDisabled {
        get {
            return numTurnsMovementSubsystemDisabled;
        }
        set {
            // A positive turn count drops the movement level and overdrives to 0, the same as for
            // the shield.
            OnNumTurnsMovementSubsystemDisabledChanged(value);
        }
    }

    public bool MovementSubsystem_IsSubsystemDisabled {
        get {
            return numTurnsMovementSubsystemDisabled > 0;
        }
    }

    public bool MovementSubsystem_PreventActivationForTutorial {
        get {
            return preventMovementActivationForTutorial;
        }
        set {
            preventMovementActivationForTutorial = value;
        }
    }

    public bool MovementSubsystem_IsRepairDisabled {
        get {
            return numTurnsMovementRepairDisabled > 0;
        }
    }

    public int MovementSubsystem_NumTurnsRepairDisabled {
        get {
            return numTurnsMovementRepairDisabled;
        }
        set {
            numTurnsMovementRepairDisabled = Mathf.Max(value, 0);
        }
    }
    //-------------------------
    //GET METHODS
    //-------------------------
    public int MovementSubsystem_CoolantUsed {
        get {
            return CalculateCoolantUsedBySystem(MechSubsystem.Movement);
        }
    }

    public int MovementSubsystem_EnergyUsage {
        get {
            // Movement energy cost comes from the definition plus ability energy modifiers,
            // floored at 0.
            return CalculateEnergyUsedBySystem(MechSubsystem.Movement);
        }
    }

    public string MovementSubsystem_SystemName {
        get {
            return equippedMovementSubsystem.MovementSystemName;
        }
    }

    public float MovementSubsystem_NaturalOverdriveChancePercent {
        get {
            return CalculateNaturalOverdriveChanceForSystem(MechSubsystem.Movement);
        }
    }

    public int MovementSubsystem_NumMovementLevels {
        get {
            // The upper bound used when clamping Mech_CurrentMovementLevel, and the number of
            // levels EvasionPercentageAtLevel is indexed by.
            return equippedMovementSubsystem.NumMovementLevels;
        }
    }

    public AbilityDefinition MovementSubsystem_EquippedPassiveAbility {
        get {
            return equippedMovementPassiveAbility;
        }
        set {
            OnMovementPassiveAbilityChanged(value);
        }
    }

    public MovementSubsystemDefinition MovementSubsystem_Definition {
        get {
            return equippedMovementSubsystem;
        }
        set {
            // A different definition refills movement health to the new maximum. The event fills
            // only the movement pair of old and new slots.
            OnMovementChanged(value);
        }
    }

    public static MechData CreateNewMechFromMechBlueprint(MechBlueprint mechBlueprint) {
        // Uses mission level 1 for the health scaling and subsystem selection.
        return CreateNewMechFromMechBlueprint(mechBlueprint, 1);
    }

    public static MechData CreateNewMechFromMechBlueprint(MechBlueprint mechBlueprint, int missionLevel) {
        // Rejects a null blueprint before any random rolls or campaign lookups are made.
        if (mechBlueprint == null) {
            throw new System.ArgumentNullException("mechBlueprint");
        }

        // Every field below is written directly rather than through the properties. That skips
        // clamping, events and IgnoreAllDataChanges, so building a mech raises no change events.
        MechData newMechData = new MechData();

        newMechData.mechName = mechBlueprint.name;
        //fallback
        if (newMechData.mechName == string.Empty) {
            newMechData.mechName = "ARandomMechName";
        }

        //note: This is needed since there are things like difficulty settings and campaign progression settings that determines this
        newMechData.baseMaxMechHealth = CampaignData.CurrentCampaign.CampaignProgressionSettings.GetEnemyMechHealthForMission(mechBlueprint.MaxMechHealth.GenerateRandomValueInRange(), missionLevel);
        // The current maximum starts equal to the base. Later upgrades raise only
        // currentMechMaxHealth.
        newMechData.currentMechMaxHealth = newMechData.baseMaxMechHealth;

        //require explicit setting of resource types
        newMechData.maxEnergyStorage = mechBlueprint.MaxEnergyStorage.GenerateRandomValueInRange();
        // Each storage maximum is rolled separately from its own blueprint range, so two mechs
        // from the same blueprint can differ. Current amounts are set later by
        // ResetAllMechSettings.
        newMechData.maxAmmoStorage = mechBlueprint.MaxAmmoStorage.GenerateRandomValueInRange();
        newMechData.maxCoolantStorage = mechBlueprint.MaxCoolantStorage.GenerateRandomValueInRange();
        newMechData.maxRepairStorage = mechBlueprint.MaxRepairStorage.GenerateRandomValueInRange();

        //note: randomly determine chassis from list
        newMechData.equippedChassis = mechBlueprint.ChassisToChooseFrom[UnityEngine.Random.Range(0, mechBlueprint.ChassisToChooseFrom.Count)];

        // Weapon A is chosen first, with null as the second argument. Its result is then passed
        // into the weapon B selection, so the order of these two calls matters.
        newMechData.equippedWeaponASubsystem = mechBlueprint.GetWeaponASubsystemFromBlueprint(missionLevel, null);
        newMechData.equippedWeaponBSubsystem = mechBlueprint.GetWeaponBSubsystemFromBlueprint(missionLevel, newMechData.equippedWeaponASubsystem);
        // Shield and movement are chosen only by mission level, and all four definitions must be
        // set before ResetAllMechSettings reads their MaxHealth.
        newMechData.equippedShieldSubsystem = mechBlueprint.GetShieldSubsystemFromBlueprint(missionLevel);
        newMechData.equippedMovementSubsystem = mechBlueprint.GetMovementSubsystemFromBlueprint(missionLevel);

        // A new object already holds 0 and false in these fields. The explicit assignments state
        // the starting state of a fresh mech plainly.
        newMechData.numMechHealthUpgrades = 0;
        newMechData.numMechEnergyUpgrades = 0;
        newMechData.numMechAmmoUpgrades = 0;
        newMechData.numMechCoolantUpgrades = 0;
        newMechData.numMechRepairUpgrades = 0;

        newMechData.numTurnsWeaponASubsystemDisabled = 0;
        newMechData.numTurnsWeaponBSubsystemDisabled = 0;
        newMechData.numTurnsShieldSubsystemDisabled = 0;
        newMechData.numTurnsMovementSubsystemDisabled = 0;
        newMechData.numTurnsWeaponARepairDisabled = 0;
        newMechData.numTurnsWeaponBRepairDisabled = 0;
        newMechData.numTurnsShieldRepairDisabled = 0;
        newMechData.numTurnsMovementRepairDisabled = 0;

        newMechData.preventWeaponAActivationForTutorial = false;
        newMechData.preventWeaponBActivationForTutorial = false;
        newMechData.preventShieldActivationForTutorial = false;
        newMechData.preventMovementActivationForTutorial = false;

        newMechData.disableOverdrive = false;

        // Must run after max health and all four subsystems are assigned, because it copies those
        // maximums into current health and refills coolant from maxCoolantStorage.
        newMechData.ResetAllMechSettings(); //just to re-set some other things

        return newMechData;
    }

    /// <summary>
    /// Full reset: current health becomes the current maximum, including any upgrades, and then all
    /// per-mission state is reset.
    /// </summary>
    public void ResetAllMechSettings() {
        currentMechHealth = Mech_MaxHealth;

        ResetMechSettingsBetweenMissions();
    }

    /// <summary>
    /// Writes fields directly, so no events fire and IgnoreAllDataChanges does not block it.
    /// Coolant refills to maximum; energy, ammo, repair, overdrive and mission resource start at 0.
    /// currentMechHealth, the maximums and the upgrade counts are left alone, so damage to the mech
    /// carries into the next mission.
    /// </summary>
    public void ResetMechSettingsBetweenMissions() {
        //set the resources to default, just a quick check done for you
        currentCoolant = Mech_MaxCoolantStorage;
        currentEnergy = 0;
        currentAmmo = 0;
        currentRepairAmount = 0;
        currentOverdriveAmount = 0;
        currentMissionResourceAmount = 0;

        numTurnsChargingWeapons = 0;

        shieldLevel = 0;
        movementLevel = 0;

        // Subsystem health is restored to each definition's maximum every mission, unlike the
        // mech's own health.
        weaponACurrentHealth = WeaponASubsystem_MaxHealth;
        weaponBCurrentHealth = WeaponBSubsystem_MaxHealth;
        shieldCurrentHealth = ShieldSubsystem_MaxHealth;
        movementCurrentHealth = MovementSubsystem_MaxHealth;

        shieldOverdriveLevel = 0;
        movementOverdriveLevel = 0;

        numTurnsWeaponASubsystemDisabled = 0;
        numTurnsWeaponBSubsystemDisabled = 0;
        numTurnsShieldSubsystemDisabled = 0;
        numTurnsMovementSubsystemDisabled = 0;
        numTurnsWeaponARepairDisabled = 0;
        numTurnsWeaponBRepairDisabled = 0;
        numTurnsShieldRepairDisabled = 0;
        numTurnsMovementRepairDisabled = 0;

        preventWeaponAActivationForTutorial = false;
        preventWeaponBActivationForTutorial = false;
        preventShieldActivationForTutorial = false;
        preventMovementActivationForTutorial = false;
        disableOverdrive = false;
    }

    /// <summary>
    /// Fills only the four stored pools; overdrive and mission resource are left alone. These are
    /// direct writes, so no resource events fire.
    /// </summary>
    public void SetMechResourcesToFull() {
        currentCoolant = Mech_MaxCoolantStorage;
        currentEnergy = Mech_MaxEnergyStorage;
        currentAmmo = Mech_MaxAmmoStorage;
        currentRepairAmount = Mech_MaxRepairStorage;
    }

    /// <summary>
    /// Restores the mech and all four subsystems to their maximums with direct writes. No health
    /// events fire, and shield and movement levels are not touched.
    /// </summary>
    public void SetHealthToFull() {       
        currentMechHealth = Mech_MaxHealth;
        weaponACurrentHealth = WeaponASubsystem_MaxHealth;
        weaponBCurrentHealth = WeaponBSubsystem_MaxHealth;
        shieldCurrentHealth = ShieldSubsystem_MaxHealth;
        movementCurrentHealth = MovementSubsystem_MaxHealth;
    }

    /// <summary>
    /// Returns how much damage the shield removes; it does not change shield health. For a
    /// destroyed shield the result is 0.
    /// </summary>
    public int CalculateDamageAbsorbedDueToShields(int damage) {
        int damageAbsorbed = 0;

        if (ShieldSubsystem_CurrentHealth <= 0) {
            return damageAbsorbed;
        }

        switch (ShieldSubsystem_ShieldType) {
            case ShieldSubsystemDefinition.ShieldType.EnergyShield:
                // An energy shield absorbs its current flat rating no matter how large the
                // incoming damage is; the result is not capped by the damage here.
                damageAbsorbed = CalculateCurrentShieldRating(false);
                break;
            case ShieldSubsystemDefinition.ShieldType.Armor:
                int armorPercentage = CalculateCurrentArmourPercentage(false);
                float armorPer = armorPercentage * 0.01f;

                // Armour absorbs a share of the hit. For example, 40 damage with 25% armour gives
                // 40 × 0.25 = 10 absorbed.
                damageAbsorbed = Mathf.RoundToInt(damage * armorPer);
                break;
            default:
                break;
        }

        return damageAbsorbed;
    }

    /// <summary>
    /// Calculates the number of repair needed to repair the subsystem back to full health
    /// </summary>
    /// <param name="subsystemToRepair"></param>
    /// <returns></returns>
    public int CalculateNumRepairNeededToRepairSubsystem(MechSubsystem subsystemToRepair) {
        // The base cost per repair comes from campaign settings and is the same for every
        // subsystem until ability modifiers adjust it for this subsystem.
        int repairAmount = CampaignData.CurrentCampaign.CampaignGameSettings.RepairCostPerSystemRepair;

        //Allow abilities to affect repair cost modifiers
        AbilityController.Instance.ApplyAbilityEffects_RepairUsageModifiers(MechUniqueID, subsystemToRepair, ref repairAmount);

        return repairAmount;
    }

    /// <summary>
    /// Calculates the number of repair needed to completely repair the subsystem back to full health.
    /// This will take into account HOW MUCH Health gained upon repair + the cost PER repair
    /// As such, you should expect the mechsystem to be fully repaired and you need the amount of total
    /// repairs for this method
    /// </summary>
    /// <param name="subsystem"></param>
    /// <returns></returns>
    public int CalculateNumRepairNeededToFullyRepairSubsystem(MechSubsystem subsystem) {      
        // Combines cost per repair, health restored per repair and missing health. For example:
        // cost 2, max 100, current 45 and 25% per repair gives 55 missing, 25 per repair,
        // ceil(2.2) = 3 repairs, and 6 repair resource.
        int repairAmountPerRepair = CalculateNumRepairNeededToRepairSubsystem(subsystem);

        int amountOfHealthGained = CalculateAmountOfHealthRestoredWhenRepairingSubsystem(subsystem);

        int maxToCurrentHealthDifference = GetSubsystemMaxHealth(subsystem) - GetSubsystemCurrentHealth(subsystem);

        //dividing by 0 does not work
        if (maxToCurrentHealthDifference == 0 || amountOfHealthGained <= 0) {
            return 0;
        }

        //We round UP - eg. 0.5 repairs means we need 1 repair to restore to full health
        //That is why we apply ceil to the division result
        int totalNumRepairs = Mathf.CeilToInt(((float)maxToCurrentHealthDifference / (float)amountOfHealthGained));
        return totalNumRepairs * repairAmountPerRepair;        
    }

    /// <summary>
    /// Aux slots and NullSystem have no tracked health and report 0, which with a 0 maximum makes
    /// the full-repair cost 0.
    /// </summary>
    public int GetSubsystemCurrentHealth(MechSubsystem subsystem) {
        switch (subsystem) {
            case MechSubsystem.WeaponA:
                return WeaponASubsystem_CurrentHealth;
            case MechSubsystem.WeaponB:
                return WeaponBSubsystem_CurrentHealth;
            case MechSubsystem.Movement:
                return MovementSubsystem_CurrentHealth;
            case MechSubsystem.Shield:
                return ShieldSubsystem_CurrentHealth;
            case MechSubsystem.AuxA:
            case MechSubsystem.AuxB:
            case MechSubsystem.AuxC:
            case MechSubsystem.AuxD:
            case MechSubsystem.NullSystem:
            default:
                return 0;
        }
    }

    /// <summary>
    /// This basically returns the amount of increase in health the player's gain when they repair SubsystemToRepair
    /// once. If set as "Percentage" type of repair - the amount gain is a percentage of the subsystem's max health.
    /// 
    /// Do NOT confuse this with the number of times that player needs to repair (this is done in calculating cost)
    /// 
    /// Eg. if 
    /// 
    ///     -  Repairing a system costs player 1 repair
    ///     -  That system has Max Health of 100
    ///     - the currentHealth of system is 80
    ///     - the percentage of repair type is set to 10%
    ///
    /// Repairing that system once will bring the currentHealth of the system to 90, because 10% of 100 = 10 and 80 + 10 = 90
    /// </summary>
    /// <param name="subsystemToRepair"></param>
    /// <returns></returns>
    public int CalculateAmountOfHealthRestoredWhenRepairingSubsystem(MechSubsystem subsystemToRepair) {
        // Health restored by one repair is a percentage of the subsystem's maximum, not of the
        // missing health.
        int maxHealthOfSubsystem = GetSubsystemMaxHealth(subsystemToRepair);
        int percentageOfSystemHealthToRepairAmount = CampaignData.CurrentCampaign.CampaignGameSettings.PercentageOfSystemHealthRepairedOnRepair;

        //Allow abilities to affect repair health gain amount modifiers percentage modifiers
        AbilityController.Instance.ApplyAbilityEffects_HealthPercentageGainedOnRepairModifiers(MechUniqueID, subsystemToRepair, ref percentageOfSystemHealthToRepairAmount);

        // The ability-adjusted percentage is kept within 0..100, so one repair never restores more
        // than the subsystem's maximum.
        percentageOfSystemHealthToRepairAmount = Mathf.Clamp(percentageOfSystemHealthToRepairAmount, 0, 100);

        float percentageOfSystemHealthToRepair = percentageOfSystemHealthToRepairAmount * 0.01f; //this is to get the 25% into 0.25%

        //FloorToInt because 1.9 of repair means 1 Actuall repair
        int amountOfHealthRepaired = Mathf.FloorToInt(maxHealthOfSubsystem * percentageOfSystemHealthToRepair);                     
        return amountOfHealthRepaired;
    }

    /// <summary>
    /// Aux slots and NullSystem leave the result at 0.
    /// </summary>
    public int GetSubsystemMaxHealth(MechSubsystem subsystemToRepair) {
        int maxHealthOfSubsystem = 0;
        switch (subsystemToRepair) {
            case MechSubsystem.WeaponA:
                maxHealthOfSubsystem = WeaponASubsystem_MaxHealth;
                break;
            case MechSubsystem.WeaponB:
                maxHealthOfSubsystem = WeaponBSubsystem_MaxHealth;
                break;
            case MechSubsystem.Movement:
                maxHealthOfSubsystem = MovementSubsystem_MaxHealth;
                break;
            case MechSubsystem.Shield:
                maxHealthOfSubsystem = ShieldSubsystem_MaxHealth;
                break;
            case MechSubsystem.AuxA:
            case MechSubsystem.AuxB:
            case MechSubsystem.AuxC:
            case MechSubsystem.AuxD:
                break;
            default:
                break;
        }

        return maxHealthOfSubsystem;
    }

    /// <summary>
    /// Each branch goes through the property setter, so the change handlers run. For max health,
    /// current health also rises by the same amount. The other maximums only raise the cap and
    /// leave current amounts alone.
    /// </summary>
    public void GiveMechUpgrade(MechUpgradeType upgradeToGive) {
        //default is just to upgrade our max health by the amount determined in campaign game settings
        //we record how many times this player upgrade
        switch (upgradeToGive) {
            case MechUpgradeType.MechMaxHealthUpgrade:
                numMechHealthUpgrades++;
                // For example, max 100 and current 60 with a gain of 20 gives max 120 and current
                // 80.
                Mech_MaxHealth += CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxHealthUpgradeAmountGained;
                break;
            case MechUpgradeType.MechMaxEnergyUpgrade:
                numMechEnergyUpgrades++;
                Mech_MaxEnergyStorage += CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxEnergyUpgradeAmountGained;
                break;
            case MechUpgradeType.MechMaxAmmoUpgrade:
                numMechAmmoUpgrades++;
                Mech_MaxAmmoStorage += CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxAmmoUpgradeAmountGained;
                break;
            case MechUpgradeType.MechMaxCoolantStorage:
                numMechCoolantUpgrades++;
                Mech_MaxCoolantStorage += CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxCoolantUpgradeAmountGained;
                break;
            case MechUpgradeType.MechMaxRepairStorage:
                numMechRepairUpgrades++;
                Mech_MaxRepairStorage += CampaignData.CurrentCampaign.CampaignGameSettings.MechMaxRepairUpgradeAmountGained;
                break;
            default:
                // Any value outside the five upgrade types throws, and no counter changes in that
                // case.
                throw new System.InvalidOperationException("Invalid Upgrade");
        }
    }

    /// <summary>
    /// Health lost on overheat is a percentage of the subsystem's maximum. Aux slots and NullSystem
    /// start from 0 but still pass through the ability modifiers.
    /// </summary>
    public int CalculateAmountOfHealthLoseWhenSubsystemOverheats(MechSubsystem subsystemOverheating) {
        int maxHealthOfSubsystem = 0;
        switch (subsystemOverheating) {
            case MechSubsystem.WeaponA:
                maxHealthOfSubsystem = WeaponASubsystem_MaxHealth;
                break;
            case MechSubsystem.WeaponB:
                maxHealthOfSubsystem = WeaponBSubsystem_MaxHealth;
                break;
            case MechSubsystem.Movement:
                maxHealthOfSubsystem = MovementSubsystem_MaxHealth;
                break;
            case MechSubsystem.Shield:
                maxHealthOfSubsystem = ShieldSubsystem_MaxHealth;
                break;
            case MechSubsystem.AuxA:
            case MechSubsystem.AuxB:
            case MechSubsystem.AuxC:
            case MechSubsystem.AuxD:
                break;
            default:
                break;
        }

        float percentageHealthLostOnOverheatPer = CampaignData.CurrentCampaign.CampaignGameSettings.PercentageOfSystemHealthLostOnOverheat * 0.01f; //this is to get the 25% into 0.25%
        // Rounded down before abilities run. For example, a max of 20 at 25% loses 5. The
        // ability-adjusted value is returned without a clamp.
        int amountOfHealthReducedByOverheat = Mathf.FloorToInt(maxHealthOfSubsystem * percentageHealthLostOnOverheatPer);

        //Allow abilities to affect the amount of health lost on overheat
        AbilityController.Instance.ApplyAbilityEffects_HealthLostOnOverheatModifiers(MechUniqueID, subsystemOverheating, ref amountOfHealthReducedByOverheat);
     
        return amountOfHealthReducedByOverheat;
    }

    public void SetNewGeneralPassiveAbility(AbilityDefinition newAbility, int slotIndex) {
        // Only the upper bound is checked here; the handler then writes into the fixed-size slot
        // array at that index.
        if (slotIndex >= Mech_EquippedGeneralPassiveAbilities.Length) {
            throw new System.InvalidOperationException("Ability slot out of range");
        }

        // If IgnoreAllDataChanges is set, the handler drops the change without storing anything,
        // after the range check has already passed.
        OnGeneralPassiveAbilityChanged(newAbility, slotIndex);
    }

    public void SetNewActiveAbility(AbilityDefinition newAbility, int slotIndex) {
        if (slotIndex >= Mech_EquippedActiveAbilities.Length) {
            throw new System.InvalidOperationException("Ability slot out of range");
        }

        // The active-slot handler also checks the ability type and fires
        // OnMechActiveAbilityChangedEvent when the slot really changes.
        OnActiveAbilityChanged(newAbility, slotIndex);
    }

    /// <summary>
    /// Registers every equipped ability with AbilityController for this mech. The match grid must
    /// belong to this mech, checked by comparing its owner ID with MechUniqueID, before anything is
    /// registered.
    /// </summary>
    public void RegisterAllAbilities(MatchGrid matchGrid, WorldMechManager worldMech, MechController mechController) {
        if (MechUniqueID != matchGrid.MatchGridOwnerID) {
            throw new System.ArgumentException("Trying to use match grid for abiltiies that does not belong to mech");
        }

        for (int i = 0; i < Mech_EquippedGeneralPassiveAbilities.Length; i++) {
            // Empty slots are skipped. General passives are tied to no subsystem, so both
            // subsystem arguments are NullSystem.
            if (Mech_EquippedGeneralPassiveAbilities[i]) {
                AbilityController.Instance.RegisterAbility(Mech_EquippedGeneralPassiveAbilities[i], MechSubsystem.NullSystem, this, matchGrid, worldMech, mechController, MechSubsystem.NullSystem);
            }
        }

        for (int i = 0; i < Mech_EquippedActiveAbilities.Length; i++) {
            if (Mech_EquippedActiveAbilities[i]) {
                MechSubsystem subsystem = MechSubsystem.NullSystem;

                // An active ability that carries an aux weapon definition is bound to the aux
                // subsystem matching its slot: slot 0 to AuxA, up to slot 3 to AuxD. Actives
                // without one stay on NullSystem.
                if (Mech_EquippedActiveAbilities[i].AbilityAuxWeaponDef != null) {
                    switch (i) {
                        case 0:
                            subsystem = MechSubsystem.AuxA;
                            break;
                        case 1:
                            subsystem = MechSubsystem.AuxB;
                            break;
                        case 2:
                            subsystem = MechSubsystem.AuxC;
                            break;
                        case 3:
                            subsystem = MechSubsystem.AuxD;
                            break;
                    }
                }
                
                AbilityController.Instance.RegisterAbility(Mech_EquippedActiveAbilities[i], subsystem, this, matchGrid, worldMech, mechController, MechSubsystem.NullSystem);
            }
        }

        // Subsystem passives pass NullSystem as the ability's own subsystem and name the subsystem
        // they are attached to in the last argument.
        if (WeaponASubsystem_EquippedPassiveAbility) {
            AbilityController.Instance.RegisterAbility(WeaponASubsystem_EquippedPassiveAbility, MechSubsystem.NullSystem, this, matchGrid, worldMech, mechController, MechSubsystem.WeaponA);
        }

        if (WeaponBSubsystem_EquippedPassiveAbility) {
            AbilityController.Instance.RegisterAbility(WeaponBSubsystem_EquippedPassiveAbility, MechSubsystem.NullSystem, this, matchGrid, worldMech, mechController, MechSubsystem.WeaponB);
        }

        if (ShieldSubsystem_EquippedPassiveAbility) {
            AbilityController.Instance.RegisterAbility(ShieldSubsystem_EquippedPassiveAbility, MechSubsystem.NullSystem, this, matchGrid, worldMech, mechController, MechSubsystem.Shield);
        }

        if (MovementSubsystem_EquippedPassiveAbility) {
            AbilityController.Instance.RegisterAbility(MovementSubsystem_EquippedPassiveAbility, MechSubsystem.NullSystem, this, matchGrid, worldMech, mechController, MechSubsystem.Movement);
        }
    }

    /// <summary>
    /// Unregisters by MechUniqueID plus the ability instance, covering the same slots that
    /// RegisterAllAbilities registers, with empty slots skipped.
    /// </summary>
    public void UnregisterAllAbilities() {
        for (int i = 0; i < Mech_EquippedGeneralPassiveAbilities.Length; i++) {
            if (Mech_EquippedGeneralPassiveAbilities[i]) {
                AbilityController.Instance.UnregisterAbility(MechUniqueID, Mech_EquippedGeneralPassiveAbilities[i]);
            }
        }

        for (int i = 0; i < Mech_EquippedActiveAbilities.Length; i++) {
            if (Mech_EquippedActiveAbilities[i]) {
                AbilityController.Instance.UnregisterAbility(MechUniqueID, Mech_EquippedActiveAbilities[i]);
            }
        }

        if (WeaponASubsystem_EquippedPassiveAbility) {
            AbilityController.Instance.UnregisterAbility(MechUniqueID, WeaponASubsystem_EquippedPassiveAbility);
        }

        if (WeaponBSubsystem_EquippedPassiveAbility != null) {
            AbilityController.Instance.UnregisterAbility(MechUniqueID, WeaponBSubsystem_EquippedPassiveAbility);
        }

        if (ShieldSubsystem_EquippedPassiveAbility != null) {
            AbilityController.Instance.UnregisterAbility(MechUniqueID, ShieldSubsystem_EquippedPassiveAbility);
        }

        if (MovementSubsystem_EquippedPassiveAbility != null) {
            AbilityController.Instance.UnregisterAbility(MechUniqueID, MovementSubsystem_EquippedPassiveAbility);
        }
    }

    /// <summary>
    /// This calculates the shield rating based on all data without checking for abilities, can set isForUI to true
    /// to check for passive abilities as well
    /// </summary>
    /// <param name="isForUI"></param>
    /// <returns></returns>
    public int CalculateCurrentShieldRating(bool isForUI) {
        int shieldRating = 0;
        // Any one of these gives a rating of 0 before abilities: no level, a destroyed shield, an
        // Armor shield, or a disabled shield.
        if (shieldLevel == 0 || ShieldSubsystem_CurrentHealth <= 0 || ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.Armor || ShieldSubsystem_IsSubsystemDisabled) {
            shieldRating = 0;
        } else {
            // Levels are 1-based and the array is 0-based. For example, values [5, 10, 15] at
            // level 2 with 1 overdrive at 3 per overdrive give 10 + 3 = 13.
            shieldRating = equippedShieldSubsystem.ShieldValueAtLevel[shieldLevel - 1] + shieldOverdriveLevel * equippedShieldSubsystem.ShieldValuePerOverdriveLevel;
        }

        //Allow abilities to affect shield values
        AbilityController.Instance.ApplyAbilityEffects_ShieldValueModifiers(MechUniqueID, ref shieldRating, isForUI);

        // Ability modifiers may push the rating below zero, so the result is floored at 0. There
        // is no upper cap.
        return Mathf.Max(shieldRating, 0);
    }

    /// <summary>
    /// This calculates the armor percentage rating based on all data without checking for abilities, can set isForUI to true
    /// to check for passive abilities as well
    /// </summary>
    /// <param name="isForUI"></param>
    /// <returns></returns>
    public int CalculateCurrentArmourPercentage(bool isForUI) {
        int armourPercentage = 0;
        // Armour needs a live, enabled shield subsystem of Armor type. Unlike energy shields it
        // does not depend on shieldLevel, which stays 0 for armour.
        if (ShieldSubsystem_CurrentHealth <= 0 || ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield || ShieldSubsystem_IsSubsystemDisabled) {
            armourPercentage = 0;
        } else {
            armourPercentage = equippedShieldSubsystem.ArmorPercentageRating;
        }

        AbilityController.Instance.ApplyAbilityEffects_ArmourPercentageModifiers(MechUniqueID, ref armourPercentage, isForUI);

        // The result is a percentage, so it is clamped to 0..100 after abilities; 100 absorbs the
        // whole hit in CalculateDamageAbsorbedDueToShields.
        return Mathf.Clamp(armourPercentage, 0, 100);
    }

    /// <summary>
    /// This calculates the evasion percentage rating based on all data without checking for abilities, can set isForUI to true
    /// to check for passive abilities as well
    /// </summary>
    /// <param name="isForUI"></param>
    /// <returns></returns>
    public int CalculateCurrentEvasionPercentage(bool isForUI) {
        int evasionPercentage = 0;
        if (movementLevel == 0 || MovementSubsystem_CurrentHealth <= 0 || MovementSubsystem_IsSubsystemDisabled) {
            evasionPercentage = 0;
        } else {
            // Same indexing as the shield rating. For example, [10, 20] at level 1 with 2
            // overdrives at 5 each gives 10 + 10 = 20 percent.
            evasionPercentage = equippedMovementSubsystem.EvasionPercentageAtLevel[movementLevel - 1] + movementOverdriveLevel * equippedMovementSubsystem.EvasionPercentagePerOverdriveLevel;
        }

        AbilityController.Instance.ApplyAbilityEffects_EvasionPercentageModifiers(MechUniqueID, ref evasionPercentage, isForUI);

        // Clamped to 0..100 so ability bonuses cannot push evasion past a full percentage.
        return Mathf.Clamp(evasionPercentage, 0, 100);
    }

    /// <summary>
    /// Public, unlike the energy and ammo calculations. Aux slots and NullSystem start at 0 rather
    /// than throwing, then still pass through the ability coolant modifiers.
    /// </summary>
    public int CalculateCoolantUsedBySystem(MechSubsystem subsystem) {
        int coolantUsage = 0;
        switch (subsystem) {
            case MechSubsystem.WeaponA:
                coolantUsage = equippedWeaponASubsystem.CoolantUsed;
                break;
            case MechSubsystem.WeaponB:
                coolantUsage = equippedWeaponBSubsystem.CoolantUsed;
                break;
            case MechSubsystem.Shield:
                coolantUsage = equippedShieldSubsystem.CoolantUsed;
                break;
            case MechSubsystem.Movement:
                coolantUsage = equippedMovementSubsystem.CoolantUsed;
                break;
            default:
                break;
        }

        //Allow abilities to apply coolant usage modifiers on this system
        AbilityController.Instance.ApplyAbilityEffects_CoolantUsageModifiers(MechUniqueID, subsystem, ref coolantUsage, false);
             
        return Mathf.Max(coolantUsage, 0);
    }

    private int CalculateEnergyUsedBySystem(MechSubsystem subsystem) {
        int energyUsage = 0;

        switch (subsystem) {
            case MechSubsystem.Shield:
                energyUsage = equippedShieldSubsystem.EnergyUsage;
                break;
            case MechSubsystem.Movement:
                energyUsage = equippedMovementSubsystem.EnergyUsage;
                break;
            default:
                // Only Shield and Movement carry an energy cost, and any other subsystem throws.
                throw new System.InvalidOperationException("Invalid defense subsystem");
        }

        //Allow abilities to apply energy usage modifiers on this system
        AbilityController.Instance.ApplyAbilityEffects_EnergyUsageModifiers(MechUniqueID, subsystem, ref energyUsage, false);

        return Mathf.Max(energyUsage, 0);
    }

    private int CalculateAmmoUsedBySystem(MechSubsystem subsystem) {
        int ammoUsage = 0;

        switch (subsystem) {
            case MechSubsystem.WeaponA:
                ammoUsage = equippedWeaponASubsystem.AmmoUsage;
                break;
            case MechSubsystem.WeaponB:
                ammoUsage = equippedWeaponBSubsystem.AmmoUsage;
                break;
            default:
                // Only the two weapon subsystems use ammo, and any other subsystem throws.
                throw new System.InvalidOperationException("invalid weapon subsystem");
        }

        //Allow abilities to apply ammo usage modifiers on this system
        AbilityController.Instance.ApplyAbilityEffects_AmmoUsageModifiers(MechUniqueID, subsystem, ref ammoUsage, false);

        return Mathf.Max(ammoUsage, 0);
    }   

    /// <summary>
    /// Converts each definition's percentage into a fraction before the ability modifiers run, so
    /// those modifiers work on the 0..1 scale. Subsystems outside the four main ones start at 0.
    /// </summary>
    private float CalculateNaturalOverdriveChanceForSystem(MechSubsystem subsystem) {
        float overdriveChance = 0.0f;
        switch (subsystem) {
            case MechSubsystem.WeaponA:
                overdriveChance = equippedWeaponASubsystem.NaturalOverdriveChancePercent * 0.01f;
                break;
            case MechSubsystem.WeaponB:
                overdriveChance = equippedWeaponBSubsystem.NaturalOverdriveChancePercent * 0.01f;
                break;
            case MechSubsystem.Shield:
                overdriveChance = equippedShieldSubsystem.NaturalOverdriveChancePercent * 0.01f;
                break;
            case MechSubsystem.Movement:
                overdriveChance = equippedMovementSubsystem.NaturalOverdriveChancePercent * 0.01f;
                break;
            default:
                break;
        }

        //Allow abilities to apply overdrive chance percentage modifiers on this system
        AbilityController.Instance.ApplyAbilityEffects_OverdriveChanceModifiers(MechUniqueID, subsystem, ref overdriveChance);

        // The result is kept within 0..1, so a chance over 100 percent after modifiers becomes 1.
        return Mathf.Clamp01(overdriveChance);
    }

    //ON VALUE CHANGES-------------------------------------------------------------
    /// <summary>
    /// //GENERAL RULES for On Value Change:
    /// 
    /// 1) Check first if the value is being changed or not.  If not, don't fire the event
    /// 
    /// 2) If value is being changed:
    /// a) Update the current value
    /// b) Fire the correct event telling subcribers that value has changed
    /// </summary>
    /// <param name="newNumTurns"></param>
    private void OnNumTurnsWeaponASubsystemDisabledChanged(int newNumTurns) {
        // This handler and the one for weapon B only floor the turn count and fire no event.
        if (IgnoreAllDataChanges) {
            return;
        }

        numTurnsWeaponASubsystemDisabled = Mathf.Max(newNumTurns, 0);
    }

    private void OnNumTurnsWeaponBSubsystemDisabledChanged(int newNumTurns) {
        if (IgnoreAllDataChanges) {
            return;
        }

        numTurnsWeaponBSubsystemDisabled = Mathf.Max(newNumTurns, 0);
    }

    private void OnNumTurnsShieldSubsystemDisabledChanged(int newNumTurns) {
        if (IgnoreAllDataChanges) {
            return;
        }

        numTurnsShieldSubsystemDisabled = Mathf.Max(newNumTurns, 0);

        //If this subsystem was disabled, we need to disable its effects on our shields
        if (numTurnsShieldSubsystemDisabled > 0) {
            // Goes through the setters so that the level and overdrive change events fire. Those
            // setters return early if mech health is already 0.
            Mech_CurrentShieldLevel = 0;
            Mech_CurrentNumShieldOverdrives = 0;
        }
    }

    private void OnNumTurnsMovementSubsystemDisabledChanged(int newNumTurns) {
        if (IgnoreAllDataChanges) {
            return;
        }

        numTurnsMovementSubsystemDisabled = Mathf.Max(newNumTurns, 0);

        //If this subsystem was disabled, we need to disable its effects on our movement
        if (numTurnsMovementSubsystemDisabled > 0) {
            // Same as the shield case: the resets go through the setters and fire level and
            // overdrive events.
            Mech_CurrentMovementLevel = 0;
            Mech_CurrentNumMovementOverdrives = 0;
        }
    }

    private void OnMechShieldLevelChanged(int newShieldLevel) {
        if (IgnoreAllDataChanges) {
            return;
        }

        //mech can't have shields if it doesn't exist
        if (currentMechHealth == 0) {
            return;
        }

        //Means Shield is armor type.  As such, its shieldLevel is always 0 and can't be changed
        if (ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.Armor) {
            // Armor shields never hold a level, so any request becomes 0 before clamping.
            newShieldLevel = 0;
        }

        int oldShieldLevel = shieldLevel;
        // For example, with 3 levels a request of 5 stores 3 and a request of -1 stores 0. The
        // event compares the old and clamped values, so a request that clamps to the current level
        // raises nothing.
        shieldLevel = Mathf.Clamp(newShieldLevel, 0, ShieldSubsystem_NumShieldLevels);

        if (oldShieldLevel != shieldLevel && EventManager.Instance != null) {
            //as a convention, use the suffix FIRE to indicate the event is fired right away.
            //You can use a suffix "BeforeFire" to indicate the event needs to be put to the event queue before fire
            //You can also have some event subscribe to both Before Fire & Fire event, at a certain orders (eg. Before Graphics, or after Graphics, before UI...)
            EventManager.Instance.FireEvent(new OnMechDefensiveSubsystemLevelChangedEvent(MechUniqueID, MechSubsystem.Shield, oldShieldLevel, shieldLevel));          
        }
    }

    private void OnMechMovementLevelChanged(int newMovementLevel) {
        if (IgnoreAllDataChanges) {
            return;
        }

        //mech can't have shields if it doesn't exist
        if (currentMechHealth == 0) {
            return;
        }

        int oldMovementLevel = movementLevel;
        // The same clamp as the shield level, against MovementSubsystem_NumMovementLevels, with no
        // armour special case.
        movementLevel = Mathf.Clamp(newMovementLevel, 0, MovementSubsystem_NumMovementLevels);

        if (oldMovementLevel != movementLevel && EventManager.Instance != null) {
            //as a convention, use the suffix FIRE to indicate the event is fired right away.
            //You can use a suffix "BeforeFire" to indicate the event needs to be put to the event queue before fire
            //You can also have some event subscribe to both Before Fire & Fire event, at a certain orders (eg. Before Graphics, or after Graphics, before UI...)
            EventManager.Instance.FireEvent(new OnMechDefensiveSubsystemLevelChangedEvent(MechUniqueID, MechSubsystem.Movement, oldMovementLevel, movementLevel));          
        }
    }

    private void OnMechShieldOverdriveLevelChanged(int newOverdriveLevel) {
        if (IgnoreAllDataChanges) {
            return;
        }

        //mech can't have shields if it doesn't exist
        if (currentMechHealth == 0) {
            return;
        }

        int oldShieldOverdriveLevel = shieldOverdriveLevel;
        // Floored at 0 only. The event carries the old and new overdrive counts for the shield.
        shieldOverdriveLevel = Mathf.Max(newOverdriveLevel, 0);

        if (oldShieldOverdriveLevel != shieldOverdriveLevel && EventManager.Instance != null) {
            //as a convention, use the suffix FIRE to indicate the event is fired right away.
            //You can use a suffix "BeforeFire" to indicate the event needs to be put to the event queue before fire
            //You can also have some event subscribe to both Before Fire & Fire event, at a certain orders (eg. Before Graphics, or after Graphics, before UI...)
            EventManager.Instance.FireEvent(new OnMechDefensiveSubsystemOverdriveLevelChangedEvent(MechUniqueID, MechSubsystem.Shield, oldShieldOverdriveLevel, shieldOverdriveLevel));          
        }
    }

    private void OnMechMovementOverdriveLevelChanged(int newOverdriveLevel) {
        if (IgnoreAllDataChanges) {
            return;
        }

        //mech can't have shields if it doesn't exist
        if (currentMechHealth == 0) {
            return;
        }

        int oldMovementOverdriveLevel = movementOverdriveLevel;
        // Floored at 0 only, with a movement overdrive event on a real change.
        movementOverdriveLevel = Mathf.Max(newOverdriveLevel, 0);

        if (oldMovementOverdriveLevel != movementOverdriveLevel && EventManager.Instance != null) {
            //as a convention, use the suffix FIRE to indicate the event is fired right away.
            //You can use a suffix "BeforeFire" to indicate the event needs to be put to the event queue before fire
            //You can also have some event subscribe to both Before Fire & Fire event, at a certain orders (eg. Before Graphics, or after Graphics, before UI...)
            EventManager.Instance.FireEvent(new OnMechDefensiveSubsystemOverdriveLevelChangedEvent(MechUniqueID, MechSubsystem.Movement, oldMovementOverdriveLevel, movementOverdriveLevel));          
        }
    }

    //------------------------------
    //MECH SPECIFIC SET ON VALUE CHANGES
    //------------------------------

    private void OnMechHealthChanged(int newValue) {
        if(IgnoreAllDataChanges) {
            return;
        }

        int oldValue = currentMechHealth;
        // For example, with max 100 and current 30, a request of -10 clamps to 0.
        int newVal = Mathf.Clamp(newValue, 0, Mech_MaxHealth);

        //reset systems on destroyed
        if(newVal == 0) {
            // These resets must run while currentMechHealth still holds the old, non-zero value.
            // The level setters return early when health is 0, so running them after the write
            // below would leave the levels in place.
            Mech_CurrentShieldLevel = 0;
            Mech_CurrentNumShieldOverdrives = 0;
            Mech_CurrentMovementLevel = 0;
            Mech_CurrentNumMovementOverdrives = 0;
        }

        currentMechHealth = newVal;

        if(oldValue != currentMechHealth && EventManager.Instance != null) {
            // Fired only on a real change. It carries old, new and max; in the example above that
            // is 30, 0 and 100.
            EventManager.Instance.FireEvent(new OnMechHealthChangedEvent(MechUniqueID, oldValue, currentMechHealth, Mech_MaxHealth));
        }

        // The destroyed event fires only on the change from living to 0. Setting 0 again on a dead
        // mech raises neither event.
        if (oldValue != 0 && currentMechHealth == 0 && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechDestroyedEvent(MechUniqueID));
        }
    }

    private void OnMechMaxHealthChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldMaxHealth = currentMechMaxHealth;
        // The new maximum is stored first, so the Mech_CurrentHealth writes below clamp against
        // it.
        currentMechMaxHealth = Mathf.Max(newValue, 0);
        int diff = currentMechMaxHealth - oldMaxHealth;

        if(diff > 0) {
            // A raise heals by the same amount. For example, max 100 to 120 with current 80 gives
            // current 100, clamped to the new maximum.
            Mech_CurrentHealth += diff;
        } else if(diff < 0) {
            // A cut only trims health that is now over the cap. For example, max 100 to 70 with
            // current 80 gives 70, and current 50 stays 50.
            if(Mech_CurrentHealth > currentMechMaxHealth) {
                Mech_CurrentHealth = currentMechMaxHealth;
            }
        }
    }

    private void OnMechMaxCoolantChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        // This and the other max-storage handlers only floor at 0. They fire no event and do not
        // trim the current amount.
        maxCoolantStorage = Mathf.Max(newValue, 0);
    }

    private void OnMechMaxAmmoChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        maxAmmoStorage = Mathf.Max(newValue, 0);
    }

    private void OnMechMaxEnergyChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        maxEnergyStorage = Mathf.Max(newValue, 0);
    }

    private void OnMechMaxRepairChanged(int newValue) {
        if(IgnoreAllDataChanges) {
            return;
        }
        maxRepairStorage = Mathf.Max(newValue, 0);
    }

    private void OnMechEnergyChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldEnergy = currentEnergy;
        // For example, with max 20 a request of 25 stores 20, and the event reports the old and
        // clamped values.
        currentEnergy = Mathf.Clamp(newValue, 0, Mech_MaxEnergyStorage);

        if (oldEnergy != currentEnergy && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechResourceChangedEvent(MechUniqueID, MechResourceType.Energy, oldEnergy, currentEnergy));
        }
    }

    private void OnMechAmmoChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldAmmo = currentAmmo;
        currentAmmo = Mathf.Clamp(newValue, 0, Mech_MaxAmmoStorage);

        if (oldAmmo != currentAmmo && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechResourceChangedEvent(MechUniqueID, MechResourceType.Ammo, oldAmmo, currentAmmo));
        }
    }

    private void OnMechCoolantChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldCoolant = currentCoolant;
        // The request is capped at storage first, and the possibly negative value is kept in
        // newCoolant for the overheat check below.
        int newCoolant = Mathf.Min(newValue, Mech_MaxCoolantStorage);
        // For example, current 5 and a request of -3 give newCoolant -3 and a stored 0. A Coolant
        // event fires for 5 to 0, then an overheat event fires.
        currentCoolant = Mathf.Max(newCoolant, 0); //can go NEGATIVE, but doesn't actually set the oldCoolant to negative
        if (oldCoolant != currentCoolant && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechResourceChangedEvent(MechUniqueID, MechResourceType.Coolant, oldCoolant, currentCoolant));
        }

        //we are using this to see if a mech has overheat or not
        if (newCoolant < 0 && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechOverheatsEvent(MechUniqueID));
        }
    }

    private void OnMechRepairAmountChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldRepair = currentRepairAmount;
        // Clamped to 0..Mech_MaxRepairStorage, the same pattern as energy and ammo.
        currentRepairAmount = Mathf.Clamp(newValue, 0, Mech_MaxRepairStorage);

        if (oldRepair != currentRepairAmount && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechResourceChangedEvent(MechUniqueID, MechResourceType.Repair, oldRepair, currentRepairAmount));
        }
    }

    private void OnMechOverdriveAmountChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldOverdrive = currentOverdriveAmount;
        // Capped by the class constant rather than by a per-mech storage field.
        currentOverdriveAmount = Mathf.Clamp(newValue, 0, MaxNumOverdrives);

        if (oldOverdrive != currentOverdriveAmount && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechResourceChangedEvent(MechUniqueID, MechResourceType.Overdrive, oldOverdrive, currentOverdriveAmount));
        }
    }

    private void OnMechMissionResourceAmountChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldMissionResource = currentMissionResourceAmount;
        // Only floored, so mission resource can grow without limit.
        currentMissionResourceAmount = Mathf.Max(newValue, 0);

        if (oldMissionResource != currentMissionResourceAmount && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechResourceChangedEvent(MechUniqueID, MechResourceType.MissionResource, oldMissionResource, currentMissionResourceAmount));
        }
    }

    //------------------------------
    //WEAPON SPECIFIC SET ON VALUE CHANGES
    //------------------------------

    private void OnWeaponAHealthChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldValue = weaponACurrentHealth;
        // For example, max 15 and a request of 20 store 15. The event also carries the maximum so
        // listeners can show a ratio.
        weaponACurrentHealth = Mathf.Clamp(newValue, 0, WeaponASubsystem_MaxHealth);

        if (oldValue != weaponACurrentHealth && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechSubsystemHealthChangedEvent(MechUniqueID, MechSubsystem.WeaponA, oldValue, weaponACurrentHealth, WeaponASubsystem_MaxHealth));
        }
    }

    private void OnWeaponBHealthChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldValue = weaponBCurrentHealth;
        weaponBCurrentHealth = Mathf.Clamp(newValue, 0, WeaponBSubsystem_MaxHealth);

        if (oldValue != weaponBCurrentHealth && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechSubsystemHealthChangedEvent(MechUniqueID, MechSubsystem.WeaponB, oldValue, weaponBCurrentHealth, WeaponBSubsystem_MaxHealth));
        }
    }

    //------------------------------
    //SHIELD SPECIFIC SET ON VALUE CHANGES
    //------------------------------

    private void OnShieldHealthChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldValue = shieldCurrentHealth;
        // Clamped first, so the check below sees the stored value.
        shieldCurrentHealth = Mathf.Clamp(newValue, 0, ShieldSubsystem_MaxHealth);

        //overheat
        if (shieldCurrentHealth == 0) {
            // Losing all shield health takes the shield offline, with level and overdrives set
            // through their setters so their events fire.
            Mech_CurrentShieldLevel = 0;
            Mech_CurrentNumShieldOverdrives = 0;
        }

        if (oldValue != shieldCurrentHealth && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechSubsystemHealthChangedEvent(MechUniqueID, MechSubsystem.Shield, oldValue, shieldCurrentHealth, ShieldSubsystem_MaxHealth));
        }
    }

    //------------------------------
    //Movement SPECIFIC SET ON VALUE CHANGES
    //------------------------------

    private void OnMovementHealthChanged(int newValue) {
        if (IgnoreAllDataChanges) {
            return;
        }

        int oldValue = movementCurrentHealth;
        movementCurrentHealth = Mathf.Clamp(newValue, 0, MovementSubsystem_MaxHealth);

        //overheat
        if (movementCurrentHealth == 0) {
            // Losing all movement health drops the movement level and overdrives, which is what
            // makes Mech_IsMechMoving false.
            Mech_CurrentMovementLevel = 0;
            Mech_CurrentNumMovementOverdrives = 0;
        }

        if (oldValue != movementCurrentHealth && EventManager.Instance != null) {
            EventManager.Instance.FireEvent(new OnMechSubsystemHealthChangedEvent(MechUniqueID, MechSubsystem.Movement, oldValue, movementCurrentHealth, MovementSubsystem_MaxHealth));
        }
    }

    private void OnWeaponAChanged(WeaponSubsystemDefinition newWeapon) {
        if (IgnoreAllDataChanges) {
            return;
        }

        // Compares references; assigning the same definition again keeps the current health and
        // fires no event.
        if (equippedWeaponASubsystem != newWeapon) {
            WeaponSubsystemDefinition oldWeaponA = equippedWeaponASubsystem;

            equippedWeaponASubsystem = newWeapon;
            // Reads the maximum through the property after the swap, so it uses the new
            // definition, which must not be null.
            weaponACurrentHealth = WeaponASubsystem_MaxHealth;

            if(EventManager.Instance != null) {
                // The event has slots for the weapon, shield and movement pairs; only the weapon
                // pair is filled here.
                EventManager.Instance.FireEvent(new OnMechSubsystemChangedEvent(MechUniqueID, MechSubsystem.WeaponA, oldWeaponA, equippedWeaponASubsystem, null, null, null, null));
            }
        }
    }

    private void OnWeaponBChanged(WeaponSubsystemDefinition newWeapon) {
        if (IgnoreAllDataChanges) {
            return;
        }

        if (equippedWeaponBSubsystem != newWeapon) {
            WeaponSubsystemDefinition oldWeaponB = equippedWeaponBSubsystem;

            equippedWeaponBSubsystem = newWeapon;
            // Refills health from the new weapon B definition, which must not be null.
            weaponBCurrentHealth = WeaponBSubsystem_MaxHealth;

            if (EventManager.Instance != null) {
                EventManager.Instance.FireEvent(new OnMechSubsystemChangedEvent(MechUniqueID, MechSubsystem.WeaponB, oldWeaponB, equippedWeaponBSubsystem, null, null, null, null));
            }
        }
    }

    private void OnShieldChanged(ShieldSubsystemDefinition newShield) {
        if (IgnoreAllDataChanges) {
            return;
        }

        if (equippedShieldSubsystem != newShield) {
            ShieldSubsystemDefinition oldShield = equippedShieldSubsystem;

            equippedShieldSubsystem = newShield;
            // Refills health from the new shield definition. The shield level is left as it is and
            // is still bounded by the old level count until the next level change.
            shieldCurrentHealth = ShieldSubsystem_MaxHealth;

            if (EventManager.Instance != null) {
                EventManager.Instance.FireEvent(new OnMechSubsystemChangedEvent(MechUniqueID, MechSubsystem.Shield, null, null, oldShield, equippedShieldSubsystem, null, null));
            }
        }
    }

    private void OnMovementChanged(MovementSubsystemDefinition newMovement) {
        if (IgnoreAllDataChanges) {
            return;
        }

        if (equippedMovementSubsystem != newMovement) {
            MovementSubsystemDefinition oldMovement = equippedMovementSubsystem;

            equippedMovementSubsystem = newMovement;
            // Refills health from the new movement definition, which must not be null; the
            // movement level is left unchanged.
            movementCurrentHealth = MovementSubsystem_MaxHealth;


            if (EventManager.Instance != null) {
                EventManager.Instance.FireEvent(new OnMechSubsystemChangedEvent(MechUniqueID, MechSubsystem.Movement, null, null, null, null, oldMovement, equippedMovementSubsystem));
            }
        }
    }

    private void OnGeneralPassiveAbilityChanged(AbilityDefinition newAbility, int index) {
        if (IgnoreAllDataChanges) {
            return;
        }

        // Null passes this check and clears the slot. Any non-null ability must be Passive or
        // ArgumentException is thrown.
        if (newAbility && newAbility.AbilityType != AbilityDefinition.AbilityTypes.Passive) {
            throw new System.ArgumentException("Ability is not a Passive Ability");
        }

        // General passive changes are stored without any event, unlike active-slot changes.
        if (Mech_EquippedGeneralPassiveAbilities[index] != newAbility) {
            Mech_EquippedGeneralPassiveAbilities[index] = newAbility;
        }
    }

    private void OnActiveAbilityChanged(AbilityDefinition newAbility, int index) {
        if (IgnoreAllDataChanges) {
            return;
        }

        // Null clears the slot; a non-null ability must be Active.
        if (newAbility && newAbility.AbilityType != AbilityDefinition.AbilityTypes.Active) {
            throw new System.ArgumentException("Ability is not a Active Ability");
        }

        if (Mech_EquippedActiveAbilities[index] != newAbility) {
            AbilityDefinition oldAbility = Mech_EquippedActiveAbilities[index];

            Mech_EquippedActiveAbilities[index] = newAbility;

            if (EventManager.Instance != null) {
                // The event carries the slot index and both the old and new abilities, which may
                // be null.
                EventManager.Instance.FireEvent(new OnMechActiveAbilityChangedEvent(MechUniqueID, index, oldAbility, newAbility));
            }
        }
    }

    private void OnWeaponAPassiveAbilityChanged(AbilityDefinition newAbility) {
        if (IgnoreAllDataChanges) {
            return;
        }

        if (newAbility && newAbility.AbilityType != AbilityDefinition.AbilityTypes.Passive) {
            throw new System.ArgumentException("Ability is not a Passive Ability");
        }

        // Subsystem passive swaps store the new value without any event.
        if (equippedWeaponAPassiveAbility != newAbility) {
            equippedWeaponAPassiveAbility = newAbility;
        }
    }

    private void OnWeaponBPassiveAbilityChanged(AbilityDefinition newAbility) {
        if (IgnoreAllDataChanges) {
            return;
        }

        if (newAbility && newAbility.AbilityType != AbilityDefinition.AbilityTypes.Passive) {
            throw new System.ArgumentException("Ability is not a Passive Ability");
        }

        if (equippedWeaponBPassiveAbility != newAbility) {
            equippedWeaponBPassiveAbility = newAbility;
        }
    }

    private void OnShieldPassiveAbilityChanged(AbilityDefinition newAbility) {
        if (IgnoreAllDataChanges) {
            return;
        }

        if (newAbility && newAbility.AbilityType != AbilityDefinition.AbilityTypes.Passive) {
            throw new System.ArgumentException("Ability is not a Passive Ability");
        }

        if (equippedShieldPassiveAbility != newAbility) {
            equippedShieldPassiveAbility = newAbility;
        }
    }

    private void OnMovementPassiveAbilityChanged(AbilityDefinition newAbility) {
        if (IgnoreAllDataChanges) {
            return;
        }

        if (newAbility && newAbility.AbilityType != AbilityDefinition.AbilityTypes.Passive) {
            throw new System.ArgumentException("Ability is not a Passive Ability");
        }

        if (equippedMovementPassiveAbility != newAbility) {
            equippedMovementPassiveAbility = newAbility;
        }
    }

    //----------------------
    //DEFINITION/ENUM -----------------
    //----------------------

    public const int TotalUpgradeTypes = 5; //this is to specify how many different types of Upgrades there are
    /// <summary>
    /// Values start at 0 in declaration order; TotalUpgradeTypes above counts these five members.
    /// Anything outside them makes GiveMechUpgrade throw.
    /// </summary>
    public enum MechUpgradeType {
        MechMaxHealthUpgrade = 0,
        MechMaxEnergyUpgrade,
        MechMaxAmmoUpgrade,
        MechMaxCoolantStorage,
        MechMaxRepairStorage
    }

    /// <summary>
    /// The first four members are the subsystems with definitions and health. AuxA to AuxD are
    /// bound to active-ability slots 0 to 3, and NullSystem marks an ability tied to no subsystem.
    /// </summary>
    public enum MechSubsystem {
        WeaponA,
        WeaponB,
        Shield,
        Movement,
        AuxA,
        AuxB,
        AuxC,
        AuxD,
        NullSystem
    }

    /// <summary>
    /// Sent in OnMechResourceChangedEvent to say which pool changed; the six named pools each have
    /// a handler here.
    /// </summary>
    public enum MechResourceType {
        Energy,
        Ammo,
        Coolant,
        Repair,
        Overdrive,
        MissionResource,
        NullResource,
    }

    public enum MechResourceChangeStatus {
        Increased,
        Decreased,
        Unchanged,
    }

    //--------------------
    //MEMBER VARIABLES -------------------
    //--------------------
    public const int NumPassiveGeneralAbilities = 4;
    /// <summary>
    /// Four active slots, matching the four aux values that RegisterAllAbilities maps slots 0 to 3
    /// onto.
    /// </summary>
    public const int NumActiveAbilities = 4;

    /// <summary>
    /// Assigned only in the constructor.
    /// </summary>
    private System.Guid mechUniqueID;
    bool ignoreAllDataChanges; //this variables is to tell you whether you want to ignore all the "OnDataChange" events (aka will disallow changes to be made)

    //EQUIPMENT-------------
    private WeaponSubsystemDefinition equippedWeaponASubsystem;
    /// <summary>
    /// Both weapon definitions are assigned by the factory or through the Definition setters. Most
    /// getters read them without null checks.
    /// </summary>
    private WeaponSubsystemDefinition equippedWeaponBSubsystem;
    private ShieldSubsystemDefinition equippedShieldSubsystem;
    private MovementSubsystemDefinition equippedMovementSubsystem;
    /// <summary>
    /// Chosen at random from the blueprint's list in the factory; no setter changes it afterwards.
    /// </summary>
    private MechChassisDefinition equippedChassis;

    private AbilityDefinition equippedWeaponAPassiveAbility;
    private AbilityDefinition equippedWeaponBPassiveAbility;
    private AbilityDefinition equippedShieldPassiveAbility;
    private AbilityDefinition equippedMovementPassiveAbility;
    /// <summary>
    /// Fixed-length slot arrays, created with the object; slots hold null until an ability is set.
    /// </summary>
    private AbilityDefinition[] equippedGeneralPassiveAbilities = new AbilityDefinition[NumPassiveGeneralAbilities];
    private AbilityDefinition[] equippedActiveAbilities = new AbilityDefinition[NumActiveAbilities];

    //GENERAL MECH DATA-------------
    private string mechName = string.Empty;
    /// <summary>
    /// These starting values only last until the factory or ResetAllMechSettings overwrites them.
    /// </summary>
    private int baseMaxMechHealth = 100;
    private int currentMechMaxHealth = 100;
    private int currentMechHealth = 80;

    /// <summary>
    /// Defaults for an object not built by the factory; the factory overwrites each one with a
    /// value rolled from the blueprint.
    /// </summary>
    private int maxEnergyStorage = 20;
    private int maxAmmoStorage = 20;
    private int maxCoolantStorage = 20;
    private int maxRepairStorage = 20;

    private int currentEnergy;
    private int currentAmmo;
    private int currentCoolant;
    private int currentRepairAmount;
    private int currentOverdriveAmount;
    private int currentMissionResourceAmount;

    /// <summary>
    /// Replaced by each definition's MaxHealth on reset, fill or a definition swap.
    /// </summary>
    private int weaponACurrentHealth = 15;
    private int weaponBCurrentHealth = 15;
    private int shieldCurrentHealth = 15;
    private int movementCurrentHealth = 15;

    private int numMechHealthUpgrades;
    private int numMechEnergyUpgrades;
    private int numMechAmmoUpgrades;
    private int numMechCoolantUpgrades;
    private int numMechRepairUpgrades;

    private bool disableOverdrive;

    //-------------COMBAT RELATED-----------

    //MECH COMBAT DATA-------------
    private int shieldLevel;
    /// <summary>
    /// Levels run from 0, meaning off, to the definition's level count. Level n reads index n-1 of
    /// the per-level value arrays.
    /// </summary>
    private int movementLevel;
    private int shieldOverdriveLevel;
    private int movementOverdriveLevel;

    /// <summary>
    /// Disabled and repair-disabled turn counters are never negative, because every write floors
    /// them at 0; nothing in this class counts them down.
    /// </summary>
    private int numTurnsWeaponASubsystemDisabled;
    private int numTurnsWeaponBSubsystemDisabled;
    private int numTurnsShieldSubsystemDisabled;
    private int numTurnsMovementSubsystemDisabled;
    private int numTurnsWeaponARepairDisabled;
    private int numTurnsWeaponBRepairDisabled;
    private int numTurnsShieldRepairDisabled;
    private int numTurnsMovementRepairDisabled;

    //TUTORIAL RELATED
    private bool preventWeaponAActivationForTutorial;
    private bool preventWeaponBActivationForTutorial;
    private bool preventShieldActivationForTutorial;
    private bool preventMovementActivationForTutorial;

    private int numTurnsChargingWeapons; //the mech is charging its weapons while this is above 0

    //GENERAL MECH PROPERTIES-------------------
    public const int MaxNumOverdrives = 3;
}
