/*
 * Defines immutable event payloads raised during a mech battle: shield and weapon activation start
 * and finish, subsystem swaps, subsystem health changes, weapon charging and firing, and the
 * visual start of a shot reaching a mech. Each constructor checks its arguments and throws
 * ArgumentException or ArgumentNullException on a bad one. It then fills properties with private
 * setters, so an event cannot change after construction. The checks differ from class to class.
 * Every class also exposes a mech's battle slot, which is looked up from
 * MechBattleController.Instance on each read rather than stored.
 */
using System;

/// <summary>
/// Only the shield definition is checked. The mech id and energy are stored as given, so Guid.Empty
/// or a zero or negative energy value is accepted.
/// </summary>
public class OnMechShieldSubsystemActivatedEvent : TorneroEventBase
{
    public OnMechShieldSubsystemActivatedEvent(Guid idOfMechActivatingShields, ShieldSubsystemDefinition shieldSystemActivated, int energyUsedToActive, bool activatedWithOverdrive)
    {
        if (shieldSystemActivated == null)
        {
            throw new ArgumentNullException("weaponFired");
        }

        IdOfMechActivatingShields = idOfMechActivatingShields;
        ShieldSystemActivated = shieldSystemActivated;
        ActivatedWithOverdrive = activatedWithOverdrive;
        EnergyUsedToActive = energyUsedToActive;

    }

    public Guid IdOfMechActivatingShields { get; private set; }

    public ShieldSubsystemDefinition ShieldSystemActivated { get; private set; }

    public int EnergyUsedToActive { get; private set; }

    public bool ActivatedWithOverdrive { get; private set; }

    /// <summary>
    /// Resolved on every read, so it needs the battle controller instance and reflects its id
    /// mapping at read time, not when the event was built.
    /// </summary>
    public MechBattleController.IdOfMechInBattleEnum IdOfMechActivatingShieldsInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechActivatingShields); } }
}

/// <summary>
/// Unlike the weapon events, this one accepts only the Shield subsystem, so IdOfSubsystemThatFired
/// equals Shield on every instance; the mech id is stored unchecked.
/// </summary>
public class OnMechShieldSubsystemFinishedActivatingEvent : TorneroEventBase
{
    public OnMechShieldSubsystemFinishedActivatingEvent(Guid idOfMechFinishedFiring, MechData.MechSubsystem idOfSubsystemThatFired, ShieldSubsystemDefinition shieldActivated, bool activatedWithOverdrive)
    {
        if (shieldActivated == null)
        {
            throw new ArgumentNullException("weaponFired");
        }

        if (idOfSubsystemThatFired != MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("idOfSubsystemThatFired is not a weapon subsystem ID", "idOfSubsystemThatFired");
        }

        IdOfMechFinishedFiring = idOfMechFinishedFiring;
        IdOfSubsystemThatFired = idOfSubsystemThatFired;
        ShieldActivated = shieldActivated;
        ActivatedWithOverdrive = activatedWithOverdrive;
    }

    public Guid IdOfMechFinishedFiring { get; private set; }

    public MechData.MechSubsystem IdOfSubsystemThatFired { get; private set; }

    public ShieldSubsystemDefinition ShieldActivated { get; private set; }

    public bool ActivatedWithOverdrive { get; private set; }

    public MechBattleController.IdOfMechInBattleEnum IdOfMechFinishedFiringInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechFinishedFiring); } }
}

/// <summary>
/// Records a subsystem swap with before and after definitions of all three subsystem kinds.
/// </summary>
public class OnMechSubsystemChangedEvent : TorneroEventBase
{
    public OnMechSubsystemChangedEvent(Guid mechID, MechData.MechSubsystem mechSubsystemChanged, WeaponSubsystemDefinition oldWeaponSubsystemDefinition, WeaponSubsystemDefinition newWeaponSubsystemDefinition, 
        ShieldSubsystemDefinition oldShieldSubsystemDefinition, ShieldSubsystemDefinition newShieldSubsystemDefinition, MovementSubsystemDefinition oldMovementSubsystemDefinition, MovementSubsystemDefinition newMovementSubsystemDefinition )
    {
        // Only the mech id and subsystem are checked. The six definitions are stored without
        // checks, so any of them may be null, and nothing ties them to MechSubsystemChanged.
        if (mechID == Guid.Empty)
        {
            throw new ArgumentException("NullID passed in as mech ID, must be a valid ID", "mechID");
        }

        // NullSystem is the only value refused, so Movement, Shield and the weapon subsystems are
        // all accepted.
        if (mechSubsystemChanged == MechData.MechSubsystem.NullSystem)
        {
            throw new ArgumentException("NullResource passed in as NullSystem, must be a valid subsystem type", "mechSubsystem");
        }
        
        MechID = mechID;
        MechSubsystemChanged = mechSubsystemChanged;
        OldWeaponSubsystemDefinition = oldWeaponSubsystemDefinition;
        NewWeaponSubsystemDefinition = newWeaponSubsystemDefinition;
        OldShieldSubsystemDefinition = oldShieldSubsystemDefinition;
        NewShieldSubsystemDefinition = newShieldSubsystemDefinition;
        OldMovementSubsystemDefinition = oldMovementSubsystemDefinition;
        NewMovementSubsystemDefinition = newMovementSubsystemDefinition;
    }

    
    public Guid MechID { get; private set; }

