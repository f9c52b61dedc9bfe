/*
 * Builds the result panel for another variant from the same kind of UnSerialize stream, always
 * loading the SingleResultTYSG prefab regardless of play type. The flags, background choice and
 * meld records are read as in the JABJ reader. Both pick rows are always filled. The per-player
 * fields arrive in a different order, and the stream must match that order read for read.
 */
using UnityEngine;
using System.Collections;

public class SingleWinningTYSG :SingleWinning
{
	public SingleWinningTYSG(SingleClose func)
	{
		m_SingleCloseFunc=func;
	}
	
	public override void ReInit(GameObject obj)
	{
		base.ReInit (obj);
	}

	public override int winningResultTYSG(UnSerialize ar,bool bPlayback,IWeixinData pIWeixinData)
	{
		Clear ();

		m_pIWeixinData = pIWeixinData;

		// A single layout is used, so there is no iFlag read and no play-type switch.
		GameObject obj = Global.LoadView("SingleResultTYSG");
		ReInit(obj);
		obj.SetActive(true);

		// bInitFinish is cleared up front here, before any stream data is read.
		bInitFinish = false;

		m_pPlayerIntegral = new ArrayList ();
		// The final round shows game-over instead of restart; playback shows only the return
		// button.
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
		
		// The lower pick row is always filled, so m_PickDownCard1 and m_PickDownCard2 must both be
		// set before this call.
		Transform down_pickObj=m_pObj.transform.Find("down_pick");
		
		GameObject pick3=down_pickObj.Find("up_up_left").gameObject;
		pick3.GetComponent<UnityEngine.UI.Image>().sprite=MjManager.m_PickDownCard1.pImage;
		GameObject pick4=down_pickObj.Find("up_up_right").gameObject;
		pick4.GetComponent<UnityEngine.UI.Image>().sprite=MjManager.m_PickDownCard2.pImage;
		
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
		
		// In read order, the flags below light m_pWinningType slots 13, 8 (for a discard-in seat
		// other than -1), 11, 12, 9 and 10.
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
		// Background 2 means no winner, 0 means the local player won, and 1 means another seat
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
		
		if(iPlayer>=0&&iPlayer<=3)
		{
			m_pPlayerData[iPlayer].ShowWinning(true);
		}
		
		if(iDianPao>=0&&iDianPao<=3)
		{
			m_pPlayerData[iDianPao].ShowDianpao(true);
		}
		
		// The listed enum values light the marker at their own index; other ids are read and
		// ignored.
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
		
		// Order after pick1 differs from the JABJ reader: one int is skipped, then winning,
		// reward, bar1, bar2, pick bar and chaoGang, with pick2 read last. There are no multiplier
		// or cap fields.
		for(int iPlayer=0;iPlayer<iMaxPlayer&&iPlayer<m_pPlayerData.Length;iPlayer++)
		{
			m_pPlayerData[iPlayer].name.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			string str=""+ar.getInt();
			m_pPlayerIntegral.Add(int.Parse(str));
			m_pPlayerData[iPlayer].all.GetComponent<UnityEngine.UI.Text>().text=str;
			m_pPlayerData[iPlayer].iPickResult.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].iPick1Result.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			// This value is consumed only to keep the stream aligned.
			ar.getInt();
			m_pPlayerData[iPlayer].winningResult.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].RewardResult.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].Bar1.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].Bar2.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].PickBar.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].chaoGang.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			m_pPlayerData[iPlayer].iPick2Result.GetComponent<UnityEngine.UI.Text>().text=""+ar.getInt();
			
			m_pPlayerData[iPlayer].bInit=false;
		}
		
		// Meld records are a type, a count, and the card bytes. Bar records with counts that are
		// multiples of four add one card per group of four.
		int iMaxCardInfo=ar.getInt();
		for (int iCardInfoIndex=0; iCardInfoIndex<iMaxCardInfo; iCardInfoIndex++) 
		{
			int eCardType = ar.getInt ();
			int iCardCount = ar.getInt ();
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
		
		// A winner's hand follows: a player id byte, then groups of cards added to a fresh copy of
		// card1.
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
			card1Copy.transform.Find("card").gameObject.SetActive(false);
			
			card1Copy.SetActive(true);
		}
		
		// The panel is deactivated after being built.
		obj.SetActive (false);
		bg.transform.Find ("10").gameObject.GetComponent <UnityEngine.UI.Text> ().text = GlobalVariable.s_sCreateRoomInfoText + "底分" + GlobalVariable.iBaseScore + "分";

		// Returns the winner seat, or -1 when there is no winner.
		return iPlayer;
	}
}
