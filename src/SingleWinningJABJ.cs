/*
 * Builds the single-round result panel by reading a result stream from UnSerialize in a fixed
 * order and writing it into a freshly loaded view. The first int chooses the SingleResultJABJ
 * prefab or the plain SingleResult prefab. s_iGamePlayType decides whether the lower pick row
 * stays visible. Every getInt, getBool and getUChar advances the stream, so reads must match the
 * sender's field order exactly. The ReInit override adds two per-player objects on top of the base
 * set-up.
 */
using UnityEngine;
using System.Collections;

public class SingleWinningJABJ :SingleWinning
{
	public SingleWinningJABJ(SingleClose func)
	{
		m_SingleCloseFunc=func;
	}
	
	public override void ReInit(GameObject obj)
	{
		base.ReInit (obj);
		
		// Looks up children of Player0 through Player3, so any prefab passed here must contain
		// pick/p3/result and fengding under each of them.
		for(int i=0;i<4;i++)
		{
			string strPlayerName="Player"+i;
			m_pPlayerData[i].iPickBjResult=obj.transform.Find(strPlayerName+"/pick/p3/result").gameObject;
			m_pPlayerData[i].pFengding=obj.transform.Find(strPlayerName+"/fengding").gameObject;
		}
	}
	

	public override int winningResultJABJ(UnSerialize ar,bool bPlayback,IWeixinData pIWeixinData)
	{
		Clear ();

		// A value of 1 or 2 selects the JABJ layout and adds two extra fields per player later in
		// the stream; any other value uses the plain layout.
		int iFlag = ar.getInt ();

		m_pIWeixinData = pIWeixinData;
		
		// Destroys any result panel left from a previous round, of either layout, before loading a
		// new one.
		GameObject obj = GameObject.Find ("SingleResult(Clone)");
		if (obj != null) 
		{
			GameObject.Destroy(obj);
			obj=null;
		}
		obj = GameObject.Find ("SingleResultJABJ(Clone)");
		if (obj != null) 
		{
			GameObject.Destroy(obj);
			obj=null;
		}
		
		
		// Play types 7 and 8 hide the down_pick row after loading; types 6 and 9 keep it.
		if (iFlag == 1 || iFlag == 2) 
		{
			switch(GlobalVariable.s_iGamePlayType)
			{
			case 6://成都麻将
			case 9://绵阳郑州麻将
				obj = Global.LoadView("SingleResultJABJ");
				ReInit(obj);
				obj.SetActive(true);
				break;
			case 7://广元麻将
				obj = Global.LoadView("SingleResultJABJ");
				ReInit(obj);
				obj.SetActive(true);
				GameObject down_pick = obj.transform.Find("down_pick").gameObject;
				down_pick.SetActive(false);
				break;
			case 8://双流麻将
				obj = Global.LoadView("SingleResultJABJ");
				ReInit(obj);
				obj.SetActive(true);
				GameObject down_pick1 = obj.transform.Find("down_pick").gameObject;
				down_pick1.SetActive(false);
				break;
			default:
				break;
			}
		}
		else
		{
			switch(GlobalVariable.s_iGamePlayType)
			{
			case 6://成都麻将
			case 9://绵阳郑州麻将
				obj = Global.LoadView("SingleResult");
				// The plain layout calls base.ReInit directly, skipping the extra per-player
				// lookups done by the override.
				base.ReInit(obj);
				obj.SetActive(true);
				break;
			case 7://广元麻将
				obj = Global.LoadView("SingleResult");
				base.ReInit(obj);
				obj.SetActive(true);
				GameObject down_pick = obj.transform.Find("down_pick").gameObject;
				down_pick.SetActive(false);
				break;
			case 8://双流麻将
				obj = Global.LoadView("SingleResult");
				base.ReInit(obj);
				obj.SetActive(true);
				GameObject down_pick1 = obj.transform.Find("down_pick").gameObject;
				down_pick1.SetActive(false);
				break;
			default:
				break;
			}
		}

		
		m_pPlayerIntegral = new ArrayList ();
		// On the final round (iCurCount equals iMaxCount), the game-over button replaces restart.
		// Playback then hides both buttons and shows only the return button.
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
		if(bPlayback)
		{
			m_pObj.transform.Find("reStartGame").gameObject.SetActive(false);
			m_pObj.transform.Find("gameOver").gameObject.SetActive(false);
			m_pObj.transform.Find("returnBtn").gameObject.SetActive(true);
		}
		
		// Resets every winning-type marker and background state before the stream turns on the
		// ones that apply.
		for(int i=0;i<m_pWinningType.Count;i++)
		{
			((GameObject)(m_pWinningType[i])).SetActive(false);
		}
		GameObject bg=m_pObj.transform.Find ("bg").gameObject;
		bg.transform.Find ("0").gameObject.SetActive (false);
		bg.transform.Find ("1").gameObject.SetActive (false);
		bg.transform.Find ("2").gameObject.SetActive (false);
		
		m_pObj.transform.Find("bg0/shengli").gameObject.SetActive(false);
		m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(false);
		
		for(int i=0;i<4;i++)
		{
			m_pPlayerData[i].ShowWinning(false);
			m_pPlayerData[i].ShowDianpao(false);
		}
		
		Transform pickObj=m_pObj.transform.Find("pick");
		
		GameObject pick1=pickObj.Find("up_up_left").gameObject;
		pick1.GetComponent<UnityEngine.UI.Image>().sprite=MjManager.m_PickCard1.pImage;
		GameObject pick2=pickObj.Find("up_up_right").gameObject;
		pick2.GetComponent<UnityEngine.UI.Image>().sprite=MjManager.m_PickCard2.pImage;
		// The second pick row is filled only when its cards exist; m_PickDownCard2 is assumed set
		// whenever m_PickDownCard1 is.
		if (MjManager.m_PickDownCard1 != null) 
		{
			Transform down_pickObj = m_pObj.transform.Find ("down_pick");
			
			GameObject pick3 = down_pickObj.Find ("up_up_left").gameObject;
			pick3.GetComponent<UnityEngine.UI.Image> ().sprite = MjManager.m_PickDownCard1.pImage;
			GameObject pick4 = down_pickObj.Find ("up_up_right").gameObject;
			pick4.GetComponent<UnityEngine.UI.Image> ().sprite = MjManager.m_PickDownCard2.pImage;
		}
		
		// Winner seat. A value of -1 means no winner and hides the winner name and icon.
		iPlayer=ar.getInt();
		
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

		// The flags below map to fixed m_pWinningType slots in read order: 13, then 8 for any
		// discard-in seat other than -1, then 11, 12, 9 and 10.
		bool bRedChaowei=ar.getBool();
		if(bRedChaowei==true)
		{
			GameObject pType=(GameObject)(m_pWinningType[13]);
			pType.SetActive(true);
		}
		
		int iBanker=ar.getInt();
		int iDianPao=ar.getInt();
		if(iDianPao!=-1)
		{
			GameObject pType=(GameObject)(m_pWinningType[8]);
			pType.SetActive(true);
		}
		
		bool TheFirst=ar.getBool();
		if(TheFirst==true)
		{
			GameObject pType=(GameObject)(m_pWinningType[11]);
			pType.SetActive(true);
		}
		bool ThisRound=ar.getBool();
		if(ThisRound==true)
		{
			GameObject pType=(GameObject)(m_pWinningType[12]);
			pType.SetActive(true);
		}
		
		bool bQing1234 = ar.getBool ();
		if(bQing1234==true)
		{
			GameObject pType=(GameObject)(m_pWinningType[9]);
			pType.SetActive(true);
		}
		
		bool bZhu1234 = ar.getBool ();
		if(bZhu1234==true)
		{
			GameObject pType=(GameObject)(m_pWinningType[10]);
			pType.SetActive(true);
		}
		
		int iTypeCount=ar.getInt();
		// Background 2 means no winner, 0 means the local player (GlobalVariable.m_iPlayer) won,
		// and 1 means another seat won. The bg0 label shows shengli only when the local player
		// won.
		if(iPlayer==-1)
		{
			m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(true);
			bg.transform.Find ("2").gameObject.SetActive (true);
		}
		else if(GlobalVariable.m_iPlayer==iPlayer)
		{
			m_pObj.transform.Find("bg0/shengli").gameObject.SetActive(true);
			bg.transform.Find ("0").gameObject.SetActive (true);
		}
		else
		{
			m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(true);
			bg.transform.Find ("1").gameObject.SetActive (true);
		}
		
		for(int i=0;i<4;i++)
		{
			m_pPlayerData[i].SetBanker(i==iBanker?true:false);
		}
		
		// Range checks keep seats outside 0 to 3, such as -1, from indexing the four player slots.
		if(iPlayer>=0&&iPlayer<=3)
		{
			m_pPlayerData[iPlayer].ShowWinning(true);
		}
		
		if(iDianPao>=0&&iDianPao<=3)
		{
			m_pPlayerData[iDianPao].ShowDianpao(true);
		}
		
		// Only the listed CardWinningEnum values light a marker, using the enum value itself as
		// the m_pWinningType index. Any other id is still read, which keeps the stream aligned.
		for(int i=0;i<iTypeCount;i++)
		{
			int iType=ar.getInt();
			switch((CardWinningEnum)iType)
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
				GameObject pType=(GameObject)(m_pWinningType[iType]);
				pType.SetActive(true);
			}
				break;
				
			default:
				break;
			}
		}
		
		int iMaxPlayer=ar.getInt();
		
		// Per-player order: name value, total score (also kept in m_pPlayerIntegral), pick, pick1,
		// then pick2 only for types 6 and 9, then winning, reward, bar1, bar2, pick bar and
		// chaoGang. With iFlag 1 or 2, a multiplier shown as "X" plus value and a cap flag follow.
		// The loop counter shadows the iPlayer field, which still holds the winner afterwards.
		for(int iPlayer=0;iPlayer<iMaxPlayer&&iPlayer<m_pPlayerData.Length;iPlayer++)
		{
			m_pPlayerData[iPlayer].name.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			string str=""+ar.getInt();
			m_pPlayerIntegral.Add(int.Parse(str));
			m_pPlayerData[iPlayer].all.GetComponent<UnityEngine.UI.Text>().text=str;
			m_pPlayerData[iPlayer].iPickResult.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].iPick1Result.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			if(GlobalVariable.s_iGamePlayType == 6||GlobalVariable.s_iGamePlayType == 9)
			{
				m_pPlayerData[iPlayer].iPick2Result.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			}
			// Types 7 and 8 send no pick2 value, so the text is set to 0 without a read.
			if(GlobalVariable.s_iGamePlayType == 7||GlobalVariable.s_iGamePlayType == 8)
			{
				m_pPlayerData[iPlayer].iPick2Result.GetComponent<UnityEngine.UI.Text>().text="0";
			}
			m_pPlayerData[iPlayer].winningResult.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].RewardResult.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].Bar1.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].Bar2.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].PickBar.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].chaoGang.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
            if (iFlag == 1 || iFlag == 2)
            {
                m_pPlayerData[iPlayer].iPickBjResult.GetComponent<UnityEngine.UI.Text>().text = "X" + ar.getInt();
            }

            if (iFlag == 1 || iFlag == 2)
            {
                //封顶
                bool bFengDing = ar.getBool();
                m_pPlayerData[iPlayer].pFengding.SetActive(bFengDing);
            }

            m_pPlayerData[iPlayer].bInit=false;
		}
		
		// Each meld record is a type, a count, and that many card bytes. Bar records whose count
		// is a multiple of four add one card per group: 8 cards give two calls, using items 0 and
		// 4.
		int iMaxCardInfo=ar.getInt();
		for (int iCardInfoIndex=0; iCardInfoIndex<iMaxCardInfo; iCardInfoIndex++) 
		{
			int eCardType = ar.getInt ();
			int iCardCount = ar.getInt ();
			// An empty record has no card bytes to read.
			if (iCardCount == 0)
				continue;
			
			ArrayList iCardList = new ArrayList ();
			for (int i=0; i<iCardCount; i++)
				iCardList.Add ((int)(ar.getUChar ()));
			
			switch((CardTypeEnum)eCardType)
			{
			case CardTypeEnum.kCTEat:
			case CardTypeEnum.kCTTouch:
				AddOptEat(iCardList,et);
				break;
			case CardTypeEnum.kCTBar1:
				if(iCardCount%4==0)
				{
					for(int i=0;i<iCardList.Count;i+=4)
					{
						AddOptCard(bar1,(int)iCardList[i],4);
					}
				}
				break;
			case CardTypeEnum.kCTBar2:
				if(iCardCount%4==0)
				{
					for(int i=0;i<iCardList.Count;i+=4)
					{
						AddOptCard(bar2,(int)iCardList[i],5);
					}
				}
				break;
			default:
				break;
			}
		}
		
		// With a winner, the stream continues with a player id byte and groups of cards. The meld
		// templates are hidden, and a copy of card1 under cards receives each card.
		if(iPlayer!=-1)
		{
			et.SetActive(false);
			bar1.SetActive(false);
			bar2.SetActive(false);			
			card1Copy=CreateUtils.Copy(card1,cards.transform);
			card1.SetActive(false);
			
			byte iPlayerId=ar.getUChar();
			int iMaxCount=ar.getInt();
			for(int i=0;i<iMaxCount;i++)
			{
				int iCardPlayer=ar.getInt();
				int iCount=ar.getInt();
				for(int j=0;j<iCount;j++)
				{
					addCard(iPlayerId,ar.getUChar(),card1Copy.transform.Find("card").gameObject,false);
				}
			}
			// The card child passed to addCard is hidden once all cards are added.
			card1Copy.transform.Find("card").gameObject.SetActive(false);
			
			card1Copy.SetActive(true);
		}
		// The panel is built while active, then left inactive on return.
		obj.SetActive (false);

		// The footer joins the room description with the base score (底分).
		bg.transform.Find ("10").gameObject.GetComponent <UnityEngine.UI.Text> ().text = GlobalVariable.s_sCreateRoomInfoText + "底分" + GlobalVariable.iBaseScore + "分";

		bInitFinish = false;

		// Returns the winner seat, or -1 when there is no winner.
		return iPlayer;
	}
}
