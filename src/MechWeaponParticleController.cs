/// <summary>
/// Pools fire-cone copies of OnFireParticleSystem. It tracks charged cones in order so that each
/// fired shot releases the cone charged earliest.
/// </summary>
public class MechWeaponParticleController : UnityEngine.MonoBehaviour
{
    #region Properties

    private EventManager EventManager {get; set;}

    /// <summary>
    /// Ref to the weapon definition this pool is building particles for
    /// </summary>
    private WeaponSubsystemDefinition WeaponDefinition { get; set; }

    /// <summary>
    /// Ref to the OnFire particle system which is the instantiated object in the mech object that contains emitters
    /// for shots.
    /// </summary>
    public UnityEngine.ParticleSystem OnFireParticleSystem;

    /// <summary>
    /// Since we're processing the material to work with the damage shader and use the material as the base
    /// color for the instance, we need to keep track of the material instances we create so that we can
    /// clean them up when this controller is cleaned up
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.Material> ParticleMaterials { get; set; }


    /// <summary>
    /// Since we can't pull from the pool based on when the projectiles are destroyed, we need to track which ones are being pulled off
    /// of the pool as they're being fired so that we pull out the same ones in the same order.
    /// 
    /// This list should never pull out a pooled object that has been returned to the pool
    /// </summary>
    private System.Collections.Generic.Queue<UnityEngine.GameObject> CurrentlyPlayingParticleInstances { get; set; }

    /// <summary>
    /// Ref to the mech manager since the particles manager needs to add mech-attached object like this to
    /// the world view
    /// </summary>
    private WorldMechManager ParentMechManager { get; set; }

    /// <summary>
    /// Our instanced version of the pool...let's us allocate and return fire cone objects from a pool so that we don't create
    /// rapid objects every time the player fires. Fire cones are only pool allocated when charging, but active slugs on screen
    /// can get pretty numerous.
    /// </summary>
    private ParticleSystemPool OnFireParticleSystemPool { get; set; }
    #endregion //Properties

    #region Weapon Particle Controller Implementation
    
    /// <summary>
    /// Create all the needed materials and particle systems for the given mech to handle all the particle systems
    /// </summary>
    public void InitWeaponParticleController(WeaponSubsystemDefinition weaponDef, bool flipParticles, WorldMechManager parentMechManager)
    {
        //Some weapon particle controllers don't have OnFire particles defined (like pt laser)
        if (OnFireParticleSystem == null)
            return;

        // Checked only after the OnFireParticleSystem test, so a null definition on a weapon
        // without that system returns silently.
        if (weaponDef == null)
            throw new System.ArgumentNullException("weaponDef");

        // Destroys any pool from an earlier init before replacing it.
        CleanUp();

        this.WeaponDefinition = weaponDef;
        this.ParentMechManager = parentMechManager;

        //init the current particle instances queue
        CurrentlyPlayingParticleInstances = new System.Collections.Generic.Queue<UnityEngine.GameObject>();

        //init the fire cone pool & such based on the def
        this.OnFireParticleSystemPool = new ParticleSystemPool();
        // The scene's own OnFireParticleSystem object is the pool template. A NumberOfShots.MaxVal
        // of 4 passes 12 and 4.
        this.OnFireParticleSystemPool.InitPool(this.OnFireParticleSystem.gameObject,
            " Weapon Fire Particle Pool - " + weaponDef.WeaponSystemName,
            weaponDef.NumberOfShots.MaxVal * 3, //Tripled since the shots arc slowly off the barrel, so we need to give ourselves some extra leeway
            weaponDef.NumberOfShots.MaxVal); 
    }

    void Update()
    {
        if (this.OnFireParticleSystemPool != null)
            this.OnFireParticleSystemPool.Update();
    }

    /// <summary>
    /// Tears down the pool with the component so pooled cones do not outlive it.
    /// </summary>
    void OnDestroy()
    {
        CleanUp();
    }

    private void CleanUp()
    {
        //cleanup the pool quietly
        if (this.OnFireParticleSystemPool != null)
            this.OnFireParticleSystemPool.DestroyPool();
        this.OnFireParticleSystemPool = null;

        if (this.ParticleMaterials != null)
        {
            for (int i = 0; i < ParticleMaterials.Count; ++i)
            {
                UnityEngine.GameObject.Destroy(ParticleMaterials[i]);
            }
        }
        this.ParticleMaterials = null;
    }

    /// <summary>
    /// Query the object pool for an object for use and move it into place on the mech
    /// </summary>
    public void OnMechWeaponChargingShot()
    {
        // Needs a completed init. If OnFireParticleSystem was null at init time, the pool is null
        // here.
        var fireConeObj = this.OnFireParticleSystemPool.AllocateNewInstanceFromPool();
        // Copies the template's local pose under the same parent, so the cone starts exactly where
        // the template sits on the mech.
        fireConeObj.transform.parent = this.OnFireParticleSystem.transform.parent;
        fireConeObj.transform.localPosition = this.OnFireParticleSystem.transform.localPosition;
        fireConeObj.transform.localRotation = this.OnFireParticleSystem.transform.localRotation;

        // Every charge must be matched by one fire. Otherwise cones accumulate, or Dequeue throws
        // on an empty queue.
        CurrentlyPlayingParticleInstances.Enqueue(fireConeObj);
    }

    /// <summary>
    /// Play the fire cone, allowing it to move off the mech.
    /// </summary>
    public void OnMechWeaponFiresShot()
    {
        // First in, first out: the earliest charged cone is the one released.
        var fireConeObj = CurrentlyPlayingParticleInstances.Dequeue();

        //Move the cone to where the flash currently is (put it in world view instead of on the mech)
        var fireConeWorldPos = this.ParentMechManager.MechWorldPos - new UnityEngine.Vector2(this.ParentMechManager.transform.position.x - fireConeObj.transform.position.x, this.ParentMechManager.transform.position.y - fireConeObj.transform.position.y);

        //Now you can fire it off
        ParentMechManager.AddObjectToMechWorldView(fireConeObj, fireConeWorldPos);
    }
    #endregion //Weapon Particle Controller Implementation
}
