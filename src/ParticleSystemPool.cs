/*
 * Pools particle effect objects and returns each to the pool once its effects finish. Each new
 * instance's ParticleSystem components are gathered once and cached. Allocation clears and replays
 * them, release stops and hides them, and Update releases any active instance whose systems are
 * all idle. The cache is created in OnPoolInit, so it must exist before the first instance is
 * made.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParticleSystemPool : GameObjectPool
{
    private Dictionary<GameObject, List<ParticleSystem>> GameObjectParticleSystemCache { get; set; }

    protected override void OnPoolInit(int initialCount)
    {
        base.OnPoolInit(initialCount);
        GameObjectParticleSystemCache = new Dictionary<GameObject, List<ParticleSystem>>(initialCount);
    }

    protected override void OnPoolDestroyed()
    {
        // Cleared before base.OnPoolDestroyed runs; the cache stays null afterwards until the pool
        // is initialised again.
        GameObjectParticleSystemCache.Clear();
        GameObjectParticleSystemCache = null;
        base.OnPoolDestroyed();
    }

    protected override void OnNewInstanceCreated(GameObject instance)
    {
        base.OnNewInstanceCreated(instance);
        GetParticleSystemsInGameObject(instance);
    }

    protected override void OnNewInstanceAllocatedFromPool(GameObject instance)
    {
        base.OnNewInstanceAllocatedFromPool(instance);
        List<ParticleSystem> particles = GameObjectParticleSystemCache[instance];
        if (particles == null)
        {
            throw new InvalidOperationException("No particle System found in system cache");
        }
        foreach (ParticleSystem particle in particles)
        {
            // The renderer is re-enabled because release turns it off; Clear before Play drops any
            // leftover particles.
            particle.renderer.enabled = true;
            particle.Clear();
            particle.Play();
        }
    }

    protected override void OnNewInstanceReturnedToPool(GameObject instance)
    {
        base.OnNewInstanceReturnedToPool(instance);
        List<ParticleSystem> particles = GameObjectParticleSystemCache[instance];
        if (particles == null)
        {
            throw new InvalidOperationException("No particle System found in system cache");
        }
        foreach (ParticleSystem particle in particles)
        {
            particle.Stop();
            particle.Clear();
            particle.renderer.enabled = false;
        }
    }

    public override void Update()
    {
        base.Update();
        // Walks backwards because ReleaseInstanceToPool removes the instance from
        // InstanceActivePool, which would shift the unvisited entries of a forward loop.
        for (int i = InstanceActivePool.Count - 1; i >= 0; i--)
        {
            List<ParticleSystem> particles = GameObjectParticleSystemCache[InstanceActivePool[i]];
            if (particles == null)
            {
                throw new InvalidOperationException("No particle System found in system cache");
            }

            bool allIdle = true;
            foreach (ParticleSystem particle in particles)
            {
                // An instance counts as finished only when no system is playing and none has live
                // particles. An instance with no particle systems at all counts as finished at
                // once.
                if (particle.isPlaying || particle.particleCount > 0)
                {
                    allIdle = false;
                    break;
                }
            }
            if (allIdle)
            {
                ReleaseInstanceToPool(InstanceActivePool[i]);
            }
        }
    }

    private void GetParticleSystemsInGameObject(GameObject instance)
    {
        // Replacing any stale entry avoids the exception Dictionary.Add throws on a duplicate key.
        if (GameObjectParticleSystemCache.ContainsKey(instance))
        {
            GameObjectParticleSystemCache.Remove(instance);
        }
        
        List<ParticleSystem> list = new List<ParticleSystem>();
        GameUtils.GetAllComponentsOfTypeFromChildrenRecursive(instance.transform, list);
        GameObjectParticleSystemCache.Add(instance, list);
    }
}
