// Stand-in for Unity's assets and media: Resources gives blank placeholders (a GameObject prefab
// named after the path carrying the scripts the start registered for that path; blank Sprite,
// Texture2D, AudioClip), WWW does a real HTTP GET or file read, sound, Animator, cameras and
// rendering keep their values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using EngineHost;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        // Untyped, Unity gives the main asset at the path; the code loads only its images this way,
        // whose main asset is the Texture2D.
        public static Object Load(string path) { return Load(path, typeof(Texture2D)); }
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            lock (s_Cache)
            {
                // A path with no asset still yields a placeholder here, so Load never returns
                // null, whereas Unity returns null for a missing path; a cached object that was
                // destroyed is replaced with a fresh one.
                if (!s_Cache.TryGetValue(key, out Object o) || o.m_Destroyed) s_Cache[key] = o = PrefabTable.Placeholder(path, type);
                return o;
            }
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(GameObject)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static void UnloadUnusedAssets() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true here, so yielding a ResourceRequest resumes at the coroutine's next step; in
        /// Unity an asynchronous load can take several frames to finish.
        /// </summary>
        public virtual bool isDone { get { return true; } }
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; }
        public Object asset { get; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = string.Empty;
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private readonly Task m_Task;
        private byte[] m_Bytes;

        public WWW(string url)
        {
            this.url = url;
            m_Task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://")) m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    else if (!url.Contains("://")) m_Bytes = File.ReadAllBytes(url);
                    else
                    {
                        HttpResponseMessage r = await s_Http.GetAsync(url);
                        if (!r.IsSuccessStatusCode) error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
                        m_Bytes = await r.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception e) { error = e.GetBaseException().Message; m_Bytes = new byte[0]; }
            });
        }
        public string url { get; }
        public bool isDone { get { return m_Task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get; private set; }
        public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }
        public void Dispose() { }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] m_Data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Empty: no pixels are copied, unlike Unity, which reads them from the active render
        /// target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        /// <summary>
        /// The bytes are kept as given, not decoded, and width and height stay unchanged; any
        /// non-empty array gives true, whereas Unity decodes PNG or JPG data, resizes the texture
        /// and returns false for data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) { m_Data = data ?? new byte[0]; return m_Data.Length > 0; }
        /// <summary>
        /// Returns the bytes from LoadImage unchanged rather than freshly encoded pixels as in
        /// Unity; the same holds for EncodeToJPG, whose quality argument is ignored.
        /// </summary>
        public byte[] EncodeToPNG() { return m_Data.Length > 0 ? m_Data : new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }; }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality) { return m_Data.Length > 0 ? m_Data : new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class Font : Object { }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class AudioClip : Object
    {
        /// <summary>
        /// A fixed one second for every clip, not the length of any sound as in Unity.
        /// </summary>
        public float length { get; internal set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float pitch { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public void SetInteger(string name, int value) { m_Values[name] = value; }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceCamera;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    /// <summary>An orthographic camera: orthographicSize world units are half the screen's height,
    /// its position is the screen's centre.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
        public RenderTexture targetTexture { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        private float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, p.z + c.z);
        }
        public void Render() { }
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>No Java VM here: the Android bridge's objects exist and their calls do nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        protected AndroidJavaObject() { }
        private static T Blank<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
        public T GetStatic<T>(string fieldName) { return Blank<T>(); }
        public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
