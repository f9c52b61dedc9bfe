/*
 * Plays a chained DOTween sequence in which AnimationFinish(tag) runs one step and its OnComplete
 * callback calls the next tag. Steps 1 and 2 turn the left tile edge-on and back showing the
 * picked card, and step 3 brings in the right tile and slides both apart. Update then waits before
 * step 4 fades them, shows the pick images found in pObj, unblocks clicks, reports to Global and
 * destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UECommon;

public class OnlyUpPickAnimation : MonoBehaviour
{
	protected GameObject m_pCenterImageLeft;//中央的左麻将
	protected GameObject m_pCenterImageRight;//中央的麻将
	protected GameObject m_pCenterTextTop;//中央的文字
    protected GameObject m_pPick1;
    protected GameObject m_pPick2;
	protected GameObject m_pPickImage1;
	protected GameObject m_pPickImage2;
	/// <summary>
	/// Tick stamp of a pending delayed step; 0 means nothing is waiting.
	/// </summary>
	private long iLastTimer = 0;
	private int iAnimationTag = -1;

	public void StartAnimation(GameObject pObj)
	{
		Global.SetSystemEvent(false);//禁止通用的点击事件
		iLastTimer = 0;
		iAnimationTag = -1;
		Init(pObj);
		AnimationFinish(1);
	}

	// Update is called once per frame
	void Update () {
		if(iLastTimer != 0)
		{
			// DateTime ticks are 100 ns, so 2,000,000 ticks is a 0.2 s pause after the slide in
			// step 3 ends.
			if(DateTime.Now.Ticks - iLastTimer >= 2000000)
			{
				iLastTimer = 0;
				AnimationFinish(iAnimationTag);
			}
		}
	}

	private void Init(GameObject pObj)
	{
		m_pCenterImageLeft = transform.Find("up_pick/up_left").gameObject;
		m_pCenterImageRight  = transform.Find("up_pick/up_right").gameObject;
		ImageUtils.ChangeImageFromFile(m_pCenterImageLeft, GlobalVariable.CardPath + "35");
		ImageUtils.ChangeImageFromFile(m_pCenterImageRight, GlobalVariable.CardPath + "35");
		m_pCenterTextTop = transform.Find("up_pick/show_text").gameObject;
		m_pCenterImageLeft.SetActive(false);
		m_pCenterImageRight.SetActive(false);
		m_pCenterTextTop.SetActive(false);
        if (pObj != null)
        {
            // The pick images come from the passed object, not from this one.
            m_pPickImage1 = pObj.transform.Find("pick/pick1").gameObject;
            m_pPickImage2 = pObj.transform.Find("pick/pick2").gameObject;
        }
	}

	private void AnimationFinish(int iTag)
	{
		switch(iTag)
		{
		case 1:
			m_pCenterTextTop.SetActive(true);
			m_pCenterImageLeft.SetActive(true);
			// Each half of the turn takes 0.5 s.
			m_pCenterImageLeft.transform.DOScaleX(0.01f,0.5f).OnComplete (() => {
				AnimationFinish(2);
			});
			break;
		case 2:
			if (MjManager.m_PickCard1 != null) {
				m_pCenterImageLeft.GetComponent<Image>().sprite=MjManager.m_PickCard1.pImage;
			}//显示中间的麻将牌
			m_pCenterImageLeft.transform.DOScaleX(1f,0.5f).OnComplete (() => {
				m_pCenterTextTop.SetActive(false);
				AnimationFinish(3);
			});
			break;
		case 3:
			m_pCenterImageRight.SetActive(true);
			if (MjManager.m_PickCard1 != null) {
				m_pCenterImageRight.GetComponent<Image>().sprite=MjManager.m_PickCard2.pImage;
			}//显示中间的麻将牌
			// The tiles move to local x of -60 and 60 over 1 s; only the right tile's tween starts
			// the wait for step 4.
			m_pCenterImageLeft.transform.DOLocalMoveX(-60,1f);
			m_pCenterImageRight.transform.DOLocalMoveX(60,1f).OnComplete (() => {
				iLastTimer = DateTime.Now.Ticks;
				iAnimationTag = 4;
			});
			break;
		case 4:
			m_pCenterImageRight.transform.GetComponent<Image>().DOFade(0f,1f);
			// Only the left tile's fade completion runs the final work.
			m_pCenterImageLeft.transform.GetComponent<Image>().DOFade(0f,1f).OnComplete (() => {
				Global.SetSystemEvent(true);
				if(Global.pDeskTopView!=null)
				{
					GameObject pCardDealTemp=Global.pDeskTopView.transform.Find("CardDeal").gameObject;
					pCardDealTemp.GetComponent<CanvasGroup>().alpha = 1;
				}
				m_pCenterImageLeft.SetActive(false);
				m_pCenterImageRight.SetActive(false);
				if(m_pPickImage1!= null)
				{
					m_pPickImage1.SetActive(true);
				}
				if(m_pPickImage2!= null)
				{
					m_pPickImage2.SetActive(true);
				}
				if (MjManager.m_PickCard1 != null) {
					m_pPickImage1.GetComponent<Image>().sprite=MjManager.m_PickCard1.pImage;
					m_pPickImage2.GetComponent<Image>().sprite=MjManager.m_PickCard2.pImage;
				}
				GameObject tempCardGUI1=m_pPickImage1.transform.Find("Image").gameObject;
				tempCardGUI1.SetActive(true);
				GameObject tempCardGUI2=m_pPickImage2.transform.Find("Image").gameObject;
				tempCardGUI2.SetActive(true);
				Global.pGlobal.AnimationFinish(1);
				// The instance destroys itself after its last step.
				Destroy(gameObject);
			});
			break;
	}
	}
}
