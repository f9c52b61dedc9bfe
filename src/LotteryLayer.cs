/*
 * Runs a wheel lottery in which an arrow spins over twelve 30-degree prize slots and stops on the
 * slot the server chose. Show resets state and asks for the remaining draw count. The draw button
 * sends a prize request and starts the arrow, and OptPrize later stores the target slot in
 * m_iRIndex. Logic drives goLogic, which speeds the arrow up and cruises until the reply is in and
 * the arrow passes the target band. It then slows down and creeps until the arrow sits inside the
 * slot, then opens the reward view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class LotteryLayer : BaseObj
{
	GameObject m_pShareFriend;
	GameObject m_pRule;
	GameObject m_pPrize;
	GameObject m_pLottery;
	GameObject m_pArrow;
	GameObject m_pCountText;

	PrizeInfoScroll m_pPrizeInfoScroll;
	GameObject m_pPrizeRule;
	GameObject m_pPrizeInfo;
	GameObject m_pPrizeRuleClose;
	GameObject m_pPrizeInfoClose;
	GameObject m_pSharedFriend;

	/// <summary>
	/// Maps a prize code, less 12288, to a wheel slot; getIndex handles the entries 0, 2 and 11
	/// specially.
	/// </summary>
	int[] iPrizeId = { 11, 9, 5, 1, 2, 4, 6, 10, 0 };

	/// <summary>
	/// m_iStatus is 0 when idle, then runs 1 to 4 in order: accelerate, cruise, decelerate, settle
	/// on the slot.
	/// </summary>
	const int I_STATUS_TRUN_ADD_SPWEED = 1;
	const int I_STATUS_TRUN_ING_OR_SPEED = 2;
	const int I_STATUS_TRUN_SUP_SPWEED = 3;
	const int I_STATUS_TRUN_DONE = 4;
	int m_iStatus;

	/// <summary>
	/// Degrees turned per goLogic step. Starting at 0.1, it grows by m_fChangeAngle to just past
	/// 20, then falls back to 0.1.
	/// </summary>
	public float m_fAngle = 0.1f;
	float m_fMaxAngle = 20;
	float m_fMinAngle = 0.1f;
	float m_fChangeAngle = 1f;

	int m_iRIndex;
	int m_iCountLottery;
	public int m_iCountCount;

	float m_fAnglesStart;
	float m_fAnglesSpeedUp;

	string[] strPrizes = {
		"亲，恭喜您抽到20颗钻石",
		"亲，恭喜您抽到10颗钻石",
		"亲，恭喜您抽到10元话费",
		"亲，恭喜您抽到1颗钻石",
		"亲，恭喜您抽到20元话费",
		"亲，恭喜您抽到5颗钻石",
		"亲，恭喜您抽到50元话费",
		"亲，恭喜您抽到3颗钻石",
		"亲，恭喜您抽到10元话费",
		"亲，恭喜您抽到3颗钻石",
		"亲，恭喜您抽到100元话费",
		"亲，恭喜您抽到1颗钻石"
	};

	void Start()
	{
		init();
		SetClose();
		InitTimeUpdate(0.01f);
	}
	protected override void Show()
	{
		m_iRIndex = -1;
		m_iStatus = 0;
		m_iCountCount = 0;
        if (m_pArrow != null)
        {
            m_pArrow.transform.eulerAngles = new Vector3(0, 0, 0);
            m_pArrow.SetActive(false);
        }
        if (Global.pGlobal != null)
        {
            Global.pGlobal.getNetOpt().OptActivityPrizeCount();
        }
	}
	void init()
	{
		m_pShareFriend = gameObject.transform.Find("btnShare").gameObject;
		m_pRule = gameObject.transform.Find("btnRule").gameObject;
		m_pPrize = gameObject.transform.Find("btnMyPrize").gameObject;
		m_pLottery = gameObject.transform.Find("btnLottery").gameObject;
		m_pArrow = gameObject.transform.Find("lotteryDir").gameObject;

		m_pArrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

		m_pPrizeRule = gameObject.transform.Find("PrizeRule").gameObject;
		m_pPrizeInfo = gameObject.transform.Find("PrizeInfo").gameObject;
		m_pPrizeInfoScroll = m_pPrizeInfo.transform.Find("Scroll").GetComponent<PrizeInfoScroll>();
		m_pPrizeInfo.SetActive(false);

		m_pPrizeRuleClose = gameObject.transform.Find("PrizeRule/btnClose").gameObject;
		m_pPrizeInfoClose = gameObject.transform.Find("PrizeInfo/btnClose").gameObject;

		m_pCountText = gameObject.transform.Find("txtCount").gameObject;


		m_pShareFriend.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Global.pShareContext.shareFromWebServerById(ShareTools.ShareIndex_LotteryFriends, string.Empty);
		});

		m_pLottery.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			lotterying();
		});

		m_pRule.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			m_pPrizeRule.SetActive(true);
		});
		m_pPrize.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Global.pGlobal.getNetOpt().OptActivityGetPrizeList();
			m_pPrizeInfo.SetActive(true);
		});

		m_pPrizeRuleClose.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			m_pPrizeRule.SetActive(false);
		});
		m_pPrizeInfoClose.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			m_pPrizeInfo.SetActive(false);
		}
		);
	}
	protected override void CloseWindow()
	{

		Global.pSoundManager.PlaySound("Sound/btn-click");
		if (m_pSharedFriend != null) Destroy(m_pSharedFriend);
		m_pCloseFunc.Invoke();
		Destroy(gameObject);
	}
	void lotterying()
	{
		Global.pSoundManager.PlaySound("Sound/btn-click");
		// A press while the arrow is moving does nothing, so no second prize request is sent until
		// the state is back to 0.
		if (m_iStatus == 0)
		{
			if (m_iCountLottery <= 0)
			{
				Global.ShowErrorInfo("暂无抽奖机会，请参加日常任务，赢取更多抽奖机会哦~");
				return;
			}
			m_iRIndex = -1;
			Global.pGlobal.getNetOpt().OptActivityPrize();
			m_iStatus = I_STATUS_TRUN_ADD_SPWEED;
			m_pArrow.SetActive(true);
			m_fAnglesStart = m_pArrow.transform.eulerAngles.z;
			m_iCountCount = 0;
			lStartTime = System.DateTime.Now.Ticks;
			m_lLastTime = System.DateTime.Now.Ticks;
		}
	}
	long lStartTime;
	long m_lLastTime;
	protected override void Logic()
	{
		if (m_iStatus == 0)
		{
			return;
		}
		// 1000 ticks is 0.1 milliseconds, so any call later than that advances the arrow by one
		// step.
		if (System.DateTime.Now.Ticks - m_lLastTime > 1000)
		{
			goLogic();
			m_lLastTime = System.DateTime.Now.Ticks;
		}
	}
	void goLogic()
	{
		m_pArrow.transform.Rotate(Vector3.back * m_fAngle);
		switch (m_iStatus)
		{
			case I_STATUS_TRUN_ADD_SPWEED:
				if (m_fAngle < m_fMaxAngle)
				{
					m_fAngle += m_fChangeAngle;
				}
				else
				{
					m_fAnglesSpeedUp = m_pArrow.transform.eulerAngles.z - m_fAnglesStart;
					m_iStatus = I_STATUS_TRUN_ING_OR_SPEED;
				}
				break;
			case I_STATUS_TRUN_ING_OR_SPEED:
				if (m_pArrow.transform.eulerAngles.z > 0)
				{
					m_iCountCount ++;
					// The band is checked only after more than six cruise steps with z above 0, so
					// the arrow keeps cruising a while even when the reply is already in.
					if (m_iCountCount > 6)
					{
						// A 4-degree margin on each side of the 30-degree slot keeps the arrow off
						// the edges; for slot 2 with no offset this is 64 to 86 degrees. The arrow is
						// measured from the band's lower edge, so a band moved across 0 still matches.
						if ((m_pArrow.transform.eulerAngles.z - (m_iRIndex * 30 + 4 - m_fAnglesSpeedUp) + 720) % 360 > 0)
						{
							if ((m_pArrow.transform.eulerAngles.z - (m_iRIndex * 30 + 4 - m_fAnglesSpeedUp) + 720) % 360 < 30 - 8)
							{
								if (m_iRIndex != -1)
								{
									m_iStatus = I_STATUS_TRUN_SUP_SPWEED;
									m_iCountCount = 0;
								}
								else
								{
									// With no reply yet the arrow keeps cruising. After 5 seconds
									// (50,000,000 ticks) the draw is abandoned with an error
									// message and the state returns to 0, which stops Logic from
									// turning the arrow.
									if (System.DateTime.Now.Ticks - lStartTime >= 5 * 10000000)
									{
										Global.ShowErrorInfo("抽奖活动火爆,请重新再试");
										m_iCountCount = 0;
										lStartTime = 0;
										m_iStatus = 0;
									}
								}
							}
						}
					}
				}
				break;
			case I_STATUS_TRUN_SUP_SPWEED:
				// Slows by m_fChangeAngle per step until the speed is at or below m_fMinAngle,
				// then clamps it there and moves on to settling.
				if (m_fAngle > m_fMinAngle)
				{
					m_fAngle -= m_fChangeAngle;
				}
				else
				{
					m_fAngle = m_fMinAngle;
					m_iStatus = I_STATUS_TRUN_DONE;
				}
				break;
			case I_STATUS_TRUN_DONE:
				// Creeps at minimum speed until z lies inside slot m_iRIndex with a 4-degree
				// margin; for slot 3 that is between 94 and 116 degrees. This check uses absolute
				// angles, without the speed-up offset.
				if (m_pArrow.transform.eulerAngles.z > m_iRIndex * 30 + 4)
				{
					if (m_pArrow.transform.eulerAngles.z < (m_iRIndex + 1) * 30 - 4)
					{
						m_iStatus = 0;
						GameObject pRewarObj = Global.LoadView("Rewar");
						pRewarObj.SetActive(true);
						pRewarObj.GetComponent<TaskFinishLayer>().Show(m_iRIndex, getPrize(m_iRIndex), false);
					}
				}
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Random.Range(0, 2) yields 0 or 1, so an entry of 11 becomes slot 3 or 11 and an entry of 2
	/// becomes slot 2 or 8. Each pair holds the same strPrizes text. An entry of 0, or any result
	/// outside 1 to 11, becomes 11.
	/// </summary>
	int getIndex(int iPrizeEnum)
	{
		Logger.Log("iPrizeEnum==" + iPrizeEnum);
		// Codes must lie within 12288 to 12296 for this lookup. For example, code 12292 reads
		// iPrizeId[4], which is 2.
		int iSlot = iPrizeId[iPrizeEnum - 12288];
		if (iSlot == 0)
		{
			Logger.Log("抽奖错误");
			iSlot = 11;
		}
		else if (iSlot == 11)
		{
			iSlot = 3 + 8 * Random.Range(0, 2);
		}
		else if (iSlot == 2)
		{
			iSlot = 2 + 6 * Random.Range(0, 2);
		}
		if (iSlot <= 0 || iSlot > 11)
		{
			iSlot = 11;
		}
		return iSlot;
	}
	string getPrize(int iIndexPrize)
	{
		return strPrizes[iIndexPrize];
	}
	public delegate void CloseFunc();
	CloseFunc m_pCloseFunc;
	/// <summary>
	/// Stores the callback that CloseWindow invokes with no null check, so this must be called
	/// before the window is closed.
	/// </summary>
	public void Run(CloseFunc func)
	{
		m_pCloseFunc = func;
	}

	public void OptPrize(OperateOptEnum optType, UnSerialize ar, INetCmd pINetCmd)
	{
		// Each case reads fields in the order the server writes them. kPrize carries the prize
		// code and the remaining count, plus a diamond total for kCard1, kCard3, kCard5 and
		// kCard10. kPrizeListData carries a count followed by that many strings.
		switch (optType)
		{
			case OperateOptEnum.kPrizeCount:
				m_iCountLottery = ar.getInt();
				m_pCountText.GetComponent<Text>().text = "剩余" + m_iCountLottery + "次抽奖机会";
				break;
			case OperateOptEnum.kPrize:
                int iPrizeCode = ar.getInt();
                // Setting m_iRIndex here lets the cruising arrow in goLogic start heading for this
                // slot.
                m_iRIndex = getIndex(iPrizeCode);
				m_iCountLottery = ar.getInt();
				m_pCountText.GetComponent<Text>().text = "剩余" + m_iCountLottery + "次抽奖机会";
				switch ((PrizeEnum)iPrizeCode)
				{
					case PrizeEnum.kCard1:
					case PrizeEnum.kCard3:
					case PrizeEnum.kCard5:
					case PrizeEnum.kCard10:
						int diamonds = ar.getInt();
						pINetCmd.updateDiamondCount(diamonds);
						break;
					default:
						break;
				}
				break;
			case OperateOptEnum.kPrizeListData:
				int count = ar.getInt();
				ArrayList vec = new ArrayList();
				for (int i = 0; i < count; i++)
				{
					var item = ar.getString();
					vec.Add(item);
				}
				m_pPrizeInfoScroll.addArrayToData(vec);
				break;
			default:
				break;
		}

	}
}
