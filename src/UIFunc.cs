/*
 * Wraps a root GameObject to wire its named child buttons and toggles. Each listener plays the
 * click sound and then calls the callback if one was given. Children are found by path under the
 * root, and the callbacks take no arguments, so a toggle callback is not told the new state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIFunc
{
	public delegate void CallBack ();
	
	public delegate void ToggleCallBack ();

	private GameObject m_pObj;

	public UIFunc ( GameObject pObj )
	{
		m_pObj = pObj;
	}
	
	public GameObject AddBtnCallBack ( string strName, CallBack deleCallBack )
	{
		GameObject pBtn = m_pObj.transform.Find (strName).gameObject;
		pBtn.GetComponent<Button> ().onClick.AddListener (() => {
			Global.pSoundManager.PlaySound ("Sound/btn-click");
			
			if (deleCallBack != null) {
				deleCallBack ();
			}
		});
		return pBtn;
	}
	
	public void AddToggleCallBack ( string strName, ToggleCallBack deleToggleCallBack )
	{
		GameObject pToggle = m_pObj.transform.Find (strName).gameObject;
		Toggle pObjToggle = pToggle.GetComponent<Toggle>();
		
		pObjToggle.onValueChanged.AddListener ((bool bFlag) => {
			Global.pSoundManager.PlaySound ("Sound/btn-click");
			
			if (deleToggleCallBack != null) {
				deleToggleCallBack ();
			}
		});
	}
	
	public void SetToggleEnable ( string strName, bool bFlag )
	{
		Transform pObjTran = m_pObj.transform.Find (strName);
		// Disabling the Toggle component stops it from reacting to input without hiding it.
		pObjTran.GetComponent<Toggle> ().enabled = bFlag;
	}
}