    public MechData.MechSubsystem MechSubsystemChanged { get; private set; }

    public WeaponSubsystemDefinition OldWeaponSubsystemDefinition { get; private set; }

    public WeaponSubsystemDefinition NewWeaponSubsystemDefinition {get; private set; }

    public ShieldSubsystemDefinition OldShieldSubsystemDefinition { get; private set; }

    public ShieldSubsystemDefinition NewShieldSubsystemDefinition {get; private set; }

    public MovementSubsystemDefinition OldMovementSubsystemDefinition { get; private set; }

    public MovementSubsystemDefinition NewMovementSubsystemDefinition {get; private set; }
}

/// <summary>
/// Carries a subsystem health change and works out its direction and zero state once, at
/// construction.
/// </summary>
public class OnMechSubsystemHealthChangedEvent : TorneroEventBase
{
    public OnMechSubsystemHealthChangedEvent(Guid mechID, MechData.MechSubsystem mechSubsystem, int oldHealth, int newHealth, int maxHealth)
    {
        if (mechID == Guid.Empty)
        {
            throw new ArgumentException("NullID passed in as mech ID, must be a valid ID", "mechID");
        }

        // As with the swap event, every subsystem except NullSystem is accepted.
        if (mechSubsystem == MechData.MechSubsystem.NullSystem)
        {
            throw new ArgumentException("NullResource passed in as NullSystem, must be a valid subsystem type", "mechSubsystem");
        }

        MechID = mechID;
        MechSubsystem = mechSubsystem;
        OldHealth = oldHealth;
        NewHealth = newHealth;
        MaxHealth = maxHealth;

        // Compares only new health against old; max health plays no part. For example, old 10 and
        // new 4 give Decreased, old 4 and new 4 give Unchanged, and old 0 and new 6 give
        // Increased.
        if (NewHealth > OldHealth)
        {
            HealthChangeStatus = MechData.MechResourceChangeStatus.Increased;
        }
        else if (NewHealth < OldHealth)
        {
            HealthChangeStatus = MechData.MechResourceChangeStatus.Decreased;
        }
        else
        {
            HealthChangeStatus = MechData.MechResourceChangeStatus.Unchanged;
        }

        // Uses exact equality: a new health of 0 sets this, but a negative value such as -3 leaves
        // it false, and MaxHealth is never checked against either value.
        NewHealthAtZero = (NewHealth == 0);
    }
    
    
    public Guid MechID { get; private set; }

    public MechData.MechSubsystem MechSubsystem { get; private set; }

    public int OldHealth { get; private set; }

    public int NewHealth { get; private set; }

    public int MaxHealth { get; private set; }

    public MechData.MechResourceChangeStatus HealthChangeStatus { get; private set; }

    public bool NewHealthAtZero { get; private set; }

    public MechBattleController.IdOfMechInBattleEnum IdOfMechInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(MechID); } }
}

/// <summary>
/// Applies the same four checks as the fires-shot event: a non-empty mech id, a weapon subsystem, a
/// weapon definition and a real target.
/// </summary>
public class OnMechWeaponChargingShotEvent : TorneroEventBase
{
    public OnMechWeaponChargingShotEvent(Guid idOfMechChargingShot, MechData.MechSubsystem idOfSubsystemChargingShot, WeaponSubsystemDefinition weaponChargingShot, MechData.MechSubsystem targetSubsystemOnEnemyMech, bool overdriveShot)
    {
        if (idOfMechChargingShot == Guid.Empty)
        {
            throw new ArgumentException("NullID is not a valid mechID", "idOfMechThatFired");
        }

        // Only Movement and Shield are refused as the weapon slot; every other subsystem value is
        // accepted.
        if (idOfSubsystemChargingShot == MechData.MechSubsystem.Movement || idOfSubsystemChargingShot == MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("subsytemIDOfFiredWeapon is not a weapon subsystem ID", "subsytemIDOfFiredWeapon");
        }

        if (weaponChargingShot == null)
        {
            throw new ArgumentNullException("weaponFired");
        }

        // The target is refused only when it is NullSystem, so Movement and Shield are valid
        // targets.
        if (targetSubsystemOnEnemyMech == MechData.MechSubsystem.NullSystem)
        {
            throw new ArgumentException("NullSystem is not a valid target", "targetSubsystemOnEnemyMech");
        }

        IdOfMechChargingShot = idOfMechChargingShot;
        IDOfSubsystemChargingShot = idOfSubsystemChargingShot;
        WeaponChargingShot = weaponChargingShot;
        TargetSubsystemOnEnemyMech = targetSubsystemOnEnemyMech;
        OverdriveShot = overdriveShot;
    }

