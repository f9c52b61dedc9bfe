/*
 * Tracks and draws one seat of a mahjong table in Unity UI: the hand, the freshly drawn tile, two
 * discard rows, the action badge, the chat bubble and the profile header. Init resolves child
 * objects under sRoot and must run first, and ReStart creates m_pCardDataList, so it must run
 * before any tile is added. Hand changes edit m_pCardDataList and add or destroy children of
 * cards, then UpdateUICards re-sorts the list and repaints the children in order, so only the
 * child count has to match the list. The class is not a MonoBehaviour, so its owner must call
 * Update each frame to run the timers and the profile fill-in. Seat 1 lays out its hand and its
 * discards in reverse, and the static m_pPointAnimation marker is shared by every seat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class Player
{
	public GameObject pIcon1;
	public Image pIcon2;
	public GameObject name;
	public GameObject tag;
	public GameObject pCardIn;
	public GameObject cards;
	public GameObject pCard;
	public GameObject cardOut1;
	public GameObject cardOut2;
	public GameObject cardOutItem;
	public GameObject cardOpt;
	private GameObject m_pObj;
	private GameObject banker;
	public GameObject cardTemp;
	public CardOutMgr m_pCardOutMgr;
	private GameObject m_pEffect;
	private GameObject m_pLeavel;
	private GameObject m_pChat;
	private GameObject m_pSound;
	private bool m_bSex;
	public GameObject m_pIntegral;
	public GameObject m_pPickMultiple;
	private GameObject m_pSelfCardOut;
	/// <summary>
	/// Child 0 of a discard object is the pointer marker; because this field is static, turning it
	/// off in AddCardOut clears the previous discard's marker whichever seat made it.
	/// </summary>
	private static GameObject m_pPointAnimation = null;
	/// <summary>
	/// Filled in Init with four effect sprites, matched to PlayerEffect's iOpt 0 to 3.
	/// </summary>
	private Sprite[] m_pEffectSprite = new Sprite[4];
	public GameObject cardsEx;
	public GameObject cardsExItem;
	public GameObject m_headIconEffect;
	
	private IWeixinData m_pIWeixinData;
	private bool m_bPlayback = false;
	/// <summary>
	/// Created by ReStart and null before it, so any add or remove call made earlier dereferences a
	/// null list.
	/// </summary>
	public ArrayList m_pCardDataList;
	/// <summary>
	/// Set by Update once profile data with an icon arrives; ReInit clears it so polling starts
	/// again.
	/// </summary>
	private bool bInitFinish;
	
	/// <summary>
	/// Mirror of one hand tile. iCardIndex is -1 for a face-down tile whose value is unknown, and
	/// UpdateUICards skips such entries without using up a child. bIsCardIn marks the entry that
	/// belongs to the drawn-tile slot pCardIn rather than to a child of cards; bShow and
	/// pPickSprite drive child 1, the pick marker.
	/// </summary>
	public class CardImageData
	{
		public int iCardIndex;

		public Sprite pImageSprite;
		public Sprite pPickSprite;
		public bool bShow;

		public bool bIsCardIn;
	}
	
	/// <summary>
	/// Looks up each child by path under sRoot, so a missing mandatory child throws at .gameObject;
	/// sound_audio and cardsEx are optional and are checked for null first. The templates pCard,
	/// pCardIn and cardTemp start hidden.
	/// </summary>
	public void Init(int iPlayer, GameObject pObj,string sRoot,IWeixinData pIWeixinData)
	{
		m_pObj = pObj;
		m_pIWeixinData = pIWeixinData;
		pCard = m_pObj.transform.Find (sRoot + "/cards/item0").gameObject;
		
		pCardIn = m_pObj.transform.Find (sRoot + "/cardIn").gameObject;
		cards = m_pObj.transform.Find (sRoot + "/cards").gameObject;
		cardOut1 = m_pObj.transform.Find (sRoot + "/carout1").gameObject;
		cardOut2 = m_pObj.transform.Find (sRoot + "/carout2").gameObject;
		cardOutItem = m_pObj.transform.Find (sRoot + "/carout1/item").gameObject;		
		
		cardTemp = m_pObj.transform.Find (sRoot + "/cardOutTemp").gameObject;
		

		banker = m_pObj.transform.Find (sRoot + "/icon1").gameObject;


		m_pEffect = m_pObj.transform.Find(sRoot + "/Effect").gameObject;
		m_pLeavel = m_pObj.transform.Find (sRoot + "/online").gameObject;
		m_pChat = m_pObj.transform.Find (sRoot + "/sound").gameObject;
		m_headIconEffect = m_pObj.transform.Find (sRoot + "/headIconEffect").gameObject;
		
		if (m_pObj.transform.Find (sRoot + "/sound_audio") != null) {
			m_pSound = m_pObj.transform.Find (sRoot + "/sound_audio").gameObject;
			m_pSound.SetActive (false);
		}
		
		pIcon1 = m_pObj.transform.Find (sRoot + "/icon").gameObject;
		name = m_pObj.transform.Find (sRoot + "/name").gameObject;
		tag = m_pObj.transform.Find (sRoot + "/tag").gameObject;
		
		m_pIntegral = m_pObj.transform.Find (sRoot + "/user0fenshu").gameObject;
		m_pPickMultiple = m_pObj.transform.Find (sRoot + "/PickMultiple").gameObject;

		if(m_pObj.transform.Find (sRoot + "/cardsEx") != null){
			cardsEx = m_pObj.transform.Find (sRoot + "/cardsEx").gameObject;
			cardsExItem = m_pObj.transform.Find (sRoot + "/cardsEx/item0").gameObject;
		}

		pCardIn.SetActive (false);
		pCard.SetActive (false);
		cardTemp.SetActive (false);
		
		// CardOutMgr supplies the sprites for discards, revealed hands and playback.
		m_pCardOutMgr = new CardOutMgr(pObj,iPlayer,sRoot);
		
		m_iSelfIndex = iPlayer;
		
		m_pEffectSprite[0] = (Sprite)Resources.Load("Cards/chi",typeof(Sprite));
	    m_pEffectSprite[1] = (Sprite)Resources.Load("Cards/peng",typeof(Sprite));
	    m_pEffectSprite[2] = (Sprite)Resources.Load("Cards/gang",typeof(Sprite));
		m_pEffectSprite[3] = (Sprite)Resources.Load("Cards/hu",typeof(Sprite));
		Button btnUserInfo = m_pObj.transform.Find(sRoot + "/icon_1").gameObject.GetComponent<Button>();
		// The lambda captures sRoot so the click handler looks up this same seat's tag later.
		btnUserInfo.onClick.AddListener (() => {
			  ClickUserInfo(sRoot);	
		});
		// Replaces the template with a parentless clone, so later hand tiles are copied from an
		// object outside cards; the original item0 no longer equals pCard in RemoveCard and is
		// destroyed by the first ReStart.
		pCard = GameObject.Instantiate(pCard);
	}

	/// <summary>
	/// Reads back the seat index that Update writes into the tag text, so int.Parse throws if the
	/// tag holds anything else; ReInit resets it to "0".
	/// </summary>
	protected void ClickUserInfo(string sRoot)
	{
		GameObject objTag = m_pObj.transform.Find(sRoot + "/tag").gameObject;
		string textTag = objTag.GetComponent<Text>().text;
		
		Global.pUserInfoMenuView.SetActive(true);
		Global.pUserInfoMenuView.GetComponent<UserInfoView>().show(int.Parse(textTag), m_pIWeixinData, sRoot);
	}
	
	public void setPickMultiple( int number){
		m_pPickMultiple.GetComponent<Text>().text = "飘精 X" + number;
	}

	/// <summary>
	/// m_pLeavel is the offline marker, shown when bOnline is false.
	/// </summary>
	public void SetOnline(bool bOnline)
	{
		m_pLeavel.SetActive(!bOnline);
	}
	
	/// <summary>
	/// In playback, hand sprites come from m_pCardOutMgr instead of the global MjManager table.
	/// </summary>
	public void SetPlayback(bool bPlayback)
	{
		m_bPlayback = bPlayback;
	}
	
	/// <summary>
	/// Activates the template before cloning so the copy starts active, then hides the template
	/// again. On the clone, child 0 shows the face, child 1 the pick marker, and child 2 is a Text
	/// holding the tile index, which RemoveUICardRepair and CardOut later read back with int.Parse.
	/// For iCardIndex -1 the clone keeps the template face and a bare -1 entry is recorded.
	/// </summary>
	private void addCard(int iCardIndex,GameObject root,GameObject copyObj,bool bIsPick)
	{
		copyObj.SetActive(true);
		GameObject pInstance = GameObject.Instantiate(copyObj);
		pInstance.transform.SetParent(root.transform);
		pInstance.transform.localScale = new Vector3(1,1,1);
		
		CardImageData pData = new CardImageData();
		
		if(iCardIndex!=-1)
		{
			Image pImage = pInstance.transform.GetChild(0).gameObject.GetComponent<Image>();
		
			if(m_bPlayback)
			{
				pImage.sprite = m_pCardOutMgr.GetSprite(iCardIndex);
			}
			else
			{
				MahjongData mData = MjManager.g_mahjongDatas[iCardIndex] as MahjongData; 
				pImage.sprite = mData.pImage;
			}
			
			// bIsPick only toggles the marker here; the stored bShow comes from
			// MjManager.IsPickCard, and UpdateUICards repaints the marker from bShow.
			pInstance.transform.GetChild(1).gameObject.SetActive(bIsPick);
			
			Text text = pInstance.transform.GetChild(2).gameObject.GetComponent<Text>();
			text.text = iCardIndex.ToString();
			
			pData.iCardIndex = iCardIndex;
			pData.pImageSprite = pImage.sprite;
			
			pData.bShow = MjManager.IsPickCard(iCardIndex);
			
			if(pData.bShow)
			{
				pData.pPickSprite = GlobalVariable.pPickSprite;
			}
			else
			{
				pData.pPickSprite = null;
			}
			
			m_pCardDataList.Add(pData);
		}
		else
		{
			pData.iCardIndex = -1;
			m_pCardDataList.Add(pData);
		}
		
		copyObj.SetActive(false);
		pInstance.SetActive(true);
	}

	/// <summary>
	/// Adds a tile straight into the hand row; pass -1 for a face-down tile.
	/// </summary>
	public void addCardIn(int iCardIndex,bool bIsPick)
	{
		addCard(iCardIndex,cards,pCard,bIsPick);
	}
	
	/// <summary>
	/// Shows the drawn tile in pCardIn and records it with bIsCardIn set, so it takes no child of
	/// cards and UpdateUICards passes over it.
	/// </summary>
	public void CardIn(int iCardIndex,bool bIsPick)
	{
		Sprite pSprite = null;
		if(m_bPlayback)
		{
			pSprite = m_pCardOutMgr.GetSprite(iCardIndex);
		}
		else
		{
			MahjongData mData = MjManager.g_mahjongDatas[iCardIndex] as MahjongData; 
			pSprite = mData.pImage;
		}
		
		cardTemp.SetActive (false);
		pCardIn.SetActive (true);
		
		Image pImage2 = pCardIn.transform.GetChild(0).GetComponent<Image>();
		pImage2.sprite = pSprite;
		Text text = pCardIn.transform.GetChild(2).gameObject.GetComponent<Text>();
		text.text = iCardIndex.ToString();
		
		pCardIn.transform.GetChild(1).gameObject.SetActive(bIsPick);
		
		if(bIsPick)
		{
			pCardIn.transform.GetChild(1).gameObject.GetComponent<Image>().sprite = GlobalVariable.pPickSprite;
		}
		
		CardImageData pData = new CardImageData();
		pData.iCardIndex = iCardIndex;
		pData.bIsCardIn = true;
		
		if(iCardIndex!=-1)
		{
			pData.pImageSprite = pSprite;
			pData.bShow = MjManager.IsPickCard(iCardIndex);

			if(pData.bShow)
			{
				pData.pPickSprite = GlobalVariable.pPickSprite;
			}
			else
			{
				pData.pPickSprite = null;
			}
		}
		
		m_pCardDataList.Add(pData);
		
		UpdateUICards();
	}
	
	/// <summary>
	/// For a seat whose draw is unknown: if the slot already shows a tile, that tile first moves
	/// into the hand as a face-down -1 entry, then the slot is shown again.
	/// </summary>
	public void CardIn()
	{
		if(pCardIn.activeSelf)
		{
			//补牌
			addCardIn(-1,false);
		}
		
		pCardIn.SetActive(true);
	}
	
	/// <summary>
	/// Removes one tile of value iRepairIndex and folds the drawn tile into the hand. Example: hand
	/// 3,5,7 with drawn 9, repair 5: entry 5 goes, one child is destroyed, entry 9 is removed and
	/// re-added through addCard, leaving entries 3,7,9 on three children. When the drawn tile
	/// equals iRepairIndex no child is destroyed. The drawn index is read for seat 0 or playback;
	/// otherwise iCurrentIn stays -2 and nothing is re-added.
	/// </summary>
	public void RemoveUICardRepair(int iRepairIndex)
	{
		bool bNeedDestoryItem = true;
		int iCurrentIn = -2;
		
		//移除光标处的牌
		if(pCardIn.activeSelf)
		{
			if(m_iSelfIndex==0||m_bPlayback)
			{
				//自己 或者 回放
			 	Text text = pCardIn.transform.GetChild(2).gameObject.GetComponent<Text>();
				iCurrentIn = int.Parse(text.text);
			}
		}
		
		//移除使牌列表中的牌
		for(int i=0;i<m_pCardDataList.Count;i++)
		{
			CardImageData cData = (CardImageData)m_pCardDataList[i];
			if(cData.iCardIndex==iRepairIndex)
			{
				m_pCardDataList.Remove(m_pCardDataList[i]);
				
				if(iCurrentIn == iRepairIndex)
				{
					bNeedDestoryItem = false;
				}
				break;
			}
		}
		
		//移除許牌中in的牌
		for(int i=0;i<m_pCardDataList.Count;i++)
		{
			CardImageData cData = (CardImageData)m_pCardDataList[i];
			
			if(cData.bIsCardIn == true)
			{
				cData.bIsCardIn = false;
			}
		}
		
		if(bNeedDestoryItem)
		{
			// Which child goes does not matter, because UpdateUICards repaints all children from
			// the sorted list. DestroyImmediate removes it at once so childCount and GetChild are
			// already correct for that repaint; Destroy would wait until the end of the frame.
			UnityEngine.GameObject.DestroyImmediate(cards.transform.GetChild(0).gameObject);
			
			if(iCurrentIn!=-2)
			{
				for(int i=0;i<m_pCardDataList.Count;i++)
				{
					CardImageData cData = (CardImageData)m_pCardDataList[i];
					if(cData.iCardIndex==iCurrentIn)
					{
						m_pCardDataList.Remove(m_pCardDataList[i]);
						break;
					}
				}
				
				// addCard records a new entry, which is why the old entry for iCurrentIn is
				// removed just above.
				addCard(iCurrentIn,cards,pCard,MjManager.IsPickCard(iCurrentIn));
			}
		}
		
		UpdateUICards();
	}
	
	/// <summary>
	/// Removes the first matching entry for each listed index. A match outside the drawn slot
	/// destroys a child, except the fourth such match while pCardIn is showing, which keeps its
	/// child. A match on the drawn-slot entry while the slot shows lowers iCheckNum instead of
	/// counting as a removal.
	/// </summary>
	public virtual void RemoveUICard(ArrayList vec)
	{
		int iCheckNum = vec.Count;
		int iRemoveNum = 0;
		
		//移除使牌列表中的牌
		for(int i=0;i<vec.Count;i++)
		{
			int iCardIndex = (int)vec[i];

			for(int j=0;j<m_pCardDataList.Count;j++)
			{
				CardImageData cData = (CardImageData)m_pCardDataList[j];
				
				if(cData.iCardIndex== iCardIndex)
				{
					m_pCardDataList.Remove(m_pCardDataList[j]);
				
					if(!cData.bIsCardIn)
					{
						iRemoveNum++;
						
						if(iRemoveNum<4||!pCardIn.activeSelf)
						{
							UnityEngine.GameObject.DestroyImmediate(cards.transform.GetChild(0).gameObject);
						}
					}
					else
					{
						if(pCardIn.activeSelf)
						{
							iCheckNum--;
						}
					}
					break;
				}
			}
		}

		//移除許牌中in的牌
		for(int i=0;i<m_pCardDataList.Count;i++)
		{
			CardImageData cData = (CardImageData)m_pCardDataList[i];
			
			if(cData.bIsCardIn)
			{
				cData.bIsCardIn = false;
			}
		}
		
		//暗杆不抛牌，直接刷新牌，不check数量了
		if(iRemoveNum!=iCheckNum)
		{
			for(int i=0;i<vec.Count-iRemoveNum;i++)
			{
				for(int j=0;j<m_pCardDataList.Count;j++)
				{
					CardImageData cData = (CardImageData)m_pCardDataList[j];
					
					if(cData.bIsCardIn ==false)
					{
						m_pCardDataList.Remove(m_pCardDataList[j]);
						UnityEngine.GameObject.DestroyImmediate(cards.transform.GetChild(0).gameObject);
						break;
					}
				}
			}
		}
		
		UpdateUICards();
	}

	/// <summary>
	/// Adds a discard to the first row until that row holds oneLineMaxNum children, then to the
	/// second. The count includes the cardOutItem template, which lives under cardOut1: with the
	/// default 10 and the template as its only other child, nine discards fill the first row.
	/// Sprites here come from m_pCardOutMgr in live play too. The new tile stays hidden unless
	/// bShowCard is set; Update shows it once the timer started by ShowCardOut or UpdateCard runs
	/// out.
	/// </summary>
	public void AddCardOut(int iCardIndex, bool bShowCard = false)
	{
        GameObject pInstance = GameObject.Instantiate(cardOutItem);
		Image pImage = pInstance.GetComponent<Image>();
		
		pImage.sprite = m_pCardOutMgr.GetSprite(iCardIndex);

		pInstance.transform.GetChild(1).gameObject.SetActive(false);

        // Pick tiles are tinted yellow; others are set back to white because the clone copies the
        // template's color.
        if (MjManager.IsPickCard(iCardIndex))
        {
            pInstance.GetComponent<Image>().color = new Color32(251, 242, 105, 255);
        }
        else
        {
            pInstance.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        bool isUp = true;
		//每行打神几张牌
		int oneLineMaxNum = 10;
		// Room type codes that allow thirteen discards per row; UpdateCardInfo repeats the same
		// list and the two must agree for the marker to land on the right row.
		if(GlobalVariable.s_iCreateRoomType == 6815872 
		   || GlobalVariable.s_iCreateRoomType == 3670528
		   || GlobalVariable.s_iCreateRoomType == 6816014
		   || GlobalVariable.s_iCreateRoomType == 6815888
		   ){
			oneLineMaxNum = 13;
		}
		if (cardOut1.transform.childCount < oneLineMaxNum)
        {
            pInstance.transform.SetParent(cardOut1.transform);
			isUp = true;
		}
        else
        {
            pInstance.transform.SetParent(cardOut2.transform);
			isUp = false;
		}
		
		pInstance.transform.localScale = new Vector3(1,1,1);
		pInstance.SetActive(true);
		m_pSelfCardOut = pInstance; 

		if(m_pPointAnimation!=null)
		{
			m_pPointAnimation.transform.GetChild(0).gameObject.SetActive(false);
		}
		
		// Seat 1 keeps snapshots in pList1 or pList2 and points the marker at the list's first
		// object: updateList paints rows in reverse, so that object ends up showing the newest
		// tile. UpdateListInfo remembers the row so Update can repaint it later.
		if(m_iSelfIndex==1)
		{
			UnityBugData pData;
			pData = new UnityBugData();
			pData.obj = pInstance;
			pData.sprite = pImage.sprite;
			pData.color = pImage.color;
			
			if(isUp)
			{
				if(pList1==null)
				{
					pList1 = new ArrayList();
				}
				
				pList1.Add(pData);
				UpdateListInfo(pList1,cardOut1.transform);
				if(pList1.Count>0)
				{
					m_pPointAnimation = ((UnityBugData)(pList1[0])).obj;
				}
			}
			else
			{
				if(pList2==null)
				{
					pList2 = new ArrayList();
				}
				
				pList2.Add(pData);
				UpdateListInfo(pList2,cardOut2.transform);
				if(pList2.Count>0)
				{
					m_pPointAnimation = ((UnityBugData)(pList2[0])).obj;
				}
			}
		}
		else
		{
			m_pPointAnimation = pInstance;
		}
		
		
		
		if(m_pPointAnimation == null){
			m_pSelfCardOut.SetActive(false);
		}else{
			m_pPointAnimation.transform.GetChild(0).gameObject.SetActive(true);
		
			m_pSelfCardOut.SetActive (bShowCard);
		}
	}
	

    /// <summary>
    /// Snapshot lists for seat 1's two discard rows, in creation order; ReStart sets them to null.
    /// </summary>
    ArrayList pList1;
	ArrayList pList2;
	/// <summary>
	/// Last row handed to UpdateListInfo, repainted by Update when the discard preview timer
	/// expires.
	/// </summary>
	ArrayList pArray;
	Transform pTransform;
	
	public  void UpdateListInfo(ArrayList pList,Transform pTrans)
	{
		pArray=pList;
		pTransform = pTrans;
	}
	
	/// <summary>
	/// Moves the marker to the newest discard after the rows change, using the first row while it
	/// is below oneLineMaxNum children and the second row after that. Seat 1 uses the first
	/// snapshot of that row; other seats use its last child when it has more than one, and seat 0
	/// also treats that tile as its own last discard. If no candidate is found, the old marker is
	/// switched back on.
	/// </summary>
	public void UpdateCardInfo()
	{
		if(m_pPointAnimation!=null)
		{
			m_pPointAnimation.transform.GetChild(0).gameObject.SetActive(false);
		}
		
		int oneLineMaxNum = 10;
		if(GlobalVariable.s_iCreateRoomType == 6815872 
			|| GlobalVariable.s_iCreateRoomType == 3670528
			||GlobalVariable.s_iCreateRoomType == 6816014
			||GlobalVariable.s_iCreateRoomType == 6815888
			){
			oneLineMaxNum = 13;
		}
		if(m_iSelfIndex==1)
		{
			if(cardOut1.transform.childCount < oneLineMaxNum)
			{
				if(pList1!=null&&pList1.Count>0)
				{
					UnityBugData newobj = (((UnityBugData)(pList1[0])));
					m_pPointAnimation = newobj.obj;
				}
			}
			else if(pList2!=null&&pList2.Count>0)
			{
				UnityBugData newObj = (((UnityBugData)(pList2[0])));
				m_pPointAnimation = newObj.obj;
			}
		}
		else
		{
			if(cardOut1.transform.childCount < oneLineMaxNum)
			{
				if(cardOut1.transform.childCount>1)
				{
					Transform pTransf = cardOut1.transform.GetChild(cardOut1.transform.childCount-1);
	                if(pTransf != null){
						m_pPointAnimation = pTransf.gameObject;
					}
				}
			}
			else if(cardOut2.transform.childCount>1)
			{
				Transform pTransf = cardOut2.transform.GetChild(cardOut2.transform.childCount-1);
				if(pTransf != null){
					m_pPointAnimation = pTransf.gameObject;
				}
			}
			
			if(m_iSelfIndex==0)
			{
				m_pSelfCardOut = m_pPointAnimation;
			}
		}
		
		if(m_pPointAnimation != null)
		{
			m_pPointAnimation.transform.GetChild(0).gameObject.SetActive(true);
		}
	}
	
	//砸牌中，清除动画,否则出牌后本家的动画会显示不正确
	public void ClearAnimation()
	{
		// Nulling the static field also stops the next AddCardOut or UpdateCardInfo from toggling
		// this object's marker.
		if(m_pPointAnimation!=null)
		{
			m_pPointAnimation.transform.GetChild(0).gameObject.SetActive(false);
			m_pPointAnimation = null;
		}
	}
	
	/// <summary>
	/// Repaints a row from snapshots in reverse, skipping the template, so the first discard child
	/// gets the last snapshot. Example: snapshots A,B,C on three discard children in order show
	/// C,B,A. It stops early when the snapshots run out.
	/// </summary>
	private void updateList(ArrayList list, Transform trans)
	{
		int iNum = trans.childCount;
		
		int j = list.Count-1;
		
		for(int i=0;i<iNum;i++)
		{
			GameObject pObj = trans.GetChild(i).gameObject;
			
			if(pObj == cardOutItem)
			{
				continue;
			}
			
			if(j<0)
			{
				break;
			}

			Image pImageRest = pObj.GetComponent<Image>();
			
			UnityBugData pData2 = (UnityBugData)(list[j--]);
			
			pImageRest.sprite = pData2.sprite;
			pImageRest.color = pData2.color;
		}
	}
	
	/// <summary>
	/// Finds the snapshot of m_pSelfCardOut, removes it, destroys the object and repaints the row.
	/// It returns right after Remove because moving on in a foreach over a changed ArrayList makes
	/// the enumerator throw. Remove matches by struct equality, comparing obj, sprite and color.
	/// </summary>
	private bool removeData(ArrayList list, Transform trans)
	{
		if(list!=null)
		{
			foreach(UnityBugData pData in list)
			{
				if(pData.obj == m_pSelfCardOut)
				{
					list.Remove(pData);
					Object.Destroy(m_pSelfCardOut);
					m_pSelfCardOut = null;
					
					updateList(list,trans);
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Takes back the last discard. Seat 1 searches row two first, then row one, so the snapshot
	/// leaves with the object; for other seats, or a seat 1 object found in neither list, the
	/// object is destroyed directly and the marker is cleared if it pointed there.
	/// </summary>
	public void RemoveSelfCardOut()
	{
		if(m_pSelfCardOut ==null)
		{
			return ;
		}

		if(m_iSelfIndex==1)
		{
			if(removeData(pList2,cardOut2.transform))
			{
				return;
			}

			if(removeData(pList1,cardOut1.transform) )
			{
				return;
			}	
		}

		if(m_pSelfCardOut!=null)
		{
			if(m_pSelfCardOut == m_pPointAnimation)
			{
				m_pPointAnimation = null;
			}

			Object.Destroy(m_pSelfCardOut);
			m_pSelfCardOut = null;
		}
	}
	
	/// <summary>
	/// Shows the played tile in cardTemp and starts the 0.5 s preview timer (5,000,000 ticks of 100
	/// ns), after which Update hides cardTemp and reveals m_pSelfCardOut. The sprite comes from the
	/// MjManager table even in playback.
	/// </summary>
	public void ShowCardOut(int iCardIndex)
	{
		MahjongData mahjongData = MjManager.g_mahjongDatas[iCardIndex] as MahjongData;
		Image pImage = (Image)cardTemp.GetComponent(typeof(Image));
		pImage.sprite = mahjongData.pImage;
		cardTemp.SetActive (true);
		
		iLastTimer2 = System.DateTime.Now.Ticks;
		
		Vector3 vCardPos = cardTemp.transform.position;
		Vector3 vTargetPos = vCardPos;
		
		if(m_pSelfCardOut!=null)
		{
			vTargetPos = m_pSelfCardOut.transform.position;
		}
	}
	
	/// <summary>
	/// For the own seat or playback, removes the played tile and the drawn-slot entry, then moves
	/// the drawn tile into the hand if it was not the one played. Example: hand 2,4,6 with drawn 8,
	/// play 4: entries 4 and 8 go, addCard(8) adds a child and one child is destroyed, leaving
	/// 2,6,8 on three children. Playing 8 instead removes the slot entry and destroys nothing.
	/// </summary>
	public void CardOut(int iCardIndex,bool bSelf)
	{
		if(bSelf||m_bPlayback)
		{
			bool bNeedDestoryItem = true;
			
			//移除使牌列表中的牌
			for(int i=0;i<m_pCardDataList.Count;i++)
			{
				CardImageData cData = (CardImageData)m_pCardDataList[i];
	
				if(cData.iCardIndex ==iCardIndex)
				{
					m_pCardDataList.Remove(m_pCardDataList[i]);
					break;
				}
			}
			//移除in的牌
			for(int i=0;i<m_pCardDataList.Count;i++)
			{
				CardImageData cData = (CardImageData)m_pCardDataList[i];
				
				if(cData.bIsCardIn == true)
				{
					m_pCardDataList.Remove(m_pCardDataList[i]);
					break;
				}
			}

		
			if(pCardIn.activeSelf)
			{
				Text text = pCardIn.transform.GetChild(2).gameObject.GetComponent<Text>();
				int iValue = int.Parse(text.text);
				if (iValue == iCardIndex)
				{
					bNeedDestoryItem = false;
				}
				else
				{
					addCard(iValue,cards,pCard,MjManager.IsPickCard(iValue));
				}
			}
			
			if(bNeedDestoryItem)
			{
				UnityEngine.GameObject.DestroyImmediate(cards.transform.GetChild(0).gameObject);
			}
			
			pCardIn.SetActive(false);
			
			UpdateUICards();
		}
		else
		{
			for(int i=0;i<m_pCardDataList.Count;i++)
			{
				CardImageData cData = (CardImageData)m_pCardDataList[i];
				
				if(cData.bIsCardIn == true)
				{
					cData.bIsCardIn = false;
				}
			}

			// Values are unknown here: if the slot shows, the thrown tile was the drawn one and
			// the hand is untouched; otherwise the first entry and one child are removed.
			if(pCardIn.activeSelf)
			{
				pCardIn.SetActive (false);
			}
			else
			{
				m_pCardDataList.Remove(m_pCardDataList[0]);
				UnityEngine.GameObject.DestroyImmediate(cards.transform.GetChild(0).gameObject);
				UpdateUICards();
			}
		}
	}

	/// <summary>
	/// Sorts entries ascending by index, so -1 entries come first, then paints the j-th child of
	/// cards with the next entry that is neither -1 nor the drawn slot. Seat 1 walks the list
	/// backwards, filling children from the highest index down. An inactive child uses up its entry
	/// without being painted.
	/// </summary>
	public void UpdateUICards()
	{		
		m_pCardDataList.Sort(new SmallComparer());
		
		int iNum = cards.transform.childCount;

		int j =0;
		
		for(int i=0;i<m_pCardDataList.Count;i++)
		{
			CardImageData cData;
			if(m_iSelfIndex==1)
			{
				cData = (CardImageData)m_pCardDataList[m_pCardDataList.Count - i-1];
			}
			else
			{
				cData = (CardImageData)m_pCardDataList[i];
			}
			
			if(cData.iCardIndex==-1)
			{
				continue;
			}
			
			if(cData.bIsCardIn)
			{
				continue;
			}
			
			UnityEngine.GameObject pObj = cards.transform.GetChild(j++).gameObject;
			
			if(!pObj.activeSelf)
			{
				continue;
			}
			
			// && binds tighter than ||, so this reports a missing face sprite, or a pick tile that
			// lacks its marker sprite.
			if(cData.pImageSprite==null||cData.pPickSprite==null&&cData.bShow)
			{
				Global.ShowErrorInfo("BUG.............."+ i.ToString()+" "+cData.iCardIndex.ToString());
			}

			Image pImage2 = pObj.transform.GetChild(0).GetComponent<Image>();
			pImage2.sprite = cData.pImageSprite;
			
			pObj.transform.GetChild(1).gameObject.SetActive(cData.bShow);
			if(cData.bShow)
			{
				Image pImage3 = pObj.transform.GetChild(1).gameObject.GetComponent<Image>();
				pImage3.sprite = cData.pPickSprite;
			}

			Text text = pObj.transform.GetChild(2).gameObject.GetComponent<Text>();
			text.text = cData.iCardIndex.ToString();
		}		
		
	}
	
	/// <summary>
	/// If the slot shows, the drawn tile is the one used, so only the slot is hidden; otherwise the
	/// tile is removed from the hand. Either way the discard preview timer restarts.
	/// </summary>
	public void UpdateCard(int iCardIndex)
	{
		iLastTimer2 = System.DateTime.Now.Ticks;
		
		if(pCardIn.activeSelf)
		{
			pCardIn.SetActive(false);
			UpdateUICards();
		}
		else
		{
			ArrayList tempList = new ArrayList();
			tempList.Add(iCardIndex);
			RemoveUICard(tempList);
		}
	}
	
	
	/// <summary>
	/// Gathers the children first and destroys them afterwards, since DestroyImmediate inside the
	/// index loop would shift the children still being walked. The template objects are kept.
	/// </summary>
	private void RemoveCard(UnityEngine.GameObject obj)
	{
		int cnt = obj.transform.childCount;
		ArrayList list = new ArrayList();
		
		for(int i=0;i<cnt;i++)
		{
			GameObject pItem = obj.transform.GetChild(i).gameObject;
			
			if(pItem!=null)
			{
				if(pItem==pCard||pItem ==cardTemp||pItem==cardOutItem||pItem == cardsExItem)
				{
					continue;
				}
				
				list.Add(pItem);
			}
		}
		
		foreach(GameObject pItem in list)
		{
			UnityEngine.GameObject.DestroyImmediate(pItem);
		}
	}
	
	/// <summary>
	/// Resets for a new hand: fresh list, templates hidden, hand and discard rows emptied, revealed
	/// row emptied and hidden, seat 1 snapshot lists dropped.
	/// </summary>
	public void ReStart()
	{
		m_pCardDataList = new ArrayList();
		
		m_pCardDataList.Clear();
		pCardIn.SetActive (false);
		pCard.SetActive (false);
		cardTemp.SetActive (false);

		RemoveCard(cards);
		RemoveCard(cardOut1);
		RemoveCard(cardOut2);

		m_pCardOutMgr.ReStart();
		
		cards.SetActive (true);

		if(cardsEx != null){
			RemoveCard(cardsEx);
			cardsEx.SetActive (false);
		}

		if(pList1!=null)
		{
			pList1.Clear();
			pList1 = null;
		}
		
		if(pList2!=null)
		{
			pList2.Clear();
			pList2 = null;
		}
	}

	
	public void ShowBankerIcon(bool bShow)
	{
		banker.SetActive (bShow);		
	}

	
	/// <summary>
	/// The voice clip name is taken from the tile data by m_bSex, which Update fills from profile
	/// data; "nc" is prefixed when g_IsLanguagesOfChinese is false.
	/// </summary>
	public void PlayerCardOutSound(int iCardIndex)
	{
		Global.pSoundManager.PlaySound("Sound/effect/give");
		
		MahjongData mData = MjManager.g_mahjongDatas[iCardIndex] as MahjongData;
		string sName = m_bSex?mData.male:mData.Female;

		if(!SoundManager.g_IsLanguagesOfChinese)
		{
			sName = "nc" + sName;
		}

		Global.pSoundManager.PlaySound(sName);
	}
	
	/// <summary>
	/// Example: iType 2 for a female seat plays "Sound/Female/102" with the language flag set, or
	/// "ncSound/Female/102" with it clear.
	/// </summary>
	public void PlayOptSound(int iType)
	{
		string sPath = m_bSex?"Sound/male/":"Sound/Female/";

		if(!SoundManager.g_IsLanguagesOfChinese)
		{
			sPath = "nc" + sPath;
		}
		sPath += (100+iType).ToString();
		
		Global.pSoundManager.PlaySound(sPath);
	}
	
	/// <summary>
	/// Shows the action badge with the sprite for iOpt, scales it to 3x over 0.2 s, queues a second
	/// tween to 1.5x after 0.1 s, and starts the 0.5 s timer that Update uses to hide it.
	/// </summary>
	public void PlayerEffect(int iOpt)
	{
		Image pImage = m_pEffect.GetComponent<Image>();
        switch (iOpt)
        {
            case 0:
                pImage.sprite = m_pEffectSprite[0];
                break;
            case 1:
                pImage.sprite = m_pEffectSprite[1];
                break;
            case 2:
                pImage.sprite = m_pEffectSprite[2];
                break;
            case 3:
                pImage.sprite = m_pEffectSprite[3];
                break;
            case 4:
                pImage.sprite = m_pEffectSprite[4];
                break;
            case 5:
                pImage.sprite = m_pEffectSprite[5];
                break;
            case 6:
                pImage.sprite = m_pEffectSprite[6];
                break;
            case 7:
                pImage.sprite = m_pEffectSprite[7];
                break;
            case 8:
                pImage.sprite = m_pEffectSprite[8];
                break;
        }
		
		m_pEffect.SetActive(true);
		
		Hashtable hash = new Hashtable();
		hash.Add("scale",new Vector3(3.0f,3.0f,1f));
		hash.Add("time",0.2f);
		iTween.ScaleTo(m_pEffect, hash);
		// Hashtable.Add throws on an existing key, so scale is removed before its new value is
		// added; the time entry is reused by the second tween.
		hash.Remove("scale");
		hash.Add("delay",0.1f);
		hash.Add("scale",new Vector3(1.5f,1.5f,1f));
		iTween.ScaleTo(m_pEffect,hash);		

		iLastTimer = System.DateTime.Now.Ticks;
	}
	
	/// <summary>
	/// Tick stamps for the badge, the discard preview and the chat bubble; 0 means the timer is
	/// idle, and Update compares them with DateTime.Now.Ticks.
	/// </summary>
	private long iLastTimer = 0;
	private long iLastTimer2 = 0;
	private long iLastTimer3 = 0;
	/// <summary>
	/// Seat number from Init; seats 0 and 1 get special handling, and it keys the profile data
	/// lookup.
	/// </summary>
	private int m_iSelfIndex;
	
	/// <summary>
	/// 5,000,000 ticks is 0.5 s and 30,000,000 ticks is 3 s; each timer resets to 0 after firing so
	/// it fires once.
	/// </summary>
	public void Update()
	{
		if(iLastTimer!=0)
		{
			if(System.DateTime.Now.Ticks - iLastTimer >=5000000)
			{
				m_pEffect.SetActive(false);
				iLastTimer = 0;
			}
		}
		
		if(iLastTimer2!=0)
		{
			if(System.DateTime.Now.Ticks - iLastTimer2 >=5000000)
			{
				iLastTimer2=0;
				
				cardTemp.SetActive(false);
			
				if(m_pSelfCardOut!=null)
				{
					m_pSelfCardOut.SetActive(true);
				}
						
				// Seat 1's last touched row is repainted here, so its discard sprites settle when
				// the preview ends.
				if(m_iSelfIndex==1&&pArray!=null&&pTransform!=null)
				{
					updateList(pArray,pTransform);		
				}
			}
		}

		if(iLastTimer3 != 0)
		{
			if(System.DateTime.Now.Ticks - iLastTimer3 >=30000000)
			{
				m_pChat.SetActive(false);//释放聊天
				iLastTimer3 = 0;
			}
		}
		
		// Profile polling stops once bInitFinish is set; until the icon arrives, icon and name are
		// rewritten every frame. The tag gets the seat index that ClickUserInfo parses.
		if(bInitFinish||!Global.bCanShowWeixinData)
		{
			return;
		}
		
		WeixinData pData = m_pIWeixinData.GetData(m_iSelfIndex);
		if(pData!=null)
	    {
			if(pData.icon!=null)
			{
				bInitFinish = true;
			}

			pIcon1.GetComponent<Image>().sprite = pData.icon;
			name.GetComponent<Text> ().text = pData.sName;
			tag.GetComponent<Text> ().text = m_iSelfIndex.ToString();
			m_bSex = pData.bSex;
		}
	}
	
	/// <summary>
	/// Clears the header and lets Update poll the profile data again.
	/// </summary>
	public void ReInit()
	{
		bInitFinish = false;
	
		pIcon1.GetComponent<Image>().sprite = null;
		name.GetComponent<Text> ().text = string.Empty;
		tag.GetComponent<Text> ().text = "0";
        m_pPickMultiple.GetComponent<Text>().text = string.Empty;
    }
	
	public void UpdateIntegral(int iIntegral)
	{
		Text text = m_pIntegral.GetComponent<Text> ();
		text.text = iIntegral.ToString();
	}
	
	/// <summary>
	/// The voice clip 200+iSoundIndex plays only when g_IsLanguagesOfChinese is false, e.g. index 3
	/// gives "Sound/Male/203" for a male seat; the text is shown either way.
	/// </summary>
	public void showChatInfo( int iSoundIndex, string sMsg)
	{
		int iSoundIndex2 = 200 + iSoundIndex;
		
		if(!SoundManager.g_IsLanguagesOfChinese)
		{		
			string sPath = m_bSex?"Sound/Male/":"Sound/Female/";
			sPath +=iSoundIndex2.ToString();
			
			Global.pSoundManager.PlaySound(sPath);
		}
		
		chatInfo(sMsg);
	}
	
	/// <summary>
	/// Shows the text and starts the 3 s timer. The background width scale is fontSize times
	/// character count over the background width plus 0.1: size 20, 10 characters, width 100 gives
	/// 200/100+0.1 = 2.1.
	/// </summary>
	public void chatInfo(string sMsg)
	{
		m_pChat.SetActive (true);
		Text text = m_pChat.transform.Find ("0").GetComponent<Text> ();

		text.text = sMsg;
		iLastTimer3 = System.DateTime.Now.Ticks;

		GameObject gmbg = m_pChat.transform.Find ("bg").gameObject;

		float bgleght = gmbg.GetComponent<RectTransform> ().rect.width;

		int fontsize = text.fontSize * sMsg.Length;//单内容中文宽度

		float w = (fontsize / bgleght) + 0.1F;
		gmbg.transform.localScale = new Vector3(w , 1,1);
	}

	/// <summary>
	/// Hides the live hand and shows the revealed row with a sound when the seat has one; the drawn
	/// slot is hidden too when IsHu is set.
	/// </summary>
	public void showAllCard(bool IsHu)
	{
		cards.SetActive(false);
		if(IsHu)
		{
			pCardIn.SetActive (false);
		}
		if(cardsEx!= null){
			cardsEx.SetActive(true);
			Global.pSoundManager.PlaySound("Sound/opera");
		}
	}

	/// <summary>
	/// Adds one tile to the revealed row; on this item child 0 is the pick marker, unlike hand
	/// tiles where it is child 1. Does nothing when the seat has no cardsEx.
	/// </summary>
	public void setShowAllCard(int iCardIndex, bool bIsPick)
	{
		if (cardsEx == null) {
			return;
		}
		GameObject pInstance = GameObject.Instantiate (cardsExItem);
		pInstance.transform.SetParent (cardsEx.transform);
		pInstance.transform.localScale = new Vector3 (1, 1, 1);

			Image pImage = pInstance.GetComponent<Image>();

			pImage.sprite = m_pCardOutMgr.GetSprite(iCardIndex);

			pInstance.transform.GetChild(0).gameObject.SetActive(bIsPick);
			
			if(bIsPick)
			{
				pInstance.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = GlobalVariable.pPickSprite;
			}

			pInstance.SetActive (true);

	}
	
	/// <summary>
	/// Snapshot of a seat 1 discard, used by updateList to repaint rows; being a struct, it is
	/// boxed into the ArrayList and copied when read.
	/// </summary>
	struct UnityBugData
	{
		public GameObject obj;
		
		public Sprite sprite;
		public Color color;
	}

	/// <summary>
	/// Orders entries ascending by iCardIndex, so -1 face-down entries sort first.
	/// </summary>
	private class SmallComparer: IComparer
	{
		public SmallComparer()
		{
			
		}
		
		public int Compare(System.Object x , System.Object y)
		{
			Player.CardImageData xi = (Player.CardImageData)x;
			Player.CardImageData yi = (Player.CardImageData)y;
			
			if (xi.iCardIndex <yi.iCardIndex )
			{
				return -1;
			}
			else if(xi.iCardIndex>yi.iCardIndex)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}
}
