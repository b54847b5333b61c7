// Stand-in for the Unity player's frame loop (the Unity engine is not here): the player and the tests drive the game with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal const float FixedStep = 0.02f;
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingLevel;
        internal static AsyncOperation pendingLevelOp;
        static float fixedTime;

        // One frame in simulated time: Start for new behaviours, FixedUpdate steps, Update, coroutines, the animation step
        // (OnAnimatorMove on the behaviours beside an Animator), LateUpdate, OnGUI, then the deferred destroys and a requested
        // level switch.
        public static void RunFrame(float deltaTime = 1f / 30f)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            for (var frameDelta = Time.deltaTime; fixedTime + FixedStep <= Time.time; fixedTime += FixedStep)
            {
                Time.deltaTime = FixedStep;
                Send("FixedUpdate");
                Time.deltaTime = frameDelta;
            }
            Send("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && coroutines.Contains(c) && c.Ready()) Step(c);
            Send("OnAnimatorMove", c => c.GetComponent<Animator>() is Animator a && a.enabledSelf);
            Send("LateUpdate");
            Send("OnGUI");
            FlushDestroys();
            if (pendingLevel != null)
            {
                SwitchLevel(pendingLevel);
                pendingLevel = null;
                pendingLevelOp.isDone = true;
                pendingLevelOp.progress = 1f;
            }
        }

        // Like a new run of the player: every object is gone, with no OnDestroy (the game's singletons read that as quitting),
        // and the clock starts again.
        public static void Reset()
        {
            foreach (var go in GameObject.scene)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            GameObject.scene.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            pendingLevel = null;
            pendingLevelOp = null;
            Application.loadedLevelName = "";
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = fixedTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
        }

        // Active scene objects and their enabled components, as they are when the pass begins.
        static IEnumerable<Component> Live()
        {
            foreach (var go in GameObject.scene.ToArray())
                if (go.active)
                    foreach (var c in go.components.ToArray())
                        if (c.awoken && !c.destroyed && c.owner.active && (!(c is Behaviour b) || b.enabledSelf)) yield return c;
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var c in Live())
                    if (c is MonoBehaviour mb && !mb.started)
                    {
                        mb.started = any = true;
                        var m = Object.MethodOf(mb.GetType(), "Start");
                        if (m == null) continue;
                        if (m.ReturnType == typeof(IEnumerator)) { if (Invoke(m, mb) is IEnumerator e) StartCoroutine(mb, e, null); }
                        else Invoke(m, mb);
                    }
            }
        }

        static void Send(string message, Predicate<Component> where = null)
        {
            foreach (var c in Live())
                if (!(c is MonoBehaviour mb) || mb.started)
                {
                    var m = Object.MethodOf(c.GetType(), message);
                    if (m != null && !c.destroyed && (where == null || where(c))) Invoke(m, c);
                }
        }

        // Calls a message method; like Unity, an exception is logged and the frame goes on.
        internal static object Invoke(MethodInfo m, object target)
        {
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.active)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try { c.Step(); }
            catch (Exception e) { Debug.LogException(e); coroutines.Remove(c); }
        }

        internal static void StopCoroutines(Predicate<Coroutine> match) { coroutines.RemoveAll(match); }
        internal static void StopCoroutines(Component owner) { coroutines.RemoveAll(c => c.owner == (object)owner); }
        #endregion

        #region Destroy and levels
        internal static void FlushDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                var list = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (var o in list) Object.DestroyImmediate(o);
            }
        }

        internal static AsyncOperation RequestLevel(string name)
        {
            pendingLevel = name;
            return pendingLevelOp = new AsyncOperation();
        }

        // The scenes are gone: switching only renames the level and destroys the root objects not kept by DontDestroyOnLoad.
        internal static void SwitchLevel(string name)
        {
            Application.loadedLevelName = name;
            foreach (var go in GameObject.scene.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) go.DestroyNow();
        }
        #endregion
    }
}