    public Guid IdOfMechChargingShot { get; private set; }

    public MechData.MechSubsystem IDOfSubsystemChargingShot { get; private set; }

    public WeaponSubsystemDefinition WeaponChargingShot {get; private set; }

    public MechData.MechSubsystem TargetSubsystemOnEnemyMech { get; private set; }

    public bool OverdriveShot { get; private set; }

    public MechBattleController.IdOfMechInBattleEnum IdOfMechChargingShotInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechChargingShot); } }
}

public class OnMechWeaponFiresShotEvent : TorneroEventBase
{
    public OnMechWeaponFiresShotEvent(Guid idOfMechThatFired, MechData.MechSubsystem idOfSubsystemThatFired, WeaponSubsystemDefinition weaponFired, MechData.MechSubsystem targetSubsystemOnEnemyMech, bool overdriveShot, bool shotAlwaysHits)
    {
        if (idOfMechThatFired == Guid.Empty)
        {
            throw new ArgumentException("NullID is not a valid mechID", "idOfMechThatFired");
        }

        if (idOfSubsystemThatFired == MechData.MechSubsystem.Movement || idOfSubsystemThatFired == MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("subsytemIDOfFiredWeapon is not a weapon subsystem ID", "subsytemIDOfFiredWeapon");
        }

        if (weaponFired == null)
        {
            throw new ArgumentNullException("weaponFired");
        }

        if (targetSubsystemOnEnemyMech == MechData.MechSubsystem.NullSystem)
        {
            throw new ArgumentException("NullSystem is not a valid target", "targetSubsystemOnEnemyMech");
        }

        
        IdOfMechThatFired = idOfMechThatFired;
        IdOfSubsystemThatFired = idOfSubsystemThatFired;
        WeaponFired = weaponFired;
        TargetSubsystemOnEnemyMech = targetSubsystemOnEnemyMech;
        OverdriveShot = overdriveShot;
        // Traced: false || true gives true, so a never-miss weapon overrides a caller passing
        // false; false || false is the only case that stores false.
        ShotAlwaysHits = shotAlwaysHits || weaponFired.WeaponCanNeverMiss;
    }

    public Guid IdOfMechThatFired { get; private set; }

    public MechData.MechSubsystem IdOfSubsystemThatFired { get; private set; }

    public WeaponSubsystemDefinition WeaponFired {get; private set; }

    public MechData.MechSubsystem TargetSubsystemOnEnemyMech { get; private set; }

    public bool OverdriveShot { get; private set; }

    // True if the firing mech requested a guaranteed hit or the weapon can never miss
    public bool ShotAlwaysHits { get; private set; }

    public MechBattleController.IdOfMechInBattleEnum IdOfMechThatFiredInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechThatFired); } }
}

/// <summary>
/// The mech id, ammo used and shot count are stored unchecked, so Guid.Empty and zero or negative
/// counts pass through.
/// </summary>
public class OnMechWeaponSubsystemActivatedEvent : TorneroEventBase
{
    public OnMechWeaponSubsystemActivatedEvent(Guid idOfMechBeginingToFired, MechData.MechSubsystem idOfSubsystemThatFired, WeaponSubsystemDefinition weaponToBeFired, 
        int ammoUsedToActive, int numShotsToFire, bool activatedWithOverdrive)
    {
        if (weaponToBeFired == null)
        {
            throw new ArgumentNullException("weaponFired");
        }

        if (idOfSubsystemThatFired == MechData.MechSubsystem.Movement || idOfSubsystemThatFired == MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("idOfSubsystemThatFired is not a weapon subsystem ID", "idOfSubsystemThatFired");
        }


        IdOfMechBeginingToFired = idOfMechBeginingToFired;
        IdOfSubsystemThatFired = idOfSubsystemThatFired;
        WeaponToBeFired = weaponToBeFired;
        ActivatedWithOverdrive = activatedWithOverdrive;
        AmmoUsedToActive = ammoUsedToActive;
        NumShotsToFire = numShotsToFire;
    }

    public Guid IdOfMechBeginingToFired { get; private set; }

    public MechData.MechSubsystem IdOfSubsystemThatFired { get; private set; }

