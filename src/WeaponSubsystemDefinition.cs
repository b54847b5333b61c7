/*
 * Describes one weapon subsystem as a Unity asset. It holds health, coolant and ammo costs,
 * per-shot damage and shot counts, shot and effect timings, overdrive chance and bonuses, shake
 * strengths, prefabs, icons, sound names, a loot table and two hit flags. Apart from
 * WeaponSystemName, every property only reads or writes its backing field with no checks, so any
 * value is accepted, including negative numbers or null references. For WeaponSystemName, a valid
 * L11nId sends reads through GetLocalisedString and also copies writes into L11nDatabase.Current
 * under English.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponSubsystemDefinition : ScriptableObject
{
	#region Private Members
	// Basic Definition of Weapon
	[SerializeField] private int maxHealth = 10;
	/// <summary>
	/// Initializers such as maxHealth = 10 set what a newly created asset starts with. Values saved
	/// in an existing asset replace them when Unity loads it.
	/// </summary>
	[SerializeField] private int coolantUsed = 1;
	[SerializeField] private int ammoUsage = 1;
	
	[SerializeField] private string weaponSystemName = string.Empty;
	/// <summary>
	/// Consulted only through WeaponSystemName. When it is not valid, the plain weaponSystemName
	/// string is read and written instead.
	/// </summary>
	[SerializeField] private L11nId weaponSystemNameL11nID;
	#endregion
	
	/// <summary>
	/// This field has no initializer, so a new asset starts at level 0.
	/// </summary>
	[SerializeField] private int weaponSystemLevel;
	
	/// <summary>
	/// Damage, shot count and overdrive bonuses are RangeIntVariable values built from two
	/// integers. The defaults pass equal pairs such as (10,10) and (4,4), and both to-all-areas
	/// values start at (0,0).
	/// </summary>
	[SerializeField] private RangeIntVariable damagePerShot = new RangeIntVariable(10,10);
	[SerializeField] private RangeIntVariable damagePerShotToAllAreas = new RangeIntVariable(0,0);
	[SerializeField] private RangeIntVariable numberOfShots = new RangeIntVariable(4,4);
	/// <summary>
	/// Timing values are plain floats with no lower bound enforced here. timeBetweenShots and
	/// delayTillShotReachesOtherSide start at 0.3, while shotFireLeadUpTime and
	/// timeTillImpactEffectHit start at 0.
	/// </summary>
	[SerializeField] private float timeBetweenShots = 0.3f;
	[SerializeField] private float shotFireLeadUpTime = 0.0f;
	
	[SerializeField] private float delayTillShotReachesOtherSide = 0.3f;
	[SerializeField] private float timeTillImpactEffectHit = 0.0f;
	
	/// <summary>
	/// Stored as a whole-number percent with a default of 5. Nothing here clamps it to the range 0
	/// to 100.
	/// </summary>
	[SerializeField] private int naturalOverdriveChancePercent = 5;
	
	[SerializeField] private RangeIntVariable extraDamagePercentagePerShotOnOverdrive = new RangeIntVariable(10,10);
	[SerializeField] private RangeIntVariable extraDamagePercentagePerShotToAllAreasOnOverdrive = new RangeIntVariable(0,0);
	[SerializeField] private RangeIntVariable extraShotsOnOverdrive = new RangeIntVariable(1,1);
	
	/// <summary>
	/// None of the eight shake floats has an initializer, so a new asset starts with every
	/// intensity and decay at 0.
	/// </summary>
	[SerializeField] private float onFireHudShakeIntensity;
	[SerializeField] private float onFireHudShakeDecayPerSecond;
	
	[SerializeField] private float onFireCameraShakeIntensity;
	[SerializeField] private float onFireCameraShakeDecayPerSecond;
	
	[SerializeField] private float onHitHudShakeIntensity;
	[SerializeField] private float onHitHudShakeDecayPerSecond;
	
	[SerializeField] private float onHitCameraShakeIntensity;
	[SerializeField] private float onHitCameraShakeDecayPerSecond;
	
	/// <summary>
	/// Prefab and icon references start null on a new asset and stay null until they are assigned
	/// in the asset.
	/// </summary>
	[SerializeField] private GameObject weaponPrefab;
	[SerializeField] private GameObject impactParticleSystemPrefab;
	
	/// <summary>
	/// Starts as an empty string rather than null, as do the manufacturer name and the sound names
	/// below, so string calls on them do not throw on a fresh asset.
	/// </summary>
	[SerializeField] private string weaponCategoryForGlobalUnlocks = string.Empty;
	
	[SerializeField] private Texture2D weaponIcon;
	[SerializeField] private Texture2D weaponBlueprintIcon;
	
	[SerializeField] private string weaponManufacturerName = string.Empty;
	
	/// <summary>
	/// An enum field defaults to its first member, so a new asset is Projectile and Common until
	/// these are set.
	/// </summary>
	[SerializeField] private WeaponSubsystemType weaponType;
	[SerializeField] private WeaponSubsystemRarity weaponRarity;
	
	/// <summary>
	/// Integer with a default of 500. No check here stops a zero or negative cost.
	/// </summary>
	[SerializeField] private int scrapCostToBuild = 500;
	
	/// <summary>
	/// String is System.String, the same type as the string used elsewhere in this class.
	/// </summary>
	[SerializeField] private String onWeaponChargingSoundName = string.Empty;
	[SerializeField] private String onWeaponFireSoundName = string.Empty;
	[SerializeField] private String onWeaponImpactSoundName = string.Empty;
	[SerializeField] private String onWeaponMissSoundName = string.Empty;
	[SerializeField] private String onWeaponMissileActivateSoundName = string.Empty;
	[SerializeField] private String onWeaponShotAppearOnOtherSideSoundName = string.Empty;
	
	/// <summary>
	/// Starts null, since no default loot table is created here.
	/// </summary>
	[SerializeField] private LootTable dropTableForEnemyWithThisWeapon;
	/// <summary>
	/// Both hit flags default to false on a new asset.
	/// </summary>
	[SerializeField] private bool hitRandomSubsystemOnEnemyEachShot;
	
	[SerializeField] private bool weaponCanNeverMiss;
	
	#region Getters/Setters
	
	public int MaxHealth {
		get {
			return this.maxHealth;
		}
		set {
			maxHealth = value;
		}
	}
	
	public int CoolantUsed {
		get {
			return this.coolantUsed;
		}
		set {
			coolantUsed = value;
		}
	}
	
	public int AmmoUsage {
		get {
			return this.ammoUsage;
		}
		set {
			ammoUsage = value;
		}
	}
	
	/// <summary>
	/// While weaponSystemNameL11nID is valid, the getter never reads weaponSystemName, so a value
	/// just written can read back differently. The setter always updates the field first, so the
	/// field still holds the latest write if the id later stops being valid.
	/// </summary>
	public string WeaponSystemName {
		get {
			return L11nId.IsValid(weaponSystemNameL11nID)? weaponSystemNameL11nID.GetLocalisedString() : this.weaponSystemName;
		}
		set {
			this.weaponSystemName = value;
			if( L11nId.IsValid(weaponSystemNameL11nID) )
			{
				L11nDatabase.Current.SetStringForIdInLanguage(weaponSystemNameL11nID, SystemLanguage.English, value);
			}
		}
	}
	
	public L11nId WeaponSystemNameL11nID {
		get {
			return this.weaponSystemNameL11nID;
		}
		set {
			weaponSystemNameL11nID = value;
		}
	}
	
	public int WeaponSystemLevel {
		get {
			return this.weaponSystemLevel;
		}
		set {
			weaponSystemLevel = value;
		}
	}
	
	public RangeIntVariable DamagePerShot {
		get {
			return this.damagePerShot;
		}
		set {
			damagePerShot = value;
		}
	}
	
	public RangeIntVariable DamagePerShotToAllAreas {
		get {
			return this.damagePerShotToAllAreas;
		}
		set {
			damagePerShotToAllAreas = value;
		}
	}
	
	public RangeIntVariable NumberOfShots {
		get {
			return this.numberOfShots;
		}
		set {
			numberOfShots = value;
		}
	}
	
	public float TimeBetweenShots {
		get {
			return this.timeBetweenShots;
		}
		set {
			timeBetweenShots = value;
		}
	}
	
	public float ShotFireLeadUpTime {
		get {
			return this.shotFireLeadUpTime;
		}
		set {
			shotFireLeadUpTime = value;
		}
	}
	
	public float DelayTillShotReachesOtherSide {
		get {
			return this.delayTillShotReachesOtherSide;
		}
		set {
			delayTillShotReachesOtherSide = value;
		}
	}
	
	public float TimeTillImpactEffectHit {
		get {
			return this.timeTillImpactEffectHit;
		}
		set {
			timeTillImpactEffectHit = value;
		}
	}
	
	public int NaturalOverdriveChancePercent {
		get {
			return this.naturalOverdriveChancePercent;
		}
		set {
			naturalOverdriveChancePercent = value;
		}
	}
	
	public RangeIntVariable ExtraDamagePercentagePerShotOnOverdrive {
		get {
			return this.extraDamagePercentagePerShotOnOverdrive;
		}
		set {
			extraDamagePercentagePerShotOnOverdrive = value;
		}
	}
	
	public RangeIntVariable ExtraDamagePercentagePerShotToAllAreasOnOverdrive {
		get {
			return this.extraDamagePercentagePerShotToAllAreasOnOverdrive;
		}
		set {
			extraDamagePercentagePerShotToAllAreasOnOverdrive = value;
		}
	}
	
	public RangeIntVariable ExtraShotsOnOverdrive {
		get {
			return this.extraShotsOnOverdrive;
		}
		set {
			extraShotsOnOverdrive = value;
		}
	}
	
	public float OnFireHudShakeIntensity {
		get {
			return this.onFireHudShakeIntensity;
		}
		set {
			onFireHudShakeIntensity = value;
		}
	}
	
	public float OnFireHudShakeDecayPerSecond {
		get {
			return this.onFireHudShakeDecayPerSecond;
		}
		set {
			onFireHudShakeDecayPerSecond = value;
		}
	}
	
	public float OnFireCameraShakeIntensity {
		get {
			return this.onFireCameraShakeIntensity;
		}
		set {
			onFireCameraShakeIntensity = value;
		}
	}
	
	public float OnFireCameraShakeDecayPerSecond {
		get {
			return this.onFireCameraShakeDecayPerSecond;
		}
		set {
			onFireCameraShakeDecayPerSecond = value;
		}
	}
	
	public float OnHitHudShakeIntensity {
		get {
			return this.onHitHudShakeIntensity;
		}
		set {
			onHitHudShakeIntensity = value;
		}
	}
	
	public float OnHitHudShakeDecayPerSecond {
		get {
			return this.onHitHudShakeDecayPerSecond;
		}
		set {
			onHitHudShakeDecayPerSecond = value;
		}
	}
	
	public float OnHitCameraShakeIntensity {
		get {
			return this.onHitCameraShakeIntensity;
		}
		set {
			onHitCameraShakeIntensity = value;
		}
	}
	
	public float OnHitCameraShakeDecayPerSecond {
		get {
			return this.onHitCameraShakeDecayPerSecond;
		}
		set {
			onHitCameraShakeDecayPerSecond = value;
		}
	}
	
	/// <summary>
	/// Returns the referenced prefab asset itself; nothing here instantiates it.
	/// </summary>
	public GameObject WeaponPrefab {
		get {
			return this.weaponPrefab;
		}
		set {
			weaponPrefab = value;
		}
	}
	
	public GameObject ImpactParticleSystemPrefab {
		get {
			return this.impactParticleSystemPrefab;
		}
		set {
			impactParticleSystemPrefab = value;
		}
	}
	
	public string WeaponCategoryForGlobalUnlocks {
		get {
			return this.weaponCategoryForGlobalUnlocks;
		}
		set {
			weaponCategoryForGlobalUnlocks = value;
		}
	}
	
	public Texture2D WeaponIcon {
		get {
			return this.weaponIcon;
		}
		set {
			weaponIcon = value;
		}
	}
	
	public Texture2D WeaponBlueprintIcon {
		get {
			return this.weaponBlueprintIcon;
		}
		set {
			weaponBlueprintIcon = value;
		}
	}
	
	public string WeaponManufacturerName {
		get {
			return this.weaponManufacturerName;
		}
		set {
			weaponManufacturerName = value;
		}
	}
	
	public WeaponSubsystemType WeaponType {
		get {
			return this.weaponType;
		}
		set {
			weaponType = value;
		}
	}
	
	public WeaponSubsystemRarity WeaponRarity {
		get {
			return this.weaponRarity;
		}
		set {
			weaponRarity = value;
		}
	}
	
	public int ScrapCostToBuild {
		get {
			return this.scrapCostToBuild;
		}
		set {
			scrapCostToBuild = value;
		}
	}
	
	public String OnWeaponChargingSoundName {
		get {
			return this.onWeaponChargingSoundName;
		}
		set {
			onWeaponChargingSoundName = value;
		}
	}
	
	public String OnWeaponFireSoundName {
		get {
			return this.onWeaponFireSoundName;
		}
		set {
			onWeaponFireSoundName = value;
		}
	}
	
	public String OnWeaponImpactSoundName {
		get {
			return this.onWeaponImpactSoundName;
		}
		set {
			onWeaponImpactSoundName = value;
		}
	}
	
	public String OnWeaponMissSoundName {
		get {
			return this.onWeaponMissSoundName;
		}
		set {
			onWeaponMissSoundName = value;
		}
	}
	
	public String OnWeaponMissileActivateSoundName {
		get {
			return this.onWeaponMissileActivateSoundName;
		}
		set {
			onWeaponMissileActivateSoundName = value;
		}
	}
	
	public String OnWeaponShotAppearOnOtherSideSoundName {
		get {
			return this.onWeaponShotAppearOnOtherSideSoundName;
		}
		set {
			onWeaponShotAppearOnOtherSideSoundName = value;
		}
	}
	
	public LootTable DropTableForEnemyWithThisWeapon {
		get {
			return this.dropTableForEnemyWithThisWeapon;
		}
		set {
			dropTableForEnemyWithThisWeapon = value;
		}
	}
	
	public bool HitRandomSubsystemOnEnemyEachShot {
		get {
			return this.hitRandomSubsystemOnEnemyEachShot;
		}
		set {
			hitRandomSubsystemOnEnemyEachShot = value;
		}
	}
	
	public bool WeaponCanNeverMiss {
		get {
			return this.weaponCanNeverMiss;
		}
		set {
			weaponCanNeverMiss = value;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Unity calls OnEnable on load, but this body is empty, so no field is reset or filled in when
	/// the asset loads.
	/// </summary>
	public void OnEnable()
	{
	}
	
	/// <summary>
	/// Both enums are nested, so other code names them
	/// WeaponSubsystemDefinition.WeaponSubsystemRarity and
	/// WeaponSubsystemDefinition.WeaponSubsystemType. Unity saves enum fields by their underlying
	/// value, so inserting a member before an existing one shifts what saved assets mean.
	/// </summary>
	public enum WeaponSubsystemRarity
	{
		Common,
		Rare
	}
	
	public enum WeaponSubsystemType
	{
		Projectile,
		Energy
	}
	
}
