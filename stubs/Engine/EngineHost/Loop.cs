// The frame loop of the engine stand-in: what Unity's player loop does for the game's scripts.
// Awake/OnEnable on activation, Start before the first Update, Update and coroutines every
// frame, FixedUpdate on a fixed step, Destroy at the end of the frame, OnDisable/OnDestroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineHost
{
    public static class Loop
    {
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> s_MainThread = new List<Action>();
        private static float s_FixedAccum;

        /// <summary>Frames per second the loop aims at when it runs on its own.</summary>
        public static int FrameRate = 60;
        public static int FrameCount { get; private set; }
        /// <summary>Exceptions the game's scripts threw, as Unity would log them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Register(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void Unregister(GameObject go) { s_Roots.Remove(go); }
        internal static bool IsRoot(GameObject go) { return s_Roots.Contains(go); }
        public static IEnumerable<GameObject> Roots() { return s_Roots.Where(g => !g.m_Destroyed).ToArray(); }
        public static IEnumerable<GameObject> AllSceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject r in Roots()) if (!r.m_IsAsset) AddTree(r, list);
            return list;
        }
        private static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.m_Children.ToArray()) if (!t.m_Destroyed) AddTree(t.gameObject, list);
        }

        /// <summary>Runs an action on the frame loop's thread before the next frame.</summary>
        public static void Post(Action a) { lock (s_MainThread) s_MainThread.Add(a); }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Awoken) return;
            mb.m_Awoken = true;
            Messages.Send(mb, "Awake", null);
            if (mb.enabledState && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnEnable", null);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
                if (!mb.m_Awoken) Awaken(mb);
                else if (mb.enabledState) Messages.Send(mb, "OnEnable", null);
            }
            foreach (Transform t in go.transform.m_Children.ToArray())
                if (!t.m_Destroyed && t.gameObject.m_ActiveSelf) ActivateTree(t.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed || !mb.m_Awoken) continue;
                mb.m_Coroutines.Clear();
                if (mb.enabledState) Messages.Send(mb, "OnDisable", null);
            }
            foreach (Transform t in go.transform.m_Children.ToArray())
                if (!t.m_Destroyed && t.gameObject.m_ActiveSelf) DeactivateTree(t.gameObject);
        }

        internal static void ScheduleDestroy(Object o, float delay) { s_Destroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                MarkDestroyed(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                s_Roots.Remove(go);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.enabledState && c.gameObject.activeInHierarchy) Messages.Send(mb, "OnDisable", null);
                    Messages.Send(mb, "OnDestroy", null);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform t in go.transform.m_Children.ToArray()) if (!t.m_Destroyed) MarkDestroyed(t.gameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken) Messages.Send(mb, "OnDestroy", null);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb && !c.m_Destroyed && mb.enabledState && mb.m_Awoken) list.Add(mb);
            }
            return list;
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, destroys.</summary>
        public static void Step()
        {
            Action[] posted;
            lock (s_MainThread) { posted = s_MainThread.ToArray(); s_MainThread.Clear(); }
            foreach (Action a in posted) Guard(a);

            Time.Advance();
            FrameCount++;
            // Scripts that appear while Start runs get their Start in the same frame, as in Unity.
            List<MonoBehaviour> all = ActiveBehaviours();
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> fresh = all.FindAll(mb => !mb.m_Started && mb.isActiveAndEnabled);
                if (fresh.Count == 0) break;
                foreach (MonoBehaviour mb in fresh)
                {
                    if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    Messages.Send(mb, "Start", null);
                }
                all = ActiveBehaviours();
            }
            s_FixedAccum += Time.deltaTime;
            // At most five fixed steps run per frame and any backlog above one step is dropped,
            // whereas Unity bounds catch-up through Time.maximumDeltaTime.
            for (int i = 0; s_FixedAccum >= Time.fixedDeltaTime && i < 5; i++)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in all) if (mb.isActiveAndEnabled) Messages.Send(mb, "FixedUpdate", null);
            }
            if (s_FixedAccum > Time.fixedDeltaTime) s_FixedAccum = 0;
            foreach (MonoBehaviour mb in all) if (mb.m_Started && mb.isActiveAndEnabled) Messages.Send(mb, "Update", null);
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_Destroyed) continue;
                // Only behaviours that were enabled when the list was built step their coroutines,
                // so disabling a component pauses them here, while Unity keeps them running until
                // the object is deactivated or the component destroyed.
                foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Step();
            }
            Tweens.Step();
            foreach (MonoBehaviour mb in all) if (mb.m_Started && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate", null);

            foreach (var d in s_Destroy.ToArray())
            {
                if (d.Value > Time.time) continue;
                s_Destroy.Remove(d);
                DestroyNow(d.Key);
            }
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Runs frames at the frame rate for the given real time.</summary>
        public static void Run(float seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            do { Frame(); } while (DateTime.Now < end);
        }

        /// <summary>Runs frames until the condition holds or the time is up; tells which.</summary>
        public static bool RunUntil(Func<bool> done, float seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Frame();
                if (done()) return true;
            }
            return done();
        }

        private static void Frame()
        {
            DateTime start = DateTime.Now;
            Step();
            int left = 1000 / FrameRate - (int)(DateTime.Now - start).TotalMilliseconds;
            if (left > 0) Thread.Sleep(left);
        }
    }

    /// <summary>Unity's messages: methods found by name, public or not, and called by reflection.</summary>
    public static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> s_Cache = new Dictionary<string, MethodInfo>();

        private static MethodInfo Find(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
            if (s_Cache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (c.Name != name) continue;
                    int n = c.GetParameters().Length;
                    if (n == 0 || n == 1 && (arg == null || c.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) { m = c; break; }
                }
            }
            s_Cache[key] = m;
            return m;
        }

        /// <summary>Calls the message when the component has it; tells whether it had.</summary>
        public static bool Send(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name, arg);
            if (m == null) return false;
            Loop.Guard(() => Invoke(c, m, arg));
            return true;
        }

        private static object Invoke(Component c, MethodInfo m, object arg)
        {
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                object r = m.Invoke(c, args);
                if (r is System.Collections.IEnumerator e && c is MonoBehaviour mb && m.Name == "Start") mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
