// The placeholders that stand in for the game's prefabs and art: which scripts sit on which
// prefab path (the start's table), and blank assets named after their path.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineHost
{
    public static class PrefabTable
    {
        private static readonly Dictionary<string, Type[]> s_Scripts = new Dictionary<string, Type[]>();
        private static readonly HashSet<string> s_Hidden = new HashSet<string>();

        /// <summary>The scripts a prefab path carries, as the prefab in the project would; a path
        /// below a prefab ("Prefab/LoginView/LiscenseView") names one of its children.</summary>
        public static void Register(string path, params Type[] scripts) { s_Scripts[path] = scripts; }

        /// <summary>A child the prefab holds inactive until the code shows it.</summary>
        public static void Hide(string path) { s_Hidden.Add(path); }

        internal static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                var go = new GameObject(name, false) { m_IsAsset = true };
                foreach (var entry in s_Scripts)
                {
                    if (entry.Key != path && !entry.Key.StartsWith(path + "/")) continue;
                    GameObject target = entry.Key == path ? go : go.transform.Find(entry.Key.Substring(path.Length + 1)).gameObject;
                    foreach (Type t in entry.Value) target.AddComponent(t);
                }
                foreach (string hidden in s_Hidden)
                    if (hidden.StartsWith(path + "/")) go.transform.Find(hidden.Substring(path.Length + 1)).gameObject.SetActive(false);
                return go;
            }
            if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D(2, 2) { name = name } };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(TextAsset)) return new TextAsset { name = name };
            if (typeof(Component).IsAssignableFrom(type)) return ((GameObject)Placeholder(path, typeof(GameObject))).GetComponent(type);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    /// <summary>Things that run over time on the frame loop (the tween stand-ins).</summary>
    public interface ITimed
    {
        /// <summary>Advances by one frame; false once finished.</summary>
        bool Advance(float deltaTime);
    }

    public static class Tweens
    {
        private static readonly List<ITimed> s_Running = new List<ITimed>();
        public static void Add(ITimed t) { s_Running.Add(t); }
        public static void Remove(ITimed t) { s_Running.Remove(t); }
        public static int Count { get { return s_Running.Count; } }
        internal static void Step()
        {
            foreach (ITimed t in s_Running.ToArray())
            {
                bool more = false;
                Loop.Guard(() => more = t.Advance(Time.deltaTime));
                if (!more) s_Running.Remove(t);
            }
        }
    }
}
