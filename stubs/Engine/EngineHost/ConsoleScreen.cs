// The host's screen and input, for a person and for tests: `show [path]` prints the active
// objects (`[N]` after a name that its active siblings repeat), `click PATH`, `press PATH` and
// `release PATH` (a click held between them), `type PATH TEXT`, `drag PATH X Y`, `wait SECONDS`,
// `quit`. In a PATH, NAME[N] is the N-th of those same-named siblings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EngineHost
{
    public static class ConsoleScreen
    {
        public static bool QuitRequested { get; private set; }

        /// <summary>Runs one command line on the frame loop's thread and returns what it prints.</summary>
        public static string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return string.Empty;
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            try
            {
                switch (words[0])
                {
                    case "show": return Show(rest);
                    case "click": return Click(rest);
                    case "press": return Press(rest);
                    case "release": return Release(rest);
                    case "type": return Type(rest);
                    case "drag": return Drag(rest);
                    case "wait":
                        Loop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                        return string.Empty;
                    case "quit":
                        QuitRequested = true;
                        return string.Empty;
                    default: return "unknown command: " + words[0] + "\n";
                }
            }
            catch (ArgumentException e) { return e.Message + "\n"; }
        }

        /// <summary>The active object at a path: a root name or any object's name, then child names;
        /// NAME[N] is the N-th active object of that name among its siblings, counting from 0.</summary>
        public static GameObject Resolve(string path)
        {
            GameObject go = Resolve(null, path);
            if (go == null) throw new ArgumentException("nothing active at " + path);
            return go;
        }

        private static GameObject Resolve(GameObject from, string path)
        {
            Match m = Regex.Match(path, @"\[(\d+)\](/|$)");
            if (!m.Success)
            {
                if (from == null) return GameObject.Find(path);
                Transform t = from.transform.FindExisting(path);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            GameObject first = Resolve(from, path.Substring(0, m.Index));
            if (first == null) return null;
            GameObject hit = Siblings(first).Where(g => g.name == first.name).ElementAtOrDefault(int.Parse(m.Groups[1].Value));
            string rest = path.Substring(m.Index + m.Length);
            return hit == null || rest.Length == 0 ? hit : Resolve(hit, rest);
        }

        /// <summary>The active objects beside this one (itself included): its parent's children, or the roots.</summary>
        private static IEnumerable<GameObject> Siblings(GameObject go)
        {
            Transform parent = go.transform.parent;
            if (parent == null) return Loop.Roots().Where(r => r.activeInHierarchy);
            return parent.m_Children.Where(t => !t.m_Destroyed && t.gameObject.m_ActiveSelf).Select(t => t.gameObject);
        }

        /// <summary>"[N]" after a name that repeats among its active siblings: its place among them.</summary>
        private static string Index(GameObject go)
        {
            List<GameObject> same = Siblings(go).Where(g => g.name == go.name).ToList();
            return same.Count > 1 ? "[" + same.IndexOf(go) + "]" : string.Empty;
        }

        public static string Show(string path)
        {
            var sb = new StringBuilder();
            if (path.Length > 0) Print(Resolve(path), 0, sb);
            else foreach (GameObject root in Loop.Roots()) if (root.activeInHierarchy) Print(root, 0, sb);
            return sb.ToString();
        }

        private static void Print(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name).Append(Index(go));
            foreach (Component c in go.m_Components)
            {
                switch (c)
                {
                    case InputField f: sb.Append(" [input \"").Append(f.text).Append("\"]"); break;
                    case Text t when t.text.Length > 0: sb.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"'); break;
                    case Toggle g: sb.Append(g.isOn ? " [on]" : " [off]"); break;
                    case Slider s: sb.Append(" [").Append(s.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']'); break;
                    case Image i when i.sprite != null: sb.Append(" <").Append(i.sprite.name).Append('>'); break;
                    case Button _: sb.Append(" [button]"); break;
                }
            }
            sb.Append('\n');
            foreach (Transform t in go.transform.m_Children.ToArray())
                if (!t.m_Destroyed && t.gameObject.m_ActiveSelf) Print(t.gameObject, depth + 1, sb);
        }

        private static PointerEventData Pointer(GameObject go, Vector2 at)
        {
            return new PointerEventData(EventSystem.current) { position = at, pressPosition = at, pointerPress = go };
        }

        private static void Raise<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) Loop.Guard(() => call(h));
                return;
            }
        }

        public static string Click(string path)
        {
            GameObject go = Resolve(path);
            if (!Enabled()) return "input is off\n";
            var data = Pointer(go, go.transform.position);
            Raise<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Raise<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Raise<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return string.Empty;
        }

        /// <summary>The pointer goes down on what is at PATH and stays down until release.</summary>
        public static string Press(string path)
        {
            GameObject go = Resolve(path);
            if (!Enabled()) return "input is off\n";
            var data = Pointer(go, go.transform.position);
            Raise<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            return string.Empty;
        }

        /// <summary>The pointer comes up over what is at PATH: up, then click.</summary>
        public static string Release(string path)
        {
            GameObject go = Resolve(path);
            var data = Pointer(go, go.transform.position);
            Raise<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Raise<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return string.Empty;
        }

        public static string Type(string args)
        {
            string[] p = args.Split(new[] { ' ' }, 2);
            InputField f = Resolve(p[0]).GetComponent<InputField>();
            f.text = p.Length > 1 ? p[1] : string.Empty;
            f.onEndEdit.Invoke(f.text);
            return string.Empty;
        }

        public static string Drag(string args)
        {
            string[] p = args.Split(' ');
            GameObject go = Resolve(p[0]);
            if (!Enabled()) return "input is off\n";
            var to = new Vector2(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
            Vector2 from = go.transform.position;
            var data = Pointer(go, from);
            data.pointerDrag = go;
            data.dragging = true;
            Raise<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Raise<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            Loop.Step();
            data.delta = to - from;
            data.position = to;
            Raise<IDragHandler>(go, h => h.OnDrag(data));
            Loop.Step();
            Raise<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Raise<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            return string.Empty;
        }

        /// <summary>Global.SetSystemEvent turns the EventSystem off to block input.</summary>
        private static bool Enabled()
        {
            GameObject es = GameObject.Find("EventSystem");
            EventSystem s = es == null ? null : es.GetComponent<EventSystem>();
            return s == null || s.enabled;
        }
    }
}
