/*
 * Lets other code subscribe to a callback that fires whenever the ParticleSystem on this object
 * gains particles while playing; the count resets to zero on stop, so the first emission after a
 * restart fires.
 */
using UnityEngine;

public class ParticleLoopStartCallback : MonoBehaviour {

    public delegate void OnParticleLoopStart();

    private OnParticleLoopStart OnParticleLoopDelegate;

    private ParticleSystem ParentParticleSystem;

    private int priviousNumParticles;

    public void AddDelegate(OnParticleLoopStart newDelegate) {
        OnParticleLoopDelegate += newDelegate;
    }
    public void RemoveDelegate(OnParticleLoopStart newDelegate) {
        OnParticleLoopDelegate -= newDelegate;
    }

    void Awake() {
        ParentParticleSystem = GetComponent<ParticleSystem>();
    }

    void Update() {
        if (ParentParticleSystem.isPlaying) {
            if (ParentParticleSystem.particleCount > priviousNumParticles && OnParticleLoopDelegate != null) {
                OnParticleLoopDelegate();
            }
            // The baseline follows every frame's count, so any rise from one frame to the next
            // invokes the callback, not only the start of a loop.
            priviousNumParticles = ParentParticleSystem.particleCount;
        } 
        else {
            priviousNumParticles = 0;
        }
    }

}
