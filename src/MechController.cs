/*
 * A static registry of live controllers lets each mech find its opponent's MechData from the
 * battle's two IDs. The constructor subscribes to the turn start, node consumed and new node
 * events, and CleanUp must be called to unsubscribe, stop a running volley and leave the registry.
 * Every action re-checks its Can... method before spending, so an action called when it can't
 * happen does nothing. Weapon shots run on the host's coroutines while IsMechBusy blocks any other
 * action. Each hit goes through four ability passes in turn: base damage, shield absorbtion,
 * damage after shields, then hull damage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//This class is what a mech does in a battle: fire its weapons, raise its shields, engage its drives and repair its subsystems,
//  for the player (through the battle UI) or for the AI (through MechAIManager). 
//  It also turns the nodes consumed on its mech's match grid into resources, applies overheat damage and counts down the per turn states.
//  All the calculations (costs, shield absorbtion, evasion, repair...) are done by MechData and the AbilityController modifier passes,
//  this class only calls them in the right order and fires the battle events.
public class MechController
{
    #region Members

    //every live controller, so a controller can find the mech it is fighting (MechBattleController only holds the IDs)
    private static readonly List<MechController> AllMechControllers = new List<MechController>();

    //the MonoBehaviour that runs the timing of the weapons (the mech's WorldMechManager, or any MonoBehaviour in test scenes)
    private MonoBehaviour coroutineHost;
    /// <summary>
    /// The running volley, kept so CleanUp can stop it; FireWeaponShots sets it back to null when
    /// the volley ends, and IsMechBusy keeps a second volley from starting over it.
    /// </summary>
    private IEnumerator weaponFireRoutine;

    public MechData MechData { get; private set; }

    //the match grid owning this mech, found when the grid generates its nodes
    public MatchGrid MechMatchGrid { get; private set; }

    //true while a weapon is firing (from activation until the finished event)
    public bool IsMechBusy { get; private set; }

    /// <summary>
    /// Read again at every shot of a volley (unless the weapon hits a random area), and once at
    /// fire time for the shot count modifiers, so a change made mid-volley moves the later shots.
    /// </summary>
    public MechData.MechSubsystem TargetEnemySubsystem { get; set; }

    #endregion

    #region Construction / Clean Up

    /// <summary>
    /// Starts aimed at WeaponA and not busy; adding itself to AllMechControllers is what lets the
    /// other mech's GetOpponentMechData find this one until CleanUp.
    /// </summary>
    public MechController(MechData mechData, MonoBehaviour host)
    {
        this.MechData = mechData;
        this.coroutineHost = host;
        this.IsMechBusy = false;
        this.TargetEnemySubsystem = MechData.MechSubsystem.WeaponA;

        AllMechControllers.Add(this);

        // Each handler checks the event's mech ID, so it reacts only to this mech's turns and this
        // mech's grid.
        EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);
        EventManager.Instance.AddListener<OnMatchGridNodeConsumedEvent>(OnMatchGridNodeConsumed);
        EventManager.Instance.AddListener<OnMatchGridNewNodeAddedEvent>(OnMatchGridNewNodeAdded);
    }

    public void CleanUp()
    {
        EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
        EventManager.Instance.RemoveListener<OnMatchGridNodeConsumedEvent>(OnMatchGridNodeConsumed);
        EventManager.Instance.RemoveListener<OnMatchGridNewNodeAddedEvent>(OnMatchGridNewNodeAdded);

        // Stopping a volley midway means its remaining shots and its finished event never happen.
        if (weaponFireRoutine != null)
        {
            coroutineHost.StopCoroutine(weaponFireRoutine);
            weaponFireRoutine = null;
        }

        AllMechControllers.Remove(this);
    }

    #endregion

    #region Can Do Checks

    //can only act on our own turn, while the battle runs and we are not already firing
    private bool CanMechAct()
    {
        return MechBattleController.Instance.BattleInProgress && MechBattleController.Instance.IsMechTurn(MechData.MechUniqueID) && !IsMechBusy;
    }

    /// <summary>
    /// Targets may change only when the mech could act, so never while a volley is firing.
    /// </summary>
    public bool CanChangeTargetEnemySubsystem()
    {
        return CanMechAct();
    }

    /// <summary>
    /// Every case first needs CanMechAct; coolant is never checked, so a subsystem may be activated
    /// with too little coolant and then overheat in UseCoolant.
    /// </summary>
    public bool CanActivateSubSystem(MechData.MechSubsystem subsystem)
    {
        if (!CanMechAct())
        {
            return false;
        }

        switch (subsystem)
        {
            case MechData.MechSubsystem.WeaponA:
                // WeaponA needs health above 0, not disabled or held by the tutorial, no weapon
                // charge, enough ammo (3 ammo with a usage of 4 fails) and a live opponent
                // controller.
                return MechData.WeaponASubsystem_CurrentHealth > 0 && !MechData.WeaponASubsystem_IsSubsystemDisabled && !MechData.WeaponASubsystem_PreventActivationForTutorial &&
                    !MechData.Mech_IsChargingWeapons && MechData.Mech_CurrentAmmoAmount >= MechData.WeaponASubsystem_AmmoUsage && GetOpponentMechData() != null;
            case MechData.MechSubsystem.WeaponB:
                // Same rules as WeaponA, with WeaponB's own health, flags and ammo usage.
                return MechData.WeaponBSubsystem_CurrentHealth > 0 && !MechData.WeaponBSubsystem_IsSubsystemDisabled && !MechData.WeaponBSubsystem_PreventActivationForTutorial &&
                    !MechData.Mech_IsChargingWeapons && MechData.Mech_CurrentAmmoAmount >= MechData.WeaponBSubsystem_AmmoUsage && GetOpponentMechData() != null;
            // Energy shields rise one level per activation up to the level count: with 3 levels, a
            // mech already at level 3 can't activate.
            case MechData.MechSubsystem.Shield:
                //armor is always on, it has no levels to raise
                return MechData.ShieldSubsystem_CurrentHealth > 0 && !MechData.ShieldSubsystem_IsSubsystemDisabled && !MechData.ShieldSubsystem_PreventActivationForTutorial &&
                    MechData.ShieldSubsystem_ShieldType == ShieldSubsystemDefinition.ShieldType.EnergyShield &&
                    MechData.Mech_CurrentShieldLevel < MechData.ShieldSubsystem_NumShieldLevels && MechData.Mech_CurrentEnergyAmount >= MechData.ShieldSubsystem_EnergyUsage;
            case MechData.MechSubsystem.Movement:
                // Drives work like the shield levels, capped by the movement level count and paid
                // for in energy.
                return MechData.MovementSubsystem_CurrentHealth > 0 && !MechData.MovementSubsystem_IsSubsystemDisabled && !MechData.MovementSubsystem_PreventActivationForTutorial &&
                    MechData.Mech_CurrentMovementLevel < MechData.MovementSubsystem_NumMovementLevels && MechData.Mech_CurrentEnergyAmount >= MechData.MovementSubsystem_EnergyUsage;
            // Aux slots skip every resource check; they only need an equipped ability with an aux
            // weapon and a live opponent.
            case MechData.MechSubsystem.AuxA:
            case MechData.MechSubsystem.AuxB:
            case MechData.MechSubsystem.AuxC:
            case MechData.MechSubsystem.AuxD:
                //aux weapons are paid for by the ability that fires them
                return GetWeaponDefinition(subsystem) != null && GetOpponentMechData() != null;
            // NullSystem and any other value can never be activated.
            default:
                return false;
        }
    }

    public bool CanRepairSubSystem(MechData.MechSubsystem subsystem)
    {
        // Only the four main subsystems repair: anything after Movement in the enum, the aux slots
        // included, is refused, which relies on WeaponA, WeaponB, Shield and Movement coming
        // first.
        if (!CanMechAct() || subsystem > MechData.MechSubsystem.Movement)
        {
            return false;
        }

        // Needs missing health, repair not disabled and enough repair points; a subsystem at full
        // health is refused even with points to spare.
        return MechData.GetSubsystemCurrentHealth(subsystem) < MechData.GetSubsystemMaxHealth(subsystem) && !IsSubsystemRepairDisabled(subsystem) &&
            MechData.Mech_CurrentRepairAmount >= MechData.CalculateNumRepairNeededToRepairSubsystem(subsystem);
    }

    #endregion

    #region Actions

    public void RepairMechSubsystem(MechData.MechSubsystem subsystem)
    {
        // Re-checked here, so a direct call while the mech can't act does nothing.
        if (!CanRepairSubSystem(subsystem))
        {
            return;
        }

        // The cost is taken before the health changes, so it is calculated while the subsystem is
        // still damaged; the restored amount is then added on top, e.g. 40 health plus 25 restored
        // gives 65.
        MechData.Mech_CurrentRepairAmount -= MechData.CalculateNumRepairNeededToRepairSubsystem(subsystem);
        SetSubsystemHealth(MechData, subsystem, MechData.GetSubsystemCurrentHealth(subsystem) + MechData.CalculateAmountOfHealthRestoredWhenRepairingSubsystem(subsystem));
    }

    public void ActivateDefensiveSubsystem(MechData.MechSubsystem subsystem)
    {
        // Weapons and aux slots are refused here; they go through FireWeaponSubsystem.
        if ((subsystem != MechData.MechSubsystem.Shield && subsystem != MechData.MechSubsystem.Movement) || !CanActivateSubSystem(subsystem))
        {
            return;
        }

        if (subsystem == MechData.MechSubsystem.Shield)
        {
            int energyUsed = MechData.ShieldSubsystem_EnergyUsage;
            // Rolled before anything is spent, and the roll itself may use up one stored
            // overdrive.
            bool overdrive = RollForOverdrive(MechData.ShieldSubsystem_NaturalOverdriveChancePercent);

            MechData.Mech_CurrentEnergyAmount -= energyUsed;
            MechData.Mech_CurrentShieldLevel += 1;
            if (overdrive)
            {
                MechData.Mech_CurrentNumShieldOverdrives += 1;
            }
            // Coolant is taken after the level rises, so an overheat damages the shield that has
            // just been raised.
            UseCoolant(subsystem, MechData.ShieldSubsystem_CoolantUsed);

            // Both events fire back to back: defensive subsystems have no timing, so the mech
            // never becomes busy for them.
            EventManager.Instance.FireEvent(new OnMechShieldSubsystemActivatedEvent(MechData.MechUniqueID, MechData.ShieldSubsystem_Definition, energyUsed, overdrive));
            EventManager.Instance.FireEvent(new OnMechShieldSubsystemFinishedActivatingEvent(MechData.MechUniqueID, subsystem, MechData.ShieldSubsystem_Definition, overdrive));
        }
        else
        {
            int energyUsed = MechData.MovementSubsystem_EnergyUsage;
            bool overdrive = RollForOverdrive(MechData.MovementSubsystem_NaturalOverdriveChancePercent);

            MechData.Mech_CurrentEnergyAmount -= energyUsed;
            MechData.Mech_CurrentMovementLevel += 1;
            if (overdrive)
            {
                MechData.Mech_CurrentNumMovementOverdrives += 1;
            }
            // As for the shield, an overheat here damages the movement subsystem.
            UseCoolant(subsystem, MechData.MovementSubsystem_CoolantUsed);

            EventManager.Instance.FireEvent(new OnMechMovementSubsystemActivatedEvent(MechData.MechUniqueID, MechData.MovementSubsystem_Definition, energyUsed, overdrive));
            EventManager.Instance.FireEvent(new OnMechMovementSubsystemFinishedActivatingEvent(MechData.MechUniqueID, subsystem, MechData.MovementSubsystem_Definition, overdrive));
        }
    }

    /// <summary>
    /// Fires WeaponA/B, or the aux weapon (AuxA-D) of an active ability. The costs are taken and the activated event fired straight away,
    /// the shots are then fired over time on the host's coroutines, and the mech stays busy until the finished event.
    /// </summary>
    public void FireWeaponSubsystem(MechData.MechSubsystem subsystem)
    {
        // Shield and Movement are refused; WeaponA/B and AuxA-D pass only if CanActivateSubSystem
        // allows them.
        if (subsystem == MechData.MechSubsystem.Shield || subsystem == MechData.MechSubsystem.Movement || !CanActivateSubSystem(subsystem))
        {
            return;
        }

        WeaponSubsystemDefinition weapon = GetWeaponDefinition(subsystem);
        // Fetched once, so every shot of the volley hits this same mech data.
        MechData targetMechData = GetOpponentMechData();
        // Relies on the aux slots coming after every other subsystem in the enum.
        bool isAuxWeapon = subsystem >= MechData.MechSubsystem.AuxA;

        //aux weapons cost nothing and never overdrive, their ability decides what they do
        int ammoUsed = 0;
        int coolantUsed = 0;
        bool overdrive = false;
        if (!isAuxWeapon)
        {
            // Costs and the overdrive chance come from the fired weapon's own slot.
            ammoUsed = subsystem == MechData.MechSubsystem.WeaponA ? MechData.WeaponASubsystem_AmmoUsage : MechData.WeaponBSubsystem_AmmoUsage;
            coolantUsed = subsystem == MechData.MechSubsystem.WeaponA ? MechData.WeaponASubsystem_CoolantUsed : MechData.WeaponBSubsystem_CoolantUsed;
            overdrive = RollForOverdrive(subsystem == MechData.MechSubsystem.WeaponA ? MechData.WeaponASubsystem_NaturalOverdriveChancePercent : MechData.WeaponBSubsystem_NaturalOverdriveChancePercent);
        }

        // Shot count is a roll in the weapon's range, plus extra shots on overdrive, then the
        // ability modifiers; e.g. 2 rolled and 1 extra gives 3 before the abilities.
        int numShots = weapon.NumberOfShots.GenerateRandomValueInRange();
        if (overdrive)
        {
            numShots += weapon.ExtraShotsOnOverdrive.GenerateRandomValueInRange();
        }
        AbilityController.Instance.ApplyAbilityEffects_NumberOfShotsModifiers(MechData.MechUniqueID, subsystem, TargetEnemySubsystem, ref numShots, false);

        //ammo is taken before the activated event (abilities check the ammo the mech had before firing)
        MechData.Mech_CurrentAmmoAmount -= ammoUsed;
        // Coolant is taken after ammo, so an overheat here damages the weapon before any of its
        // shots are fired.
        UseCoolant(subsystem, coolantUsed);

        // Busy is set before the activated event, so listeners already see the mech as acting.
        IsMechBusy = true;
        EventManager.Instance.FireEvent(new OnMechWeaponSubsystemActivatedEvent(MechData.MechUniqueID, subsystem, weapon, ammoUsed, numShots, overdrive));

        // Stored before starting because Unity runs a coroutine up to its first yield inside
        // StartCoroutine: the first charging event fires during this call, and with 0 shots the
        // whole routine ends here too.
        weaponFireRoutine = FireWeaponShots(subsystem, weapon, targetMechData, numShots, overdrive);
        coroutineHost.StartCoroutine(weaponFireRoutine);
    }

    /// <summary>
    /// Returns AuxA plus the index of the first active ability slot holding this ability (slot 2
    /// gives AuxC), or NullSystem if it isn't equipped or has no aux weapon.
    /// </summary>
    public MechData.MechSubsystem GetAuxWeaponIDForAbility(AbilityDefinition ability)
    {
        //the active ability slot gives the aux weapon, as MechData.RegisterAllAbilities does
        for (int i = 0; i < MechData.Mech_EquippedActiveAbilities.Length; i++)
        {
            if (MechData.Mech_EquippedActiveAbilities[i] == ability && ability.AbilityAuxWeaponDef != null)
            {
                return MechData.MechSubsystem.AuxA + i;
            }
        }

        return MechData.MechSubsystem.NullSystem;
    }

    #endregion

    #region Weapon Fire

    /// <summary>
    /// One pass per shot: charging event and lead-up, the miss roll, the fire event and travel
    /// delay, the arrival event and impact delay, then the hit or miss is resolved; the mech stays
    /// busy throughout.
    /// </summary>
    private IEnumerator FireWeaponShots(MechData.MechSubsystem subsystem, WeaponSubsystemDefinition weapon, MechData targetMechData, int numShots, bool overdrive)
    {
        for (int i = 0; i < numShots; i++)
        {
            // Random.Range with ints excludes its max, so a random shot lands on one of the first
            // four subsystems (0 to 3).
            MechData.MechSubsystem target = weapon.HitRandomSubsystemOnEnemyEachShot ? (MechData.MechSubsystem)UnityEngine.Random.Range(0, 4) : TargetEnemySubsystem;

            EventManager.Instance.FireEvent(new OnMechWeaponChargingShotEvent(MechData.MechUniqueID, subsystem, weapon, target, overdrive));
            yield return new WaitForSeconds(weapon.ShotFireLeadUpTime);

            //the shot hits unless the target's evasion (a chance of 0 to 1 after the abilities) makes it miss
            float missChance = targetMechData.Mech_CurrentEvasionPercentage * 0.01f;
            // E.g. 25 evasion gives a 0.25 chance before the abilities adjust it.
            AbilityController.Instance.ApplyAbilityEffects_WeaponMissPercentModifiers(MechData.MechUniqueID, subsystem, target, ref missChance);
            // Random.value is in 0 to 1, so a shot hits when the roll reaches the miss chance, and
            // a chance of 0 never misses; WeaponCanNeverMiss skips the roll, but the modifiers
            // above have still run.
            bool shotHits = weapon.WeaponCanNeverMiss || UnityEngine.Random.value >= missChance;

            // The hit or miss is decided before the shot travels, so every later event of this
            // shot carries it.
            EventManager.Instance.FireEvent(new OnMechWeaponFiresShotEvent(MechData.MechUniqueID, subsystem, weapon, target, overdrive, shotHits));
            yield return new WaitForSeconds(weapon.DelayTillShotReachesOtherSide);

            // Sent under the target's ID, unlike the two events before it, which use the firing
            // mech's ID.
            EventManager.Instance.FireEvent(new OnStartShotOnMechEvent(targetMechData.MechUniqueID, subsystem, weapon, target, overdrive, shotHits));
            yield return new WaitForSeconds(weapon.TimeTillImpactEffectHit);

            if (!shotHits)
            {
                EventManager.Instance.FireEvent(new OnAttackMissedMechEvent(targetMechData.MechUniqueID, subsystem, weapon, target, overdrive));
            }
            else if (subsystem >= MechData.MechSubsystem.AuxA)
            {
                // Aux hits skip shields and the damage passes; their ability decides the result.
                AuxWeaponShotHits(subsystem, weapon, targetMechData, target, overdrive);
            }
            else
            {
                WeaponShotHits(subsystem, weapon, targetMechData, target, overdrive);
            }

            //no more shots at a destroyed mech
            if (targetMechData.Mech_CurrentHealth <= 0)
            {
                // Breaking out skips the wait between shots and goes straight to the finished
                // event.
                break;
            }

            // No wait after the last shot, so the finished event follows its impact straight away.
            if (i < numShots - 1)
            {
                yield return new WaitForSeconds(weapon.TimeBetweenShots);
            }
        }

        weaponFireRoutine = null;
        // Busy is cleared before the finished event, so its listeners, and MechAIManager on its
        // next update, may act again.
        IsMechBusy = false;
        EventManager.Instance.FireEvent(new OnMechWeaponSubsystemFinishedActivatingEvent(MechData.MechUniqueID, subsystem, weapon, overdrive));
    }

    /// <summary>
    /// Example: 10 damage to the target, 2 to all areas, target Shield: the areas start as {2, 2,
    /// 12, 2}, and the shields, the abilities and the hull then work from these.
    /// </summary>
    private void WeaponShotHits(MechData.MechSubsystem subsystem, WeaponSubsystemDefinition weapon, MechData targetMechData, MechData.MechSubsystem target, bool overdrive)
    {
        //the targeted area takes the shot damage plus the damage to all areas, the other areas only the damage to all areas
        int damageToTarget = weapon.DamagePerShot.GenerateRandomValueInRange();
        int damageToAllAreas = weapon.DamagePerShotToAllAreas.GenerateRandomValueInRange();
        if (overdrive)
        {
            // The overdrive bonus is a percent of the rolled damage, floored: 10 damage with a
            // roll of 50 adds 5, and with a roll of 15 it adds 1.
            damageToTarget += Mathf.FloorToInt(damageToTarget * weapon.ExtraDamagePercentagePerShotOnOverdrive.GenerateRandomValueInRange() * 0.01f);
            damageToAllAreas += Mathf.FloorToInt(damageToAllAreas * weapon.ExtraDamagePercentagePerShotToAllAreasOnOverdrive.GenerateRandomValueInRange() * 0.01f);
        }

        //areas are indexed by subsystem: WeaponA, WeaponB, Shield, Movement
        int[] damage = new int[] { damageToAllAreas, damageToAllAreas, damageToAllAreas, damageToAllAreas };
        // The cast needs the target to be one of the four areas.
        damage[(int)target] += damageToTarget;
        AbilityController.Instance.ApplyAbilityEffects_WeaponBaseDamageModifiers(MechData.MechUniqueID, subsystem, target, overdrive, ref damage[0], ref damage[1], ref damage[2], ref damage[3], false);

        //each area is protected by the target's shield or armour
        int[] absorbed = new int[4];
        for (int i = 0; i < 4; i++)
        {
            // Each area's absorbtion is worked out on its own and capped at that area's damage:
            // with 5 absorbable, an area taking 12 keeps 7 and one taking 2 keeps 0.
            absorbed[i] = Mathf.Min(targetMechData.CalculateDamageAbsorbedDueToShields(damage[i]), damage[i]);
        }
        AbilityController.Instance.ApplyAbilityEffects_OnCalculatingDamageToAbsorbWithShields(MechData.MechUniqueID, subsystem, target, overdrive, ref absorbed[0], ref absorbed[1], ref absorbed[2], ref absorbed[3]);

        int[] finalDamage = new int[4];
        for (int i = 0; i < 4; i++)
        {
            // Clamped at 0 because the abilities above may raise absorbtion past the damage.
            finalDamage[i] = Mathf.Max(damage[i] - absorbed[i], 0);
        }
        AbilityController.Instance.ApplyAbilityEffects_OnWeaponCalculatingDamageAfterShields(MechData.MechUniqueID, subsystem, target, overdrive, absorbed[0], absorbed[1], absorbed[2], absorbed[3],
            ref finalDamage[0], ref finalDamage[1], ref finalDamage[2], ref finalDamage[3]);

        //the hull takes what got through to all the areas
        int damageToHull = 0;
        for (int i = 0; i < 4; i++)
        {
            // Each area's health drops by its final damage, and the hull's total is their sum: a
            // final {0, 0, 7, 0} makes 7 hull damage before the hull's own ability pass.
            SetSubsystemHealth(targetMechData, (MechData.MechSubsystem)i, targetMechData.GetSubsystemCurrentHealth((MechData.MechSubsystem)i) - finalDamage[i]);
            damageToHull += finalDamage[i];
        }
        AbilityController.Instance.ApplyAbilityEffects_OnCalculateDamageToHull(MechData.MechUniqueID, subsystem, target, overdrive, finalDamage[0], finalDamage[1], finalDamage[2], finalDamage[3], ref damageToHull);
        targetMechData.Mech_CurrentHealth -= damageToHull;

        for (int i = 0; i < 4; i++)
        {
            // An event fires for the targeted area always, and for the others only when they took
            // damage before shields, so fully absorbed splash damage still shows.
            if ((MechData.MechSubsystem)i == target || damage[i] > 0)
            {
                EventManager.Instance.FireEvent(new OnAttackHitsMechEvent(targetMechData.MechUniqueID, subsystem, weapon, (MechData.MechSubsystem)i, finalDamage[i], absorbed[i] > 0, (MechData.MechSubsystem)i != target, false));
            }
        }
    }

    private void AuxWeaponShotHits(MechData.MechSubsystem subsystem, WeaponSubsystemDefinition weapon, MechData targetMechData, MechData.MechSubsystem target, bool overdrive)
    {
        //the ability of the aux weapon decides the damage done to the subsystem hit (and so to the hull)
        int damage = weapon.DamagePerShot.GenerateRandomValueInRange() + weapon.DamagePerShotToAllAreas.GenerateRandomValueInRange();
        // The ability may change the damage, turn the hit into a miss or mark it as doing no
        // damage.
        bool countAsHit = true;
        bool isNonDamageAttack = false;
        AbilityController.Instance.OnAbilityAuxWeaponHitsEnemyMech(MechData.MechUniqueID, subsystem, target, ref damage, ref countAsHit, ref isNonDamageAttack);

        // A miss chosen by the ability fires the same missed event as an evasion miss.
        if (!countAsHit)
        {
            EventManager.Instance.FireEvent(new OnAttackMissedMechEvent(targetMechData.MechUniqueID, subsystem, weapon, target, overdrive));
            return;
        }

        // With no shield step, the same damage comes off both the hit subsystem and the hull.
        SetSubsystemHealth(targetMechData, target, targetMechData.GetSubsystemCurrentHealth(target) - damage);
        targetMechData.Mech_CurrentHealth -= damage;

        EventManager.Instance.FireEvent(new OnAttackHitsMechEvent(targetMechData.MechUniqueID, subsystem, weapon, target, damage, false, false, isNonDamageAttack));
    }

    #endregion

    #region Helpers

    private MechData GetOpponentMechData()
    {
        // Any mech that isn't the player mech has the player as its opponent; the player mech's
        // opponent is the enemy mech.
        Guid opponentID = MechBattleController.Instance.PlayerMechID == MechData.MechUniqueID ? MechBattleController.Instance.EnemyMechID : MechBattleController.Instance.PlayerMechID;
        // Null when the opponent has no live controller, which blocks every weapon activation in
        // CanActivateSubSystem.
        MechController opponent = AllMechControllers.Find(x => x.MechData.MechUniqueID == opponentID);
        return opponent != null ? opponent.MechData : null;
    }

    private WeaponSubsystemDefinition GetWeaponDefinition(MechData.MechSubsystem subsystem)
    {
        switch (subsystem)
        {
            case MechData.MechSubsystem.WeaponA:
                return MechData.WeaponASubsystem_Definition;
            case MechData.MechSubsystem.WeaponB:
                return MechData.WeaponBSubsystem_Definition;
            case MechData.MechSubsystem.AuxA:
            case MechData.MechSubsystem.AuxB:
            case MechData.MechSubsystem.AuxC:
            case MechData.MechSubsystem.AuxD:
                // The aux slot is the active ability index: AuxB reads slot 1.
                AbilityDefinition ability = MechData.Mech_EquippedActiveAbilities[subsystem - MechData.MechSubsystem.AuxA];
                return ability != null ? ability.AbilityAuxWeaponDef : null;
            default:
                return null;
        }
    }

    //a stored overdrive (from overdrive nodes) is used first, otherwise the subsystem's natural chance (0 to 1) decides
    private bool RollForOverdrive(float naturalOverdriveChance)
    {
        // Disabled overdrive wins even over stored overdrives, which are then kept for later.
        if (MechData.Mech_DisableOverdrive)
        {
            return false;
        }

        // A stored overdrive is spent on every roll while any remain, even for a subsystem whose
        // natural chance would have fired anyway.
        if (MechData.Mech_CurrentOverdriveAmount > 0)
        {
            MechData.Mech_CurrentOverdriveAmount -= 1;
            return true;
        }

        // Random.value is 0 to 1, so a chance of 0 never fires and a chance above 1 always does;
        // 0.3 fires about 30% of the time.
        return UnityEngine.Random.value < naturalOverdriveChance;
    }

    //coolant can go below 0, the mech then overheats (MechData fires the event) and the subsystem that used it is damaged
    private void UseCoolant(MechData.MechSubsystem subsystem, int coolantUsed)
    {
        // E.g. 3 coolant with 5 used stores -2; any call while the stored amount is below 0
        // damages the subsystem, even one that uses no coolant.
        int coolantLeft = MechData.Mech_CurrentCoolantAmount - coolantUsed;
        MechData.Mech_CurrentCoolantAmount = coolantLeft;

        if (coolantLeft < 0)
        {
            // The loss doesn't depend on how far below 0 the coolant went.
            int healthLost = MechData.CalculateAmountOfHealthLoseWhenSubsystemOverheats(subsystem);
            SetSubsystemHealth(MechData, subsystem, MechData.GetSubsystemCurrentHealth(subsystem) - healthLost);
            EventManager.Instance.FireEvent(new OnMechOtherDamageDoneEvent(MechData.MechUniqueID, subsystem, healthLost));
        }
    }

    /// <summary>
    /// Static so it can write the opponent's data as well as this mech's.
    /// </summary>
    private static void SetSubsystemHealth(MechData mechData, MechData.MechSubsystem subsystem, int newHealth)
    {
        switch (subsystem)
        {
            case MechData.MechSubsystem.WeaponA:
                mechData.WeaponASubsystem_CurrentHealth = newHealth;
                break;
            case MechData.MechSubsystem.WeaponB:
                mechData.WeaponBSubsystem_CurrentHealth = newHealth;
                break;
            case MechData.MechSubsystem.Shield:
                mechData.ShieldSubsystem_CurrentHealth = newHealth;
                break;
            // Any other subsystem, aux slots included, writes the Movement health.
            default:
                mechData.MovementSubsystem_CurrentHealth = newHealth;
                break;
        }
    }

    private bool IsSubsystemRepairDisabled(MechData.MechSubsystem subsystem)
    {
        switch (subsystem)
        {
            case MechData.MechSubsystem.WeaponA:
                return MechData.WeaponASubsystem_IsRepairDisabled;
            case MechData.MechSubsystem.WeaponB:
                return MechData.WeaponBSubsystem_IsRepairDisabled;
            case MechData.MechSubsystem.Shield:
                return MechData.ShieldSubsystem_IsRepairDisabled;
            // Any other subsystem reads Movement's repair flag.
            default:
                return MechData.MovementSubsystem_IsRepairDisabled;
        }
    }

    /// <summary>
    /// Starts from the settings' per-node amount and lets the abilities change it, never as a UI
    /// calculation.
    /// </summary>
    private static int CalculateResourceGainedForNode(MatchGrid matchGrid, NodeMatching_ResourceType resourceType, int amountPerNode)
    {
        AbilityController.Instance.ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(matchGrid, resourceType, ref amountPerNode, false);
        return amountPerNode;
    }

    #endregion

    #region Events

    //count down the charging weapons and the disabled states at the start of each of our turns
    private void OnTurnStart(OnTurnStartEvent e)
    {
        if (e.IdOfPlayerStartingTurn != MechData.MechUniqueID)
        {
            return;
        }

        // Counters drop by 1 at each of this mech's turns with no floor here, so one already at 0
        // goes to -1.
        MechData.Mech_NumTurnsLeftChargingWeapons -= 1;

        MechData.WeaponASubsystem_NumTurnsSubsystemDisabled -= 1;
        MechData.WeaponBSubsystem_NumTurnsSubsystemDisabled -= 1;
        MechData.ShieldSubsystem_NumTurnsSubsystemDisabled -= 1;
        MechData.MovementSubsystem_NumTurnsSubsystemDisabled -= 1;

        MechData.WeaponASubsystem_NumTurnsRepairDisabled -= 1;
        MechData.WeaponBSubsystem_NumTurnsRepairDisabled -= 1;
        MechData.ShieldSubsystem_NumTurnsRepairDisabled -= 1;
        MechData.MovementSubsystem_NumTurnsRepairDisabled -= 1;
    }

    //each node consumed on our grid gives its resource (scrap and XP are counted by the BattleFlowNode)
    private void OnMatchGridNodeConsumed(OnMatchGridNodeConsumedEvent e)
    {
        // Only nodes from this mech's own grid count.
        if (e.MatchGridEventOwner.MatchGridOwnerID != MechData.MechUniqueID)
        {
            return;
        }

        GameSettings gameSettings = CampaignData.CurrentCampaign.CampaignGameSettings;
        // Node types with no case here give this mech nothing.
        switch (e.ConsumedNodeType)
        {
            case MatchGrid.NodeType.Energy:
                MechData.Mech_CurrentEnergyAmount += CalculateResourceGainedForNode(e.MatchGridEventOwner, NodeMatching_ResourceType.Energy, gameSettings.AmountOfEnergyPerNodeConsumed);
                break;
            case MatchGrid.NodeType.Coolant:
                MechData.Mech_CurrentCoolantAmount += CalculateResourceGainedForNode(e.MatchGridEventOwner, NodeMatching_ResourceType.Coolant, gameSettings.AmountOfCoolantPerNodeConsumed);
                break;
            case MatchGrid.NodeType.Ammo:
                MechData.Mech_CurrentAmmoAmount += CalculateResourceGainedForNode(e.MatchGridEventOwner, NodeMatching_ResourceType.Ammo, gameSettings.AmountOfAmmoPerNodeConsumed);
                break;
            case MatchGrid.NodeType.Repair:
                MechData.Mech_CurrentRepairAmount += CalculateResourceGainedForNode(e.MatchGridEventOwner, NodeMatching_ResourceType.Repair, gameSettings.AmountOfRepairPerNodeConsumed);
                break;
            case MatchGrid.NodeType.Overdrive:
                MechData.Mech_CurrentOverdriveAmount += CalculateResourceGainedForNode(e.MatchGridEventOwner, NodeMatching_ResourceType.Overdrive, gameSettings.AmountOfOverdrivePerNodeConsumed);
                break;
            case MatchGrid.NodeType.MissionResource:
                // Mission resource is the one amount not passed through the ability modifiers.
                MechData.Mech_CurrentMissionResourceAmount += gameSettings.AmountOfMissionResourcePerNodeConsumed;
                break;
        }
    }

    private void OnMatchGridNewNodeAdded(OnMatchGridNewNodeAddedEvent e)
    {
        // Set on every new node of our grid, so MechMatchGrid stays null until the grid adds its
        // first node.
        if (e.MatchGridEventOwner.MatchGridOwnerID == MechData.MechUniqueID)
        {
            MechMatchGrid = e.MatchGridEventOwner;
        }
    }

    #endregion
}
