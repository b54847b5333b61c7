/*
 * Holds the configuration for one mech chassis as a ScriptableObject asset: the rig prefab,
 * sprites and prefabs placed on named bones, six weapon and auxiliary attachment points, five
 * subsystem hit points, per-bone offsets, damage particles, sound names, icons and camera or HUD
 * shake values. OnEnable replaces null lists and several of the point objects with fresh defaults,
 * so the add, delete and swap helpers can work on lists that were missing from older serialized
 * data. The two lookup methods turn an AttachmentPointID or WeaponHitPointID into the matching
 * field, so callers can loop over IDs instead of naming each property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Scriptable Object that represents all data for a playabe mech type
/// </summary>
[Serializable]
public class MechChassisDefinition : ScriptableObject
{
    [SerializeField]
    private GameObject rigBasePrefab;


    /// <summary>
    /// Ordered sprite and prefab entries, each placed on a bone by name; the Add, Delete and Switch
    /// helpers below edit these lists in place.
    /// </summary>
    [SerializeField]
    private List<SpriteItem> chassisSpriteItems;
    [SerializeField]
    private List<PrefabItem> chassisPrefabItems;


    /// <summary>
    /// One object per AttachmentPointID value except the Total member; GetAttachmentPointByID maps
    /// each enum value to one of these fields.
    /// </summary>
    [SerializeField]
    private AttachmentPoint chassisWeaponAAttachmentPoint;
    [SerializeField]
    private AttachmentPoint chassisWeaponBAttachmentPoint;
    [SerializeField]
    private AttachmentPoint chassisAuxiliaryAAttachmentPoint;
    [SerializeField]
    private AttachmentPoint chassisAuxiliaryBAttachmentPoint;
    [SerializeField]
    private AttachmentPoint chassisAuxiliaryCAttachmentPoint;
    [SerializeField]
    private AttachmentPoint chassisAuxiliaryDAttachmentPoint;

    /// <summary>
    /// One object per WeaponHitPointID value except the Total member, looked up through
    /// GetWeaponHitPointByID.
    /// </summary>
    [SerializeField]
    private WeaponHitPoint weaponASubsystemWeaponHitPoint;
    [SerializeField]
    private WeaponHitPoint weaponBSubsystemWeaponHitPoint;
    [SerializeField]
    private WeaponHitPoint shieldSubsystemWeaponHitPoint;
    [SerializeField]
    private WeaponHitPoint movementSubsystemWeaponHitPoint;
    [SerializeField]
    private WeaponHitPoint mechBodyWeaponHitPoint;

    /// <summary>
    /// Bones are matched by the BoneToOffset name string in each entry, not by reference, so
    /// renaming a bone in the rig leaves its entry pointing at nothing.
    /// </summary>
    [SerializeField]
    private List<BoneCustomOffsetAndAngle> boneCustomOffsets;

    [SerializeField]
    private GameObject deathExplosionPrefab;
    /// <summary>
    /// Defaults to 0.1, a much smaller scale than the 0.5 default NormalisedSort that every item
    /// type below starts with.
    /// </summary>
    [SerializeField]
    private float normalisedSortPlusMinusDepthMapping = 0.1f;

    /// <summary>
    /// Bone named by string, like ParentBoneName in the item classes; empty by default.
    /// </summary>
    [SerializeField]
    private string chassisMainParticleParentBone = string.Empty;

    /// <summary>
    /// Two particle prefabs per subsystem, one for half damage and one for destroyed, covering
    /// weapon A, weapon B, evasion and shield.
    /// </summary>
    [SerializeField]
    private GameObject weaponAHalfDamageParticles;
    [SerializeField]
    private GameObject weaponADestroyedParticles;
    [SerializeField]
    private GameObject weaponBHalfDamageParticles;
    [SerializeField]
    private GameObject weaponBDestroyedParticles;
    [SerializeField]
    private GameObject evasionHalfDamageParticles;
    [SerializeField]
    private GameObject evasionDestroyedParticles;
    [SerializeField]
    private GameObject shieldHalfDamageParticles;
    [SerializeField]
    private GameObject shieldDestroyedParticles;

    /// <summary>
    /// Sounds are stored as names rather than clip references, and each one starts as an empty
    /// string instead of null.
    /// </summary>
    [SerializeField]
    private string footstepSoundName = string.Empty;
    [SerializeField]
    private string liftFootSoundName = string.Empty;
    [SerializeField]
    private string idleEngineSoundName = string.Empty;
    [SerializeField]
    private string movingEngineSoundName = string.Empty;
    [SerializeField]
    private string idleMovingTransitionEngineSoundName = string.Empty;

    [SerializeField]
    private string aimArmUpSoundName = string.Empty;
    [SerializeField]
    private string aimArmDownSoundName = string.Empty;
    [SerializeField]
    private string subsytemSparkingSound = string.Empty;
    [SerializeField]
    private string subsytemOnFireSound = string.Empty;
    [SerializeField]
    private string deathExplosionSweatener = string.Empty;
    [SerializeField]
    private string explosionSoundName = string.Empty;
    [SerializeField]
    private string deathSoundSequenceName = string.Empty;

    [SerializeField]
    private Texture2D mechIcon;
    [SerializeField]
    private Texture2D mechLockedIcon;

    [SerializeField]
    private float abilityIconVertDist;
    [SerializeField]
    private float abilityIconVertRad;
    [SerializeField]
    private float worldCameraHorizontalOffset;

    /// <summary>
    /// Separate intensity and decay-per-second pairs for the HUD and for the world camera; both
    /// default to zero.
    /// </summary>
    [SerializeField]
    private float deathExplosionHudShakeIntensity;
    [SerializeField]
    private float deathExplosionHudShakeDecayPerSecond;
    [SerializeField]
    private float deathExplosionCameraShakeIntensity;
    [SerializeField]
    private float deathExplosionCameraShakeDecayPerSecond;


    /// <summary>
    /// Enum values count up from zero, so WeaponAAttachmentPoint is 0 and AuxiliaryDAttachmentPoint
    /// is 5.
    /// </summary>
    public enum AttachmentPointID
    {
        WeaponAAttachmentPoint,
        WeaponBAttachmentPoint,
        AuxiliaryAAttachmentPoint,
        AuxiliaryBAttachmentPoint,
        AuxiliaryCAttachmentPoint,
        AuxiliaryDAttachmentPoint,

        /// <summary>
        /// Its value, 6, equals the number of real points before it, so it can serve as a loop
        /// bound; passing it to GetAttachmentPointByID throws.
        /// </summary>
        TotalAttachmentPointsOnMech
    }

    /// <summary>
    /// Values run from WeaponASubsystemHitPoint at 0 to MechBodyHitPoint at 4.
    /// </summary>
    public enum WeaponHitPointID
    {
        WeaponASubsystemHitPoint,
        WeaponBSubsystemHitPoint,
        ShieldSubsystemHitPoint,
        MovementSubsystemHitPoint,
        MechBodyHitPoint,

        /// <summary>
        /// Its value, 5, equals the number of real hit points; GetWeaponHitPointByID throws for it.
        /// </summary>
        TotalWeaponHitPointsOnMech
    }


    
    /// <summary>
    /// Backed by the Unity object's name rather than a separate field, so setting it renames the
    /// asset object itself.
    /// </summary>
    public string ChassisName
    {
        get { return name; }
        set { name = value; }
    }

    public GameObject RigBasePrefab
    {
        get { return rigBasePrefab; }
        set { rigBasePrefab = value; }
    }

    public float NormalisedSortPlusMinusDepthMapping
    {
        get { return normalisedSortPlusMinusDepthMapping; }
        set { normalisedSortPlusMinusDepthMapping = value; }
    }

    /// <summary>
    /// Returns the live list, so a caller that adds to or removes from it changes this asset
    /// directly.
    /// </summary>
    public List<SpriteItem> ChassisSpriteItems
    {
        get { return chassisSpriteItems; }
        set { chassisSpriteItems = value; } 
    }

    public List<PrefabItem> ChassisPrefabItems
    {
        get { return chassisPrefabItems; }
        set { chassisPrefabItems = value; }
    }

    public AttachmentPoint ChassisWeaponAAttachmentPoint
    {
        get { return chassisWeaponAAttachmentPoint; }
        set { chassisWeaponAAttachmentPoint = value; }
    }

    public AttachmentPoint ChassisWeaponBAttachmentPoint
    {
        get { return chassisWeaponBAttachmentPoint; }
        set { chassisWeaponBAttachmentPoint = value; }
    }

    public AttachmentPoint ChassisAuxiliaryAAttachmentPoint
    {
        get { return chassisAuxiliaryAAttachmentPoint; }
        set { chassisAuxiliaryAAttachmentPoint = value; }
    }

    public AttachmentPoint ChassisAuxiliaryBAttachmentPoint
    {
        get { return chassisAuxiliaryBAttachmentPoint; }
        set { chassisAuxiliaryBAttachmentPoint = value; }
    }

    public AttachmentPoint ChassisAuxiliaryCAttachmentPoint
    {
        get { return chassisAuxiliaryCAttachmentPoint; }
        set { chassisAuxiliaryCAttachmentPoint = value; }
    }

    public AttachmentPoint ChassisAuxiliaryDAttachmentPoint
    {
        get { return chassisAuxiliaryDAttachmentPoint; }
        set { chassisAuxiliaryDAttachmentPoint = value; }
    }

    public WeaponHitPoint WeaponASubsystemWeaponHitPoint
    {
        get { return weaponASubsystemWeaponHitPoint; }
        set { weaponASubsystemWeaponHitPoint = value; }
    }

    public WeaponHitPoint WeaponBSubsystemWeaponHitPoint
    {
        get { return weaponBSubsystemWeaponHitPoint; }
        set { weaponBSubsystemWeaponHitPoint = value; }
    }

    public WeaponHitPoint ShieldSubsystemWeaponHitPoint
    {
        get { return shieldSubsystemWeaponHitPoint; }
        set { shieldSubsystemWeaponHitPoint = value; }
    }

    public WeaponHitPoint MovementSubsystemWeaponHitPoint
    {
        get { return movementSubsystemWeaponHitPoint; }
        set { movementSubsystemWeaponHitPoint = value; }
    }

    public WeaponHitPoint MechBodyWeaponHitPoint
    {
        get { return mechBodyWeaponHitPoint; }
        set { mechBodyWeaponHitPoint = value; }
    }

    public List<BoneCustomOffsetAndAngle> BoneCustomOffsetAndAngles
    {
        get { return boneCustomOffsets; }
        set { boneCustomOffsets = value; }
    }

    public GameObject DeathExplosionPrefab
    {
        get { return deathExplosionPrefab; }
        set { deathExplosionPrefab = value; }
    }

    public string ChassisMainParticleParentBone
    {
        get { return chassisMainParticleParentBone; }
        set { chassisMainParticleParentBone = value; }
    }

    public GameObject WeaponAHalfDamageParticles
    {
        get { return weaponAHalfDamageParticles; }
        set { weaponAHalfDamageParticles = value; }
    }

    public GameObject WeaponADestroyedParticles
    {
        get { return weaponADestroyedParticles; }
        set { weaponADestroyedParticles = value; }
    }

    public GameObject WeaponBHalfDamageParticles
    {
        get { return weaponBHalfDamageParticles; }
        set { weaponBHalfDamageParticles = value; }
    }

    public GameObject WeaponBDestroyedParticles
    {
        get { return weaponBDestroyedParticles; }
        set { weaponBDestroyedParticles = value; }
    }

    public GameObject EvasionHalfDamageParticles
    {
        get { return evasionHalfDamageParticles; }
        set { evasionHalfDamageParticles = value; }
    }

    public GameObject EvasionDestroyedParticles
    {
        get { return evasionDestroyedParticles; }
        set { evasionDestroyedParticles = value; }
    }

    public GameObject ShieldHalfDamageParticles
    {
        get { return shieldHalfDamageParticles; }
        set { shieldHalfDamageParticles = value; }
    }

    public GameObject ShieldDestroyedParticles
    {
        get { return shieldDestroyedParticles; }
        set { shieldDestroyedParticles = value; }
    }

    public string FootstepSoundName
    {
        get { return footstepSoundName; }
        set { footstepSoundName = value; }
    }

    public string LiftFootSoundName
    {
        get { return liftFootSoundName; }
        set { liftFootSoundName = value; }
    }

    public string IdleEngineSoundName
    {
        get { return idleEngineSoundName; }
        set { idleEngineSoundName = value; }
    }

    public string MovingEngineSoundName
    {
        get { return movingEngineSoundName; }
        set { movingEngineSoundName = value; }
    }

    public string IdleMovingTransitionEngineSoundName
    {
        get { return idleMovingTransitionEngineSoundName; }
        set { idleMovingTransitionEngineSoundName = value; }
    }

    public string AimArmUpSoundName
    {
        get { return aimArmUpSoundName; }
        set { aimArmUpSoundName = value; }
    }

    public string AimArmDownSoundName
    {
        get { return aimArmDownSoundName; }
        set { aimArmDownSoundName = value; }
    }

    public string SubsytemSparkingSound
    {
        get { return subsytemSparkingSound; }
        set { subsytemSparkingSound = value; }
    }

    public string SubsytemOnFireSound
    {
        get { return subsytemOnFireSound; }
        set { subsytemOnFireSound = value; }
    }

    public 
        string DeathExplosionSweatener
    {
        get { return deathExplosionSweatener; }
        set { deathExplosionSweatener = value; }
    }

    public string ExplosionSoundName
    {
        get { return explosionSoundName; }
        set { explosionSoundName = value; }
    }

    public string DeathSoundSequenceName
    {
        get { return deathSoundSequenceName; }
        set { deathSoundSequenceName = value; }
    }

    public Texture2D MechIcon
    {
        get { return mechIcon; }
        set { mechIcon = value; }
    }

    public Texture2D MechLockedIcon
    {
        get { return mechLockedIcon; }
        set { mechLockedIcon = value; }
    }

    public float AbilityIconVertDist
    {
        get { return abilityIconVertDist; }
        set { abilityIconVertDist = value; }
    }

    public float AbilityIconVertRad
    {
        get { return abilityIconVertRad; }
        set { abilityIconVertRad = value; }
    }

    public float WorldCameraHorizontalOffset
    {
        get { return worldCameraHorizontalOffset; }
        set
        {
            worldCameraHorizontalOffset = value;
        }
    }

    public float DeathExplosionHudShakeIntensity
    {
        get { return deathExplosionHudShakeIntensity; }
        set { deathExplosionHudShakeIntensity = value; }
    }

    public float DeathExplosionHudShakeDecayPerSecond
    {
        get { return deathExplosionHudShakeDecayPerSecond; }
        set { deathExplosionHudShakeDecayPerSecond = value; }
    }

    public float DeathExplosionCameraShakeIntensity
    {
        get { return deathExplosionCameraShakeIntensity; }
        set { deathExplosionCameraShakeIntensity = value; }
    }

    public float DeathExplosionCameraShakeDecayPerSecond
    {
        get { return deathExplosionCameraShakeDecayPerSecond; }
        set { deathExplosionCameraShakeDecayPerSecond = value; }
    }


    /// <summary>
    /// Unity calls this when the asset is loaded or created. Filling in missing references here
    /// keeps later Add, indexer and lookup calls from hitting a NullReferenceException. Only the
    /// Weapon A, Weapon B and Auxiliary A attachment points are checked here.
    /// </summary>
    public void OnEnable()
    {
        if (ChassisName == null)
        {
            ChassisName = string.Empty; //Can happen when serialised data updated
        }

        if (ChassisSpriteItems == null)
        {
            ChassisSpriteItems = new List<SpriteItem>();
        }

        if (ChassisPrefabItems == null)
        {
            ChassisPrefabItems = new List<PrefabItem>();
        }

        if (ChassisWeaponAAttachmentPoint == null)
        {
            ChassisWeaponAAttachmentPoint = new AttachmentPoint();
        }

        if (ChassisWeaponBAttachmentPoint == null)
        {
            ChassisWeaponBAttachmentPoint = new AttachmentPoint();
        }

        if (ChassisAuxiliaryAAttachmentPoint == null)
        {
            ChassisAuxiliaryAAttachmentPoint = new AttachmentPoint();
        }

        if (WeaponASubsystemWeaponHitPoint == null)
        {
            WeaponASubsystemWeaponHitPoint = new WeaponHitPoint();
        }
        
        if (WeaponBSubsystemWeaponHitPoint == null)
        {
            WeaponBSubsystemWeaponHitPoint = new WeaponHitPoint();
        }
        
        if (ShieldSubsystemWeaponHitPoint == null)
        {
            ShieldSubsystemWeaponHitPoint = new WeaponHitPoint();
        }

        if (MovementSubsystemWeaponHitPoint == null)
        {
            MovementSubsystemWeaponHitPoint = new WeaponHitPoint();
        }

        if (MechBodyWeaponHitPoint == null)
        {
            MechBodyWeaponHitPoint = new WeaponHitPoint();
        }


        if (BoneCustomOffsetAndAngles == null)
        {
            BoneCustomOffsetAndAngles = new List<BoneCustomOffsetAndAngle>();
        }
    }




    /// <summary>
    /// Appends an item carrying the SpriteItem defaults: scale 1, sort 0.5 and a placeholder name.
    /// This depends on OnEnable having created the list.
    /// </summary>
    public void AddNewSpriteItem()
    {
        ChassisSpriteItems.Add(new SpriteItem());
    }

    /// <summary>
    /// RemoveAt shifts every later item down by one index; an index outside 0 to Count-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void DeleteSpriteItemAt(int index)
    {
        ChassisSpriteItems.RemoveAt(index);
    }

    /// <summary>
    /// Necessary so that it shows in the Undo list.
    /// </summary>
    public void SwitchSpriteItemPlaces(int itemAIndex, int itemBIndex)
    {
        // Swaps the two entries through a temporary. For [X, Y, Z], swapping 0 and 2 gives [Z, Y,
        // X]. Equal indices leave the list unchanged, and an out-of-range index throws before any
        // write.
        SpriteItem itemATemp = ChassisSpriteItems[itemAIndex];
        ChassisSpriteItems[itemAIndex] = ChassisSpriteItems[itemBIndex];
        ChassisSpriteItems[itemBIndex] = itemATemp;
    }





    public void AddNewPrefabItem()
    {
        ChassisPrefabItems.Add(new PrefabItem());
    }

    /// <summary>
    /// Same behaviour as DeleteSpriteItemAt, applied to the prefab list.
    /// </summary>
    public void DeletePrefabItemAt(int index)
    {
        ChassisPrefabItems.RemoveAt(index);
    }

    /// <summary>
    /// Necessary so that it shows in the Undo list.
    /// </summary>
    public void SwitchPrefabItemPlaces(int itemAIndex, int itemBIndex)
    {
        // Same swap through a temporary as SwitchSpriteItemPlaces, applied to the prefab list.
        PrefabItem itemATemp = ChassisPrefabItems[itemAIndex];
        ChassisPrefabItems[itemAIndex] = ChassisPrefabItems[itemBIndex];
        ChassisPrefabItems[itemBIndex] = itemATemp;
    }





    /// <summary>
    /// Maps each ID to its field. For example, (AttachmentPointID)2 returns
    /// ChassisAuxiliaryAAttachmentPoint. The result can be null if that field was never filled,
    /// because OnEnable does not fill every attachment point.
    /// </summary>
    public AttachmentPoint GetAttachmentPointByID(AttachmentPointID attachmentPointID)
    {
        AttachmentPoint attachmentPoint = null;
        switch (attachmentPointID)
        {
            case AttachmentPointID.WeaponAAttachmentPoint:
                attachmentPoint = ChassisWeaponAAttachmentPoint;
                break;

            case AttachmentPointID.WeaponBAttachmentPoint:
                attachmentPoint = ChassisWeaponBAttachmentPoint;
                break;

            case AttachmentPointID.AuxiliaryAAttachmentPoint:
                attachmentPoint = ChassisAuxiliaryAAttachmentPoint;
                break;

            case AttachmentPointID.AuxiliaryBAttachmentPoint:
                attachmentPoint = ChassisAuxiliaryBAttachmentPoint;
                break;

            case AttachmentPointID.AuxiliaryCAttachmentPoint:
                attachmentPoint = ChassisAuxiliaryCAttachmentPoint;
                break;

            case AttachmentPointID.AuxiliaryDAttachmentPoint:
                attachmentPoint = ChassisAuxiliaryDAttachmentPoint;
                break;

            // Reached for TotalAttachmentPointsOnMech or any cast integer outside 0 to 5.
            default:
                throw new InvalidOperationException("Unhandled ID");
        }
        return attachmentPoint;
    }


    /// <summary>
    /// Maps each WeaponHitPointID to its field; OnEnable fills all five of these fields.
    /// </summary>
    public WeaponHitPoint GetWeaponHitPointByID(WeaponHitPointID weaponHitPointID)
    {
        WeaponHitPoint weaponHitPoint = null;
        switch (weaponHitPointID)
        {
            case WeaponHitPointID.WeaponASubsystemHitPoint:
                weaponHitPoint = WeaponASubsystemWeaponHitPoint;
                break;

            case WeaponHitPointID.WeaponBSubsystemHitPoint:
                weaponHitPoint = WeaponBSubsystemWeaponHitPoint;
                break;

            case WeaponHitPointID.ShieldSubsystemHitPoint:
                weaponHitPoint = ShieldSubsystemWeaponHitPoint;
                break;

            case WeaponHitPointID.MovementSubsystemHitPoint:
                weaponHitPoint = MovementSubsystemWeaponHitPoint;
                break;

            case WeaponHitPointID.MechBodyHitPoint:
                weaponHitPoint = MechBodyWeaponHitPoint;
                break;

            // Reached for TotalWeaponHitPointsOnMech or any cast integer outside 0 to 4.
            default:
                throw new InvalidOperationException("Unhandled ID");
        }
        return weaponHitPoint;
    }



    /// <summary>
    /// A sprite placed on a bone named by ParentBoneName and shifted by a 2D offset, with a second
    /// sprite kept for the destroyed state; Scale starts at 1 and NormalisedSort at 0.5.
    /// </summary>
    [Serializable]
    public class SpriteItem
    {
        public String SpriteItemName = "New Sprite Item";
        public string ParentBoneName = string.Empty;
        public Vector2 ParentBoneOffset = Vector2.zero;
        public Sprite Sprite;
        public Sprite DestroyedSprite;
        public float Rotation;
        public float Scale = 1f;
        public float NormalisedSort = 0.5f;
    }

    /// <summary>
    /// Same placement fields as SpriteItem, but it holds a prefab instead of sprites. Its default
    /// name string is identical to SpriteItem's.
    /// </summary>
    [Serializable]
    public class PrefabItem
    {
        public String PrefabItemName = "New Sprite Item";
        public string ParentBoneName = string.Empty;
        public Vector2 ParentBoneOffset = Vector2.zero;
        public GameObject Prefab;
        public float Rotation;
        public float Scale = 1f;
        public float NormalisedSort = 0.5f;
    }

    /// <summary>
    /// Unlike the item classes, this uses a 3D CustomRotation paired with a 2D bone offset, and it
    /// has no scale.
    /// </summary>
    [Serializable]
    public class AttachmentPoint
    {
        public string ParentBoneName = string.Empty;
        public Vector2 ParentBoneOffset = Vector2.zero;
        public Vector3 CustomRotation;
        public float NormalisedSort = 0.5f;
    }

    /// <summary>
    /// Only a bone name, a 2D offset and a sort value; there is no rotation or scale.
    /// </summary>
    [Serializable]
    public class WeaponHitPoint
    {
        public string ParentBoneName = string.Empty;
        public Vector2 ParentBoneOffset = Vector2.zero;
        public float NormalisedSort = 0.5f;
    }

    /// <summary>
    /// Both vectors start at zero, so a new entry changes nothing until it is edited.
    /// </summary>
    [Serializable]
    public class BoneCustomOffsetAndAngle
    {
        public string BoneToOffset = string.Empty;
        public Vector3 CustomOffset = Vector3.zero;
        public Vector3 CustomAngle = Vector3.zero;
    }
}
