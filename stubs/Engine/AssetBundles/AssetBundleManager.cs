// Stand-in for the AssetBundles manager (AssetBundleManager, Utility). There is no hot-update
// server: bundle assets are served the way Resources serves its paths, as placeholders from
// EngineHost.PrefabTable under the key "bundle/asset" (a GameObject prefab named after the asset
// carrying the scripts registered for that key; a blank Sprite, Texture2D, ...). Loading needs no
// Initialize. Initialize makes the "AssetBundleManager" scene object and fetches the manifest from
// the source URL with WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public static class Utility
    {
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android: return "Android";
                case RuntimePlatform.IPhonePlayer: return "iOS";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor: return "Windows";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor: return "OSX";
                default: return "Linux";
            }
        }
    }

    public class AssetBundleManager : MonoBehaviour
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>Where bundles would be downloaded from: the source URL plus the platform folder.</summary>
        public static string BaseDownloadingURL { get; private set; }
        /// <summary>Bundles brought up to date by RefleshAssetAsync.</summary>
        public static readonly List<string> RefreshedBundles = new List<string>();

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (!absolutePath.EndsWith("/")) absolutePath += "/";
            BaseDownloadingURL = absolutePath + Utility.GetPlatformName() + "/";
        }

        public static string URLAntiCacheRandomizer(string url)
        {
            lock (s_Random) return url + "?" + s_Random.Next(0, int.MaxValue);
        }

        /// <summary>Null when no source URL is set.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            if (GameObject.Find("AssetBundleManager") == null)
            {
                var go = new GameObject("AssetBundleManager", typeof(AssetBundleManager));
                DontDestroyOnLoad(go);
            }
            if (BaseDownloadingURL == null)
            {
                Debug.LogError("AssetBundleManager: no source URL set; call SetSourceAssetBundleURL first.");
                return null;
            }
            return new AssetBundleLoadManifestOperation(URLAntiCacheRandomizer(BaseDownloadingURL + Utility.GetPlatformName()));
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            string path = assetBundleName + "/" + assetName;
            string key = type.Name + ":" + path;
            Object asset;
            lock (s_Assets)
            {
                if (!s_Assets.TryGetValue(key, out asset) || asset == null) s_Assets[key] = asset = PrefabTable.Placeholder(path, type);
            }
            return new AssetBundleLoadAssetOperation(asset);
        }

        /// <summary>
        /// Brings the named bundles up to date, one a frame, showing the progress on the slider and
        /// its info and percentage texts, then calls finish. finish is the game's own
        /// LoadAssetBundleFinish (declared in its code, so taken here as a Delegate).
        /// </summary>
        public static IEnumerator RefleshAssetAsync(string[] bundleNames, GameObject slider, GameObject info, GameObject percentage, Delegate finish)
        {
            for (int i = 0; i < bundleNames.Length; i++)
            {
                if (info != null) info.GetComponent<Text>().text = bundleNames[i];
                yield return null;
                if (!RefreshedBundles.Contains(bundleNames[i])) RefreshedBundles.Add(bundleNames[i]);
                float done = (i + 1) / (float)bundleNames.Length;
                if (slider != null) slider.GetComponent<Slider>().value = done;
                if (percentage != null) percentage.GetComponent<Text>().text = Mathf.RoundToInt(done * 100) + "%";
            }
            if (finish == null) yield break;
            try { finish.DynamicInvoke(); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
