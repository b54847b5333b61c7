/*
 * Each frame, fetches the ParticleSystem on this object if not yet found and latches a flag once
 * the system is seen playing, after which it polls IsAlive instead.
 */
using UnityEngine;

public class DestroyParticleGOWhenDone : MonoBehaviour {

    private ParticleSystem particleSystemToDestroy;
    private bool ParticleStartedPlaying;

    void Update() {
        if (particleSystemToDestroy == null) {
            particleSystemToDestroy = GetComponent<ParticleSystem>();
        }
        if (particleSystemToDestroy) {
            if (ParticleStartedPlaying) {
                if (particleSystemToDestroy.IsAlive()) {

                } 
                else {
                }
            } 
            else {
                // Stays false until the first frame the system reports playing, so a system that
                // has not started yet is never checked for liveness.
                ParticleStartedPlaying = particleSystemToDestroy.isPlaying;
            }
        }
    }

}
