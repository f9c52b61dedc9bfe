/*
 * Entry points a global object exposes: the network sender, login flows, hot-update progress
 * wiring and a card color change.
 */
using UnityEngine;

public interface IGlobal
{
	void AnimationFinish( int iPickType );

	INetOpt getNetOpt();
	void SetLoginView( bool bClose );
    void weixinLogin();
    void guestlogin();
    void reCheckGuestLogin();
    void EnableHotUpdate(GameObject pSlider, GameObject pInfo, GameObject pPercentage, AssetBundles.LoadAssetBundleFinish func);
    void ChangeCardColor();
}
