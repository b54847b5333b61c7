using UnityEngine;
using System.Collections.Generic;

public class MechLayoutController : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// The mech data that owns this class
    /// </summary>
    public MechData OwningMechData { get; private set; }

    /// <summary>
    /// The root bone of our mech skeleton
    /// </summary>
    public Transform MechSkeletonRoot { get; private set; }

    /// <summary>
    /// We need to track our original z-values, so we can un-mess them after GSU cmaera sets them
    /// </summary>
    private Dictionary<Transform, float> CorrectZValue;

    /// <summary>
    /// Is the mech flipped?
    /// </summary>
    public bool MechLayoutFlipped { get; set; }

    /// <summary>
    /// Allow us to let other scripts control the alpha of the sprites for deaths and things, so we grey them all out for example
    /// </summary>
    public bool OverrideMechSpriteFading { get; set; }

    /// <summary>
    /// A list of game objects that are added to the Layout Controller
    /// </summary>
    private class MechGOData
    {
        public GameObject RootGO;
        public List<Material> ParticalMaterials;
    }

    /// <summary>
    /// A bone with a custom position and rotation offset
    /// </summary>
    private class BoneOffsetingData
    {
        public Transform BoneTransform;
        public Vector3 LocalRotOffset;
        public Vector3 LocalPosOffset;
    }

    /// <summary>
    /// The list of bones to offset
    /// </summary>
    private List<BoneOffsetingData> BonesToOffset { get; set; }

    /// <summary>
    /// The Weapon A System on the Mech
    /// </summary>
    private MechGOData WeaponAGOData { get; set; }

    /// <summary>
    /// The Weapon B System on the Mech
    /// </summary>
    private MechGOData WeaponBGOData { get; set; }

    /// <summary>
    /// The Ability A Auxiliary Weapon
    /// </summary>
    private MechGOData AbilityAWeaponGOData { get; set; }

    /// <summary>
    /// The Ability B Auxiliary Weapon
    /// </summary>
    private MechGOData AbilityBWeaponGOData { get; set; }

    /// <summary>
    /// The Ability C Auxiliary Weapon
    /// </summary>
    private MechGOData AbilityCWeaponGOData { get; set; }

    /// <summary>
    /// The Ability D Auxiliary Weapon
    /// </summary>
    private MechGOData AbilityDWeaponGOData { get; set; }

    /// <summary>
    /// To allow us to fade sprites nicely
    /// </summary>
    private class SpriteItems
    {
        public SpriteRenderer MainSpriteRenderer;
        public SpriteRenderer DestroyedSpriteRenderer;
    }

    /// <summary>
    /// The Mech's sprites
    /// </summary>
    private List<SpriteItems> MechSpriteItems { get; set; }

    /// <summary>
    /// Show destroyed 
    /// </summary>
    private bool DisplayDestroyedSprites
    {
        get;
        set;
    }

    #endregion

    #region Unity and Api

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // The lists are created here so Update and CleanUpRig can run before any layout is set.
        OwningMechData = null;
        MechSkeletonRoot = null;
        BonesToOffset = new List<BoneOffsetingData>();
        MechSpriteItems = new List<SpriteItems>();
        DisplayDestroyedSprites = false;
        OverrideMechSpriteFading = false;
        shouldUpdateOverrideValues = false;
    }

    /// <summary>
    /// mechData must be non-null, since RefreshRig reads it straight away. Every call tears down
    /// and rebuilds the whole rig.
    /// </summary>
    public void SetNewMechLayout(MechData mechData)
    {
        OwningMechData = mechData;
        RefreshRig();
    }

    public void FindMechWeaponParticleControllers(out MechWeaponParticleController weaponAParticleController, out MechWeaponParticleController weaponBParticleController,
                                                  out MechWeaponParticleController auxWepAParticleController, out MechWeaponParticleController auxWepBParticleController, out MechWeaponParticleController auxWepCParticleController,
                                                  out MechWeaponParticleController auxWepDParticleController)
    {
        // The bone is found by the enum name given to it in
        // AddAttachmentPointsFromLayoutDefinition. A missing point, or no controller under it,
        // yields null.
        Transform weaponAParentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, MechChassisDefinition.AttachmentPointID.WeaponAAttachmentPoint.ToString());
        if (weaponAParentBone != null)
        {
            weaponAParticleController = GetMechWeaponParticleController(weaponAParentBone);
        }
        else
        {
            weaponAParticleController = null;
        }

        Transform weaponBParentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, MechChassisDefinition.AttachmentPointID.WeaponBAttachmentPoint.ToString());
        if (weaponBParentBone != null)
        {
            weaponBParticleController = GetMechWeaponParticleController(weaponBParentBone);
        }
        else
        {
            weaponBParticleController = null;
        }

        Transform aWeaponParentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, MechChassisDefinition.AttachmentPointID.AuxiliaryAAttachmentPoint.ToString());
        if (aWeaponParentBone != null)
        {
            auxWepAParticleController = GetMechWeaponParticleController(aWeaponParentBone);
        }
        else
        {
            auxWepAParticleController = null;
        }

        Transform bWeaponParentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, MechChassisDefinition.AttachmentPointID.AuxiliaryBAttachmentPoint.ToString());
        if (bWeaponParentBone != null)
        {
            auxWepBParticleController = GetMechWeaponParticleController(bWeaponParentBone);
        }
        else
        {
            auxWepBParticleController = null;
        }

        Transform cWeaponParentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, MechChassisDefinition.AttachmentPointID.AuxiliaryCAttachmentPoint.ToString());
        if (cWeaponParentBone != null)
        {
            auxWepCParticleController = GetMechWeaponParticleController(cWeaponParentBone);
        }
        else
        {
            auxWepCParticleController = null;
        }

        Transform dWeaponParentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, MechChassisDefinition.AttachmentPointID.AuxiliaryDAttachmentPoint.ToString());
        if (dWeaponParentBone != null)
        {
            auxWepDParticleController = GetMechWeaponParticleController(dWeaponParentBone);
        }
        else
        {
            auxWepDParticleController = null;
        }
    }

    /// <summary>
    /// Load a new weapon A
    /// </summary>
    public void RefreshWeaponA()
    {
        if (WeaponAGOData != null)
        {
            // The particle materials are separate objects from the GameObject and are not removed
            // with it, so each one is destroyed explicitly.
            Destroy(WeaponAGOData.RootGO);

            for (int index = 0; index < WeaponAGOData.ParticalMaterials.Count; index++)
            {
                Destroy(WeaponAGOData.ParticalMaterials[index]);
            }
        }

        WeaponAGOData = AddWeaponSubsystemsFromLayoutDefinition(OwningMechData.WeaponASubsystem_Definition, MechChassisDefinition.AttachmentPointID.WeaponAAttachmentPoint);
    }

    /// <summary>
    /// Load a new weapon B
    /// </summary>
    public void RefreshWeaponB()
    {
        if (WeaponBGOData != null)
        {
            Destroy(WeaponBGOData.RootGO);

            for (int index = 0; index < WeaponBGOData.ParticalMaterials.Count; index++)
            {
                Destroy(WeaponBGOData.ParticalMaterials[index]);
            }
        }

        WeaponBGOData = AddWeaponSubsystemsFromLayoutDefinition(OwningMechData.WeaponBSubsystem_Definition, MechChassisDefinition.AttachmentPointID.WeaponBAttachmentPoint);
    }

    /// <summary>
    /// Load the auxiliary weapons of the equipped active abilities
    /// </summary>
    public void RefreshAbilityAuxWeapons()
    {
        if (AbilityAWeaponGOData != null)
        {
            // Destroy is deferred to the end of the frame. Detaching first keeps the old weapon
            // out of the attachment point's children for the rest of this frame.
            AbilityAWeaponGOData.RootGO.transform.parent = null;
            Destroy(AbilityAWeaponGOData.RootGO);

            for (int index = 0; index < AbilityAWeaponGOData.ParticalMaterials.Count; index++)
            {
                Destroy(AbilityAWeaponGOData.ParticalMaterials[index]);
            }

            AbilityAWeaponGOData = null;
        }

        if (AbilityBWeaponGOData != null)
        {
            AbilityBWeaponGOData.RootGO.transform.parent = null;
            Destroy(AbilityBWeaponGOData.RootGO);

            for (int index = 0; index < AbilityBWeaponGOData.ParticalMaterials.Count; index++)
            {
                Destroy(AbilityBWeaponGOData.ParticalMaterials[index]);
            }


            AbilityBWeaponGOData = null;
        }

        if (AbilityCWeaponGOData != null)
        {
            AbilityCWeaponGOData.RootGO.transform.parent = null;
            Destroy(AbilityCWeaponGOData.RootGO);

            for (int index = 0; index < AbilityCWeaponGOData.ParticalMaterials.Count; index++)
            {
                Destroy(AbilityCWeaponGOData.ParticalMaterials[index]);
            }

            AbilityCWeaponGOData = null;
        }

        if (AbilityDWeaponGOData != null)
        {
            AbilityDWeaponGOData.RootGO.transform.parent = null;
            Destroy(AbilityDWeaponGOData.RootGO);

            for (int index = 0; index < AbilityDWeaponGOData.ParticalMaterials.Count; index++)
            {
                Destroy(AbilityDWeaponGOData.ParticalMaterials[index]);
            }


            AbilityDWeaponGOData = null;
        }
        
        // This indexes slots 0 to 3, so Mech_EquippedActiveAbilities must hold at least four
        // entries. Any slot may be null or have no auxiliary weapon, and that slot is then left
        // empty.
        if (OwningMechData.Mech_EquippedActiveAbilities[0] != null && OwningMechData.Mech_EquippedActiveAbilities[0].AbilityAuxWeaponDef != null)
        {
            AbilityAWeaponGOData = AddWeaponSubsystemsFromLayoutDefinition(OwningMechData.Mech_EquippedActiveAbilities[0].AbilityAuxWeaponDef, MechChassisDefinition.AttachmentPointID.AuxiliaryAAttachmentPoint);
        }

        if (OwningMechData.Mech_EquippedActiveAbilities[1] != null && OwningMechData.Mech_EquippedActiveAbilities[1].AbilityAuxWeaponDef != null)
        {
            AbilityBWeaponGOData = AddWeaponSubsystemsFromLayoutDefinition(OwningMechData.Mech_EquippedActiveAbilities[1].AbilityAuxWeaponDef, MechChassisDefinition.AttachmentPointID.AuxiliaryBAttachmentPoint);
        }

        if (OwningMechData.Mech_EquippedActiveAbilities[2] != null && OwningMechData.Mech_EquippedActiveAbilities[2].AbilityAuxWeaponDef != null)
        {
            AbilityCWeaponGOData = AddWeaponSubsystemsFromLayoutDefinition(OwningMechData.Mech_EquippedActiveAbilities[2].AbilityAuxWeaponDef, MechChassisDefinition.AttachmentPointID.AuxiliaryCAttachmentPoint);
        }

        if (OwningMechData.Mech_EquippedActiveAbilities[3] != null && OwningMechData.Mech_EquippedActiveAbilities[3].AbilityAuxWeaponDef != null)
        {
            AbilityDWeaponGOData = AddWeaponSubsystemsFromLayoutDefinition(OwningMechData.Mech_EquippedActiveAbilities[3].AbilityAuxWeaponDef, MechChassisDefinition.AttachmentPointID.AuxiliaryDAttachmentPoint);
        }
    }

    /// <summary>
    /// When we die we swap to our destroyed sprites over time
    /// </summary>
    public void SwitchToDamagedSprites()
    {
        // Nothing here sets this back to false except Awake, so the switch is one-way for the life
        // of the component.
        DisplayDestroyedSprites = true;
    }

    #endregion

    #region Setup

    /// <summary>
    /// Refresh the rig when a new layout is needed
    /// </summary>
    private void RefreshRig()
    {
        // Remove the old rig
        CleanUpRig();

        // Is the 'player' flipped?
        MechLayoutFlipped = Mathf.Approximately(transform.rotation.eulerAngles.y, 180f);

        // Do we have a valid chassis ?
        if (OwningMechData.Mech_Chassis != null)
        {
            // Build the mech rig for this layout
            SpawnRigForLayout();

            // Move the mech controller to the world origin, so when we add stuff its the right locations
            Quaternion identityStorage = transform.localRotation;
            Vector3 scaleStorage = transform.localScale;

            // MechLayoutFlipped was read from the world rotation before this reset. Reading it
            // after these two lines would see the reset rotation instead of the real facing.
            transform.localRotation = Quaternion.identity;
            // AttachItemToBone works through world rotations, and CalculateCorrectZValues reads
            // world z positions. Zeroing this object's rotation and scale first means every stored
            // offset is measured in the unrotated, unscaled frame.
            transform.localScale = Vector3.one;

            // Add the attachment points/weapons and sprites
            AddAttachmentPointsFromLayoutDefinition();
            AddWeaponHitPointsFromLayoutDefinition();
            // This runs after attachment points and hit points exist but before sprites, prefabs
            // and weapons are added. Only the rig bones and those points get a stored z, so
            // OverrideZValues never touches the later items directly; they move with their
            // parents.
            CalculateCorrectZValues();
            AddSpritesFromLayoutDefinition();
            AddPrefabsFromLayoutDefinition();
            // The weapons must come after AddAttachmentPointsFromLayoutDefinition, because they
            // find their parent by the attachment point's enum name.
            RefreshWeaponA();
            RefreshWeaponB();
            RefreshAbilityAuxWeapons();

            // Add diffuse materials
            GameUtils.AddSpriteDiffuseMaterialToSprites(MechSkeletonRoot, MechLayoutFlipped);

            // Move back to the original rotation and scale in case it changes
            transform.localRotation = identityStorage;
            // This restores the caller's rotation and scale, so the facing read into
            // MechLayoutFlipped still applies to the finished rig.
            transform.localScale = scaleStorage;
        }
    }

    /// <summary>
    /// Tickes the mechs sprite fading if needed (for destruction)
    /// </summary>
    private void Update()
    {
        // While this is true, alpha and enabled state are left entirely to other scripts and
        // DisplayDestroyedSprites has no visible effect.
        if (!OverrideMechSpriteFading)
        {
            for (int index = 0; index < MechSpriteItems.Count; index++)
            {
                // Only items that have a destroyed sprite fade. Items without one keep their alpha
                // and are just kept enabled.
                if (MechSpriteItems[index].DestroyedSpriteRenderer != null)
                {
                    // The rate is 4 alpha per second, so a full fade takes 0.25 s, about 15 frames
                    // at 60 fps. The colour is rebuilt as white, so any tint set on these
                    // renderers is replaced every frame.
                    MechSpriteItems[index].MainSpriteRenderer.color = new Color(1f, 1f, 1f, Mathf.Clamp01(MechSpriteItems[index].MainSpriteRenderer.color.a + ((DisplayDestroyedSprites ? -Time.deltaTime : Time.deltaTime) * 4f)));
                    MechSpriteItems[index].DestroyedSpriteRenderer.color = new Color(1f, 1f, 1f, Mathf.Clamp01(MechSpriteItems[index].DestroyedSpriteRenderer.color.a + ((DisplayDestroyedSprites ? Time.deltaTime : -Time.deltaTime) * 4f)));

                    // A renderer is disabled once its alpha reaches 0 and re-enabled as soon as it
                    // rises again, so a fully faded sprite costs no draw.
                    if (MechSpriteItems[index].MainSpriteRenderer.color.a <= 0f && (MechSpriteItems[index].MainSpriteRenderer).enabled)
                    {
                        MechSpriteItems[index].MainSpriteRenderer.enabled = false;
                    }
                    else if (MechSpriteItems[index].MainSpriteRenderer.color.a > 0f && !(MechSpriteItems[index].MainSpriteRenderer).enabled)
                    {
                        MechSpriteItems[index].MainSpriteRenderer.enabled = true;
                    }

                    if (MechSpriteItems[index].DestroyedSpriteRenderer.color.a <= 0f && (MechSpriteItems[index].DestroyedSpriteRenderer).enabled)
                    {
                        MechSpriteItems[index].DestroyedSpriteRenderer.enabled = false;
                    }
                    else if (MechSpriteItems[index].DestroyedSpriteRenderer.color.a > 0f && !(MechSpriteItems[index].DestroyedSpriteRenderer).enabled)
                    {
                        MechSpriteItems[index].DestroyedSpriteRenderer.enabled = true;
                    }
                }
                else
                {
                    // Just stay at strength one
                    if (!(MechSpriteItems[index].MainSpriteRenderer).enabled)
                    {
                        (MechSpriteItems[index].MainSpriteRenderer).enabled = true;
                    }
                }
            }
        }

        // The z values are corrected before the bone offsets are applied, then the flag is cleared
        // so the next frame waits for another FixedUpdate.
        if (shouldUpdateOverrideValues)
        {
            OverrideZValues();
            UpdateCustomBoneOffsets();
            shouldUpdateOverrideValues = false;
        }
    }


    private bool shouldUpdateOverrideValues;
    /// <summary>
    /// This only raises a flag; the overrides are applied in Update. They run at most once per
    /// rendered frame, only in frames after at least one FixedUpdate, however many fixed steps ran.
    /// </summary>
    private void FixedUpdate()
    {
        // we need this because theres an ordering mismatch with an animator component in the setter its fixed
        shouldUpdateOverrideValues = true;
    }

    /// <summary>
    /// Apply the custom position and rotation offsets to the bones
    /// </summary>
    private void UpdateCustomBoneOffsets()
    {
        for (int index = 0; index < BonesToOffset.Count; index++)
        {
            Vector3 offsetPosition = new Vector3(BonesToOffset[index].LocalPosOffset.x, BonesToOffset[index].LocalPosOffset.y, BonesToOffset[index].LocalPosOffset.z);
            // Offsets are added to the bone's current local pose, not to a stored base pose. Two
            // applications without the pose being rewritten in between move the bone by twice the
            // offset.
            BonesToOffset[index].BoneTransform.localPosition = BonesToOffset[index].BoneTransform.localPosition + offsetPosition;
            // The new rotation is built from Euler angles, adding the offset to each axis of the
            // current local rotation.
            BonesToOffset[index].BoneTransform.localRotation = Quaternion.Euler(BonesToOffset[index].BoneTransform.localRotation.eulerAngles.x + BonesToOffset[index].LocalRotOffset.x, BonesToOffset[index].BoneTransform.localRotation.eulerAngles.y + BonesToOffset[index].LocalRotOffset.y, BonesToOffset[index].BoneTransform.localRotation.eulerAngles.z + BonesToOffset[index].LocalRotOffset.z);
        }

    }

    /// <summary>
    /// Clean up the rig when a new layout is needed
    /// </summary>
    private void CleanUpRig()
    {
        // destroy the root of the mech
        if (MechSkeletonRoot != null)
        {
            // The rig is detached for the same reason: its Destroy only takes effect at the end of
            // the frame, and the new rig is built in this same frame.
            MechSkeletonRoot.transform.parent = null;
            Destroy(MechSkeletonRoot.gameObject);
        }

        BonesToOffset.Clear();
        MechSpriteItems.Clear();
    }

    /// <summary>
    /// Spawn the rig for the definition layout
    /// </summary>
    private void SpawnRigForLayout()
    {
        GameObject rigGO = (GameObject)Instantiate(OwningMechData.Mech_Chassis.RigBasePrefab);
        rigGO.transform.parent = transform;
        rigGO.transform.localPosition = Vector3.zero;
        rigGO.transform.localRotation = Quaternion.identity;
        rigGO.transform.localScale = Vector3.one;
        MechSkeletonRoot = rigGO.transform;

        // Setup our bones to offset
        for (int index = 0; index < OwningMechData.Mech_Chassis.BoneCustomOffsetAndAngles.Count; index++)
        {
            BoneOffsetingData boneOffset = new BoneOffsetingData();
            boneOffset.BoneTransform = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, OwningMechData.Mech_Chassis.BoneCustomOffsetAndAngles[index].BoneToOffset);
            // Bones named in the chassis but absent from the rig are skipped without error.
            if (boneOffset.BoneTransform != null)
            {
                boneOffset.LocalPosOffset = OwningMechData.Mech_Chassis.BoneCustomOffsetAndAngles[index].CustomOffset;
                boneOffset.LocalRotOffset = OwningMechData.Mech_Chassis.BoneCustomOffsetAndAngles[index].CustomAngle;
                BonesToOffset.Add(boneOffset);
            }
        }

        // This applies the offsets once at spawn, so the rig is offset before the first flagged
        // Update.
        UpdateCustomBoneOffsets();
    }

    /// <summary>
    /// Add the sprites from the MechChassisDefinition
    /// </summary>
    private void AddSpritesFromLayoutDefinition()
    {
        #region chassis sprites

        // Loop all sprite items
        for (int index = 0; index < OwningMechData.Mech_Chassis.ChassisSpriteItems.Count; index++)
        {
            // Get a pointer to the sprite item
            MechChassisDefinition.SpriteItem currentSpriteItem = OwningMechData.Mech_Chassis.ChassisSpriteItems[index];

            // Find the bone to attach to
            Transform currentAttachmentPoint = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, currentSpriteItem.ParentBoneName);

            // Something went wrong...
            if (currentAttachmentPoint == null)
            {
                // Continue to next item
                continue;
            }

            // Get the parent item position offset, with 0 at 2 and 180 at -2
            Vector3 parentOffsetInWorldSpace = new Vector3(currentSpriteItem.ParentBoneOffset.x, currentSpriteItem.ParentBoneOffset.y, (MechLayoutFlipped ? -currentSpriteItem.NormalisedSort : currentSpriteItem.NormalisedSort) * (OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping * 2f) - OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping);

            // Get a pointer to the rotation and scale in world space
            float zRotInWorldSpace = currentSpriteItem.Rotation;
            // The z of parentOffsetInWorldSpace above is (±NormalisedSort) * 2M - M, where M is
            // NormalisedSortPlusMinusDepthMapping. With M = 2 and sort 0.25 it is 0.25 * 4 - 2 =
            // -1; when flipped it is -0.25 * 4 - 2 = -3.
            float scale = currentSpriteItem.Scale;

            // Create a new spriteitems item for our main sprite renderer
            SpriteItems newItem = new SpriteItems();

            // Create a new game object for the main sprite item and attach it
            newItem.MainSpriteRenderer = CreateSpriteGO(currentAttachmentPoint, currentSpriteItem.SpriteItemName, parentOffsetInWorldSpace, scale, zRotInWorldSpace, currentSpriteItem.Sprite).GetComponent<SpriteRenderer>();

            if (currentSpriteItem.DestroyedSprite != null)
            {
                // Create a new gameobject for the destroyed sprite item
                newItem.DestroyedSpriteRenderer = CreateSpriteGO(currentAttachmentPoint, currentSpriteItem.SpriteItemName + "_Destroyed", parentOffsetInWorldSpace, scale, zRotInWorldSpace, currentSpriteItem.DestroyedSprite).GetComponent<SpriteRenderer>();
                // The destroyed sprite starts fully transparent. The first Update disables it
                // until DisplayDestroyedSprites starts fading it in.
                newItem.DestroyedSpriteRenderer.color = new Color(1f, 1f, 1f, 0f);
            }
            else
            {
                newItem.DestroyedSpriteRenderer = null;
            }

            // Add this into our list
            MechSpriteItems.Add(newItem);
        }

        #endregion
    }

    /// <summary>
    /// Add the prefabs from the MechChassisDefinition
    /// </summary>
    private void AddPrefabsFromLayoutDefinition()
    {
        #region chassis prefabs

        // Loop all prefab items
        for (int index = 0; index < OwningMechData.Mech_Chassis.ChassisPrefabItems.Count; index++)
        {
            // Get a pointer to the prefab item
            MechChassisDefinition.PrefabItem currentPrefabItem = OwningMechData.Mech_Chassis.ChassisPrefabItems[index];
            if (currentPrefabItem.Prefab == null)
            {
                continue;
            }

            // Find the bone to attach to
            Transform currentAttachmentPoint = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, currentPrefabItem.ParentBoneName);

            // Something went wrong...
            if (currentAttachmentPoint == null)
            {
                // Continue to next item
                continue;
            }

            // Get the parent item position offset, with 0 at 2 and 180 at -2
            Vector3 parentOffsetInWorldSpace = new Vector3(currentPrefabItem.ParentBoneOffset.x, currentPrefabItem.ParentBoneOffset.y, (MechLayoutFlipped ? -currentPrefabItem.NormalisedSort : currentPrefabItem.NormalisedSort) * (OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping * 2f) - OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping);

            // Get a pointer to the rotation and scale in world space
            float zRotInWorldSpace = currentPrefabItem.Rotation;
            float scale = currentPrefabItem.Scale;

            CreateGOFromPrefab(currentAttachmentPoint, currentPrefabItem.PrefabItemName, parentOffsetInWorldSpace, scale, zRotInWorldSpace, currentPrefabItem.Prefab);
        }
        #endregion
    }

    /// <summary>
    /// Create our attachment points
    /// </summary>
    private void AddAttachmentPointsFromLayoutDefinition()
    {
        #region attachment points

        // Indices 0 to 5 are cast to AttachmentPointID, so the six attachment points are the first
        // six enum values. Each point is named by its enum ToString, which the weapon and particle
        // lookups search for.
        for (int index = 0; index < 6; index++)
        {
            // Get the current attachment point we are adding
            MechChassisDefinition.AttachmentPointID currentAttachmentPointID = (MechChassisDefinition.AttachmentPointID)index;

            // Get the attachment point from the definition
            MechChassisDefinition.AttachmentPoint currentAttachmentPoint = OwningMechData.Mech_Chassis.GetAttachmentPointByID(currentAttachmentPointID);

            // Find the bone to attach to
            Transform parentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, currentAttachmentPoint.ParentBoneName);

            // Something went wrong...
            if (parentBone == null)
            {
                // Continue to next item
                continue;
            }

            // Get the parent item position offset, with 0 at 2 and 180 at -2
            Vector3 parentOffsetInWorldSpace = new Vector3(currentAttachmentPoint.ParentBoneOffset.x, currentAttachmentPoint.ParentBoneOffset.y, (MechLayoutFlipped ? -currentAttachmentPoint.NormalisedSort : currentAttachmentPoint.NormalisedSort) * (OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping * 2f) - OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping);

            // Create a new game object for the game object and attach it
            CreateAttachmentPoint(parentBone, currentAttachmentPointID.ToString(), parentOffsetInWorldSpace, 1f, currentAttachmentPoint.CustomRotation);
        }

        #endregion
    }

    /// <summary>
    /// Create our weapon hit points
    /// </summary>
    private void AddWeaponHitPointsFromLayoutDefinition()
    {
        // Indices 0 to 4 are cast to WeaponHitPointID, which matches the five cases in the switch
        // below.
        for (int index = 0; index < 5; index++)
        {
            // Get the current attachment point we are adding
            MechChassisDefinition.WeaponHitPointID currentWeaponHitPointID = (MechChassisDefinition.WeaponHitPointID)index;

            // Get the attachment point from the definition
            MechChassisDefinition.WeaponHitPoint currentWeaponHitPoint = OwningMechData.Mech_Chassis.GetWeaponHitPointByID(currentWeaponHitPointID);

            // Find the bone to attach to
            Transform parentBone = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, currentWeaponHitPoint.ParentBoneName);

            // Something went wrong...
            if (parentBone == null)
            {
                // Continue to next item
                continue;
            }

            // Get the parent item position offset, with 0 at 2 and 180 at -2
            Vector3 parentOffsetInWorldSpace = new Vector3(currentWeaponHitPoint.ParentBoneOffset.x, currentWeaponHitPoint.ParentBoneOffset.y, (MechLayoutFlipped ? -currentWeaponHitPoint.NormalisedSort : currentWeaponHitPoint.NormalisedSort) * (OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping * 2f) - OwningMechData.Mech_Chassis.NormalisedSortPlusMinusDepthMapping);
            // Passing the bone's own world z angle makes the hit point's world rotation a pure z
            // rotation matching the bone, with any x or y tilt of the bone dropped.
            float zRot = parentBone.rotation.eulerAngles.z;
            float scale = 1f;

            GameObject newWeaponHitPoint = CreateWeaponHitPoint(parentBone, currentWeaponHitPointID.ToString(), parentOffsetInWorldSpace, scale, zRot);

            // Setup a status pop up target
            PopUpStatusTarget target = newWeaponHitPoint.AddComponent<PopUpStatusTarget>();

            // Setup the target id
            switch (currentWeaponHitPointID)
            {
                case MechChassisDefinition.WeaponHitPointID.WeaponASubsystemHitPoint: target.TargetID = PopUpStatusManager.PopUpStatusTargetID.WeaponA; break;
                case MechChassisDefinition.WeaponHitPointID.WeaponBSubsystemHitPoint: target.TargetID = PopUpStatusManager.PopUpStatusTargetID.WeaponB; break;
                case MechChassisDefinition.WeaponHitPointID.ShieldSubsystemHitPoint: target.TargetID = PopUpStatusManager.PopUpStatusTargetID.Shield; break;
                case MechChassisDefinition.WeaponHitPointID.MovementSubsystemHitPoint: target.TargetID = PopUpStatusManager.PopUpStatusTargetID.Movement; break;
                case MechChassisDefinition.WeaponHitPointID.MechBodyHitPoint: target.TargetID = PopUpStatusManager.PopUpStatusTargetID.Mech; break;
            }
        }
    }

    /// <summary>
    /// Create a certain weapon system hardpoint
    /// </summary>
    private MechGOData AddWeaponSubsystemsFromLayoutDefinition(WeaponSubsystemDefinition weaponDefinition, MechChassisDefinition.AttachmentPointID atachmentPointID)
    {
        #region weapon subsystems

        MechGOData goData = null;

        // Unity's object-to-bool test is false for a prefab reference that is null or destroyed.
        if (weaponDefinition != null && weaponDefinition.WeaponPrefab)
        {
            Transform currentAttachmentPoint = GameUtils.FindChildOfTransformRecursive(MechSkeletonRoot, atachmentPointID.ToString());
            if (currentAttachmentPoint != null)
            {
                // CreateGOFromPrefab only returns null for a null prefab, which the check above
                // already excludes, so RootGO below is set.
                goData = CreateGOFromPrefab(currentAttachmentPoint, weaponDefinition.WeaponSystemName, Vector3.zero, 1f, currentAttachmentPoint.rotation.eulerAngles.z, weaponDefinition.WeaponPrefab);
                // The world z angle used while attaching is replaced here. The weapon root takes
                // the attachment point's full orientation, including any x and y of its
                // CustomRotation.
                goData.RootGO.transform.localRotation = Quaternion.identity;
            }
        }

        return goData;

        #endregion
    }

    /// <summary>
    /// Pulls in the weapon part icles for this mech
    /// </summary>
    /// <param name="parentBone">Parent bone.</param>
    private MechWeaponParticleController GetMechWeaponParticleController(Transform parentBone)
    {
        // GetComponentInChildren also checks the bone itself and returns the first active match
        // only.
        return parentBone.GetComponentInChildren<MechWeaponParticleController>();
    }

    #endregion

    #region helper functions

    /// <summary>
    /// Create a new game object for a sprite item and attach it
    /// </summary>
    /// <param name="parentBone">Parent bone.</param>
    /// <param name="name">Name.</param>
    /// <param name="parentOffsetInWorldSpace">Parent offset in world space.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="zRotInWorldSpace">Z rot in world space.</param>
    /// <param name="sprite">Sprite.</param>
    private GameObject CreateSpriteGO(Transform parentBone, string name, Vector3 parentOffsetInWorldSpace, float scale, float zRotInWorldSpace, Sprite sprite)
    {
        GameObject newItemGO = new GameObject(name);
        AttachItemToBone(newItemGO.transform, parentBone, parentOffsetInWorldSpace, scale, zRotInWorldSpace);

        SpriteRenderer newItemSR = newItemGO.AddComponent<SpriteRenderer>();
        newItemSR.sprite = sprite;

        return newItemGO;
    }

    /// <summary>
    /// Create a new game object for a an attachment point and attach it
    /// </summary>
    /// <param name="parentBone">Parent bone.</param>
    /// <param name="name">Name.</param>
    /// <param name="pos">Position parent bone offset</param>
    /// <param name="scale">Scale.</param>
    private GameObject CreateAttachmentPoint(Transform parentBone, string name, Vector3 pos, float scale, Vector3 rotation)
    {
        GameObject newPoint = new GameObject(name);
        AttachItemToBone(newPoint.transform, parentBone, pos, scale, 0f);
        newPoint.transform.localRotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        return newPoint;
    }

    /// <summary>
    /// Create a new game object for a weapon hit point and attach it
    /// </summary>
    /// <param name="parentBone">Parent bone.</param>
    /// <param name="name">Name.</param>
    /// <param name="pos">Position parent bone offset</param>
    /// <param name="scale">Scale.</param>
    private GameObject CreateWeaponHitPoint(Transform parentBone, string name, Vector3 pos, float scale, float rotation)
    {
        GameObject newPoint = new GameObject(name);
        AttachItemToBone(newPoint.transform, parentBone, pos, scale, rotation);
        return newPoint;
    }

    /// <summary>
    /// Create a weapon system go data from a prefab
    /// </summary>
    /// <returns>The game objects from prefab.</returns>
    /// <param name="parentBone">Parent bone.</param>
    /// <param name="name">Name.</param>
    /// <param name="pos">Position.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="rotation">Rotation.</param>
    /// <param name="prefab">Prefab.</param>
    private MechGOData CreateGOFromPrefab(Transform parentBone, string name, Vector3 pos, float scale, float rotation, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        // Create a new mech go data
        MechGOData goData = new MechGOData();
        // Instantiate adds a "(Clone)" suffix to the name; the prefab's own name is restored
        // below.
        goData.RootGO = (GameObject)Instantiate(prefab);

        // Rename the go
        goData.RootGO.name = prefab.name;

        // Fix the particles, so if the mech is flipped then the particles work as expected. We also need to store particle materials so we can destroy them along the way
        goData.ParticalMaterials = GameUtils.FlipParticleSystemsInPrefab(goData.RootGO, MechLayoutFlipped);

        // Attach it to the bone
        AttachItemToBone(goData.RootGO.transform, parentBone, pos, scale, rotation);

        return goData;
    }

    /// <summary>
    /// Attachs an item found at 'currentTransform' to the bone located at 'parentTransform'
    /// </summary>
    /// <param name="currentTransform">Current transform.</param>
    /// <param name="parentTransform">Parent transform.</param>
    /// <param name="parentOffsetInWorldSpace">Parent offset in world space.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="zRotInWorldSpace">Z rot in world space.</param>
    private void AttachItemToBone(Transform currentTransform, Transform parentTransform, Vector3 parentOffsetInWorldSpace, float scale, float zRotInWorldSpace)
    {
        // Set the parent of the item
        currentTransform.parent = parentTransform;

        // Attach the rotation - involves some custom math as the skeleton bone rotations are not in world space
        Quaternion localModeRotInWorldSpace = Quaternion.Euler(0f, 0f, zRotInWorldSpace);
        // The world rotation becomes parent.rotation * local = Euler(0, 0, z), so the bone's own
        // rotation is cancelled. For example, with a bone at world z 30 and an item rotation of
        // 10, the item ends up at world z 10. Position is un-rotated the same way, but the
        // parent's scale is not divided out.
        currentTransform.localRotation = Quaternion.Inverse(currentTransform.parent.rotation) * localModeRotInWorldSpace;

        // Attahc the position - involves some custom math as the skeleton bone rotations are not in world space
        currentTransform.localPosition = Quaternion.Inverse(currentTransform.parent.rotation) * parentOffsetInWorldSpace;

        // Attach the scale, again this is in world space so no issues here
        currentTransform.localScale = new Vector3(scale, scale, scale);
    }

    #endregion

    #region Custom Z Depth Functions - We have to use custom Z Depth functions, as CorgiSizeUni moves our bones after Mesh Renderer Sorting is determined in Awake() and Update()

    /// <summary>
    /// Calculates the correct z values.
    /// </summary>
    private void CalculateCorrectZValues()
    {
        // A fresh dictionary per rebuild drops the entries of the destroyed rig. Each transform is
        // visited once in the tree walk, so Add never meets a duplicate key.
        CorrectZValue = new Dictionary<Transform, float>();
        CalculateCorrectZValuesForCurrentTransform(MechSkeletonRoot);
    }

    /// <summary>
    /// Recursively calculates the correct z values for current transform.
    /// </summary>
    /// <param name="currentTransform">Current transform.</param>
    private void CalculateCorrectZValuesForCurrentTransform(Transform currentTransform)
    {
        // The offset is taken from this controller's z, not the immediate parent's. For example,
        // with the controller at z 5 and the bone at 3.5 it stores -1.5, so after the controller
        // moves to z 10 the bone is put back at 8.5.
        float correctZOffsetFromParent = currentTransform.position.z - transform.position.z;
        CorrectZValue.Add(currentTransform, correctZOffsetFromParent);

        for (int index = 0; index < currentTransform.childCount; index++)
        {
            CalculateCorrectZValuesForCurrentTransform(currentTransform.GetChild(index));
        }
    }

    /// <summary>
    /// Overrides the z values because GSU flips the z sort so that our sprites look stupid
    /// </summary>
    private void OverrideZValues()
    {
        // This is null until the first rig with a chassis has been built.
        if (CorrectZValue == null)
        {
            return;
        }

        // Override the z value
        foreach (KeyValuePair<Transform, float> currKVPair in CorrectZValue)
        {
            // Has GSU messed up our sort layers?
            if (currKVPair.Key.hasChanged)
            {
                // Only world z is rewritten, and only on transforms whose hasChanged flag is set.
                // World x and y are kept as they are.
                currKVPair.Key.position = new Vector3(currKVPair.Key.position.x, currKVPair.Key.position.y, transform.position.z + currKVPair.Value);
            }
        }
    }

    #endregion
}
