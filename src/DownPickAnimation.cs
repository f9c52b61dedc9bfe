/*
 * Plays a one-shot overlay that shows, for four seats, the two picked card images with their
 * counts and bonus labels, then removes itself. StartEndAnimation sets the global busy flag, turns
 * off system events, fills the panel through Init and starts step 1, a one-second fade-in. When
 * the fade-in ends, a 0.6-second wait in Update triggers step 2, a one-second fade-out. Its
 * completion restores the CardDeal alpha, turns system events back on, clears the flag, notifies
 * Global and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DownPickAnimation : MonoBehaviour
{
	GameObject m_UpPanel;
	long iLastTimer = 0;
	int iAnimationTag = -1;

	void StartEndAnimation()
	{
		GlobalVariable.m_bDownPickAnimationStatus = true;
		Global.SetSystemEvent(false);
		iLastTimer = 0;
		iAnimationTag = -1;
		Init();
		AnimationFinish(1);
	}

	void Update()
	{
		if (iLastTimer != 0)
		{
			// 6,000,000 ticks is 0.6 seconds. The timer is cleared before the call, so step 2 is
			// started once.
			if (System.DateTime.Now.Ticks - iLastTimer >= 6000000)
			{
				iLastTimer = 0;
				AnimationFinish(iAnimationTag);
			}
		}
	}

	void Init()
	{
		m_UpPanel = gameObject.transform.Find("down_pick/up_Panel").gameObject;
		m_UpPanel.SetActive(false);
		for (int i = 0; i < 4; i++)
		{
			// The panel slot index i is turned into the index used for that seat in
			// TurnJing.turnJing.
			int iArrayId = PlayerDirection.ConverPlayer(i);
			if (MjManager.m_PickCard1 != null)
			{
				gameObject.transform.Find("down_pick/up_Panel/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
				gameObject.transform.Find("down_pick/up_Panel/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
				gameObject.transform.Find("down_pick/up_Panel/" + i + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[iArrayId].up;
				gameObject.transform.Find("down_pick/up_Panel/" + i + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[iArrayId].upVice;
				// Unearned bonus labels are set to an empty string, so the slot shows nothing
				// rather than text left from the prefab.
				if (!TurnJing.turnJing[iArrayId].upOverload)
				{
					gameObject.transform.Find("down_pick/up_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = "";
				}
				else
				{
					gameObject.transform.Find("down_pick/up_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
				}
				if (TurnJing.turnJing[iArrayId].upBroke == 0)
				{
					gameObject.transform.Find("down_pick/up_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = "";
				}
				else
				{
					gameObject.transform.Find("down_pick/up_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[iArrayId].upBroke;
				}
			}
		}
		if (Global.pChatView)
		{
			Global.pChatView.SetActive(false);
		}
	}

	void AnimationFinish(int iTag)
	{
		switch (iTag)
		{
			case 1:
				m_UpPanel.SetActive(true);
				m_UpPanel.GetComponent<CanvasGroup>().DOFade(1f, 1f).OnComplete(() =>
				{
					iLastTimer = System.DateTime.Now.Ticks;
					iAnimationTag = 2;
				});
				break;
			case 2:
				m_UpPanel.GetComponent<CanvasGroup>().DOFade(0f, 1f).OnComplete(() =>
				{
					if (Global.pDeskTopView != null)
					{
						Global.pDeskTopView.transform.Find("CardDeal").gameObject.GetComponent<CanvasGroup>().alpha = 1f;
					}
					Global.SetSystemEvent(true);
					GlobalVariable.m_bDownPickAnimationStatus = false;
					if (Global.pGlobal != null)
					{
						Global.pGlobal.AnimationFinish(2);
					}
					Destroy(this.gameObject);
				});
				break;
			default:
				break;
		}
	}
}
