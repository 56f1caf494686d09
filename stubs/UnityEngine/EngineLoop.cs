// Stand-in for the Unity engine's player loop: the scene's objects, the life cycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, found by name), coroutines,
// Invoke and the end-of-frame Destroy. Each frame is 1/60 s of game time. The player (player/)
// runs the frames; nothing here reads the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame advances game time by this fixed step, unlike Unity, where the length of a
        /// frame follows the real frame rate.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        /// <summary>Called once a frame after the behaviours' Update (the tween engine hooks in here).</summary>
        internal static event Action AfterUpdate;

        public static bool QuitRequested { get; set; }

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject r in roots.ToArray())
                foreach (GameObject go in Walk(r.transform)) yield return go;
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            if (t.gameObject.destroyed) yield break;
            yield return t.gameObject;
            foreach (Transform c in t.children.ToArray())
                foreach (GameObject go in Walk(c)) yield return go;
        }

        /// <summary>The scene's root objects, for the player's own look-ups.</summary>
        public static GameObject[] Roots() { return roots.ToArray(); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal static object CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
                object result = m.Invoke(mb, args);
                if (result is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            return null;
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                CallMessage(mb, "Awake", null);
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable", null);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.awoken) Awaken(c);
                else if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) CallMessage(mb, "OnEnable", null);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    foreach (Coroutine co in mb.coroutines.ToArray()) StopCoroutine(co);
                    if (mb.enabled) CallMessage(mb, "OnDisable", null);
                }
            }
        }

        internal static void DestroyComponent(Component c, bool disable)
        {
            if (c.destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
            // refuses and logs an error saying to destroy the GameObject instead.
            if (c is Transform)
            {
                c.gameObject.DestroyNow();
                return;
            }
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.coroutines.ToArray()) StopCoroutine(co);
                if (disable && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnDisable", null);
                if (mb.awoken) CallMessage(mb, "OnDestroy", null);
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void ScheduleDestroy(Object o, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.finished = true;
            running.Remove(co);
            if (co.owner != null) co.owner.coroutines.Remove(co);
        }

        /// <summary>Runs a coroutine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine co)
        {
            co.waitingFor = null;
            while (!co.finished && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    StopCoroutine(co);
                    return;
                }
                if (co.finished) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) co.resumeAt = Time.time + wr.waitTime;
                co.waitingFor = y ?? (object)NextFrame;
                return;
            }
            StopCoroutine(co);
        }

        static readonly object NextFrame = new object();

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            // No physics step runs, so WaitForFixedUpdate resumes in the next frame's ordinary
            // coroutine pass here, unlike Unity, which resumes it after FixedUpdate.
            if (w == NextFrame || w is WaitForFixedUpdate) return true;
            if (w is WaitForSeconds || w is WaitForSecondsRealtime) return Time.time >= co.resumeAt - 0.00001f;
            if (w is Coroutine other) return other.finished;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished || co.waitingFor == null) continue;
                if (co.owner == null || co.owner.destroyed) { StopCoroutine(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Exists(i => i.target == mb && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || Time.time < e.at - 0.00001f) continue;
                if (e.repeat > 0) e.at += e.repeat; else invokes.Remove(e);
                if (!e.target.destroyed) CallMessage(e.target, e.method, null);
            }
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>One frame: Start for new behaviours, Update, coroutines, Invoke, LateUpdate, end of frame.</summary>
        public static void RunFrame()
        {
            Time.Advance(FrameTime);
            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour mb in snapshot)
                if (!mb.started && Live(mb)) { mb.started = true; CallMessage(mb, "Start", null); }
            foreach (MonoBehaviour mb in snapshot)
                if (mb.started && Live(mb)) CallMessage(mb, "Update", null);
            AfterUpdate?.Invoke();
            ResumeCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour mb in snapshot)
                if (mb.started && Live(mb)) CallMessage(mb, "LateUpdate", null);
            ResumeCoroutines(true);
            Input.EndFrame();
            foreach (KeyValuePair<Object, float> d in pendingDestroy.ToArray())
            {
                if (Time.time + 0.00001f < d.Value) continue;
                pendingDestroy.Remove(d);
                if (!Object.IsNull(d.Key)) d.Key.DestroyNow();
            }
        }
    }
}
