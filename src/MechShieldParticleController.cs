/// <summary>
/// Owns the shield effects spawned under one parent transform. ShieldParticlesPlaying gates hit and
/// level-change effects, so they show only between StartShieldParticleSystem and
/// StopShieldParticleSystem.
/// </summary>
public class MechShieldParticleController : UnityEngine.MonoBehaviour
{
    #region Properties
    
    /// <summary>
    /// Flag to let others know if we are currently playing out shield particles (so that on hit or shields hit, they can test first before playing an event)
    /// </summary>
    public bool ShieldParticlesPlaying { get; set; }

    /// <summary>
    /// An instance of the particle system for the shield activation effect
    /// </summary>
    private UnityEngine.ParticleSystem ShieldActivateParticleSystem { get; set; }

    /// <summary>
    /// An instance of the particle system for the shield sustained effect
    /// </summary>
    private UnityEngine.ParticleSystem ShieldSustainedParticleSystem { get; set; }

    /// <summary>
    /// An instance of the particle system for the shield hit/level change effect, also used
    /// as the template for the shield hit pool.
    /// </summary>
    private UnityEngine.ParticleSystem ShieldHitParticlePrefab { get; set; }

    /// <summary>
    /// The root transform we use for the  effects. Keep track of it so that shield hits know
    /// where to place new particle systems
    /// </summary>
    private UnityEngine.Transform ShieldRootTransform { get; set; }

    /// <summary>
    /// Flag for flipping particles on for the player or enemy
    /// </summary>
    private bool FlipParticles { get; set; }

    /// <summary>
    /// A list of materials we need to clean up when all is said and done. This is because the damage shader
    /// we use has no built-in way to say how much color to subtract from the diffuse alpha map, so
    /// we need to instantiate a new image and subtract color from it...which in turn leaks materials
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.Material> ParticleMaterials { get; set; }

    /// <summary>
    /// Pool of copies of ShieldHitParticlePrefab. It stays null when no hit prefab was given, and
    /// Update and OnShieldsHit skip it in that case.
    /// </summary>
    private ParticleSystemPool OnShieldHitParticleSystemPool { get; set; }

    #endregion //Properties

    #region MechParticleController Implementation
    /// <summary>
    /// Creates the shield particle systems under the given parent and stops them until they are needed
    /// </summary>
    public void InitShieldParticleController(UnityEngine.Transform particleSystemParent, bool flipParticles, UnityEngine.GameObject shieldActivateParticlePrefab, UnityEngine.GameObject shieldSustainedParticlePrefab, UnityEngine.GameObject shieldHitParticlePrefab)
    {
        // Runs first so that calling init again destroys the previous instances and materials
        // before new ones are made.
        CleanUp();

        this.FlipParticles = flipParticles;
        this.ShieldRootTransform = particleSystemParent;
        // A fresh list for this init, because CleanUp has just destroyed the materials the old
        // list held.
        this.ParticleMaterials = new System.Collections.Generic.List<UnityEngine.Material>();
        // Hits and level increases stay silent until StartShieldParticleSystem runs.
        this.ShieldParticlesPlaying = false;

        if (shieldActivateParticlePrefab != null)
        {
            //create the new fx
            var shieldActivateFXObj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(shieldActivateParticlePrefab);
            // Pushes the effect 10 units along z, toward +z when flipped. For example, a parent at
            // z=0 gives z=-10 normally and z=10 when flipped. The world position is set before
            // parenting, and it is kept when the parent is assigned.
            shieldActivateFXObj.transform.position = new UnityEngine.Vector3(particleSystemParent.transform.position.x, particleSystemParent.transform.position.y, particleSystemParent.transform.position.z + (flipParticles ? 10 : -10));
            shieldActivateFXObj.transform.parent = particleSystemParent;

            //grab the particle system from the instance
            this.ShieldActivateParticleSystem = shieldActivateFXObj.GetComponent<UnityEngine.ParticleSystem>();

            //and stop the particle system since we start the shield only when the mech gets a shield
            this.ShieldActivateParticleSystem.Stop(true);

            GameUtils.ProcessParticlesForMech(this.ShieldActivateParticleSystem.transform, flipParticles, this.ParticleMaterials);
        }

        if (shieldHitParticlePrefab != null)
        {
            //create the new fx
            var shieldHitFXObj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(shieldHitParticlePrefab);
            // Same 10-unit z offset as the activation effect. This instance only serves as the
            // pool template and for level-change replays.
            shieldHitFXObj.transform.position = new UnityEngine.Vector3(particleSystemParent.transform.position.x, particleSystemParent.transform.position.y, particleSystemParent.transform.position.z + (flipParticles ? 10 : -10));
            shieldHitFXObj.transform.parent = particleSystemParent;

            //grab the particle system from the instance
            this.ShieldHitParticlePrefab = shieldHitFXObj.GetComponent<UnityEngine.ParticleSystem>();

            //stop the particle system since we really just need the instance as a 'prefab'
            this.ShieldHitParticlePrefab.Stop(true);

            GameUtils.ProcessParticlesForMech(this.ShieldHitParticlePrefab.transform, flipParticles, this.ParticleMaterials);

            //spin one up...make a decent pool to avoid any frame-rate issues for fast firing slugs. The player can get pretty nuts to control.
            this.OnShieldHitParticleSystemPool = new ParticleSystemPool();
            this.OnShieldHitParticleSystemPool.InitPool(this.ShieldHitParticlePrefab.gameObject, "Shield Hit Particle Pool", 15, 5);
        }

        if (shieldSustainedParticlePrefab != null)
        {
            //create the new fx
            var shieldSustainedFXObj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(shieldSustainedParticlePrefab);
            // At 9.5 rather than 10, the sustained effect sits half a unit nearer the parent than
            // the activation and hit effects. For a parent at z=0 it lands at -9.5, against -10.
            shieldSustainedFXObj.transform.position = new UnityEngine.Vector3(particleSystemParent.transform.position.x, particleSystemParent.transform.position.y, particleSystemParent.transform.position.z + (flipParticles ? 9.5f : -9.5f));
            shieldSustainedFXObj.transform.parent = particleSystemParent;

            //grab the particle system from the instance
            this.ShieldSustainedParticleSystem = shieldSustainedFXObj.GetComponent<UnityEngine.ParticleSystem>();

            //and stop the particle system since we start the shield only when the mech gets a shield
            this.ShieldSustainedParticleSystem.Stop(true);

            GameUtils.ProcessParticlesForMech(this.ShieldSustainedParticleSystem.transform, flipParticles, this.ParticleMaterials);
        }
    }

