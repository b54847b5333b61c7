/*
 * Holds the impact effects for up to six opponent weapons: for each weapon there is a private copy
 * of its impact prefab and five pools built from that copy, one pool for each of four hit
 * locations and one for misses. SetImpactParticleData validates its input, clears earlier state,
 * copies and processes the prefabs and then fills the pools. StartImpactEffect takes the firing
 * weapon to choose a pool array, takes the target to choose a hit point and a slot, and places one
 * pooled instance at or near that hit point, turned to face the side given by FlipParticles.
 * Update ticks every pool each frame, and CleanUp destroys the pools, copies and materials and
 * clears the hit points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MechImpactParticleController : MonoBehaviour
{
    /// <summary>
    /// Each array holds one pool per ImpactParticleSystemPools slot; it stays null when that weapon
    /// had no definition, and Update, CleanUp and StartImpactEffect all depend on that.
    /// </summary>
    private ParticleSystemPool[] WeaponAImpactParticleSystems { get; set; }
    private ParticleSystemPool[] WeaponBImpactParticleSystems { get; set; }
    private ParticleSystemPool[] AuxWeaponAImpactParticleSystems { get; set; }
    private ParticleSystemPool[] AuxWeaponBImpactParticleSystems { get; set; }
    private ParticleSystemPool[] AuxWeaponCImpactParticleSystems { get; set; }
    private ParticleSystemPool[] AuxWeaponDImpactParticleSystems { get; set; }
    
    /// <summary>
    /// Scene objects whose positions anchor impacts on each target location; they are set from the
    /// arguments and are not owned here.
    /// </summary>
    private GameObject WeaponASubsystemHitPoint { get; set; }
    private GameObject WeaponBSubsystemHitPoint { get; set; }
    private GameObject ShieldSubsystemHitPoint { get; set; }
    private GameObject MovementSubsystemHitPoint { get; set; }
    
    /// <summary>
    /// Per-weapon copies of the definition prefabs, each parented under this object; every pool of
    /// a weapon is built from its copy.
    /// </summary>
    private GameObject WeaponAImpactParticleSystemPrefabCopy { get; set; }
    private GameObject WeaponBImpactParticleSystemPrefabCopy { get; set; }
    private GameObject AuxWeaponAImpactParticleSystemPrefabCopy { get; set; }
    private GameObject AuxWeaponBImpactParticleSystemPrefabCopy { get; set; }
    private GameObject AuxWeaponCImpactParticleSystemPrefabCopy { get; set; }
    private GameObject AuxWeaponDImpactParticleSystemPrefabCopy { get; set; }
    
    private bool FlipParticles { get; set; }
    /// <summary>
    /// Materials collected by GameUtils.ProcessParticlesForMech for all six copies, destroyed in
    /// CleanUp.
    /// </summary>
    private List<Material> ParticleMaterials { get; set; }
    
    /// <summary>
    /// The two main weapon definitions and all four hit points are required; any auxiliary
    /// definition may be null, and that auxiliary weapon then gets no pools.
    /// </summary>
    public void SetImpactParticleData(bool flipParticles, WeaponSubsystemDefinition opponentWepADef, WeaponSubsystemDefinition opponentWepBDef, WeaponSubsystemDefinition opponentAuxWepADef, WeaponSubsystemDefinition opponentAuxWepBDef, WeaponSubsystemDefinition opponentAuxWepCDef, WeaponSubsystemDefinition opponentAuxWepDDef, GameObject weaponASubsystemHitPoint, GameObject weaponBSubsystemArmHitPoint, GameObject shieldSubsystemHitPoint, GameObject movementSubsystemHitPoint)
    {
        if (opponentWepADef == null)
        {
			throw new ArgumentNullException("opponentWepDef");
		}
        else if (opponentWepBDef == null)
        {
			throw new ArgumentNullException("opponentWepDef");
		}
        else if (weaponASubsystemHitPoint == null)
        {
            throw new ArgumentNullException("weaponASubsystemHitPoint");
        }
        else if (weaponBSubsystemArmHitPoint == null)
        {
            throw new ArgumentNullException("weaponBSubsystemArmHitPoint");
        }
        else if (shieldSubsystemHitPoint == null)
        {
            throw new ArgumentNullException("shieldSubsystemHitPoint");
        }
        else if (movementSubsystemHitPoint == null)
        {
            throw new ArgumentNullException("movementSubsystemHitPoint");
        }

        // Cleanup runs only after every check has passed, so a call that throws leaves the
        // previous setup in place.
        CleanUp();
        this.WeaponASubsystemHitPoint = weaponASubsystemHitPoint;
        this.WeaponBSubsystemHitPoint = weaponBSubsystemArmHitPoint;
        this.ShieldSubsystemHitPoint = shieldSubsystemHitPoint;
        this.MovementSubsystemHitPoint = movementSubsystemHitPoint;
        this.FlipParticles = flipParticles;
        ParticleMaterials = new List<Material>();

        if (opponentWepADef != null)
        {
            // The array length is TotalImpactParticlePools, currently 5.
            WeaponAImpactParticleSystems = new ParticleSystemPool[(int)ImpactParticleSystemPools.TotalImpactParticlePools];
            // The processing below is applied to this copy's transform, not to the definition's
            // prefab.
            WeaponAImpactParticleSystemPrefabCopy = (UnityEngine.Object.Instantiate(opponentWepADef.ImpactParticleSystemPrefab) as GameObject);
            WeaponAImpactParticleSystemPrefabCopy.name = opponentWepADef.ImpactParticleSystemPrefab.name;
            // As a child of this object, the copy is destroyed along with it.
            WeaponAImpactParticleSystemPrefabCopy.transform.parent = gameObject.transform;
            GameUtils.ProcessParticlesForMech(WeaponAImpactParticleSystemPrefabCopy.transform, flipParticles, ParticleMaterials);
        }

        if (opponentWepBDef != null)
        {
            WeaponBImpactParticleSystems = new ParticleSystemPool[(int)ImpactParticleSystemPools.TotalImpactParticlePools];
            WeaponBImpactParticleSystemPrefabCopy = (UnityEngine.Object.Instantiate(opponentWepBDef.ImpactParticleSystemPrefab) as GameObject);
            WeaponBImpactParticleSystemPrefabCopy.name = opponentWepBDef.ImpactParticleSystemPrefab.name;
            WeaponBImpactParticleSystemPrefabCopy.transform.parent = gameObject.transform;
            GameUtils.ProcessParticlesForMech(WeaponBImpactParticleSystemPrefabCopy.transform, flipParticles, ParticleMaterials);
        }

        if (opponentAuxWepADef != null)
        {
            AuxWeaponAImpactParticleSystems = new ParticleSystemPool[(int)ImpactParticleSystemPools.TotalImpactParticlePools];
            AuxWeaponAImpactParticleSystemPrefabCopy = (UnityEngine.Object.Instantiate(opponentAuxWepADef.ImpactParticleSystemPrefab) as GameObject);
            AuxWeaponAImpactParticleSystemPrefabCopy.name = opponentAuxWepADef.ImpactParticleSystemPrefab.name;
            AuxWeaponAImpactParticleSystemPrefabCopy.transform.parent = gameObject.transform;
            GameUtils.ProcessParticlesForMech(AuxWeaponAImpactParticleSystemPrefabCopy.transform, flipParticles, ParticleMaterials);
        }

        if (opponentAuxWepBDef != null)
        {
            AuxWeaponBImpactParticleSystems = new ParticleSystemPool[(int)ImpactParticleSystemPools.TotalImpactParticlePools];
            AuxWeaponBImpactParticleSystemPrefabCopy = (UnityEngine.Object.Instantiate(opponentAuxWepBDef.ImpactParticleSystemPrefab) as GameObject);
            AuxWeaponBImpactParticleSystemPrefabCopy.name = opponentAuxWepBDef.ImpactParticleSystemPrefab.name;
            AuxWeaponBImpactParticleSystemPrefabCopy.transform.parent = gameObject.transform;
            GameUtils.ProcessParticlesForMech(AuxWeaponBImpactParticleSystemPrefabCopy.transform, flipParticles, ParticleMaterials);
        }

        if (opponentAuxWepCDef != null)
        {
            AuxWeaponCImpactParticleSystems = new ParticleSystemPool[(int)ImpactParticleSystemPools.TotalImpactParticlePools];
            AuxWeaponCImpactParticleSystemPrefabCopy = (UnityEngine.Object.Instantiate(opponentAuxWepCDef.ImpactParticleSystemPrefab) as GameObject);
            AuxWeaponCImpactParticleSystemPrefabCopy.name = opponentAuxWepCDef.ImpactParticleSystemPrefab.name;
            AuxWeaponCImpactParticleSystemPrefabCopy.transform.parent = gameObject.transform;
            GameUtils.ProcessParticlesForMech(AuxWeaponCImpactParticleSystemPrefabCopy.transform, flipParticles, ParticleMaterials);
        }

        if (opponentAuxWepDDef != null)
        {
            AuxWeaponDImpactParticleSystems = new ParticleSystemPool[(int)ImpactParticleSystemPools.TotalImpactParticlePools];
            AuxWeaponDImpactParticleSystemPrefabCopy = (UnityEngine.Object.Instantiate(opponentAuxWepDDef.ImpactParticleSystemPrefab) as GameObject);
            AuxWeaponDImpactParticleSystemPrefabCopy.name = opponentAuxWepDDef.ImpactParticleSystemPrefab.name;
            AuxWeaponDImpactParticleSystemPrefabCopy.transform.parent = gameObject.transform;
            GameUtils.ProcessParticlesForMech(AuxWeaponDImpactParticleSystemPrefabCopy.transform, flipParticles, ParticleMaterials);
        }

        // Every slot gets its own pool built from the same copy, so for one weapon the shield hits
        // and the misses draw from separate pools.
        for (int poolIndex = 0; poolIndex < (int)ImpactParticleSystemPools.TotalImpactParticlePools; poolIndex++)
        {
            if (WeaponAImpactParticleSystems != null)
            {
                WeaponAImpactParticleSystems[poolIndex] = new ParticleSystemPool();
                // The name embeds the enum name, for example " Weapon Impact Particle Pool -
                // ShieldImpactPool - " plus the weapon name; with NumberOfShots.MaxVal of 4 the
                // size arguments are 12 and 4.
                WeaponAImpactParticleSystems[poolIndex].InitPool(WeaponAImpactParticleSystemPrefabCopy, " Weapon Impact Particle Pool - " + (ImpactParticleSystemPools)(poolIndex) + " - " + opponentWepADef.WeaponSystemName, opponentWepADef.NumberOfShots.MaxVal * 3, opponentWepADef.NumberOfShots.MaxVal);
            }

            if (WeaponBImpactParticleSystems != null)
            {
                WeaponBImpactParticleSystems[poolIndex] = new ParticleSystemPool();
                WeaponBImpactParticleSystems[poolIndex].InitPool(WeaponBImpactParticleSystemPrefabCopy, " Weapon Impact Particle Pool - " + (ImpactParticleSystemPools)(poolIndex) + " - " + opponentWepBDef.WeaponSystemName, opponentWepBDef.NumberOfShots.MaxVal * 3, opponentWepBDef.NumberOfShots.MaxVal);
            }

            if (AuxWeaponAImpactParticleSystems != null)
            {
                AuxWeaponAImpactParticleSystems[poolIndex] = new ParticleSystemPool();
                AuxWeaponAImpactParticleSystems[poolIndex].InitPool(AuxWeaponAImpactParticleSystemPrefabCopy, " Weapon Impact Particle Pool - " + (ImpactParticleSystemPools)(poolIndex) + " - " + opponentAuxWepADef.WeaponSystemName, opponentAuxWepADef.NumberOfShots.MaxVal * 3, opponentAuxWepADef.NumberOfShots.MaxVal);
            }

            if (AuxWeaponBImpactParticleSystems != null)
            {
                AuxWeaponBImpactParticleSystems[poolIndex] = new ParticleSystemPool();
                AuxWeaponBImpactParticleSystems[poolIndex].InitPool(AuxWeaponBImpactParticleSystemPrefabCopy, " Weapon Impact Particle Pool - " + (ImpactParticleSystemPools)(poolIndex) + " - " + opponentAuxWepBDef.WeaponSystemName, opponentAuxWepBDef.NumberOfShots.MaxVal * 3, opponentAuxWepBDef.NumberOfShots.MaxVal);
            }

            if (AuxWeaponCImpactParticleSystems != null)
            {
                AuxWeaponCImpactParticleSystems[poolIndex] = new ParticleSystemPool();
                AuxWeaponCImpactParticleSystems[poolIndex].InitPool(AuxWeaponCImpactParticleSystemPrefabCopy, " Weapon Impact Particle Pool - " + (ImpactParticleSystemPools)(poolIndex) + " - " + opponentAuxWepCDef.WeaponSystemName, opponentAuxWepCDef.NumberOfShots.MaxVal * 3, opponentAuxWepCDef.NumberOfShots.MaxVal);
            }

            if (AuxWeaponDImpactParticleSystems != null)
            {
                AuxWeaponDImpactParticleSystems[poolIndex] = new ParticleSystemPool();
                AuxWeaponDImpactParticleSystems[poolIndex].InitPool(AuxWeaponDImpactParticleSystemPrefabCopy, " Weapon Impact Particle Pool - " + (ImpactParticleSystemPools)(poolIndex) + " - " + opponentAuxWepDDef.WeaponSystemName, opponentAuxWepDDef.NumberOfShots.MaxVal * 3, opponentAuxWepDDef.NumberOfShots.MaxVal);
            }
        }
    }

    /// <summary>
    /// The values index the pool arrays, and TotalImpactParticlePools is both the count and the
    /// array length, so it must stay last; a member added before it widens every array and loop
    /// automatically.
    /// </summary>
    private enum ImpactParticleSystemPools
    {
        WeaponAImpactPool = 0,
        WeaponBImpactPool,
        ShieldImpactPool,
        MovementImpactPool,
        MissImpactPool,
        TotalImpactParticlePools
    }
    
    /// <summary>
    /// A non-null array is always fully populated, since SetImpactParticleData creates and fills it
    /// in the same call, so only the array itself needs a null check.
    /// </summary>
    private void Update()
    {
        for (int poolIndex = 0; poolIndex < (int)ImpactParticleSystemPools.TotalImpactParticlePools; poolIndex++)
        {
            if (WeaponAImpactParticleSystems != null)
            {
                WeaponAImpactParticleSystems[poolIndex].Update();
            }

            if (WeaponBImpactParticleSystems != null)
            {
                WeaponBImpactParticleSystems[poolIndex].Update();
            }

            if (AuxWeaponAImpactParticleSystems != null)
            {
                AuxWeaponAImpactParticleSystems[poolIndex].Update();
            }

            if (AuxWeaponBImpactParticleSystems != null)
            {
                AuxWeaponBImpactParticleSystems[poolIndex].Update();
            }

            if (AuxWeaponCImpactParticleSystems != null)
            {
                AuxWeaponCImpactParticleSystems[poolIndex].Update();
            }

            if (AuxWeaponDImpactParticleSystems != null)
            {
                AuxWeaponDImpactParticleSystems[poolIndex].Update();
            }
        }
    }

    private void OnDestroy()
    {
        CleanUp();
    }

    /// <summary>
    /// Pools are destroyed before the prefab copies they were built from; every step checks for
    /// null and clears its reference, so repeated calls, from setup and then from OnDestroy, do
    /// nothing the second time.
    /// </summary>
    public void CleanUp()
    {
        for (int poolIndex = 0; poolIndex < (int)ImpactParticleSystemPools.TotalImpactParticlePools; poolIndex++)
        {
            if (WeaponAImpactParticleSystems != null)
            {
                WeaponAImpactParticleSystems[poolIndex].DestroyPool();
            }

            if (WeaponBImpactParticleSystems != null)
            {
                WeaponBImpactParticleSystems[poolIndex].DestroyPool();
            }

            if (AuxWeaponAImpactParticleSystems != null)
            {
                AuxWeaponAImpactParticleSystems[poolIndex].DestroyPool();
            }

            if (AuxWeaponBImpactParticleSystems != null)
            {
                AuxWeaponBImpactParticleSystems[poolIndex].DestroyPool();
            }

            if (AuxWeaponCImpactParticleSystems != null)
            {
                AuxWeaponCImpactParticleSystems[poolIndex].DestroyPool();
            }

            if (AuxWeaponDImpactParticleSystems != null)
            {
                AuxWeaponDImpactParticleSystems[poolIndex].DestroyPool();
            }
        }

        // Nulling the arrays makes Update skip them until the next setup.
        WeaponAImpactParticleSystems = null;
        WeaponBImpactParticleSystems = null;
        AuxWeaponAImpactParticleSystems = null;
        AuxWeaponBImpactParticleSystems = null;
        AuxWeaponCImpactParticleSystems = null;
        AuxWeaponDImpactParticleSystems = null;

        if (ParticleMaterials != null)
        {
            for (int i = 0; i < ParticleMaterials.Count; i++)
            {
                UnityEngine.Object.Destroy(ParticleMaterials[i]);
            }
        }

        if (WeaponAImpactParticleSystemPrefabCopy != null)
        {
			UnityEngine.Object.Destroy(WeaponAImpactParticleSystemPrefabCopy);
        }

        WeaponAImpactParticleSystemPrefabCopy = null;

        if (WeaponBImpactParticleSystemPrefabCopy != null)
        {
			UnityEngine.Object.Destroy(WeaponBImpactParticleSystemPrefabCopy);
        }

        WeaponBImpactParticleSystemPrefabCopy = null;

        if (AuxWeaponAImpactParticleSystemPrefabCopy != null)
        {
            UnityEngine.Object.Destroy(AuxWeaponAImpactParticleSystemPrefabCopy);
        }

        AuxWeaponAImpactParticleSystemPrefabCopy = null;

        if (AuxWeaponBImpactParticleSystemPrefabCopy != null)
        {
            UnityEngine.Object.Destroy(AuxWeaponBImpactParticleSystemPrefabCopy);
        }

        AuxWeaponBImpactParticleSystemPrefabCopy = null;

        if (AuxWeaponCImpactParticleSystemPrefabCopy != null)
        {
            UnityEngine.Object.Destroy(AuxWeaponCImpactParticleSystemPrefabCopy);
        }

        AuxWeaponCImpactParticleSystemPrefabCopy = null;

        if (AuxWeaponDImpactParticleSystemPrefabCopy != null)
        {
            UnityEngine.Object.Destroy(AuxWeaponDImpactParticleSystemPrefabCopy);
        }

        AuxWeaponDImpactParticleSystemPrefabCopy = null;
        // The list is dropped here, so a later CleanUp does not destroy the same materials again.
        ParticleMaterials = null;
        WeaponASubsystemHitPoint = null;
        WeaponBSubsystemHitPoint = null;
        ShieldSubsystemHitPoint = null;
        MovementSubsystemHitPoint = null;
    }

    /// <summary>
    /// The firing subsystem selects the pool array, and any non-weapon value throws; the target
    /// subsystem selects the anchor and the hit slot; shotHit chooses between the hit slot and the
    /// miss pool.
    /// </summary>
    public void StartImpactEffect(MechData.MechSubsystem susbsytemThatFired, MechData.MechSubsystem targetSubsystem, bool shotHit)
    {
        ParticleSystemPool[] particleSPoolArray = null;
        switch (susbsytemThatFired)
        {
            case MechData.MechSubsystem.WeaponA:
                particleSPoolArray = WeaponAImpactParticleSystems;
                break;
            case MechData.MechSubsystem.WeaponB:
                particleSPoolArray = WeaponBImpactParticleSystems;
                break;
            case MechData.MechSubsystem.AuxA:
                particleSPoolArray = AuxWeaponAImpactParticleSystems;
                break;
            case MechData.MechSubsystem.AuxB:
                particleSPoolArray = AuxWeaponBImpactParticleSystems;
                break;
            case MechData.MechSubsystem.AuxC:
                particleSPoolArray = AuxWeaponCImpactParticleSystems;
                break;
            case MechData.MechSubsystem.AuxD:
                particleSPoolArray = AuxWeaponDImpactParticleSystems;
                break;
            default:
                throw new InvalidOperationException("Invalid Weapon subsystem ID");
        }

        GameObject hitGameObject = null;
        GameObject hitPointParticleSystemPrefab = null;
        ParticleSystemPool particleSPool = null;
        // Only WeaponA, WeaponB, Shield and Movement are mapped here; even on a miss the target's
        // hit point still provides the base position.
        switch (targetSubsystem)
        {
            case MechData.MechSubsystem.WeaponA:
                hitPointParticleSystemPrefab = WeaponASubsystemHitPoint;
                particleSPool = particleSPoolArray[(int)ImpactParticleSystemPools.WeaponAImpactPool];
                break;
            case MechData.MechSubsystem.WeaponB:
                hitPointParticleSystemPrefab = WeaponBSubsystemHitPoint;
                particleSPool = particleSPoolArray[(int)ImpactParticleSystemPools.WeaponBImpactPool];
                break;
            case MechData.MechSubsystem.Shield:
                hitPointParticleSystemPrefab = ShieldSubsystemHitPoint;
                particleSPool = particleSPoolArray[(int)ImpactParticleSystemPools.ShieldImpactPool];
                break;
            case MechData.MechSubsystem.Movement:
                hitPointParticleSystemPrefab = MovementSubsystemHitPoint;
                particleSPool = particleSPoolArray[(int)ImpactParticleSystemPools.MovementImpactPool];
                break;
        }

        if (shotHit)
        {
            hitGameObject = particleSPool.AllocateNewInstanceFromPool();
            // A hit is placed on the hit point but 10 units lower on z, so a hit point at (5,2,0)
            // gives (5,2,-10).
            hitGameObject.transform.position = new Vector3(hitPointParticleSystemPrefab.transform.position.x, hitPointParticleSystemPrefab.transform.position.y, hitPointParticleSystemPrefab.transform.position.z - 10f);
        }
        else
        {
            // Every miss draws from the MissImpactPool slot, whatever the target.
            hitGameObject = particleSPoolArray[(int)ImpactParticleSystemPools.MissImpactPool].AllocateNewInstanceFromPool();
            hitGameObject.transform.position = hitPointParticleSystemPrefab.transform.position;
            // A miss moves 15 units along x, positive when flipped and negative otherwise, with
            // random jitter of ±3 on y and ±5 on z; a hit point at (5,2,0) with FlipParticles
            // false gives x = -10, y within [-1,5] and z within [-5,5].
            hitGameObject.transform.position += new Vector3(FlipParticles ? 15f : -15f, UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-5f, 5f));
        }

        if (hitGameObject != null)
        {
            // The pooled rotation keeps its x and z angles; only the yaw is forced, to 180 when
            // flipped and 0 otherwise.
            hitGameObject.transform.rotation = Quaternion.Euler(hitGameObject.transform.rotation.eulerAngles.x, FlipParticles ? 180f : 0, hitGameObject.transform.rotation.eulerAngles.z);
        }
    }
}
