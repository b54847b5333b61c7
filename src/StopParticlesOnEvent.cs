/*
 * At start it looks for a UIParticleSystem, first on this GameObject and then on the first direct
 * child that has one. It stops that system on each event. If none is found, events are ignored.
 */
using UnityEngine;

/* Stops a parent Unity GUI Particle system with an event, if none exists, cache one though a childs
 * */
public class StopParticlesOnEvent : UnityEventResponderBehaviourBase
{
    private UIParticleSystem ParticleSystem;

    protected override void OnImplStart() 
    {
        ParticleSystem = GetComponent<UIParticleSystem>();

        if(ParticleSystem == null)
        {
            // Only direct children are searched, in index order, and the loop stops at the first
            // hit. Grandchildren are never checked.
            if(transform.childCount > 0)
            {
                for(int i = 0; i < transform.childCount; ++i)
                {
                    ParticleSystem = transform.GetChild(i).GetComponent<UIParticleSystem>();

                    if(ParticleSystem)
                    {
                        break;
                    }
                }
            }
        }
    }
    protected override void OnImplEventTriggered(TorneroEventBase e) 
    {
        if (ParticleSystem != null)
        {
            ParticleSystem.StopParticleSystem();
        }
    }
    protected override void OnImplUpdate() { }
    protected override void OnImplDestroy() { }
}
