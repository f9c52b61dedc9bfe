/*
 * Declares two callback types: one receives a GameObject, the other takes no arguments.
 */
using UnityEngine;

namespace AssetBundles
{	
	public delegate void IsShowfuliDelegate(UnityEngine.GameObject obj);
	public delegate void LoadAssetBundleFinish();
}
