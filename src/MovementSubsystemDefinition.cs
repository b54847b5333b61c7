using UnityEngine;
using System;

[Serializable]
public class MovementSubsystemDefinition : ScriptableObject
{

	public enum MovementSubsystemRarity {
		Common,
		Rare,
	}

	/// <summary>
	/// Matches the eight entries in the default evasion table below.
	/// </summary>
	public const int MaxMovementLevels = 8;


    [SerializeField] private L11nId movementSystemNameL11nID;


	/// <summary>
	/// No initializer, so new assets start at level 0.
	/// </summary>
	[SerializeField] private int movementSystemLevel;



	[SerializeField] private Texture2D movementIcon;
	[SerializeField] private Texture2D movementBlueprintIcon;
	[SerializeField] private MovementSubsystemRarity movementRarity;
	[SerializeField] private LootTable dropTableForEnemyWithThisMovement;
	
	//engineering stats
	[SerializeField] private int maxHealth = 10;
	[HideInInspector] public int MaxHealth
	{
		get{ return maxHealth; }
		set{ maxHealth = value; }
	}
	[SerializeField] private int coolantUsed = 1;
	[HideInInspector] public int CoolantUsed
	{
		get{ return coolantUsed; }
		set{ coolantUsed = value; }
	}
	[SerializeField] private int energyUsage = 1;
	[HideInInspector] public int EnergyUsage
	{
		get{ return energyUsage; }
		set{ energyUsage = value; }
	}
	
	
	//	The actual movement system name is considered to be the 'base' name, and doesn't actually
	//	change as the system level changes.  It's left to the UI layer to decide how to represent
	//	movement system names as they change in level.
	[SerializeField] private string movementSystemName = string.Empty;
	public string MovementSystemName
	{ 
		// Returns the localised text when the ID is valid, otherwise the stored base name.
		get { return L11nId.IsValid(movementSystemNameL11nID) ? movementSystemNameL11nID.GetLocalisedString() : movementSystemName; }
		set { 
			// The setter also writes the English entry into the current L11nDatabase, which
			// changes shared localisation data, not just this asset.
			movementSystemName = value;
			if(L11nId.IsValid(movementSystemNameL11nID))
				L11nDatabase.Current.SetStringForIdInLanguage(movementSystemNameL11nID, SystemLanguage.English, value);
		} 
	}
    
    public L11nId MovementSystemNameL11nID
    {
        get { return movementSystemNameL11nID; }
        set
        {
            // Changing the ID does not copy movementSystemName into the database; the getter
            // simply starts returning whatever the new ID holds.
            movementSystemNameL11nID = value;
        }
    }
	
	//	The level of the current movement system.
    public int MovementSystemLevel
    {
        get { return movementSystemLevel; }
        set { movementSystemLevel = value; }
    }
	
	
	
	
	//	The number of movement levels.
	[SerializeField] private int numMovementLevels = 3;
	[HideInInspector] public int NumMovementLevels
	{
		get{ return numMovementLevels; }
		set{ numMovementLevels = value; }
	}
	
	//	The actual amount of evasion at each level, considered out of 100.
	[SerializeField] private int[] evasionPercentageAtLevel = new int[]{ 10, 15, 20, 25, 30, 35, 40, 45 };
	[HideInInspector] public int[] EvasionPercentageAtLevel
	{
		get{ return evasionPercentageAtLevel; }
		set{ evasionPercentageAtLevel = value; }
	}
	
	//	The chance for the movement to naturally overdrive.
	[SerializeField] private int naturalOverdriveChancePercent = 5;
	[HideInInspector] public int NaturalOverdriveChancePercent
	{
		get{ return naturalOverdriveChancePercent; }
		set{ naturalOverdriveChancePercent = value; }
	}
	
	//	How much the evasion of the movement should change per 'overdrive' level.
	[SerializeField] private int evasionPercentagePerOverdriveLevel = 10;
	[HideInInspector] public int EvasionPercentagePerOverdriveLevel
	{
		get{ return evasionPercentagePerOverdriveLevel; }
		set{ evasionPercentagePerOverdriveLevel = value; }
	}



	public Texture2D MovementIcon
	{
		get{ return movementIcon; }
		set{ movementIcon = value; }
	}
	
	public Texture2D MovementBlueprintIcon
	{
		get{ return movementBlueprintIcon; }
		set{ movementBlueprintIcon = value; }
	}


	[SerializeField] private string movementManufacturerName = string.Empty;
	public string MovementManufacturerName
	{
		get{ return movementManufacturerName; }
		set{ movementManufacturerName = value; }
	}
	
	public MovementSubsystemRarity MovementRarity
	{
		get{ return movementRarity; }
		set{ movementRarity = value; }
	}

	/// <summary>
	/// Default of 500 applies to newly created assets only.
	/// </summary>
	[SerializeField] private int scrapCostToBuild = 500;
	public int ScrapCostToBuild
	{
		get{ return scrapCostToBuild; }
		set{ scrapCostToBuild = value; }
	}

	public LootTable DropTableForEnemyWithThisMovement
	{
		get{ return dropTableForEnemyWithThisMovement; }
		set{ dropTableForEnemyWithThisMovement = value; }
	}
	
	
	//Used for unlocking new blueprint categories globally after an amount of this blueprint
	// category have been earned
	[SerializeField] private string movementCategoryForGlobalUnlocks = string.Empty;
	public string MovementCategoryForGlobalUnlocks
	{
		get { return movementCategoryForGlobalUnlocks; }
		set { movementCategoryForGlobalUnlocks = value; }
	}
	
	
	public void OnEnable() {
		
	}

}
