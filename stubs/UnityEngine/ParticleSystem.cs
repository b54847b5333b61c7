// Stand-in for UnityEngine's ParticleSystem (the Unity engine is not here): keeps its play state and settings and
// simulates nothing, so it never holds particles; IsAlive means playing or paused. "withChildren" also reaches the
// particle systems on the child objects.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Play, Stop and Pause set only two flags on this system and, with withChildren, on the
    /// systems of every descendant object.
    /// </summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public float size;
            public Color32 color;
            public uint randomSeed;
        }

        bool paused;

        public bool playOnAwake = true;
        public float startSize = 1f;

        public bool isPlaying { get; private set; }
        public int particleCount { get { return 0; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) { ps.isPlaying = true; ps.paused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var ps in Systems(withChildren)) { ps.isPlaying = false; ps.paused = false; } }
        public void Pause(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.isPlaying) { ps.isPlaying = false; ps.paused = true; } }
        public void Clear() { }
        public void Clear(bool withChildren) { }

        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) if (ps.isPlaying || ps.paused) return true;
            return false;
        }

        /// <summary>
        /// Unity copies the live particles into the array and returns their count; here the array
        /// is left untouched and the count is always 0.
        /// </summary>
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            yield return this;
            if (!withChildren) yield break;
            var pending = new Stack<Transform>();
            pending.Push(transform);
            while (pending.Count > 0)
            {
                Transform t = pending.Pop();
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform child = t.GetChild(i);
                    foreach (var ps in child.gameObject.GetComponents<ParticleSystem>()) yield return ps;
                    pending.Push(child);
                }
            }
        }
    }
}