    /// <summary>
    /// The hit pool has to be ticked every frame. It only exists when a hit prefab was supplied.
    /// </summary>
    void Update()
    {
        if (this.OnShieldHitParticleSystemPool != null)
            this.OnShieldHitParticleSystemPool.Update();
    }

    /// <summary>
    /// Replays the template instance in place rather than a pooled copy, so overlapping level
    /// increases restart the same effect.
    /// </summary>
    public void OnShieldLevelIncrease()
    {
        if (ShieldParticlesPlaying == true && this.ShieldHitParticlePrefab)
        {
            this.ShieldHitParticlePrefab.Play(true);
        }
    }

    /// <summary>
    /// The flag is set even when neither system exists. Pooled hits still play for a mech that has
    /// only a hit prefab.
    /// </summary>
    public void StartShieldParticleSystem()
    {
        if (this.ShieldActivateParticleSystem)
        {
            this.ShieldActivateParticleSystem.Play(true);
        }

        if (this.ShieldSustainedParticleSystem)
        {
            this.ShieldSustainedParticleSystem.Play(true);
        }

        this.ShieldParticlesPlaying = true;
    }

    /// <summary>
    /// Clearing the flag turns OnShieldsHit and OnShieldLevelIncrease into no-ops until the next
    /// start.
    /// </summary>
    public void StopShieldParticleSystem()
    {
        if (this.ShieldActivateParticleSystem)
        {
            this.ShieldActivateParticleSystem.Stop(true);
        }

        if (this.ShieldSustainedParticleSystem)
        {
            this.ShieldSustainedParticleSystem.Stop(true);
        }

        this.ShieldParticlesPlaying = false;
    }

    /// <summary>
    /// Does nothing unless the shield is playing and a hit pool exists.
    /// </summary>
    public void OnShieldsHit()
    {
        if (ShieldParticlesPlaying == true)
        {
            if (this.OnShieldHitParticleSystemPool != null)
            {
                var shieldHitObj = OnShieldHitParticleSystemPool.AllocateNewInstanceFromPool();
                // Always 10 units toward -z here. Flipping is expressed by the rotation on the
                // next line instead of by the sign of the offset.
                shieldHitObj.transform.position = new UnityEngine.Vector3(ShieldRootTransform.transform.position.x, ShieldRootTransform.transform.position.y, ShieldRootTransform.transform.position.z - 10);
                // A flipped mech turns the hit effect 180 degrees about Y.
                shieldHitObj.transform.rotation = UnityEngine.Quaternion.Euler(0, (FlipParticles ? 180 : 0), 0);
                // Parenting after the world pose is set keeps that pose while the effect follows
                // the shield root.
                shieldHitObj.transform.parent = ShieldRootTransform;
            }
        }
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame. The references are nulled right away, so the
    /// truthiness checks elsewhere skip them.
    /// </summary>
    private void CleanUp()
    {
        //cleanup the pool quietly
        if (this.OnShieldHitParticleSystemPool != null)
            this.OnShieldHitParticleSystemPool.DestroyPool();

        //and the default instances
        if (this.ShieldActivateParticleSystem != null)
        {
            UnityEngine.GameObject.Destroy(this.ShieldActivateParticleSystem.gameObject);
        }
        this.ShieldActivateParticleSystem = null;

        if (this.ShieldSustainedParticleSystem != null)
        {
            UnityEngine.GameObject.Destroy(this.ShieldSustainedParticleSystem.gameObject);
        }
        this.ShieldSustainedParticleSystem = null;

        if (this.ParticleMaterials != null)
        {
            for (int i = 0; i < ParticleMaterials.Count; ++i)
            {
                // Materials are Unity objects and are not freed with the GameObjects, so each one
                // is destroyed explicitly.
                UnityEngine.GameObject.Destroy(ParticleMaterials[i]);
            }
        }
    }
    #endregion //MechParticleController Implementation
}
