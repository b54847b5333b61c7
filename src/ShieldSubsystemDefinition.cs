/*
 * Describes one shield or armor subsystem as a ScriptableObject asset. It holds health, coolant
 * and energy costs, per-level shield values, armor and overdrive numbers, build cost, a loot
 * table, effects, icons and sound group names. Most members are a field with a matching get/set
 * property that other code reads and edits. The display name is the exception: it prefers a
 * localized string and writes back to the localization database when a valid id is set.
 */
using UnityEngine;

[System.Serializable]
public class ShieldSubsystemDefinition : ScriptableObject
{
	/// <summary>
	/// The default shieldValueAtLevel array has exactly this many entries.
	/// </summary>
	public const int MaxShieldLevels = 8;
	public enum ShieldSubsystemRarity
	{
		Common,
		Rare
	}
	public enum ShieldType
	{
		EnergyShield,
		Armor
	}
	
	/// <summary>
	/// When this id is valid, it overrides shieldSystemName in ShieldSystemName.
	/// </summary>
	[SerializeField]
	private L11nId shieldSystemNameL11nID;
	
	[SerializeField]
	private int shieldSystemLevel;
	[SerializeField]
	private ShieldType shieldSystemType;
	[SerializeField]
	private int maxHealth = 10;
	[SerializeField]
	private int coolantUsed = 1;
	[SerializeField]
	private int energyUsage = 1;
	/// <summary>
	/// Fallback name, used when the localization id is not valid.
	/// </summary>
	[SerializeField]
	private string shieldSystemName = string.Empty;
	
	/// <summary>
	/// Effect prefabs and icons are Unity asset references and stay null until assigned.
	/// </summary>
	[SerializeField]
	private GameObject shieldActiveParticleEffect;
	[SerializeField]
	private GameObject shieldSustainedParticleEffect;
	[SerializeField]
	private GameObject shieldHitParticleEffect;
	[SerializeField]
	private Texture2D shieldIcon;
	[SerializeField]
	private Texture2D shieldBlueprintIcon;
	
	/// <summary>
	/// numShieldLevels defaults to 3, while shieldValueAtLevel holds eight values rising by 2 from
	/// 2 to 16.
	/// </summary>
	[SerializeField]
	private int numShieldLevels = 3;
	[SerializeField]
	private int[] shieldValueAtLevel = new int[] {2, 4, 6, 8, 10, 12, 14, 16};
	
	/// <summary>
	/// These are whole-number percentages stored as ints (25 and 5 by default), not fractions.
	/// </summary>
	[SerializeField]
	private int armorPercentageRating = 25;
    [SerializeField]
    private int naturalOverdriveChancePercent = 5;
	[SerializeField]
	private int shieldValuePerOverdriveLevel = 2;
	
	[SerializeField]
	private string shieldManufacturerName = string.Empty;
	[SerializeField]
	private ShieldSubsystemRarity shieldRarity;
	[SerializeField]
	private string shieldCategoryForGlobalUnlocks = string.Empty;
	
	/// <summary>
	/// Scrap cost to build, 500 by default, and the loot table for enemies fitted with this shield.
	/// </summary>
	[SerializeField]
	private int scrapCostToBuild = 500;
	[SerializeField]
	private LootTable dropTableForEnemyWithThisShield;
	
	/// <summary>
	/// Sound group names default to empty strings rather than null.
	/// </summary>
	[SerializeField]
	private string onShieldsActivateSoundGroupName = string.Empty;
	[SerializeField]
	private string onShieldsDeactivateSoundGroupName = string.Empty;
	[SerializeField]
	private string onShieldsIncreaseSoundGroupName = string.Empty;
	[SerializeField]
	private string onShieldsProjectileHitSoundGroupName = string.Empty;
	[SerializeField]
	private string onShieldsEnergyHitSoundGroupName = string.Empty;
    [SerializeField]
    private string onShieldsDamageLoopSoundGroupName = string.Empty;
    [SerializeField]
    private string onShieldsDamageLoopEndSoundGroupName = string.Empty;

    public int MaxHealth
    {
    	get { return maxHealth; }
    	set { maxHealth = value; }
    }
	
	public int CoolantUsed
    {
    	get { return coolantUsed; }
    	set { coolantUsed = value; }
    }
	
	public int EnergyUsage
    {
    	get { return energyUsage; }
    	set { energyUsage = value; }
    }
	
	public string ShieldSystemName
	{
		// The getter returns the localized text when the id is valid and the raw field otherwise.
		// The setter always stores the raw value, and with a valid id it also writes the value as
		// that id's English text in L11nDatabase.Current, which changes the shared localization
		// data.
		get { return (L11nId.IsValid(shieldSystemNameL11nID)) ? shieldSystemNameL11nID.GetLocalisedString() : shieldSystemName; }
		set 
		{ 
			shieldSystemName = value;
			if (L11nId.IsValid(shieldSystemNameL11nID))
			{
				L11nDatabase.Current.SetStringForIdInLanguage(shieldSystemNameL11nID, SystemLanguage.English, value);
			}
		}
	}

