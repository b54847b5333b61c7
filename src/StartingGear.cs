/*
 * Keeps, as a Unity asset, lists of ability definitions and of weapon, shield and movement
 * subsystem definitions, plus a blueprint list for each subsystem kind. AddStartingGearToPlayer
 * reads each list through its property and passes every entry to the matching
 * PlayerCampaignData.Instance method. OnEnable replaces any null list with an empty one. Those
 * loops depend on this, because each reads Count and would throw NullReferenceException on a null
 * list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class StartingGear : ScriptableObject {

	/// <summary>
	/// Each subsystem kind has two lists of the same definition type. One list feeds the
	/// AddNew...ForPlayer call and the other feeds the AddNew...BlueprintForPlayer call.
	/// </summary>
	[SerializeField] private List<WeaponSubsystemDefinition> startingWeaponSubsystems;
	[SerializeField] private List<WeaponSubsystemDefinition> startingWeaponSubsystemsBlueprints;
	
	[SerializeField] private List<ShieldSubsystemDefinition> startingShieldSubsystems;
	[SerializeField] private List<ShieldSubsystemDefinition> startingShieldSubsystemsBlueprints;
	
	[SerializeField] private List<MovementSubsystemDefinition> startingMovementSubsystems;
	[SerializeField] private List<MovementSubsystemDefinition> startingMovementSubsystemsBlueprints;
	
	[SerializeField] private List<AbilityDefinition> startingAbilities;
	
	#region Public Methods
	
	/// <summary>
	/// Entries are passed in a fixed order: abilities, then weapons and weapon blueprints, shields
	/// and shield blueprints, then movement and movement blueprints. Within a list, entries keep
	/// list order, and a definition listed twice is passed twice. Nothing here records that gear
	/// was given, so a second call passes everything again.
	/// </summary>
	public void AddStartingGearToPlayer()
	{
		for(int i = 0; i < StartingAbilities.Count; i++)
		{
			// Only the ability call takes a second argument, and it is always true here.
			PlayerCampaignData.Instance.AddNewAbilityToPlayer( StartingAbilities[i], true );
		}

		for(int i = 0; i < StartingWeaponSubsystems.Count; i++)
		{
			PlayerCampaignData.Instance.AddNewWeaponSubsystemForPlayer( StartingWeaponSubsystems[i] );
		}

		for(int i = 0; i < StartingWeaponSubsystemsBlueprints.Count; i++)
		{
			PlayerCampaignData.Instance.AddNewWeaponSubsystemBlueprintForPlayer( StartingWeaponSubsystemsBlueprints[i] );
		}
		


		for(int i = 0; i < StartingShieldSubsystems.Count; i++)
		{
			PlayerCampaignData.Instance.AddNewShieldSubsystemForPlayer( StartingShieldSubsystems[i] );
		}

		for(int i = 0; i < StartingShieldSubsystemsBlueprints.Count; i++)
		{
			PlayerCampaignData.Instance.AddNewShieldSubsystemBlueprintForPlayer( StartingShieldSubsystemsBlueprints[i] );
		}
		

		
		for(int i = 0; i < StartingMovementSubsystems.Count; i++)
		{
			PlayerCampaignData.Instance.AddNewMovementSubsystemForPlayer( StartingMovementSubsystems[i] );
		}
		
		for(int i = 0; i < StartingMovementSubsystemsBlueprints.Count; i++)
		{
			PlayerCampaignData.Instance.AddNewMovementSubsystemBlueprintForPlayer( StartingMovementSubsystemsBlueprints[i] );
		}
	}
	
	#endregion
	
	#region Getters/Setters
	
	/// <summary>
	/// Each getter hands out the serialized list itself, not a copy, so adding to or removing from
	/// the returned list changes the asset's contents.
	/// </summary>
	public List<WeaponSubsystemDefinition> StartingWeaponSubsystems 
	{
	  get {return this.startingWeaponSubsystems;}
	  set {this.startingWeaponSubsystems = value;}
	}
	
	public List<WeaponSubsystemDefinition> StartingWeaponSubsystemsBlueprints 
	{
	  get {return this.startingWeaponSubsystemsBlueprints;}
	  set {this.startingWeaponSubsystemsBlueprints = value;}
	}
	
	public List<ShieldSubsystemDefinition> StartingShieldSubsystems 
	{
	  get {return this.startingShieldSubsystems;}
	  set {this.startingShieldSubsystems = value;}
	}
	
	public List<ShieldSubsystemDefinition> StartingShieldSubsystemsBlueprints 
	{
	  get {return this.startingShieldSubsystemsBlueprints;}
	  set {this.startingShieldSubsystemsBlueprints = value;}
	}
	
	public List<MovementSubsystemDefinition> StartingMovementSubsystems 
	{
	  get {return this.startingMovementSubsystems;}
	  set {this.startingMovementSubsystems = value;}
	}
	
	public List<MovementSubsystemDefinition> StartingMovementSubsystemsBlueprints 
	{
	  get {return this.startingMovementSubsystemsBlueprints;}
	  set {this.startingMovementSubsystemsBlueprints = value;}
	}
	
	public List<AbilityDefinition> StartingAbilities 
	{
	  get {return this.startingAbilities;}
	  set {this.startingAbilities = value;}
	}
	
	#endregion
	
	#region Mono Methods
	
	/// <summary>
	/// Unity calls OnEnable when the asset is loaded or created. Each check only fills a list that
	/// is null, so lists that already hold entries keep them.
	/// </summary>
	void OnEnable()
	{
		if( StartingWeaponSubsystems == null )
		{
			StartingWeaponSubsystems = new List<WeaponSubsystemDefinition>();
		}
		
		if( StartingWeaponSubsystemsBlueprints == null )
		{
			StartingWeaponSubsystemsBlueprints = new List<WeaponSubsystemDefinition>();
		}
		
		if( StartingShieldSubsystems == null )
		{
			StartingShieldSubsystems = new List<ShieldSubsystemDefinition>();
		}
		
		if( StartingShieldSubsystemsBlueprints == null )
		{
			StartingShieldSubsystemsBlueprints = new List<ShieldSubsystemDefinition>();
		}
		
		if( StartingMovementSubsystems == null )
		{
			StartingMovementSubsystems = new List<MovementSubsystemDefinition>();
		}
		
		if( StartingMovementSubsystemsBlueprints == null )
		{
			StartingMovementSubsystemsBlueprints = new List<MovementSubsystemDefinition>();
		}
		
		if( StartingAbilities == null )
		{
			StartingAbilities = new List<AbilityDefinition>();
		}
	}
	
	
	#endregion
}
