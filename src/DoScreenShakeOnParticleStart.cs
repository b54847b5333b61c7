/*
 * Watches the ParticleSystem on this object and, when its particle count rises above the stored
 * baseline while playing, shakes the enemy HUD and enemy view groups through ShakeManager, scaled
 * by ShakeSize. The baseline resets to zero whenever the system stops, so the first emission after
 * a restart always counts.
 */
using UnityEngine;

public class DoScreenShakeOnParticleStart : MonoBehaviour {
    public enum ShakeType
    {
        Small,
        Medium,
        Large
    }
    /// <summary>
    /// The countdown starts and is decremented in the same Update, so at 60 fps (deltaTime about
    /// 0.0167) the shake fires on the very frame new particles appear.
    /// </summary>
    private const float ShakeDelay = 0.01f;

    private float currentShakeDelay;
    private ParticleSystem ParentSystem;
    private int prevParticleCount;

    public ShakeType ShakeSize = ShakeType.Medium;
    private float HudShakeIntensity = 3f;
    private float HudShakeDecayPerSecond = 13f;
    private float CameraShakeIntensity = 3.5f;
    private float CameraShakeDecayPerSecond = 14f;

    void Start() {
        // Update dereferences this without a null check, so the object must carry a
        // ParticleSystem.
        ParentSystem = GetComponent<ParticleSystem>();
        prevParticleCount = 0;
        currentShakeDelay = 0f;
    }

    void Update() {
        if (ParentSystem.isPlaying) {
            // The baseline only ever rises while playing: counts going 10, then 3, then 8 trigger
            // nothing on the 8, because 8 does not exceed 10.
            if (ParentSystem.particleCount > prevParticleCount) {
                currentShakeDelay = ShakeDelay;
                prevParticleCount = ParentSystem.particleCount;
            }
        } 
        else {
            prevParticleCount = 0;
        }

        if (currentShakeDelay > 0f) {
            currentShakeDelay -= Time.deltaTime;
            if (currentShakeDelay <= 0f) {
                switch (ShakeSize) {
                    case ShakeType.Small:
                        ShakeManager.Instance.SetGroupShaking(ShakeManager.ShakeGroupID.EnemyMechHud, HudShakeIntensity, HudShakeDecayPerSecond);
                        // Small scales the camera shake to 2.975 intensity and 11.9 decay; the HUD
                        // shake is the same for all three sizes.
                        ShakeManager.Instance.SetGroupShaking(ShakeManager.ShakeGroupID.EnemyView, CameraShakeIntensity * 0.85f, CameraShakeDecayPerSecond * 0.85f);
                        break;
                    case ShakeType.Medium:
                        ShakeManager.Instance.SetGroupShaking(ShakeManager.ShakeGroupID.EnemyMechHud, HudShakeIntensity, HudShakeDecayPerSecond);
                        ShakeManager.Instance.SetGroupShaking(ShakeManager.ShakeGroupID.EnemyView, CameraShakeIntensity, CameraShakeDecayPerSecond);
                        break;
                    case ShakeType.Large:
                        ShakeManager.Instance.SetGroupShaking(ShakeManager.ShakeGroupID.EnemyMechHud, HudShakeIntensity, HudShakeDecayPerSecond);
                        // Large gives 4.025 intensity and 16.1 decay.
                        ShakeManager.Instance.SetGroupShaking(ShakeManager.ShakeGroupID.EnemyView, CameraShakeIntensity * 1.15f, CameraShakeDecayPerSecond * 1.15f);
                        break;
                }
                // Clearing the countdown here means each detected rise produces exactly one shake.
                currentShakeDelay = 0f;
            }

        }
    }

}
