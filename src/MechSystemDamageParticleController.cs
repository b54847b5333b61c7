/// <summary>
/// Holds two effects placed at a target area: a half-damage effect and a destroyed effect. Each is
/// started and stopped independently by repair and damage events.
/// </summary>
public class MechSystemDamageParticleController : UnityEngine.MonoBehaviour
{
    #region Properties
    
    /// <summary>
    /// An instance of the particle system for system half damage
    /// </summary>
    private UnityEngine.ParticleSystem SystemHalfDamageParticleSystem { get; set; }

    /// <summary>
    /// An instance of the particle system for system destroyed
    /// </summary>
    private UnityEngine.ParticleSystem SystemDestroyedParticleSystem { get; set; }

    /// <summary>
    /// A list of materials we need to clean up when all is said and done. This is because the damage shader
    /// we use has no built-in way to say how much color to subtract from the diffuse alpha map, so
    /// we need to instantiate a new image and subtract color from it...which in turn leaks materials
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.Material> ParticleMaterials { get; set; }

    #endregion //Properties

    #region MechParticleController Implementation
    /// <summary>
    /// Creates the system damage particle systems at the target area and stops them until they are needed
    /// </summary>
    public void InitSystemDamageParticleController(UnityEngine.Transform parentTransform, UnityEngine.Transform targetAreaTransform, bool flipParticles, UnityEngine.GameObject systemHalfDamageParticlePrefab, UnityEngine.GameObject systemDestroyedParticlePrefab)
    {
        //Clean up if necessary
        CleanUp();

        // A fresh list, because CleanUp has already destroyed the previous materials.
        this.ParticleMaterials = new System.Collections.Generic.List<UnityEngine.Material>();

        if (systemHalfDamageParticlePrefab != null)
        {
            var systemHalfDamageParticleObj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(systemHalfDamageParticlePrefab);
            // Parented first, then moved. Position is in world space, so the effect still lands
            // exactly on the target area whatever the parent is.
            systemHalfDamageParticleObj.transform.parent = parentTransform;
            systemHalfDamageParticleObj.transform.position = new UnityEngine.Vector3(targetAreaTransform.transform.position.x, targetAreaTransform.transform.position.y, targetAreaTransform.transform.position.z);
            this.SystemHalfDamageParticleSystem = systemHalfDamageParticleObj.GetComponent<UnityEngine.ParticleSystem>();
            // Kept stopped until OnSystemReachedHalfDamage starts it.
            this.SystemHalfDamageParticleSystem.Stop(true);

            GameUtils.ProcessParticlesForMech(this.SystemHalfDamageParticleSystem.transform, flipParticles, this.ParticleMaterials);
        }

        if (systemDestroyedParticlePrefab != null)
        {
            var systemDestroyedParticleObj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(systemDestroyedParticlePrefab);
            systemDestroyedParticleObj.transform.parent = parentTransform;
            systemDestroyedParticleObj.transform.position = new UnityEngine.Vector3(targetAreaTransform.transform.position.x, targetAreaTransform.transform.position.y, targetAreaTransform.transform.position.z);
            this.SystemDestroyedParticleSystem = systemDestroyedParticleObj.GetComponent<UnityEngine.ParticleSystem>();
            // Kept stopped until OnSystemDestroyed starts it.
            this.SystemDestroyedParticleSystem.Stop(true);

            GameUtils.ProcessParticlesForMech(this.SystemDestroyedParticleSystem.transform, flipParticles, this.ParticleMaterials);
        }
    }

    /// <summary>
    /// No-op when no half-damage prefab was given. Half-damage and destroyed effects can play at
    /// the same time, since neither stops the other.
    /// </summary>
    public void OnSystemReachedHalfDamage() 
    {
        if (this.SystemHalfDamageParticleSystem)
        {
            this.SystemHalfDamageParticleSystem.Play(true);
        }
    }

    /// <summary>
    /// Only stops emission. The instance stays alive for the next half-damage event.
    /// </summary>
    public void OnSystemRepairedFromHalfDamage()
    {
        if (this.SystemHalfDamageParticleSystem)
        {
            this.SystemHalfDamageParticleSystem.Stop(true);
        }
    }

    public void OnSystemDestroyed() 
    {
        if (this.SystemDestroyedParticleSystem)
        {
            this.SystemDestroyedParticleSystem.Play(true);
        }
    }

    /// <summary>
    /// Only stops emission. The instance stays alive for a later destruction.
    /// </summary>
    public void OnSystemRepairedFromDestroyed() 
    {
        if (this.SystemDestroyedParticleSystem)
        {
            this.SystemDestroyedParticleSystem.Stop(true);
        }
    }

    /// <summary>
    /// Destroys the instances and nulls the references, so the event handlers above become no-ops
    /// after a re-init.
    /// </summary>
    private void CleanUp()
    {
        if (this.SystemHalfDamageParticleSystem != null)
        {
            UnityEngine.GameObject.Destroy(this.SystemHalfDamageParticleSystem.gameObject);
        }
        this.SystemHalfDamageParticleSystem = null;

        if (this.SystemDestroyedParticleSystem != null)
        {
            UnityEngine.GameObject.Destroy(this.SystemDestroyedParticleSystem.gameObject);
        }
        this.SystemDestroyedParticleSystem = null;

        if (this.ParticleMaterials != null)
        {
            for (int i = 0; i < ParticleMaterials.Count; ++i)
            {
                UnityEngine.GameObject.Destroy(ParticleMaterials[i]);
            }
        }
    }

    #endregion //MechParticleController Implementation
}
