/*
 * Builds the single-round result panel from the SingleResultHTYX view, following the same read
 * order as the GZ panel. It adds a retop pick pair, shown only when MjManager holds a back pick,
 * and one extra per-seat retop result read after chaoGang. The pick sprites are set directly on
 * the looked-up widgets rather than through a stored array. The stream must match this order
 * exactly, and the winner's hand is present only when a winner exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;


public class SingleWinningHTYX : SingleWinning
{
 	 
	/// <summary>
	/// Stores the close callback kept by the base class.
	/// </summary>
	public SingleWinningHTYX(SingleClose func)

	{
		m_SingleCloseFunc = func;
	}

	public override void ReInit(GameObject obj)
	{
		base.ReInit(obj);

		// Binds the retop result label of each of the four seats to the p3 result object under
		// Player0 to Player3.
		for (int i = 0; i < 4; i++)
		{
			string sObj = "Player" + i.ToString();
			m_pPlayerData[i].iPickRetopResult = obj.transform.Find(sObj+"/pick/p3/result").gameObject;
		}
	}

	/// <summary>
	/// Returns the winner's seat read from the stream, or -1 when there is none.
	/// </summary>
	public override int winningResultHTYX (UnSerialize ar,bool bPlayback,IWeixinData pIWeixinData)
	{
		Clear ();
		m_pIWeixinData = pIWeixinData;
		GameObject resultPrefab = Global.LoadView ("SingleResultHTYX");
		ReInit (resultPrefab);
		// The view stays active while being filled and is deactivated before returning.
		resultPrefab.SetActive (true);
		bInitFinish = false;
		m_pPlayerIntegral = new ArrayList ();

		// On the last round gameOver replaces reStartGame; in playback both are hidden below and
		// only returnBtn shows.
		if (GlobalVariable.iCurCount == GlobalVariable.iMaxCount) {
			m_pObj.transform.Find ("reStartGame").gameObject.SetActive (false);
			m_pObj.transform.Find ("gameOver").gameObject.SetActive (true);
		} else {
			m_pObj.transform.Find ("reStartGame").gameObject.SetActive (true);
			m_pObj.transform.Find ("gameOver").gameObject.SetActive (false);
		}
		m_pObj.transform.Find ("returnBtn").gameObject.SetActive (false);
		if (bPlayback) {
			m_pObj.transform.Find ("reStartGame").gameObject.SetActive (false);
			m_pObj.transform.Find ("gameOver").gameObject.SetActive (false);
			m_pObj.transform.Find ("returnBtn").gameObject.SetActive (true);
		}

		// All winning-type entries start hidden; flags and the type list below re-enable
		// individual ones.
		foreach(GameObject go in m_pWinningType)
		{
			go.SetActive(false);
		}

		GameObject bg = m_pObj.transform.Find ("bg").gameObject;
		bg.transform.Find ("0").gameObject.SetActive (false);
		bg.transform.Find ("1").gameObject.SetActive (false);
		bg.transform.Find ("2").gameObject.SetActive (false);
		m_pObj.transform.Find ("bg0/shengli").gameObject.SetActive (false);
		m_pObj.transform.Find ("bg0/liuju").gameObject.SetActive (false);
		for (int i = 0; i < 4; i++)
		{
			m_pPlayerData[i].ShowWinning(false);
			m_pPlayerData[i].ShowDianpao(false);
		}

		Transform pickObj = m_pObj.transform.Find("pick");
		GameObject pick1 = pickObj.Find ("up_up_left").gameObject;
		pick1.GetComponent<Image> ().sprite = MjManager.m_PickCard1.pImage;
		GameObject pick2 = pickObj.Find ("up_up_right").gameObject;
		pick2.GetComponent<Image> ().sprite = MjManager.m_PickCard2.pImage;

		Transform downpickObj = m_pObj.transform.Find("down_pick");
		GameObject downpick1 = downpickObj.Find ("up_up_left").gameObject;
		downpick1.GetComponent<Image> ().sprite = MjManager.m_PickDownCard1.pImage;
		GameObject downpick2 = downpickObj.Find ("up_up_right").gameObject;
		downpick2.GetComponent<Image> ().sprite = MjManager.m_PickDownCard2.pImage;

		// Only m_BackPick1 is tested; m_BackPick2 is used alongside it when it is set, and without
		// it the whole retop group is hidden.
		if (MjManager.m_BackPick1 != null) {
			Transform retoppickObj = m_pObj.transform.Find ("retop_pick");
			GameObject retoppick1 = retoppickObj.Find ("up_up_left").gameObject;
			retoppick1.GetComponent<Image> ().sprite = MjManager.m_BackPick1.pImage;
			GameObject retoppick2 = retoppickObj.Find ("up_up_right").gameObject;
			retoppick2.GetComponent<Image> ().sprite = MjManager.m_BackPick2.pImage;
		} else {
			Transform retoppickObj = m_pObj.transform.Find ("retop_pick");
			retoppickObj.gameObject.SetActive(false);
		}

		// The winner seat is the first value in the stream; -1 means no winner and hides the
		// winner name and icon.
		iPlayer = ar.getInt();
		if (iPlayer == -1)
		{
			m_winningName.SetActive(false);
			m_winningIcon.SetActive(false);
		}
		else
		{
			m_winningName.SetActive(true);
			m_winningIcon.SetActive(true);
		}

		// Each flag read enables one winning-type entry; every read advances the stream, so none
		// may be dropped.
		bool bKingWin = ar.getBool();
		if (bKingWin)
		{
			GameObject kingobj = (GameObject)m_pWinningType[(int)CardWinningEnum.kKingWin];;
			kingobj.SetActive(true);
		}

		int firstBanker = ar.getInt();
		int iDianpaoPlayer = ar.getInt(); 
		if (iDianpaoPlayer != -1)
		{
			GameObject objType = (GameObject)m_pWinningType[(int)CardWinningEnum.kDianpao];
			objType.SetActive(true);
		}
		bool bZimo = ar.getBool();
		if (bZimo)
		{
			GameObject objType = (GameObject)m_pWinningType[(int)CardWinningEnum.kZimo];
			objType.SetActive(true);
		}

		bool bAlone = ar.getBool();
		if (bAlone)
		{
			GameObject objType = (GameObject)m_pWinningType[(int)CardWinningEnum.kAlone];
			objType.SetActive(true);
		}

		bool bKaihua = ar.getBool();
		if (bKaihua)
		{
			GameObject objType = (GameObject)m_pWinningType[(int)CardWinningEnum.kHundred];
			objType.SetActive(true);
		}

		bool bHitTop = ar.getBool();
		if (bHitTop)
		{
			GameObject objType = (GameObject)m_pWinningType[(int)CardWinningEnum.kCeiling];
			objType.SetActive(true);
		}

		int iMaxTypeCnt = ar.getInt();

		// A winner who is the local seat gets shengli and bg/0, another winner gets liuju and
		// bg/1, and no winner gets liuju and bg/2.
		if (iPlayer != -1)
		{
			m_pObj.transform.Find ("bg0/liuju").gameObject.SetActive(false);
			bg.transform.Find ("2").gameObject.SetActive(false);
			if (GlobalVariable.m_iPlayer == iPlayer)
			{
				m_pObj.transform.Find ("bg0/shengli").gameObject.SetActive(true);
				bg.transform.Find ("0").gameObject.SetActive(true);
			}
			else
			{
				m_pObj.transform.Find ("bg0/liuju").gameObject.SetActive(true);
				bg.transform.Find ("1").gameObject.SetActive(true);
			}
		} else 
		{
			m_pObj.transform.Find ("bg0/liuju").gameObject.SetActive(true);
			bg.transform.Find ("2").gameObject.SetActive(true);
		}

		for (int i = 0; i < 4; i++)
		{
			m_pPlayerData[i].SetBanker(i == firstBanker ? true : false);
		}
		// Range checks keep -1 and out-of-range seats from indexing m_pPlayerData.
		if ((iPlayer >= 0) &&  (iPlayer <= 3))
		{
			m_pPlayerData[iPlayer].ShowWinning(true);
		}
		if ((iDianpaoPlayer >= 0) && (iDianpaoPlayer <= 3))
		{
			m_pPlayerData[iDianpaoPlayer].ShowDianpao(true);
		}

		// Only the listed types are shown, indexed by raw value; other values are read and
		// ignored.
		for (int i = 0; i < iMaxTypeCnt; i++)
		{
			int cntCardType = ar.getInt();

			switch ((CardWinningEnum)cntCardType)
			{
			case CardWinningEnum.kWinning:
			case CardWinningEnum.kPick:
			case CardWinningEnum.kSmall7Touch:
			case CardWinningEnum.kBigTouch:
			case CardWinningEnum.k13_1:
			case CardWinningEnum.k13_7:
			case CardWinningEnum.kDeguo:
			case CardWinningEnum.kDeguoEx:
				{
					GameObject objType = (GameObject)m_pWinningType [cntCardType];
					objType.SetActive (true);
				}
				break;
			default:
				break;
			}
		}

		// Reads twelve ints per seat, for at most four seats, the last being the retop result.
		int playerCount = ar.getInt();
		for (int i = 0; i < playerCount && i < 4; i++)
		{
			m_pPlayerData[i].name.GetComponent<Text>().text = ar.getInt().ToString();
			string sAllResult = ar.getInt().ToString();
			m_pPlayerIntegral.Add (int.Parse(sAllResult));
			m_pPlayerData[i].all.GetComponent<Text>().text = sAllResult;
			m_pPlayerData[i].iPickResult.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].iPick1Result.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].iPick2Result.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].winningResult.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].RewardResult.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].Bar1.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].Bar2.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].PickBar.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].chaoGang.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].iPickRetopResult.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].bInit = false;
		}

		// Each set is a type, a count and that many card bytes; bar sets draw one card per group
		// of four.
		int iSetCnt = ar.getInt ();
		for (int j = 0; j < iSetCnt; j++) {
			int iSetType = ar.getInt ();
			int iSetNum = ar.getInt ();
			if(iSetNum == 0)
			{
				continue;
			}

			ArrayList list = new ArrayList();
			for (int c = 0; c < iSetNum; c++) {
				int val = ar.getUChar ();
				list.Add (val);
			}
			switch ((CardTypeEnum)iSetType) {
			case CardTypeEnum.kCTEat:
			case CardTypeEnum.kCTTouch:
				{
					AddOptEat (list, et);
				}
				break;
			case CardTypeEnum.kCTBar1:
				{
					if (iSetNum % 4 == 0) {
						for (int c = 0; c < list.Count; c += 4) {
							AddOptCard (this.bar1, (int)list [c], 4);
						}
					}
				}
				break;
			case CardTypeEnum.kCTBar2:
				{
					if (iSetNum % 4 == 0) {
						for (int c = 0; c < list.Count; c += 4) {
							AddOptCard (this.bar2, (int)list [c], 5);
						}
					}
				}
				break;
			default:
				break;
			}
		}


		// The win card and hand groups follow only when there is a winner; the extra int per group
		// is read and discarded to keep alignment.
		if (iPlayer != -1)
		{
			et.SetActive (false);
			bar1.SetActive (false);
			bar2.SetActive (false);
			this.card1Copy = CreateUtils.Copy(card1,cards.transform);
			card1.SetActive (false);
			byte cbWinCard = ar.getUChar();
			int cardCnt = ar.getInt();
			for (int i = 0; i < cardCnt; i++)
			{
				ar.getInt();
				int cbCardCount_ = ar.getInt();
				byte dwCardData_ = 0;

				for (int j = 0; j < cbCardCount_; j++)
				{
					dwCardData_ = ar.getUChar();
					addCard (cbWinCard, dwCardData_, card1Copy.transform.Find ("card").gameObject, false);
				}
			}
			this.card1Copy.transform.Find("card").gameObject.SetActive (false);
			this.card1Copy.SetActive (true);
		}

		resultPrefab.SetActive(false);
		// Shows the room info text followed by the base score.
		m_pObj.transform.Find("bg/10").gameObject.GetComponent<Text>().text = GlobalVariable.s_sCreateRoomInfoText + "底分" + GlobalVariable.iBaseScore + "分";
		return iPlayer;
	}
}
