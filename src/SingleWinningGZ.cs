/*
 * Builds the single-round result panel by loading the SingleResultGZ view and binding its per-seat
 * and pick-image widgets through ReInit. It then reads a round summary from an UnSerialize stream
 * field by field and shows it. winningResultEx must read in exactly the stream's order: winner,
 * flags, banker, counts, winning types, per-player scores, card sets, and finally the winner's
 * hand, which is present only when there is a winner. Pick sprites come from the static cards on
 * MjManager, not from the stream.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class SingleWinningGZ : SingleWinning
{
    /// <summary>
    /// Two Image widgets of one pick group: the first receives card 1's sprite and the second card
    /// 2's.
    /// </summary>
    private struct PickImageData
    {
        public Image pPick1;
        public Image pPick2;
    };

    /// <summary>
    /// Indexed in the order of the names in ReInit: 0 pick, 1 down_pick, 2 left_pick, 3 right_pick.
    /// </summary>
    private PickImageData[] m_pPickData = new PickImageData[4];

    public SingleWinningGZ(SingleClose func)

    {
        m_SingleCloseFunc = func;
    }

    public override void ReInit(GameObject obj)
    {
        base.ReInit(obj);

        // Binds the third and fourth pick result labels of seats Player0 to Player3 under the
        // given view.
        for (int i = 0; i < 4; i++)
        {
            string sObj = "Player" + i.ToString();
            m_pPlayerData[i].iPick3Result = obj.transform.Find(sObj+"/pick/p3/result").gameObject;
			m_pPlayerData[i].iPick4Result = obj.transform.Find(sObj+ "/pick/p4/result").gameObject;
        }

        string[] sName = new string[4] { "pick", "down_pick", "left_pick", "right_pick" };
        // These groups are found under m_pObj rather than obj, so m_pObj must already point at the
        // loaded view.
        for (int i = 0; i < 4; i++)
        {
            Transform objTransform = m_pObj.transform.Find(sName[i]);
            GameObject obj1 = objTransform.Find("up_up_left").gameObject;
            m_pPickData[i].pPick1 = obj1.GetComponent<Image>();
            GameObject obj2 = objTransform.Find("up_up_right").gameObject;
            m_pPickData[i].pPick2 = obj2.GetComponent<Image>();
        }
    }

    /// <summary>
    /// Returns the winner's seat read from the stream, or -1 when the round has no winner.
    /// </summary>
    public override int winningResultEx(UnSerialize ar, bool bPlayback, IWeixinData pIWeixinData)
    {
        Clear();
        m_pIWeixinData = pIWeixinData;
        GameObject resultPrefab = Global.LoadView("SingleResultGZ");
        ReInit(resultPrefab);
        // The view stays active while it is being filled and is deactivated again just before
        // returning.
        resultPrefab.SetActive(true);
        bInitFinish = false;
        m_pPlayerIntegral = new ArrayList();

        // On the last round gameOver replaces reStartGame.
        if (GlobalVariable.iCurCount == GlobalVariable.iMaxCount)
        {
            m_pObj.transform.Find("reStartGame").gameObject.SetActive(false);
            m_pObj.transform.Find("gameOver").gameObject.SetActive(true);
        }
        else
        {
            m_pObj.transform.Find("reStartGame").gameObject.SetActive(true);
            m_pObj.transform.Find("gameOver").gameObject.SetActive(false);
        }
        m_pObj.transform.Find("returnBtn").gameObject.SetActive(false);
        // Playback overrides the round-count choice: both game buttons are hidden and only
        // returnBtn is shown.
        if (bPlayback)
        {
            m_pObj.transform.Find("reStartGame").gameObject.SetActive(false);
            m_pObj.transform.Find("gameOver").gameObject.SetActive(false);
            m_pObj.transform.Find("returnBtn").gameObject.SetActive(true);
        }
        // Every winning-type entry starts hidden; the flags and the type list below switch
        // individual entries back on.
        foreach(GameObject go in m_pWinningType)
        {
            go.SetActive(false);
        }
		GameObject bg = m_pObj.transform.Find("bg").gameObject;
		bg.transform.Find("0").gameObject.SetActive(false);
		bg.transform.Find("1").gameObject.SetActive(false);
		bg.transform.Find("2").gameObject.SetActive(false);
		m_pObj.transform.Find("bg0/shengli").gameObject.SetActive(false);
		m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(false);
		for (int i = 0; i < 4; i++)
		{
			m_pPlayerData[i].ShowWinning(false);
            m_pPlayerData[i].ShowDianpao(false);
        }

        // Slot order here must match the sName order used in ReInit.
        m_pPickData[0].pPick1.sprite = MjManager.m_PickCard1.pImage;
        m_pPickData[0].pPick2.sprite = MjManager.m_PickCard2.pImage;
        m_pPickData[1].pPick1.sprite = MjManager.m_PickDownCard1.pImage;
        m_pPickData[1].pPick2.sprite = MjManager.m_PickDownCard2.pImage;
        m_pPickData[2].pPick1.sprite = MjManager.m_PickLeftCard1.pImage;
        m_pPickData[2].pPick2.sprite = MjManager.m_PickLeftCard2.pImage;
        m_pPickData[3].pPick1.sprite = MjManager.m_PickRightCard1.pImage;
        m_pPickData[3].pPick2.sprite = MjManager.m_PickRightCard2.pImage;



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

        // Each flag read below enables one winning-type entry, and each read advances the stream,
        // so none may be skipped even when its entry is unused.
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

		// The type entries themselves follow after the background logic; nothing in between reads
		// the stream, so the order still holds.
		int iMaxTypeCnt = ar.getInt();

		// Example: with iPlayer 2 and local seat 2, shengli and bg/0 are shown; with local seat 1,
		// liuju and bg/1 are shown; with iPlayer -1, liuju and bg/2 are shown.
		if (iPlayer != -1)
        {
			m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(false);
            bg.transform.Find("2").gameObject.SetActive(false);
            if (GlobalVariable.m_iPlayer == iPlayer)
            {
                m_pObj.transform.Find("bg0/shengli").gameObject.SetActive(true);
                bg.transform.Find("0").gameObject.SetActive(true);
            }
            else
            {
				m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(true);
                bg.transform.Find("1").gameObject.SetActive(true);
            }
        } else 
		{
			m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(true);
            bg.transform.Find("2").gameObject.SetActive(true);
		}

		// Exactly one seat is marked as banker when firstBanker is 0 to 3; any other value clears
		// all four.
		for (int i = 0; i < 4; i++)
		{
			m_pPlayerData[i].SetBanker(i == firstBanker ? true : false);
		}
		// Guards the array index, since -1 or an out-of-range seat must not reach m_pPlayerData.
		if ((iPlayer >= 0) &&  (iPlayer <= 3))
		{
			m_pPlayerData[iPlayer].ShowWinning(true);
		}
        if ((iDianpaoPlayer >= 0) && (iDianpaoPlayer <= 3))
        {
            m_pPlayerData[iDianpaoPlayer].ShowDianpao(true);
        }
        
        // Only the listed types are shown, indexed by their raw value; any other value is still
        // read and simply ignored.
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

        // Reads thirteen ints per seat in a fixed order, for at most four seats.
        int playerCount = ar.getInt();
        for (int i = 0; i < playerCount && i < 4; i++)
        {
            m_pPlayerData[i].name.GetComponent<Text>().text = ar.getInt().ToString();
            // The total is kept both as label text and as an int in m_pPlayerIntegral, e.g. a read
            // of 25 becomes "25" and then 25 again.
            string sAllResult = ar.getInt().ToString();
            m_pPlayerIntegral.Add(int.Parse(sAllResult));
            m_pPlayerData[i].all.GetComponent<Text>().text = sAllResult;
            m_pPlayerData[i].iPickResult.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].iPick1Result.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].iPick2Result.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].iPick3Result.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].iPick4Result.GetComponent<Text>().text = ar.getInt().ToString();
			m_pPlayerData[i].winningResult.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].RewardResult.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].Bar1.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].Bar2.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].PickBar.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].chaoGang.GetComponent<Text>().text = ar.getInt().ToString();
            m_pPlayerData[i].bInit = false;
        }

		// Each set is a type, a count and that many byte-sized card values.
		int iSetCnt = ar.getInt ();
		for (int j = 0; j < iSetCnt; j++) {
			int iSetType = ar.getInt ();
			int iSetNum = ar.getInt ();
			// An empty set has no card bytes following it, so nothing more is read.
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
					// A bar set is drawn one card per group of four, e.g. a count of 8 draws
					// list[0] and list[4]; a count that is not a multiple of 4 is read but not
					// drawn.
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

		// The win card and hand groups exist in the stream only when there is a winner, so this
		// whole block must stay behind the same check.
		if (iPlayer != -1)
        {
			et.SetActive (false);
			bar1.SetActive (false);
			bar2.SetActive (false);
			// Cards are added into a copy of card1 placed under cards, and the card1 template
			// itself is hidden.
			this.card1Copy = CreateUtils.Copy(card1,cards.transform);
			card1.SetActive (false);
            byte cbWinCard = ar.getUChar();
			int cardCnt = ar.getInt();
			for (int i = 0; i < cardCnt; i++)
			{
				// A per-group int is consumed and discarded to keep the stream aligned.
				ar.getInt();
				int cbCardCount_ = ar.getInt();
                byte dwCardData_ = 0;

				for (int j = 0; j < cbCardCount_; j++)
				{
					dwCardData_ = ar.getUChar();
					addCard (cbWinCard, dwCardData_, card1Copy.transform.Find ("card").gameObject, false);
				}
			}
			// The copy's "card" child serves only as the pattern passed to addCard and is hidden
			// once all cards are added.
			this.card1Copy.transform.Find("card").gameObject.SetActive (false);
			this.card1Copy.SetActive (true);
		}

        resultPrefab.SetActive(false);
        // Shows the room info text followed by the base score.
        m_pObj.transform.Find("bg/10").gameObject.GetComponent<Text>().text = GlobalVariable.s_sCreateRoomInfoText + "底分" + GlobalVariable.iBaseScore + "分";
        return iPlayer;
    }

}