    public WeaponSubsystemDefinition WeaponToBeFired {get; private set; }

    public int AmmoUsedToActive { get; private set; }

    public int NumShotsToFire { get; private set; }

    public bool ActivatedWithOverdrive { get; private set; }

    public MechBattleController.IdOfMechInBattleEnum IdOfMechBeginingToFireInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechBeginingToFired); } }
}

/// <summary>
/// Applies the same two checks as the activated event, and again the mech id is stored unchecked.
/// </summary>
public class OnMechWeaponSubsystemFinishedActivatingEvent : TorneroEventBase
{
    public OnMechWeaponSubsystemFinishedActivatingEvent(Guid idOfMechFinishedFiring, MechData.MechSubsystem idOfSubsystemThatFired, WeaponSubsystemDefinition weaponFired, bool activatedWithOverdrive)
    {
        if (weaponFired == null)
        {
            throw new ArgumentNullException("weaponFired");
        }

        if (idOfSubsystemThatFired == MechData.MechSubsystem.Movement || idOfSubsystemThatFired == MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("idOfSubsystemThatFired is not a weapon subsystem ID", "idOfSubsystemThatFired");
        }

        IdOfMechFinishedFiring = idOfMechFinishedFiring;
        IdOfSubsystemThatFired = idOfSubsystemThatFired;
        WeaponFired = weaponFired;
        ActivatedWithOverdrive = activatedWithOverdrive;
    }

    public Guid IdOfMechFinishedFiring { get; private set; }

    public MechData.MechSubsystem IdOfSubsystemThatFired { get; private set; }

    public WeaponSubsystemDefinition WeaponFired {get; private set; }

    public bool ActivatedWithOverdrive { get; private set; }

    public MechBattleController.IdOfMechInBattleEnum IdOfMechFinishedFiringInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechFinishedFiring); } }
}

// This mech has been shot at by one of its enemies (This really only handles the visuals of any shots need to follow through, (IE Zap reaction time) so while the mech has technally been hit already at OnMechWeaponFiresShot, shooting, that happens instantly. This could also be passed more information instead if needed
public class OnStartShotOnMechEvent : TorneroEventBase
{
    // shotHitTarget always returns the SAME result as its companion event (ON_MECH_WEAPON_FIRES_SHOT) shotAlwaysHits
    public OnStartShotOnMechEvent(Guid idOfMechBeenShotAt, MechData.MechSubsystem idOfWeaponSubsystemFiredAtMech, WeaponSubsystemDefinition weaponFiredAtMech, MechData.MechSubsystem subsystemBeenShotAt, bool overdriveShot, 
        bool shotHitTarget)
    {
        // Here the id is that of the mech being shot at, not the firer, so
        // IdOfMechBeenShotAtInBattle gives the target's slot.
        if (idOfMechBeenShotAt == Guid.Empty)
        {
            throw new ArgumentException("NullID is not a valid mechID", "idOfMechThatFired");
        }

        // Uses the same weapon-slot rule as the firing events: only Movement and Shield are
        // refused.
        if (idOfWeaponSubsystemFiredAtMech == MechData.MechSubsystem.Movement || idOfWeaponSubsystemFiredAtMech == MechData.MechSubsystem.Shield)
        {
            throw new ArgumentException("Is not a valid weapon subsystem ID", "idOfWeaponSubsystemFiredAtMech");
        }

        if (weaponFiredAtMech == null)
        {
            throw new ArgumentNullException("weaponFired");
        }

        if (subsystemBeenShotAt == MechData.MechSubsystem.NullSystem)
        {
            throw new ArgumentException("NullSystem is not a valid target", "targetSubsystemOnEnemyMech");
        }

        
        IdOfMechBeenShotAt = idOfMechBeenShotAt;
        WeaponFiredAtMech = weaponFiredAtMech;
        SubsystemBeenShotAt = subsystemBeenShotAt;
        OverdriveShot = overdriveShot;
        IDOfWeaponSubsystemFiredAtMech = idOfWeaponSubsystemFiredAtMech;
        // Stored as passed, with no further check.
        ShotHitTarget = shotHitTarget;
    }

    public Guid IdOfMechBeenShotAt { get; private set; }
    public MechData.MechSubsystem IDOfWeaponSubsystemFiredAtMech { get; private set; }
    public WeaponSubsystemDefinition WeaponFiredAtMech { get; private set; }
    public MechData.MechSubsystem SubsystemBeenShotAt { get; private set; }
    public bool OverdriveShot { get; private set; }
    public bool ShotHitTarget { get; private set; }
    public MechBattleController.IdOfMechInBattleEnum IdOfMechBeenShotAtInBattle { get { return MechBattleController.Instance.GetIdOfMechInBattleFromID(IdOfMechBeenShotAt); } }
}
