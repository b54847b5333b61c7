// Stand-in for UnityEngine's MonoBehaviour (the Unity engine is not here): the base of the game's scripts; runs coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            return EngineLoop.StartCoroutine(this, (IEnumerator)MethodOf(GetType(), methodName).Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(c => c.owner == (object)this && c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(c => c.owner == (object)this && c.routine == routine); }
    }
}
