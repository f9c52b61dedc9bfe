// Stand-in for Unity's UnityEngine.Object: names, Unity's null rule (a destroyed object equals
// null), Instantiate as a deep copy of a hierarchy, Destroy at the end of the frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using EngineHost;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        private static int s_NextId = 1;
        private readonly int m_Id = s_NextId++;
        internal bool m_Destroyed;
        private string m_Name = string.Empty;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return m_Id; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, false, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, position, rotation);
        }
        public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null, null); }

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a Component, such as a ScriptableObject,
            // comes back as the same instance here. Unity returns a new copy of it.
            if (src == null) return original;
            GameObject copy = Prefabs.DeepCopy(src, parent, worldStays);
            if (pos.HasValue) copy.transform.position = pos.Value;
            if (rot.HasValue) copy.transform.rotation = rot.Value;
            Loop.ActivateTree(copy);
            if (original is Component c) return copy.GetComponent(c.GetType());
            return copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Loop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is never read here. Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            Loop.DestroyNow(obj);
        }
        /// <summary>
        /// Does nothing here, while Unity keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    /// <summary>Unity's serialization rules, as far as a copy of a hierarchy needs them.</summary>
    internal static class Prefabs
    {
        public static GameObject DeepCopy(GameObject src, Transform parent, bool worldStays)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            copy.transform.m_Parent = null;
            Loop.Register(copy);
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            foreach (var pair in map)
            {
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalScale = st.m_LocalScale;
            t.m_LocalRotation = st.m_LocalRotation;
            if (st is RectTransform sr && t is RectTransform r) r.CopyRect(sr);
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || Object.IsNull(c)) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                CopyFields(c, nc);
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_Children)
            {
                if (Object.IsNull(child)) continue;
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.m_Parent = t;
                t.m_Children.Add(cc.transform);
            }
            return go;
        }

        private static bool Serialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly && !engineType) return false;
            if (engineType) return true;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static void CopyFields(Component from, Component to)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (!Serialized(f, engine)) continue;
                object v = f.GetValue(from);
                if (v is Events.UnityEventBase) continue;      // runtime listeners are not copied
                if (engine && v is ICloneableState cs) v = cs.CloneState();
                // Non-engine values such as lists, arrays or plain serializable classes are
                // assigned by reference, so the copy and the original share them. Unity gives the
                // copy its own deserialized values.
                f.SetValue(to, v);
            }
            to.enabledState = from.enabledState;
        }

        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.IsInitOnly || f.IsStatic) continue;
                // Only fields that hold an Object directly are redirected to the copy. References
                // inside arrays or lists still point into the original, unlike Unity, which remaps
                // those too.
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
            }
        }
    }

    /// <summary>Engine values that a copy must not share with its original.</summary>
    internal interface ICloneableState { object CloneState(); }
}
