/*
 * Base component for UI windows: Unity's OnEnable, OnDisable and Update forward to the virtual
 * Show, Hide and Logic hooks that subclasses override. Logic either counts frames in m_iCount or,
 * after InitTimeUpdate, calls timeUpdate once every m_fDelaty seconds and counts those ticks
 * instead. The count wraps to zero at m_iMaxCount. InitBase must run before m_pUIFunc or Clear is
 * used.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseObj : MonoBehaviour
{
	protected UIFunc m_pUIFunc;
	protected GameObject m_pObj;

	protected int m_iCount;
	private bool m_bTimeUpdateFlag;
	private float m_fTime = 0.3f;
	protected float m_fDelaty = 0.3f;
	protected int m_iMaxCount = 1000000;

	protected void InitBase ( GameObject pObj )
	{
		m_pObj = pObj;
		m_pUIFunc = new UIFunc (pObj);
	}

	void OnEnable ()
	{
		Show ();
	}

	void OnDisable ()
	{
		Hide ();
	}

	void Update ()
	{
		Logic ();
	}

	protected virtual void Show ()
	{
	}

	protected virtual void Hide ()
	{
	}

	protected virtual void Logic ()
	{
		if (m_bTimeUpdateFlag) {
			_timeUpdate ();
		} else {
			m_iCount++;
		}
		// With the default maximum of 1000000 the counter cycles instead of growing without bound;
		// setMaxCount(4) makes it run 0, 1, 2, 3, 0.
		if (m_iCount >= m_iMaxCount) {
			m_iCount = 0;
		}
	}

	protected void SetClose ()
	{
		
		GameObject pBtnClose = gameObject.transform.Find ("btnClose").gameObject;

		pBtnClose.GetComponent<Button> ().onClick.AddListener (() => {
			Global.pSoundManager.PlaySound ("Sound/btn-click");
			CloseWindow ();

		});
	}

	protected virtual void CloseWindow ()
	{
		GameObject.Destroy (this.gameObject);
	}

	protected void Clear ()
	{
		if (m_pObj != null) {
			GameObject.Destroy (m_pObj);
			m_pObj = null;
		}
	}

	private void _timeUpdate ()
	{
		m_fTime -= Time.deltaTime * 1f;
		if (m_fTime <= 0f) {
			timeUpdate ();
			// The timer is reset to the full delay rather than having the delay added, so a long
			// frame gives at most one tick and the overshoot is dropped.
			m_fTime = m_fDelaty;
			m_iCount++;
		}
	}

	protected virtual void timeUpdate ()
	{

	}

	protected void InitTimeUpdate ( float fDelaty )
	{
		m_fDelaty = fDelaty;
		m_fTime = fDelaty;
		m_iCount = 0;
		m_bTimeUpdateFlag = true;
	}

	protected void setMaxCount ( int iMaxCount )
	{
		m_iMaxCount = iMaxCount;
	}
}
