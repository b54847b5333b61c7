/*
 * Creates one death particle template under a torso transform, backs it with a pool, and on
 * request spawns a pooled copy at the template's pose, handing it to the owning WorldMechManager
 * with a matching world-view position. InitDeathParticleController must run before
 * FireDeathParticleSystem, which does nothing when no prefab was given. Update ticks the pool each
 * frame, and CleanUp, which runs at the start of init and on destroy, releases the pool, the
 * template and the materials that GameUtils.ProcessParticlesForMech collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MechDeathParticleController : MonoBehaviour
{
    private ParticleSystem DeathParticleSystem { get; set; }
    private WorldMechManager ParentWorldMechManager { get; set; }
    
    private Transform TorsoTransform = null;
    private bool FlipParticles = false;
    
    private List<Material> ParticleMaterials { get; set; }
    private ParticleSystemPool DeathParticleSystemPool { get; set; }

    /// <summary>
    /// Calling CleanUp first means a repeated init releases the previous pool, template and
    /// materials before building new ones.
    /// </summary>
    public void InitDeathParticleController(Transform torsoTransform, bool flipParticles, WorldMechManager parentWorldMechManager, GameObject deathParticlePrefab)
    {
        CleanUp();
        ParentWorldMechManager = parentWorldMechManager;
        TorsoTransform = torsoTransform;
        FlipParticles = flipParticles;

        if (deathParticlePrefab != null)
        {
            GameObject deathParticleSystemObj = (UnityEngine.Object.Instantiate(deathParticlePrefab) as GameObject);
            deathParticleSystemObj.transform.parent = torsoTransform;
            // The template sits 11 units in front of or behind the torso on z, with the side
            // chosen by flipParticles.
            deathParticleSystemObj.transform.position = new Vector3(torsoTransform.transform.position.x, torsoTransform.transform.position.y, torsoTransform.transform.position.z + (flipParticles ? 11f : -11f));
            deathParticleSystemObj.transform.localRotation = Quaternion.identity;
            DeathParticleSystem = deathParticleSystemObj.GetComponent<ParticleSystem>();
            // The template is stopped because it only serves as the pool's source and its pose is
            // copied by each fired instance.
            DeathParticleSystem.Stop(true);
            
            ParticleMaterials = new List<Material>();
            GameUtils.ProcessParticlesForMech(DeathParticleSystem.transform, flipParticles, ParticleMaterials);

            DeathParticleSystemPool = new ParticleSystemPool();
            DeathParticleSystemPool.InitPool(DeathParticleSystem.gameObject, "Death Particle Pool", 2, 1);
        }
    }
    
    public void FireDeathParticleSystem()
    {
        if (DeathParticleSystemPool == null || DeathParticleSystem == null)
        {
            return;
        }

        GameObject particleSystem = DeathParticleSystemPool.AllocateNewInstanceFromPool();
        particleSystem.transform.position = DeathParticleSystem.transform.position;
        particleSystem.transform.rotation = DeathParticleSystem.transform.rotation;
        // This turns the instance's offset from the manager into a world-view position: manager at
        // (10,0), instance at (12,3), MechWorldPos (100,50) gives (100-(10-12), 50-(0-3)) =
        // (102,53).
        Vector2 systemFiringPosition = ParentWorldMechManager.MechWorldPos - new Vector2(ParentWorldMechManager.transform.position.x - particleSystem.transform.position.x, ParentWorldMechManager.transform.position.y - particleSystem.transform.position.y); 
        ParentWorldMechManager.AddObjectToMechWorldView(particleSystem, systemFiringPosition);
    }

    private void Update()
    {
        // The pool exists only after an init that had a prefab.
        if (DeathParticleSystemPool != null)
        {
            DeathParticleSystemPool.Update();
        }
    }

    private void OnDestroy()
    {
        CleanUp();
    }

    /// <summary>
    /// Each reference is nulled after it is destroyed, so running this again, from OnDestroy after
    /// a re-init, does not touch the same objects twice.
    /// </summary>
    private void CleanUp()
    {
        if (DeathParticleSystemPool != null)
        {
            DeathParticleSystemPool.DestroyPool();
        }

        DeathParticleSystemPool = null;
        
        if (DeathParticleSystem != null)
        {
			UnityEngine.Object.Destroy(DeathParticleSystem.gameObject);
        }

        DeathParticleSystem = null;

        if (ParticleMaterials != null)
        {
            for (int i = 0; i < ParticleMaterials.Count; i++)
            {
                UnityEngine.Object.Destroy(ParticleMaterials[i]);
            }
        }
    }
}
