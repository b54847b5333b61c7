// Stand-in for UnityEngine's Animator (the Unity engine is not here): no state machine runs; parameters are stored (a set
// trigger reads as a true bool), the current state of each layer is the one the prefab's data holds, transitions read as
// the default (hash 0), and root motion is whatever is set.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
    }

    public struct AnimatorTransitionInfo
    {
        public int nameHash { get; }
    }

    public class Animator : Behaviour
    {
        // Made on first use, so that a clone of an unused prefab gets its own.
        Dictionary<string, bool> bools;
        Dictionary<string, float> floats;

        // The current state of each layer, by full name ("Movement Layer.Idle"): the controllers are gone, the rig prefab sets it.
        [SerializeField] string[] layerStates = { };

        public int layerCount { get { return layerStates.Length; } }
        public Vector3 deltaPosition { get; set; }

        public void SetBool(string name, bool value) { (bools ??= new Dictionary<string, bool>())[name] = value; }
        public bool GetBool(string name) { bool v; return bools != null && bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { (floats ??= new Dictionary<string, float>())[name] = value; }
        public float GetFloat(string name) { float v; return floats != null && floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTrigger(string name) { SetBool(name, true); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = StringToHash(layerStates[layerIndex]) }; }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

        // CRC-32 of the UTF-8 name, as a signed int: the same name always gives the same hash.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }
    }
}
