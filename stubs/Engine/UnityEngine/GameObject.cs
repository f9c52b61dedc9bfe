// Stand-in for Unity's GameObject: name, tag, active flag, components. GetComponent adds a
// missing component (the prefab carries what the code asks for); Find sees only what exists.
using System;
using System.Collections.Generic;
using System.Linq;
using EngineHost;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        private readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform unless
            // one is asked for.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (register) Loop.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform p = m_Transform.m_Parent;
                return p == null ? !m_IsAsset && Loop.IsRoot(this) : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Loop.ActivateTree(this);
            else if (was && !now) Loop.DeactivateTree(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Component c = Existing(type);
            // Abstract, interface and non-Component types still give null when absent; any other
            // missing type is added and returned, where Unity returns null.
            if (c != null || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return c;
            return AddComponent(type);
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (!IsNull(c) && c.GetType().Name == type) return c;
            return null;
        }
        internal Component Existing(Type type)
        {
            foreach (Component c in m_Components) if (!IsNull(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => !IsNull(c)).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        private static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.m_ActiveSelf) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform t in go.transform.m_Children.ToArray()) if (!IsNull(t)) Collect(t.gameObject, inactive, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var r = (RequireComponent)a;
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && Existing(t) == null) AddComponent(t);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (activeInHierarchy) Loop.Awaken(c);
            return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (IsNull(c) || !(c is MonoBehaviour)) continue;
                found |= Messages.Send(c, methodName, value);
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Loop.Roots())
            {
                if (!root.activeInHierarchy) continue;
                GameObject hit = Search(root, parts);
                if (hit != null) return hit;
            }
            return null;
        }
        private static GameObject Search(GameObject go, string[] parts)
        {
            if (go.name == parts[0])
            {
                Transform t = go.transform.FindExisting(string.Join("/", parts.Skip(1)));
                if (parts.Length == 1) return go;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            foreach (Transform c in go.transform.m_Children.ToArray())
            {
                if (IsNull(c) || !c.gameObject.m_ActiveSelf) continue;
                GameObject hit = Search(c.gameObject, parts);
                if (hit != null) return hit;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag nobody uses simply matches nothing here, whereas Unity throws for a tag not
            // defined in the project.
            return Loop.AllSceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
