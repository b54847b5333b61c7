/*
 * Holds the data of one ability as an asset: its texts, icon, whether it is active or passive,
 * which subsystem a passive one may sit on, the signature flag, the turn cooldown, the logic class
 * type, an optional auxiliary weapon and its particle effects. Every public member is a read-only
 * getter over a serialized field. The two text getters prefer the localised string when their
 * L11nId is valid and fall back to the plain field otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityDefinition : ScriptableObject
{
	public enum AbilityTypes
	{
		Active,
		Passive
	}

	// Which subsystem a passive ability is equipped on; active abilities keep NoRestriction.
	public enum PassiveAbilitySubsystemRestrictions
	{
		NoRestriction,
		RestrictedToWeaponSubsystems,
		RestrictedToShieldSubsystems,
		RestrictedToMovementSubsystems
	}

	#region Private Members
	[SerializeField] private string abilityName = string.Empty;
	[SerializeField] private L11nId abilityNameL11nId;
	[SerializeField] private string abilityDescription = string.Empty;
	[SerializeField] private L11nId abilityDescriptionL11nId;
	[SerializeField] private Texture2D abilityIcon;

	[SerializeField] private AbilityTypes abilityType;
	[SerializeField] private PassiveAbilitySubsystemRestrictions passiveAbilitySubsystemRestriction;
	[SerializeField] private bool isAbilitySignatureAbility;
	[SerializeField] private int activeAbilityTurnCoolDown;

	// The AbilityLogicBase child that AbilityController creates to run the ability.
	[SerializeField] private SerializableSystemType abilityLogicClassType;

	// An auxiliary weapon the ability adds to the mech, or null.
	[SerializeField] private WeaponSubsystemDefinition abilityAuxWeaponDef;

	[SerializeField] private GameObject aboveMechActiveParticleEffect;
	[SerializeField] private GameObject aboveEnemyMechActiveParticleEffect;
	[SerializeField] private List<GameObject> otherCustomParticleEffect;
	#endregion

	#region Getters
	public string AbilityName
	{
		// The plain abilityName is only a fallback: with an invalid id and abilityName set to
		// "Shield", this gives "Shield"; with a valid id, the localised text wins whatever
		// abilityName holds.
		get { return L11nId.IsValid(abilityNameL11nId) ? abilityNameL11nId.GetLocalisedString() : abilityName; }
	}

	public string AbilityDescription
	{
		get { return L11nId.IsValid(abilityDescriptionL11nId) ? abilityDescriptionL11nId.GetLocalisedString() : abilityDescription; }
	}

	public Texture2D AbilityIcon
	{
		get { return abilityIcon; }
	}

	public AbilityTypes AbilityType
	{
		get { return abilityType; }
	}

	public PassiveAbilitySubsystemRestrictions PassiveAbilitySubsystemRestriction
	{
		get { return passiveAbilitySubsystemRestriction; }
	}

	public bool IsAbilitySignatureAbility
	{
		get { return isAbilitySignatureAbility; }
	}

	public int ActiveAbiltyTurnCoolDown
	{
		get { return activeAbilityTurnCoolDown; }
	}

	public SerializableSystemType AbilityLogicClassType
	{
		get { return abilityLogicClassType; }
	}

	public WeaponSubsystemDefinition AbilityAuxWeaponDef
	{
		get { return abilityAuxWeaponDef; }
	}

	public GameObject AboveMechActiveParticleEffect
	{
		get { return aboveMechActiveParticleEffect; }
	}

	public GameObject AboveEnemyMechActiveParticleEffect
	{
		get { return aboveEnemyMechActiveParticleEffect; }
	}

	/// <summary>
	/// Hands out the asset's own list, not a copy, so a caller that adds or removes effects changes
	/// them for every user of this definition.
	/// </summary>
	public List<GameObject> OtherCustomParticleEffect
	{
		get { return otherCustomParticleEffect; }
	}
	#endregion
}
