/*
 * Keeps one shared registry of the abilities fitted to mechs in a battle. Each entry pairs an
 * ability definition with a logic object created from the type that definition names. Registration
 * checks and initialises the logic, switches passives on at once and stores the entry in
 * CurrentAbilities; later calls find an entry by owning mech ID plus definition, or by aux weapon
 * slot. Stat and damage calculations run through the ApplyAbilityEffects_ methods, which gather
 * the running abilities that implement one effect interface and call them in an additive pass,
 * then a multiplicative pass. A turn-start event ticks cooldowns for the mech whose turn begins,
 * and two icon lists place active abilities' markers around a mech.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class AbilityController
{
    /// <summary>
    /// One registered ability on one mech. RegisterAbility fills every field and keeps the pair of
    /// OwningMechID and AbilityDef unique within CurrentAbilities, which is what lets the lookups
    /// below use SingleOrDefault.
    /// </summary>
    public class AbilityData
    {
	public Guid OwningMechID;
	public AbilityDefinition AbilityDef;
	public AbilityLogicBase AbilityLogic;

	/// <summary>
	/// Stays NullSystem unless RegisterAbility was given AuxA to AuxD;
	/// OnAbilityAuxWeaponHitsEnemyMech finds the ability by this slot.
	/// </summary>
	public MechData.MechSubsystem AuxWeaponID;
    }

    /// <summary>
    /// Every registered ability for all mechs, in registration order; the effect passes and
    /// UpdateActiveAbilities visit abilities in this order.
    /// </summary>
    List<AbilityData> CurrentAbilities;
	/// <summary>
	/// Abilities whose icons sit above their own mech, newest first because entries are inserted at
	/// the front; this order decides each icon's slot in
	/// GetPositionForActiveAbilityAboveMechEffect.
	/// </summary>
	List<AbilityData> ActiveAbilitiesWithAboveIcons;
	/// <summary>
	/// Same as the list above, but for icons shown over the enemy mech; read by
	/// GetPositionForActiveAbilityAboveEnemyMechEffect.
	/// </summary>
	List<AbilityData> ActiveAbilitiesWithAboveIconsOnEnemy;

    /// <summary>
    /// Scratch list that GetAbiltiesThatImplimentsEffectInterface rebuilds at the start of each
    /// ApplyAbilityEffects_ call and that the call's loops then read, so its contents hold only
    /// within that call. An ability's modifier callback must not start another ApplyAbilityEffects_
    /// call, since that would clear and refill the list being iterated.
    /// </summary>
    List<AbilityData> SortedAbilities;

    /// <summary>
    /// Private so that only the static instance below exists; it subscribes to turn-start events
    /// for the whole lifetime of that instance.
    /// </summary>
    private AbilityController()
    {
	CurrentAbilities = new List<AbilityData>();
		ActiveAbilitiesWithAboveIcons = new List<AbilityData>();
		ActiveAbilitiesWithAboveIconsOnEnemy = new List<AbilityData>();

	SortedAbilities = new List<AbilityData>();

	EventManager.Instance.AddListener<OnTurnStartEvent>(OnTurnStart);
    }

    /// <summary>
    /// Unsubscribes on finalisation; while the static field below keeps the instance reachable, the
    /// collector does not finalise it.
    /// </summary>
    ~AbilityController()
    {
	EventManager.Instance.RemoveListener<OnTurnStartEvent>(OnTurnStart);
    }

    static readonly AbilityController instance = new AbilityController();
    /// <summary>
    /// An explicit static constructor stops C# from marking the type beforefieldinit, so instance
    /// is built when the class is first used.
    /// </summary>
    static AbilityController() { }//Singleton code. Do not put anything else here.
    public static AbilityController Instance
    {
	get { return instance; }
    }

    /// <summary>
    /// Checks an ability and adds it for a mech. The checks run in this order: a null logic type
    /// returns silently; an abstract logic type or one not derived from AbilityLogicBase logs a
    /// warning; a definition already registered for this mech logs an error; a bad aux slot or
    /// owning subsystem throws ArgumentException. The entry is added only after every check passes,
    /// so a throw leaves CurrentAbilities unchanged.
    /// </summary>
    public void RegisterAbility(AbilityDefinition ability, MechData.MechSubsystem auxWeaponID, MechData owningMechData, MatchGrid owningMechMachGrid, WorldMechManager owningMechWorldMech, MechController owningMechController, MechData.MechSubsystem subsystemAbiltyOwner) 
    {
	if (ability.AbilityLogicClassType == null)
	{
	    return;
	}

	if (!ability.AbilityLogicClassType.SystemType.IsSubclassOf(typeof(AbilityLogicBase)) || 
	    ability.AbilityLogicClassType.SystemType.IsAbstract)
	{
	    Debug.LogWarning("Ability Logic class assigned to ability '" + ability.AbilityName + "' is not a child of AbilityLogicBase or is abstract, ignoring!");
	    return;
	}

	if (CurrentAbilities.Where(x => x.OwningMechID == owningMechData.MechUniqueID && x.AbilityDef == ability).Count() != 0)
	{
	    Debug.LogError("Trying to register already registered ability on mech. Mech should only every have 1 of each ability");
	    return;
	}

	AbilityData newAbiltyData = new AbilityData();
	newAbiltyData.OwningMechID = owningMechData.MechUniqueID;
	newAbiltyData.AbilityDef = ability;

	// Activator.CreateInstance needs the logic class to have a public parameterless constructor;
	// the type checks above make the cast to AbilityLogicBase succeed.
	newAbiltyData.AbilityLogic = (AbilityLogicBase)Activator.CreateInstance(ability.AbilityLogicClassType.SystemType);
	newAbiltyData.AuxWeaponID = MechData.MechSubsystem.NullSystem;

	// NullSystem means no aux weapon. Any other value must be one of the four aux slots; for
	// example, WeaponA here throws even though it is a real subsystem.
	if (auxWeaponID != MechData.MechSubsystem.NullSystem)  
	{
	    if (auxWeaponID == MechData.MechSubsystem.AuxA ||
		auxWeaponID == MechData.MechSubsystem.AuxB || 
		auxWeaponID == MechData.MechSubsystem.AuxC || 
		auxWeaponID == MechData.MechSubsystem.AuxD)
	    {
		newAbiltyData.AuxWeaponID =  auxWeaponID;
	    }
	    else
	    {
		    throw new ArgumentException("Invalisd Aux weapon IDs");
	    }
	}

	// InitAbility runs before the subsystem checks below, so if one of them throws, the logic
	// object has already been initialised but is dropped without being added.
	newAbiltyData.AbilityLogic.InitAbility(owningMechData, owningMechMachGrid, owningMechWorldMech, owningMechController, ability);

	// The definition's restriction decides which owning subsystem is allowed: weapon-restricted
	// abilities take WeaponA or WeaponB, shield-restricted ones take Shield, movement-restricted
	// ones take Movement, and every other restriction needs NullSystem. Only the three restricted
	// cases pass the owner on to the logic.
	switch(ability.PassiveAbilitySubsystemRestriction)
	{
	    case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToWeaponSubsystems:
	    {
		if (subsystemAbiltyOwner != MechData.MechSubsystem.WeaponA && subsystemAbiltyOwner != MechData.MechSubsystem.WeaponB)
		{
		    throw new ArgumentException("No subsystem has been provided as the owner of this ability");
		}

		newAbiltyData.AbilityLogic.SetSubsystemAbilityOwner(subsystemAbiltyOwner);
		break;
	    }
		case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToShieldSubsystems:
		{
			if (subsystemAbiltyOwner != MechData.MechSubsystem.Shield)
			{
				throw new ArgumentException("No subsystem has been provided as the owner of this ability");
			}

			newAbiltyData.AbilityLogic.SetSubsystemAbilityOwner(subsystemAbiltyOwner);
			break;
		}
		case AbilityDefinition.PassiveAbilitySubsystemRestrictions.RestrictedToMovementSubsystems:
	    {
		if (subsystemAbiltyOwner != MechData.MechSubsystem.Movement)
		{
		    throw new ArgumentException("No subsystem has been provided as the owner of this ability");
		}

		newAbiltyData.AbilityLogic.SetSubsystemAbilityOwner(subsystemAbiltyOwner);
		break;
	    }
	    default:
	    {
		if (subsystemAbiltyOwner != MechData.MechSubsystem.NullSystem)
		{
		    throw new ArgumentException("This ability does not belong to a system, the attached systemd should be NullSystem");
		}
		break;
	    }
	}

	// Passive abilities have no manual trigger, so they are switched on here; active ones wait for
	// ActivateActiveAbility.
	if (newAbiltyData.AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
	{
	    newAbiltyData.AbilityLogic.ActivateAbility();
	}

	CurrentAbilities.Add(newAbiltyData);
    }

    /// <summary>
    /// Calls DeactivateAbility before removing the entry; a pairing that is not registered is
    /// ignored. SingleOrDefault would throw if two entries matched, and the duplicate check in
    /// RegisterAbility prevents that.
    /// </summary>
    public void UnregisterAbility(Guid mechID, AbilityDefinition ability)
    {
	AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
	if (abilityData != null)
	{
	    abilityData.AbilityLogic.DeactivateAbility();
	    CurrentAbilities.Remove(abilityData);
	}
    }

    /// <summary>
    /// Passes an aux weapon hit to the active ability fitted to that aux slot, which may rewrite
    /// the damage and both hit flags through the ref parameters. If no ability matches, or the
    /// match is passive, an error is logged and the values come back unchanged.
    /// </summary>
    public void OnAbilityAuxWeaponHitsEnemyMech(Guid mechID, MechData.MechSubsystem auxWeaponID, MechData.MechSubsystem targetSubSystemOnEnemy, ref int damageDone, ref bool countAsHitOnMech, ref bool isNonDamageAttack)
    {
	AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AuxWeaponID == auxWeaponID).SingleOrDefault();
	if (abilityData == null)
	{
	    Debug.LogError("Unable to find ability, its is not registered");
	    return;
	}

	if (abilityData.AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
	{
	    Debug.LogError("Ability is a passive function");
	    return;
	}

	abilityData.AbilityLogic.OnAbilityWeaponHit(targetSubSystemOnEnemy, ref damageDone, ref countAsHitOnMech, ref isNonDamageAttack);
    }

    /// <summary>
    /// Fires an active ability after three checks, each of which logs an error and returns on
    /// failure: the ability must be registered, not passive, and report CanAbilityBeActivated.
    /// Calling GetCanActivateActiveAbility first avoids the log. The cooldown is set from the
    /// definition straight after activation, and OnTurnStart lowers it on each of the owner's
    /// turns.
    /// </summary>
    public void ActivateActiveAbility(Guid mechID, AbilityDefinition ability)
    {
	AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
	if (abilityData == null)

	{
	    Debug.LogError("Unable to find ability, its is not registered");
	    return;
	}

	if (abilityData.AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
	{
	    Debug.LogError("Ability is a passive function");
	    return;
	}

	if (!abilityData.AbilityLogic.CanAbilityBeActivated)
	{
	    Debug.LogError("Ability cannot be activated, please check if it can be activated first");
	    return;
	}

	abilityData.AbilityLogic.ActivateAbility();
	abilityData.AbilityLogic.SetCoolDown(abilityData.AbilityDef.ActiveAbiltyTurnCoolDown);
    }

	/// <summary>
	/// Picks the direction from a mech to one ability's icon. The slot is the number of running
	/// active abilities of the same mech that come before this ability in
	/// ActiveAbilitiesWithAboveIcons. Because count is read before it is raised for the ability
	/// itself, its own running state does not change its slot. Example: the list holds X running, Y
	/// stopped and Z running, then the requested W, so W gets slot 2 and angle 60. An ability
	/// missing from the list gets slot 0, straight up.
	/// </summary>
	public Vector2 GetPositionForActiveAbilityAboveMechEffect(Guid owningMechID, AbilityDefinition ability)
	{
		int countPos = 0;
		int count = 0;
		for (int i = 0; i < ActiveAbilitiesWithAboveIcons.Count; i++)
		{
			if (ActiveAbilitiesWithAboveIcons[i].OwningMechID != owningMechID)
			{
				continue;
			}

			if (ActiveAbilitiesWithAboveIcons[i].AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
			{
				continue;
			}

			if (ActiveAbilitiesWithAboveIcons[i].AbilityDef == ability)
			{
				countPos = count;
			}

			if (ActiveAbilitiesWithAboveIcons[i].AbilityLogic.IsAbilityRunning)
			{
				count++;
			}
		}

		Vector3 offset = new Vector3(0, 1, 0);//0,1 is straight up, 180 degrees from this is staight down. think clock faces.
		float angleSeperation = 30;//360 / 12; 12 is the expected number of abilities at any one given time, with slight wiggle room
		// At 30 per slot, slot 12 gives 360, a full turn.
		float angle = angleSeperation * countPos;

		IroncastMathUtils.RotateZ(ref offset, angle);

		return new Vector2(offset.x, offset.y);
	}
	/// <summary>
	/// Adds an icon for an ability already in CurrentAbilities; a pairing that is not registered is
	/// ignored. Inserting at index 0 gives the newest icon slot 0, and if that ability is running,
	/// each older icon moves one slot further round.
	/// </summary>
	public void AddActiveAbilitiesWithAboveIcons(Guid mechID, AbilityDefinition ability)
	{
		AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
		if (abilityData == null)

		{
			return;
		}

		//This needs to be added to the front of the list
		ActiveAbilitiesWithAboveIcons.Insert(0, abilityData);
	}

	/// <summary>
	/// List.Remove drops only the first matching entry; the icons after it move one slot back the
	/// next time positions are computed.
	/// </summary>
	public void RemoveActiveAbilitiesWithAboveIcons(Guid mechID, AbilityDefinition ability)
	{
		AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
		if (abilityData == null)

		{
			return;
		}

		ActiveAbilitiesWithAboveIcons.Remove(abilityData);
	}

	/// <summary>
	/// Same slot calculation as GetPositionForActiveAbilityAboveMechEffect, but over the enemy icon
	/// list. owningMechID is the mech that owns the ability, so slots are shared among that owner's
	/// abilities.
	/// </summary>
	public Vector2 GetPositionForActiveAbilityAboveEnemyMechEffect(Guid owningMechID, AbilityDefinition ability)
	{
		int countPos = 0;
		int count = 0;
		for (int i = 0; i < ActiveAbilitiesWithAboveIconsOnEnemy.Count; i++)
		{
			if (ActiveAbilitiesWithAboveIconsOnEnemy[i].OwningMechID != owningMechID)
			{
				continue;
			}

			if (ActiveAbilitiesWithAboveIconsOnEnemy[i].AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
			{
				continue;
			}

			if (ActiveAbilitiesWithAboveIconsOnEnemy[i].AbilityDef == ability)
			{
				countPos = count;
			}

			if (ActiveAbilitiesWithAboveIconsOnEnemy[i].AbilityLogic.IsAbilityRunning)
			{
				count++;
			}
		}

		Vector3 offset = new Vector3(0, 1, 0);//0,1 is straight up, 180 degrees from this is staight down. think clock faces.
		float angleSeperation = 30;//360 / 12; 12 is the expected number of abilities at any one given time, with slight wiggle room
		float angle = angleSeperation * countPos;

		IroncastMathUtils.RotateZ(ref offset, angle);

		return new Vector2(offset.x, offset.y);
	}
	/// <summary>
	/// Inserting at the front, as in AddActiveAbilitiesWithAboveIcons, gives the newest enemy icon
	/// slot 0.
	/// </summary>
	public void AddActiveAbilitiesWithAboveIconsOnEnemy(Guid mechID, AbilityDefinition ability)
	{
		AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
		if (abilityData == null)

		{
			return;
		}

		//This needs to be added to the front of the list
		ActiveAbilitiesWithAboveIconsOnEnemy.Insert(0, abilityData);
	}

	/// <summary>
	/// An ability that was never registered is ignored even if the list holds it; only registered
	/// pairings are looked up and removed.
	/// </summary>
	public void RemoveActiveAbilitiesWithAboveIconsOnEnemy(Guid mechID, AbilityDefinition ability)
	{
		AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
		if (abilityData == null)

		{
			return;
		}

		ActiveAbilitiesWithAboveIconsOnEnemy.Remove(abilityData);
	}

	/// <summary>
	/// Returns false without logging for a pairing that is not registered, but logs an error for a
	/// passive one, so asking about a definition the mech lacks stays silent.
	/// </summary>
	public bool GetCanActivateActiveAbility(Guid mechID, AbilityDefinition ability)
    {
	AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
	if (abilityData == null)
	{
		return false;
	    }

	    if (abilityData.AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
	    {
		Debug.LogError("Ability is a passive function");
		    return false;
	    }

	return abilityData.AbilityLogic.CanAbilityBeActivated;
}

    /// <summary>
    /// Same lookup rules as GetCanActivateActiveAbility: silent false when the pairing is not
    /// registered, logged false when it is passive.
    /// </summary>
    public bool GetIsActiveAbilityIsRunning(Guid mechID, AbilityDefinition ability)
    {
	AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
	if (abilityData == null)
	{
		return false;
	}

	if (abilityData.AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
	{
	    Debug.LogError("Ability is a passive function");
		return false;
	}

	return abilityData.AbilityLogic.IsAbilityRunning;
    }

    /// <summary>
    /// A pairing that is not registered reports 0, while a passive ability reports -1 after
    /// logging, so a 0 alone does not show that the ability exists.
    /// </summary>
    public int GetActiveAbilityCooldown(Guid mechID, AbilityDefinition ability)
    {
	AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
	if (abilityData == null)
	{
		    return 0;
	}

	if (abilityData.AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
	{
	    Debug.LogError("Ability is a passive function");
	    return -1;
	}

	return abilityData.AbilityLogic.AbilityTurnCooldown;
    }

    /// <summary>
    /// Sets the cooldown straight to 0 instead of waiting for OnTurnStart to tick it down; missing
    /// and passive abilities are left alone.
    /// </summary>
    public void ResetActiveAbilityCooldown(Guid mechID, AbilityDefinition ability)
    {
	AbilityData abilityData = CurrentAbilities.Where(x => x.OwningMechID == mechID && x.AbilityDef == ability).SingleOrDefault();
	if (abilityData == null)
	{
		return;
	    }

	    if (abilityData.AbilityDef.AbilityType == AbilityDefinition.AbilityTypes.Passive)
	    {
		Debug.LogError("Ability is a passive function");
		return;
	    }

	    abilityData.AbilityLogic.SetCoolDown(0);
    }

    /// <summary>
    /// Gives every registered ability its enemy's data: abilities owned by mech A receive mech B's
    /// data, and the reverse. Every registered ability must belong to one of these two mechs; any
    /// other owner throws partway through, after earlier abilities have already been updated.
    /// Abilities registered after this call get no enemy data from it.
    /// </summary>
    public void SetEnemyDataForAbilites(MechData mechAData, MatchGrid mechAMatchGrid, WorldMechManager mechAWorldMech, MechController mechAController, MechData mechBData, MatchGrid mechBMatchData, WorldMechManager mechBWorldMech, MechController mechBController)//this is needed to set other systmes up for success
    {
	for (int i = 0; i < CurrentAbilities.Count; i++)
	{
	    if (CurrentAbilities[i].OwningMechID == mechAData.MechUniqueID)
	    {
			CurrentAbilities[i].AbilityLogic.SetEnemyData(mechBData, mechBMatchData, mechBWorldMech, mechBController);
	    }
	    else if (CurrentAbilities[i].OwningMechID == mechBData.MechUniqueID)
	    {
			CurrentAbilities[i].AbilityLogic.SetEnemyData(mechAData, mechAMatchGrid, mechAWorldMech, mechAController);
	    }
	    else
	    {
		throw new System.InvalidOperationException("Trying to set enemy data on abilities that are not part of this battle, this should not happen!");
	    }
	}
    }

    /// <summary>
    /// Per-update hook: only abilities whose IsAbilityRunning is true get UpdateAbility, in
    /// registration order.
    /// </summary>
    public void UpdateActiveAbilities()
    {
	for (int i = 0; i < CurrentAbilities.Count; i++)
	{
	    if (CurrentAbilities[i].AbilityLogic.IsAbilityRunning)
	    {
			CurrentAbilities[i].AbilityLogic.UpdateAbility();
	    }
	}
    }
    
    /// <summary>
    /// Every ApplyAbilityEffects_ method has this shape: gather the running abilities whose logic
    /// implements one effect interface, then call each of them once with AdditivePass and once more
    /// with MultiplicativePass. The second loop starts only after the first ends, so every additive
    /// change lands before any multiplicative one. If one ability adds 5 in the additive pass and
    /// another doubles in the multiplicative pass, 10 becomes 30 whichever was registered first. No
    /// owner filter is applied; each ability receives the mech ID and decides for itself.
    /// </summary>
    public void ApplyAbilityEffects_ShieldValueModifiers(Guid owningMechID, ref int currentShieldValue, bool isBeenCalculatedForUI)
    {
		GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_ShieldValue>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_ShieldValue)SortedAbilities[i].AbilityLogic).ApplyShieldValueModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, ref currentShieldValue, isBeenCalculatedForUI);
	}

	// The shield value this loop sees already holds every additive change from the loop above.
	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_ShieldValue)SortedAbilities[i].AbilityLogic).ApplyShieldValueModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, ref currentShieldValue, isBeenCalculatedForUI);

	}

    }

    /// <summary>
    /// Armour percentage goes through the same two passes; the ref value is an int, so a
    /// multiplicative step can only store whole numbers.
    /// </summary>
    public void ApplyAbilityEffects_ArmourPercentageModifiers(Guid owningMechID, ref int currentArmourPercentage, bool isBeenCalculatedForUI)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_ArmourPercentage>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_ArmourPercentage)SortedAbilities[i].AbilityLogic).ApplyArmourPercentageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, ref currentArmourPercentage, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_ArmourPercentage)SortedAbilities[i].AbilityLogic).ApplyArmourPercentageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, ref currentArmourPercentage, isBeenCalculatedForUI);
	}
    }

    /// <summary>
    /// Evasion percentage, handled the same way as armour.
    /// </summary>
    public void ApplyAbilityEffects_EvasionPercentageModifiers(Guid owningMechID, ref int currentEvasionPercentage, bool isBeenCalculatedForUI)
    {
		GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_EvasionPercentage>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_EvasionPercentage)SortedAbilities[i].AbilityLogic).ApplyEvasionPercentageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, ref currentEvasionPercentage, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_EvasionPercentage)SortedAbilities[i].AbilityLogic).ApplyEvasionPercentageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, ref currentEvasionPercentage, isBeenCalculatedForUI);
	}
    }

    /// <summary>
    /// Coolant use for one subsystem; each ability receives the subsystem and decides whether it
    /// applies.
    /// </summary>
    public void ApplyAbilityEffects_CoolantUsageModifiers(Guid owningMechID, MechData.MechSubsystem subsystem, ref int currentCoolantUsage, bool isBeenCalculatedForUI)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_CoolantUsage>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_CoolantUsage)SortedAbilities[i].AbilityLogic).ApplyCoolantUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, subsystem, ref currentCoolantUsage, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_CoolantUsage)SortedAbilities[i].AbilityLogic).ApplyCoolantUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, subsystem, ref currentCoolantUsage, isBeenCalculatedForUI);
	}
    }

    /// <summary>
    /// Energy use for one subsystem, through the same two passes as coolant.
    /// </summary>
    public void ApplyAbilityEffects_EnergyUsageModifiers(Guid owningMechID, MechData.MechSubsystem subsystem, ref int currentEnergyUsage, bool isBeenCalculatedForUI)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_EnergyUsage>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_EnergyUsage)SortedAbilities[i].AbilityLogic).ApplyEnergyUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, subsystem, ref currentEnergyUsage, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_EnergyUsage)SortedAbilities[i].AbilityLogic).ApplyEnergyUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, subsystem, ref currentEnergyUsage, isBeenCalculatedForUI);
	}
    }

    /// <summary>
    /// Ammo use for one subsystem, through the same two passes as coolant.
    /// </summary>
    public void ApplyAbilityEffects_AmmoUsageModifiers(Guid owningMechID, MechData.MechSubsystem subsystem, ref int currentAmmoUsage, bool isBeenCalculatedForUI)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_AmmoUsage>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_AmmoUsage)SortedAbilities[i].AbilityLogic).ApplyAmmoUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, subsystem, ref currentAmmoUsage, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_AmmoUsage)SortedAbilities[i].AbilityLogic).ApplyAmmoUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, subsystem, ref currentAmmoUsage, isBeenCalculatedForUI);
	}
    }

    /// <summary>
    /// Repair amount for the subsystem being repaired. Unlike the usage methods, it passes no UI
    /// flag, so every call reaches the abilities the same way.
    /// </summary>
    public void ApplyAbilityEffects_RepairUsageModifiers(Guid owningMechID, MechData.MechSubsystem subsystemToRepair, ref int currentRepairValue)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_RepairUsage>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_RepairUsage)SortedAbilities[i].AbilityLogic).ApplyRepairUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, subsystemToRepair, ref currentRepairValue);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_RepairUsage)SortedAbilities[i].AbilityLogic).ApplyRepairUsageModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, subsystemToRepair, ref currentRepairValue);
	}
    }

    /// <summary>
    /// Percentage of maximum health restored by a repair, through the two passes.
    /// </summary>
    public void ApplyAbilityEffects_HealthPercentageGainedOnRepairModifiers(Guid owningMechID, MechData.MechSubsystem subsystemToRepair, ref int percentOfMaxHealthToHeal)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_HealthGainedOnRepair>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_HealthGainedOnRepair)SortedAbilities[i].AbilityLogic).ApplyHealthPercentageGainedOnRepairModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, subsystemToRepair, ref percentOfMaxHealthToHeal);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_HealthGainedOnRepair)SortedAbilities[i].AbilityLogic).ApplyHealthPercentageGainedOnRepairModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, subsystemToRepair, ref percentOfMaxHealthToHeal);
	}
    }

    /// <summary>
    /// Health value for overheating on a subsystem, through the same two passes.
    /// </summary>
    public void ApplyAbilityEffects_HealthLostOnOverheatModifiers(Guid owningMechID, MechData.MechSubsystem subsystemToRepair, ref int currentHealthToRestore)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_HealthLostOnOverheat>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_HealthLostOnOverheat)SortedAbilities[i].AbilityLogic).ApplyHealthLostOnOverheatModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, subsystemToRepair, ref currentHealthToRestore);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_HealthLostOnOverheat)SortedAbilities[i].AbilityLogic).ApplyHealthLostOnOverheatModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, subsystemToRepair, ref currentHealthToRestore);
	}
    }

    /// <summary>
    /// Overdrive chance is a float, so multiplicative abilities can keep fractions here, unlike the
    /// int stats.
    /// </summary>
    public void ApplyAbilityEffects_OverdriveChanceModifiers(Guid owningMechID, MechData.MechSubsystem subsystemCalculatingOverdriveChanceFor, ref float currentOverdriveChance)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_OverdriveChance>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_OverdriveChance)SortedAbilities[i].AbilityLogic).ApplyOverdriveChanceModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, subsystemCalculatingOverdriveChanceFor, ref currentOverdriveChance);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_OverdriveChance)SortedAbilities[i].AbilityLogic).ApplyOverdriveChanceModifiers(owningMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, subsystemCalculatingOverdriveChanceFor, ref currentOverdriveChance);
	}
    }

    /// <summary>
    /// Miss percentage for one shot from weaponBeenFired at a target subsystem; the ID passed is
    /// the firing mech's, not the target's.
    /// </summary>
    public void ApplyAbilityEffects_WeaponMissPercentModifiers(Guid idOfMechFiringWeapon, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem targetSubsystemOnEnemyMech, ref float missPercentage)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_WeaponCalculatingIfMiss>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingIfMiss)SortedAbilities[i].AbilityLogic).ApplyWeaponMissPercentModifiers(idOfMechFiringWeapon, AbilityLogicBase.AbilityFunctionPass.AdditivePass, weaponBeenFired, targetSubsystemOnEnemyMech, ref missPercentage);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingIfMiss)SortedAbilities[i].AbilityLogic).ApplyWeaponMissPercentModifiers(idOfMechFiringWeapon, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, weaponBeenFired, targetSubsystemOnEnemyMech, ref missPercentage);
	}
    }

    /// <summary>
    /// Number of shots for a firing weapon; the count is an int shared by both passes.
    /// </summary>
    public void ApplyAbilityEffects_NumberOfShotsModifiers(Guid weaponOwnerMechID, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem targetSubsystemOnEnemyMech, ref int numOfShots, bool isBeenCalculatedForUI)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_WeaponCalculatingNumShots>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingNumShots)SortedAbilities[i].AbilityLogic).ApplyNumberOfShotsModifiers(weaponOwnerMechID, AbilityLogicBase.AbilityFunctionPass.AdditivePass, weaponBeenFired, targetSubsystemOnEnemyMech, ref numOfShots, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingNumShots)SortedAbilities[i].AbilityLogic).ApplyNumberOfShotsModifiers(weaponOwnerMechID, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, weaponBeenFired, targetSubsystemOnEnemyMech, ref numOfShots, isBeenCalculatedForUI);
	}
    }

    /// <summary>
    /// Damage before shields, split across four areas. Every area value is passed by ref, so any
    /// ability can change any of the four, not only the area being targeted.
    /// </summary>
    public void ApplyAbilityEffects_WeaponBaseDamageModifiers(Guid idOfWeaponOwnerMech, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, ref int damageToWeaponAArea, ref int damageToWeaponBArea, ref int damageToShieldArea, ref int damageToMovementArea, bool isBeenCalculatedForUI)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields)SortedAbilities[i].AbilityLogic).ApplyWeaponBaseDamageModifiers(idOfWeaponOwnerMech, AbilityLogicBase.AbilityFunctionPass.AdditivePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, ref damageToWeaponAArea, ref damageToWeaponBArea, ref damageToShieldArea, ref damageToMovementArea, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingDamageBeforeShields)SortedAbilities[i].AbilityLogic).ApplyWeaponBaseDamageModifiers(idOfWeaponOwnerMech, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, ref damageToWeaponAArea, ref damageToWeaponBArea, ref damageToShieldArea, ref damageToMovementArea, isBeenCalculatedForUI);

	}
    }

    /// <summary>
    /// Damage that shields absorb in each of the four areas; these are the amounts the
    /// after-shields method takes by value.
    /// </summary>
    public void ApplyAbilityEffects_OnCalculatingDamageToAbsorbWithShields(Guid idOfMechFiring, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, ref int damageAbsorbedByShieldsForWeaponAArea, ref int damageAbsorbedByShieldsForWeaponBArea, ref int damageAbsorbedByShieldsForShieldArea, ref int damageAbsorbedByShieldsForMovementArea)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_WeaponCalculatingDamageToAbsorbWithShields>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingDamageToAbsorbWithShields)SortedAbilities[i].AbilityLogic).OnWeaponCalculatingDamageToAbsorbWithShields(idOfMechFiring, AbilityLogicBase.AbilityFunctionPass.AdditivePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, ref damageAbsorbedByShieldsForWeaponAArea, ref damageAbsorbedByShieldsForWeaponBArea, ref damageAbsorbedByShieldsForShieldArea, ref damageAbsorbedByShieldsForMovementArea);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_WeaponCalculatingDamageToAbsorbWithShields)SortedAbilities[i].AbilityLogic).OnWeaponCalculatingDamageToAbsorbWithShields(idOfMechFiring, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, ref damageAbsorbedByShieldsForWeaponAArea, ref damageAbsorbedByShieldsForWeaponBArea, ref damageAbsorbedByShieldsForShieldArea, ref damageAbsorbedByShieldsForMovementArea);
	}
    }

    /// <summary>
    /// Absorbed amounts arrive by value and serve only as context; the passes change just the four
    /// final per-area values.
    /// </summary>
    public void ApplyAbilityEffects_OnWeaponCalculatingDamageAfterShields(Guid idOfMechFiring, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int damageAbsorbedByShieldsForWeaponAArea, int damageAbsorbedByShieldsForWeaponBArea, int damageAbsorbedByShieldsForShieldArea, int damageAbsorbedByShieldsForMovementArea, ref int finalDamageToWeaponAArea, ref int finalDamageToWeaponBArea, ref int finalDamageToShieldArea, ref int finalDamageToMovementArea)
    {
		GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields)SortedAbilities[i].AbilityLogic).OnWeaponCalculatingDamageAfterShields(idOfMechFiring, AbilityLogicBase.AbilityFunctionPass.AdditivePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, damageAbsorbedByShieldsForWeaponAArea, damageAbsorbedByShieldsForWeaponBArea, damageAbsorbedByShieldsForShieldArea, damageAbsorbedByShieldsForMovementArea, ref finalDamageToWeaponAArea, ref finalDamageToWeaponBArea, ref finalDamageToShieldArea, ref finalDamageToMovementArea);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
		((IAbilityEffect_Mod_WeaponCalculatingDamageAfterShields)SortedAbilities[i].AbilityLogic).OnWeaponCalculatingDamageAfterShields(idOfMechFiring, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, damageAbsorbedByShieldsForWeaponAArea, damageAbsorbedByShieldsForWeaponBArea, damageAbsorbedByShieldsForShieldArea, damageAbsorbedByShieldsForMovementArea, ref finalDamageToWeaponAArea, ref finalDamageToWeaponBArea, ref finalDamageToShieldArea, ref finalDamageToMovementArea);
	}
    }

    /// <summary>
    /// The four final area values are inputs only; abilities change the single hull damage figure.
    /// </summary>
    public void ApplyAbilityEffects_OnCalculateDamageToHull(Guid idOfMechFiring, MechData.MechSubsystem weaponBeenFired, MechData.MechSubsystem subsystemBeenTargeted, bool overdriveShot, int finalDamageToWeaponAArea, int finalDamageToWeaponBArea, int finalDamageToShieldArea, int finalDamageToMovementArea, ref int damageDoneToHull)
    {
		GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_CalculatingDamageToEnemyHull>();

		for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_CalculatingDamageToEnemyHull)SortedAbilities[i].AbilityLogic).OnCalculateDamageToHull(idOfMechFiring, AbilityLogicBase.AbilityFunctionPass.AdditivePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, finalDamageToWeaponAArea, finalDamageToWeaponBArea, finalDamageToShieldArea, finalDamageToMovementArea, ref damageDoneToHull);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_CalculatingDamageToEnemyHull)SortedAbilities[i].AbilityLogic).OnCalculateDamageToHull(idOfMechFiring, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, weaponBeenFired, subsystemBeenTargeted, overdriveShot, finalDamageToWeaponAArea, finalDamageToWeaponBArea, finalDamageToShieldArea, finalDamageToMovementArea, ref damageDoneToHull);
	}
    }

    /// <summary>
    /// Node spawn weights are keyed by grid, not by mech ID; every running ability with the
    /// interface can change any of the seven weights.
    /// </summary>
    public void ApplyAbilityEffects_NodeSpawnModifiers(MatchGrid owningMatchGrid, ref float energyNodeWeighting, ref float coolantNodeWeighting, ref float ammoNodeWeighting, ref float repairNodeWeighting, ref float linkNodeWeighting, ref float overdriveNodeWeighting, ref float scrapNodeWeighting)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_NodeSpawnRates>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_NodeSpawnRates)SortedAbilities[i].AbilityLogic).ApplyNodeSpawnModifiers(owningMatchGrid, AbilityLogicBase.AbilityFunctionPass.AdditivePass, ref energyNodeWeighting, ref coolantNodeWeighting, ref ammoNodeWeighting, ref repairNodeWeighting, ref linkNodeWeighting, ref overdriveNodeWeighting, ref scrapNodeWeighting);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_NodeSpawnRates)SortedAbilities[i].AbilityLogic).ApplyNodeSpawnModifiers(owningMatchGrid, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, ref energyNodeWeighting, ref coolantNodeWeighting, ref ammoNodeWeighting, ref repairNodeWeighting, ref linkNodeWeighting, ref overdriveNodeWeighting, ref scrapNodeWeighting);
	}
    }

    /// <summary>
    /// An event, not a modifier: there is one pass with no AdditivePass or MultiplicativePass, and
    /// the list is passed by ref, so an ability may edit it or swap it for a new one. Each later
    /// ability sees the list as the earlier ones left it.
    /// </summary>
    public void ApplyAbilityEffects_OnBeforeSpawnNewNodes(MatchGrid owningMatchGrid, ref List<MatchGrid.NewNodeData> nodesToSpawn)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Event_OnNodesSpawn>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Event_OnNodesSpawn)SortedAbilities[i].AbilityLogic).OnBeforeSpawnNewNodes(owningMatchGrid, ref nodesToSpawn);
	}
    }

    /// <summary>
    /// Resource gained per consumed node of one type, keyed by grid, with the UI flag passed on to
    /// both passes.
    /// </summary>
    public void ApplyAbilityEffects_ApplyResourceGainedForNodeMatchModifiers(MatchGrid owningMatchGrid, NodeMatching_ResourceType resourceType, ref int resourceAmountGainedForNodeConsumed, bool isBeenCalculatedForUI)
    {
	GetAbiltiesThatImplimentsEffectInterface<IAbilityEffect_Mod_NodeMatchingCalculatingResourcesGained>();

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_NodeMatchingCalculatingResourcesGained)SortedAbilities[i].AbilityLogic).ApplyResourceGainedForNodeMatchModifiers(owningMatchGrid, AbilityLogicBase.AbilityFunctionPass.AdditivePass, resourceType, ref resourceAmountGainedForNodeConsumed, isBeenCalculatedForUI);
	}

	for (int i = 0; i < SortedAbilities.Count; i++)
	{
	    ((IAbilityEffect_Mod_NodeMatchingCalculatingResourcesGained)SortedAbilities[i].AbilityLogic).ApplyResourceGainedForNodeMatchModifiers(owningMatchGrid, AbilityLogicBase.AbilityFunctionPass.MultiplicativePass, resourceType, ref resourceAmountGainedForNodeConsumed, isBeenCalculatedForUI);
	}
    }

    /// <summary>
    /// Rebuilds SortedAbilities from CurrentAbilities, keeping registration order. An entry
    /// qualifies only while its logic is running and the logic's runtime type implements
    /// EffectInterface, so stopped abilities and classes without the interface are skipped; this is
    /// what makes the casts in the callers succeed.
    /// </summary>
    void GetAbiltiesThatImplimentsEffectInterface<EffectInterface>() where EffectInterface : class, IAbilityEffectBase
    {
	SortedAbilities.Clear();

	for (int i = 0; i < CurrentAbilities.Count; i++)
	{
	    if (CurrentAbilities[i].AbilityLogic.IsAbilityRunning && typeof(EffectInterface).IsAssignableFrom(CurrentAbilities[i].AbilityLogic.GetType()))
	    {
		    SortedAbilities.Add(CurrentAbilities[i]);
	    }
	}
    }

    /// <summary>
    /// Ticks down cooldowns only for abilities owned by the mech whose turn is starting, so each
    /// mech's cooldowns fall once per own turn; passive abilities are ticked as well.
    /// </summary>
    void OnTurnStart(OnTurnStartEvent e)
    {
	for (int i = 0; i < CurrentAbilities.Count; i++)
	{
	    if (CurrentAbilities[i].OwningMechID == e.IdOfPlayerStartingTurn)
	    {
		CurrentAbilities[i].AbilityLogic.TickDownCooldown();
	    }
	}
    }
}
