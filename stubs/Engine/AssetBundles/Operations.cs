// Stand-in for the AssetBundles load operations: IEnumerators a coroutine waits on until IsDone.
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public abstract bool IsDone();
    }

    /// <summary>The manifest fetched from the bundle server; error is set when that failed.</summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        private readonly WWW m_Www;
        internal AssetBundleLoadManifestOperation(string url) { m_Www = new WWW(url); }
        public string error { get { return m_Www.isDone ? m_Www.error : null; } }
        public override bool IsDone() { return m_Www.isDone; }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        private readonly Object m_Asset;
        internal AssetBundleLoadAssetOperation(Object asset) { m_Asset = asset; }
        public T GetAsset<T>() where T : Object { return m_Asset as T; }
        public override bool IsDone() { return true; }
    }
}