	public L11nId ShieldSystemNameL11nID
	{
		get { return shieldSystemNameL11nID; }
		set { shieldSystemNameL11nID = value; }
	}
    
    public int ShieldSystemLevel
    {
    	get { return shieldSystemLevel; }
    	set { shieldSystemLevel = value; }
    }
	
	public ShieldType ShieldSystemType
    {
    	get { return shieldSystemType; }
    	set { shieldSystemType = value; }
    }
    
    public int NumShieldLevels
    {
    	get { return numShieldLevels; }
    	set { numShieldLevels = value; }
    }
	
	/// <summary>
	/// Returns the array itself rather than a copy, so element changes made by callers alter this
	/// asset's values.
	/// </summary>
	public int[] ShieldValueAtLevel
    {
    	get { return shieldValueAtLevel; }
    	set { shieldValueAtLevel = value; }
    }
    
    public int ArmorPercentageRating
    {
    	get { return armorPercentageRating; }
    	set { armorPercentageRating = value; }
    }
    
    public int NaturalOverdriveChancePercent
    {
        get { return naturalOverdriveChancePercent; }
        set { naturalOverdriveChancePercent = value; }
    }
    
    public int ShieldValuePerOverdriveLevel
    {
        get { return shieldValuePerOverdriveLevel; }
        set { shieldValuePerOverdriveLevel = value; }
    }
	
	public GameObject ShieldActivateParticleEffect
	{
		get { return shieldActiveParticleEffect; }
		set { shieldActiveParticleEffect = value; }
	}
	
	public GameObject ShieldSustainedParticleEffect
	{
		get { return shieldSustainedParticleEffect; }
		set { shieldSustainedParticleEffect = value; }
	}
	
	public GameObject ShieldHitParticleEffect
	{
		get { return shieldHitParticleEffect; }
		set { shieldHitParticleEffect = value; }
	}
	
	public Texture2D ShieldIcon
	{
		get { return shieldIcon; }
		set { shieldIcon = value; }
	}
	
	public Texture2D ShieldBlueprintIcon
	{
		get { return shieldBlueprintIcon; }
		set { shieldBlueprintIcon = value; }
	}
	
	public string ShieldManufacturerName
	{
		get { return shieldManufacturerName; }
		set { shieldManufacturerName = value; }
	}
	public ShieldSubsystemRarity ShieldRarity
	{
		get { return shieldRarity; }
		set { shieldRarity = value; }
	}
	
	public int ScrapCostToBuild
	{
		get { return scrapCostToBuild; }
		set { scrapCostToBuild = value; }
	}
	
	public string OnShieldsActivateSoundGroupName
	{
		get { return onShieldsActivateSoundGroupName; }
		set { onShieldsActivateSoundGroupName = value; }
	}
	
	public string OnShieldsDeactivateSoundGroupName
	{
		get { return onShieldsDeactivateSoundGroupName; }
		set { onShieldsDeactivateSoundGroupName = value; }
	}
	
	public string OnShieldsIncreaseSoundGroupName
	{
		get { return onShieldsIncreaseSoundGroupName; }
		set { onShieldsIncreaseSoundGroupName = value; }
	}
	
	public string OnShieldsProjectileHitSoundGroupName
	{
		get { return onShieldsProjectileHitSoundGroupName; }
		set { onShieldsProjectileHitSoundGroupName = value; }
	}
	
	public string OnShieldsEnergyHitSoundGroupName
	{
		get { return onShieldsEnergyHitSoundGroupName; }
		set { onShieldsEnergyHitSoundGroupName = value; }
	}
    
    public string OnShieldsDamageLoopSoundGroupName
    {
        get { return onShieldsDamageLoopSoundGroupName; }
        set { onShieldsDamageLoopSoundGroupName = value; }
    }
    
    public string OnShieldsDamageLoopEndSoundGroupName
    {
        get { return onShieldsDamageLoopEndSoundGroupName; }
        set { onShieldsDamageLoopEndSoundGroupName = value; }
    }

    public LootTable DropTableForEnemyWithThisShield
    {
        get { return dropTableForEnemyWithThisShield; }
        set { dropTableForEnemyWithThisShield = value; }
    }
	
	public string ShieldCategoryForGlobalUnlocks
	{
		get { return shieldCategoryForGlobalUnlocks; }
		set { shieldCategoryForGlobalUnlocks = value; }
	}

	/// <summary>
	/// Sets no defaults on enable; values come from field initializers and serialized data.
	/// </summary>
	public void OnEnable()
	{
	}
}
