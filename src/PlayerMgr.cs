/*
 * Runs the client side of a mahjong table with up to NetCmd.kPerDeskMostPlayer seats. Network
 * handlers convert server seat numbers to local view slots with PlayerDirection.ConverPlayer, then
 * pass card, meld, score, chat and room events to the Player objects, the desktop view, the wait
 * view and the result views. Update is polled to advance the turn clock, hide the banker effect
 * and fire a delayed lose-round result; each of these timers is a DateTime.Now.Ticks stamp kept in
 * a field, with 0 meaning off. A round is built by cardData or reJoinRoom through ReInitCards,
 * cardOut and playerOpt move cards between hands, discard piles and melds, and SingleWinning or
 * SingleWinningEx close the round. Six room types listed in several branches use the
 * m_pSingleWinning popup, while SingleWinningEx builds a new SingleWinManager on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerMgr : IGameMgr, INetCmd {
	/// <summary>
	/// Indexed by local view slot, not by server seat. Slot 0 is treated as the local hand:
	/// InitCards, cardIn and the local branch of cardOut write to it directly. Server seats reach
	/// the other slots only through PlayerDirection.ConverPlayer.
	/// </summary>
	protected Player[] pPlayer = new Player[NetCmd.kPerDeskMostPlayer];
	// 玩家方向
	protected CardDirection m_pCardDirection;
	// 对象
	protected GameObject m_pObj;
	// 是否已经拿到牌
	protected bool m_bIsCardIn = false;
	// 提示控制
	protected CardOptTip m_pCardOptTip;

	// 当前出牌
	protected int m_iCurCardOut;
	// 出牌的玩家
	protected int m_iPlayerCardOutIndex = -1;
	// 提示单赢view
	protected SingleWinning m_pSingleWinning;
	/// <summary>
	/// Replaced by a new SingleWinManager on every SingleWinningEx call and stays null until the
	/// first one. The else branch of AnimationFinish(2) reads it for room types outside the six
	/// listed ones.
	/// </summary>
	protected SingleWinManager m_pSingleWinMgr;
	// 桌面view
	protected DesktopView m_pDesktopView;

	// 上个出打出的牌
	public static int m_iOutCardIndex;
	/// <summary>
	/// Set by cardOut from MjManager.g_mahjongDatas for the latest discard. Because these fields
	/// are static, every instance shares them.
	/// </summary>
	public static Sprite m_pOutCard = null;

	// clilck
	protected Text m_pClock;
	/// <summary>
	/// True only while reJoinRoom runs its ReInitCards call. InitCards reads this field, not its
	/// own bReLink parameter, to decide three things: whether to flag pick cards, whether to
	/// refresh the hand at once, and whether to skip the dice animation.
	/// </summary>
	protected bool m_bReLink = false;
	/// <summary>
	/// While true, SetCardDirection does not restart the turn clock. InitCards sets it when the
	/// dice animation starts and both winning handlers set it; AnimationFinish clears it.
	/// </summary>
	bool bIsPickAnimation = false;
	// 微信数据
	protected IWeixinData m_pIWeixinData;
	// 等待界面
	protected WaitView m_pWaitView;
	// 下一轮计时
	protected long iLastTimer;
	/// <summary>
	/// Tick stamp written by winBanker. Update hides m_pEffect two seconds later and resets this to
	/// 0.
	/// </summary>
	long iLastTimer2;
	/// <summary>
	/// Tick stamp written when SingleWinningEx sees a lose round. Two seconds later Update calls
	/// showWinView once and resets it; 0 means no pending call.
	/// </summary>
	long iStartLoseTime = 0;
	// 特效
	GameObject m_pEffect;

	// 重新进入房间
	bool bIsReJoinRoom = false;
	// 解散房间
	private RemoveRoom m_pRemoveRoom;
	// 结果view
	private GameObject m_pResultView = null;

	/// <summary>
	/// m_pIWeixinData is added first because MainRoom.Init, initPlayer and ShareTools all receive
	/// it. Both GameDesktop and DesktopView are given this manager before the constructor returns.
	/// </summary>
	public PlayerMgr(GameObject sender,GameObject pRootObj) {
		m_pObj = sender;

		m_pIWeixinData = pRootObj.AddComponent<PlayerWeixinData>();
		// 创建大厅
		Global.pMainRoomView.GetComponent<MainRoom>().Init(m_pIWeixinData);

		initPlayer(sender);

		m_pCardDirection = new CardDirection(m_pObj.transform.Find("bg/center").gameObject);
		m_pCardOptTip = new CardOptTip(m_pObj);

		// For these six room types a plain SingleWinning popup is built up front.
		// singleWinningType may later replace it with a subclass that depends on the play type.
		if(GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_HN||
			GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_QD||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_SK
			||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_CZ||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHZ
			||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHM)
		{
			m_pSingleWinning = new SingleWinning(new SingleWinning.SingleClose(SingleCloseFunc));
		}

		m_pObj.GetComponent<GameDesktop>().setPlayerMgr(this);
		m_pDesktopView = new DesktopView(m_pObj);
		m_pDesktopView.SetPlayerMgr(this);
		m_pClock = m_pObj.transform.Find("Clock").gameObject.GetComponent<Text>();

		GameObject pCamera = GameObject.FindWithTag("MainCamera");
		// The object tagged MainCamera must carry YayaSoundMgr and ShareTools. If no such object
		// exists, FindWithTag returns null and these lines throw.
		m_pYayaSoundMgr = pCamera.GetComponent<YayaSoundMgr>();
		ShareTools pShareTools = pCamera.GetComponent<ShareTools>();
        pShareTools.setWx(m_pIWeixinData);

	}

	public DesktopView getDekstop() {
		return m_pDesktopView;
	}

    /// <summary>
    /// Replaces m_pSingleWinning with the popup class for GlobalVariable.s_iGamePlayType, and each
    /// case wires it to SingleCloseFunc. A play type not listed leaves the existing popup as it is.
    /// The grouping matches the switch in SingleWinning(ar, bPlayback), which calls the
    /// winningResult variant for the same play types.
    /// </summary>
    public void singleWinningType()
    {
        switch(GlobalVariable.s_iGamePlayType)
        {
            case GlobalVariable.PLAY_TYPE_WZQ://无赖子不拉因
			case GlobalVariable.PLAY_TYPE_JINANPAIJU://济安拍桌
			{
				m_pSingleWinning = new SingleWinning(new SingleWinning.SingleClose(SingleCloseFunc));
                break;
			}
			case GlobalVariable.PLAY_TYPE_JINAN_ZHAZHADA:
			case GlobalVariable.PLAY_TYPE_JINAN_JIABEI:
			case GlobalVariable.PLAY_TYPE_JINAN_DONGDANDA:
            case GlobalVariable.PLAY_TYPE_JINAN_49DA:
                {
                    m_pSingleWinning = new SingleWinningJABJ(new SingleWinning.SingleClose(SingleCloseFunc));
                    break;
                }
			case GlobalVariable.PLAY_TYPE_HUATAN:
                {
                    m_pSingleWinning = new SingleWinningHTYX(new SingleWinning.SingleClose(SingleCloseFunc));
                    break;
                }
			case GlobalVariable.PLAY_TYPE_TAIYUAN:
                {
                    m_pSingleWinning = new SingleWinningTYSG(new SingleWinning.SingleClose(SingleCloseFunc));
                    break;
                }
			case GlobalVariable.PLAY_TYPE_GUANZHONGBUKAIWEI://关中不开尾
                {
                    m_pSingleWinning = new SingleWinningGZ(new SingleWinning.SingleClose(SingleCloseFunc));
                    break;
                }
        }
    }

	// 初始化玩家
	virtual protected void initPlayer(GameObject sender) {
		// Each slot gets a new Player named "Player" + i (slot 2 gets "Player2") under sender,
		// plus the shared Weixin data.
		for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++) {
			pPlayer[i] = new Player();
			pPlayer[i].Init(i, sender, "Player" + i, m_pIWeixinData);
		}
	}

	// 显示头像光
	public void ShowHeadIconEffect(int iPlayer) {
		// iPlayer is a local slot, since SetCardDirection converts it first. The chosen slot is
		// activated with animator "headeffect" set to 1. Every other slot is set to 0 and then
		// deactivated, so at most one head highlight stays on.
		for(int tmp = 0;tmp < NetCmd.kPerDeskMostPlayer;++tmp){
		   if(iPlayer == tmp){
               pPlayer[tmp].m_headIconEffect.SetActive(true);
			   //减少资源 替换效果播放完隐藏
			   pPlayer[tmp].m_headIconEffect.GetComponent<Animator>().SetInteger("headeffect",1);
		   }else{
			   //减少资源 替换效果播放完隐藏
			   pPlayer[tmp].m_headIconEffect.GetComponent<Animator>().SetInteger("headeffect",0);
               pPlayer[tmp].m_headIconEffect.SetActive(false);
		   }
		}
	}

	// 更换图片
	public void ChangeCardColor(){
		// Every slot gets a new CardOutMgr on the desktop view, and its pCard and pCardIn images
		// are reloaded from "Cardsbg/Player<i>/" followed by GlobalVariable.CardColorIsGreen. For
		// example, slot 1 reads from "Cardsbg/Player1/" plus that value.
		for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++) {
			pPlayer[i].m_pCardOutMgr = new CardOutMgr(Global.pDeskTopView.gameObject, 
				i, "Player" + i);
			ImageUtils.ChangeImageFromFile(pPlayer[i].pCard, "Cardsbg/Player"+(i)+"/" +GlobalVariable.CardColorIsGreen);
			ImageUtils.ChangeImageFromFile(pPlayer[i].pCardIn, "Cardsbg/Player"+(i)+"/" + GlobalVariable.CardColorIsGreen);
		}
	}
	// 清除提示牌
	public void ClearCardOptTip() {
		m_pCardOptTip.reInit();
	}
	// 创建房间
	public void createRoom(int iRoomNumber){
		GlobalVariable.m_iRoomNumber= iRoomNumber;
	}
	// 加入房间
	public void joinRoom(int iPlayer, int iRandNumber, int iRoomNumber, bool bReJoin) {
		// A zero random number keeps the previous GlobalVariable.m_iRandNumber; the room number
		// and seat are always overwritten.
		if(iRandNumber != 0){
			GlobalVariable.m_iRandNumber = iRandNumber;
		}
		GlobalVariable.m_iRoomNumber = iRoomNumber;
		GlobalVariable.bInJoinRoom = true;
		GlobalVariable.m_iPlayer = iPlayer;
	
		Global.pMainRoomView.SetActive(false);
		Global.pJoinRoomView.SetActive(false);
		Global.pLoadingView.SetActive(false);
		Global.bCanShowWeixinData = true;

		// Only a wait view that already exists is updated. It shows the joining slot and the room
		// number, and wait-room options are enabled only when the server seat is 0.
		if (m_pWaitView != null) {
			m_pWaitView.SetPlayerShow(PlayerDirection.ConverPlayer(iPlayer), true);
            m_pWaitView.SetRoomNumber(GlobalVariable.m_iRoomNumber);
			m_pWaitView.SetWaitRoomOpt((iPlayer == 0) ? true : false);
		}
		m_pDesktopView.ShowPick(false);
		//打开准备界面
        if (!bReJoin)
        {
            Global.pGlobal.getNetOpt().StartGame(true);
        }

	}

	// 开始新的一局
	virtual public void cardData(ArrayList vec) {
		// Starts a round. Every Player is reset, tips and any playback are closed, and the local
		// hand is dealt from vec.
		for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++) {
			pPlayer[i].ReInit();
		}
		m_pCardOptTip.Clear();
		Global.pIPlayback.ClosePlayback();
		ReInitCards(vec,Global.pDeskTopView,false);
		// 放假牌
		for (int iPlayer = 1; iPlayer < NetCmd.kPerDeskMostPlayer; iPlayer++) {
			// Other seats' cards are unknown, so slots 1 and up each get 13 placeholders with card
			// index -1. Slot 0 is skipped because ReInitCards has already filled it from vec.
			for (int iNum = 0; iNum < 13; iNum++) {
				pPlayer[iPlayer].addCardIn(-1, false);
			}
		}
		// Closing the wait view destroys its GameObject, so the voice manager is pointed back at
		// the desktop next.
		CloseWaitView();
		m_pYayaSoundMgr.ReInit(Global.pDeskTopView);
        if (m_pYayaSoundMgr != null) {
			m_pYayaSoundMgr.Clear();
		}
				
	}
	/// <summary>
	/// MjManager records the pick cards first; singleWinningType then chooses the result popup for
	/// the current GlobalVariable.s_iGamePlayType.
	/// </summary>
	public void InitPickDownCards(int iGamePlayType,UnSerialize ar,int iPickCard1,int iPickCard2,int iPickCard3,int iPickCard4)
	{
		MjManager.InitPickDownCards(iGamePlayType,ar,iPickCard1,iPickCard2,iPickCard3,iPickCard4);
		singleWinningType();
	}
	public void InitPickUpDownCardsEx(int iGameType,int iPlayType,int iUpPick1,int iUpPick2,int iDownPick1,int iDownPick2)
	{
		MjManager.InitPickUpDownCardsEx(iGameType,iPlayType,iUpPick1,iUpPick2,iDownPick1,iDownPick2);
	}

	public void parsePick(UnSerialize ar) {
		TurnJing.parsePick(ar);
	}
	// 重新初始化牌数据
	protected void ReInitCards(ArrayList vec,GameObject pCurCardsObj,bool bReLink)
    {
		// Every slot is restarted before InitCards adds the new hand to slot 0.
		for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++) {
			pPlayer[i].ReStart();
		}
		InitCards(vec,pCurCardsObj,bReLink);
	}

	virtual protected void InitCards(ArrayList vec,GameObject pCurCardsObj,bool bReLink)
    {
		// The voice layer on the desktop is active only when YayaFunc.IsYaya is set.
		Global.pDeskTopView.transform.Find("YataSoundLayerV").gameObject.SetActive(YayaFunc.IsYaya);
			
        pCurCardsObj.SetActive(true);
        m_pDesktopView.Init(bReLink);
		// 排序
		vec.Sort();
		int count = vec.Count;
        // vec was sorted ascending just above, so cards are added in index order; for example,
        // [27, 3, 14] is added as 3, 14, 27. On a relink each card is flagged when
        // MjManager.IsPickCard says so. On a normal deal the flag is always false.
        foreach (int index in vec)
        {
			pPlayer[0].addCardIn(index,m_bReLink?MjManager.IsPickCard(index):false);
        }
		// A relink refreshes the hand immediately. A normal deal waits until AnimationFinish(1)
		// calls UpdateUICards after the dice animation.
		if(m_bReLink){
			pPlayer[0].UpdateUICards();
		}
		m_pCardDirection.SetDirection(GlobalVariable.m_iPlayer);
		if(!m_bReLink){
			// Normal deal only: SetSystemEvent(false) is called, the CardDeal layer is made fully
			// transparent, and the dice object receives "startAction" with the cards object. The
			// turn clock stays off through bIsPickAnimation until AnimationFinish(1).
			Global.SetSystemEvent(false);
			bIsPickAnimation = true;
            pCurCardsObj.transform.Find("CardDeal").gameObject.GetComponent<CanvasGroup>().alpha = 0f;
            GameObject pShaiZi = m_pObj.transform.Find("shaizi").gameObject;
            ShaiZiActon pShaiziAction = pShaiZi.GetComponent<ShaiZiActon>();
            pShaiziAction.setDesktop(m_pDesktopView);
            pShaiZi.SetActive(true);
			pShaiZi.SendMessage("startAction", pCurCardsObj);
		}
    }

	// 加入请求状态
	public void joinToRoom(int iPlayer, System.Object data) {
		// Stores the data under the converted local slot. data must be a WeixinData, or the cast
		// throws.
		iPlayer = PlayerDirection.ConverPlayer( iPlayer);
		m_pIWeixinData.SetData(iPlayer, (WeixinData)data);	
	}

	/// <summary>
	/// The online flag always reaches the Player. The wait view is updated only when it exists and
	/// the slot already has Weixin data, so an unfilled seat is not shown there.
	/// </summary>
	public void updatePlayerStatus(int iPlayer, bool bOnline,bool bWaitStatus) {
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		pPlayer[iPlayer].SetOnline(bOnline);
		if (m_pWaitView == null) {
			return;
		}
		if (m_pIWeixinData.GetData(iPlayer) == null) {
			return;
		}
		m_pWaitView.SetPlayerShow(iPlayer, true);
		m_pWaitView.SetOnline(iPlayer, bOnline);
		m_pWaitView.SetWaitStatus(iPlayer, bWaitStatus);

	}

	public void updateDiamondCount(int count) {
		GlobalVariable.IsUpdateCardCount = true;
		GlobalVariable.m_iDiamondCount = count;
	}

	// 设置庄家
	public void SetBankerAndCardCount(int iBanker,int iUseCount,int iMaxCount,int iBaseScore) {
        // Round counts and the base score are stored and shown even when iBanker is out of range.
        GlobalVariable.iCurCount = iUseCount;
        GlobalVariable.iMaxCount = iMaxCount;
        GlobalVariable.iBaseScore = iBaseScore;
        // 局数
		m_pDesktopView.UpdateMaxCount(iUseCount, iMaxCount, iBaseScore);

		// Only server seats 0 to 3 are accepted. Anything else, for example -1, skips the banker
		// icon and the wait-view update.
		if (iBanker < 0 || iBanker > 3) {
			return;
		}
		// All banker icons are hidden first, so exactly one slot shows the icon afterwards.
		for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++) {
			pPlayer[i].ShowBankerIcon(false);
		}
		iBanker = PlayerDirection.ConverPlayer(iBanker);
		pPlayer[iBanker].ShowBankerIcon(true);
		if (m_pWaitView != null) {
			m_pWaitView.UpdateCardCount(iUseCount, iBaseScore);
			m_pWaitView.updateUI();
		}
	}


	// 更新剩余牌数
	virtual public void SetCardCount(UnSerialize ar) {
		m_pDesktopView.UpdateCardCount(ar);
	}

	public void errorMsg(string sMsg) {
		Global.ShowErrorInfo(sMsg);
	}
	/// <summary>
	/// iPickType 1 ends the deal animation: it starts a 15-step countdown from now and shows the
	/// local hand. iPickType 2 marks the lose round on the desktop, stops the clock and shows the
	/// round popup with updated scores. Any other value does nothing.
	/// </summary>
	virtual public void AnimationFinish(int iPickType)
    {
		if (iPickType == 1) {
            //开始倒计时
            iLastTimer = DateTime.Now.Ticks;
            m_iCurClockNumber = 15;
            bIsPickAnimation = false;
            pPlayer[0].UpdateUICards();
        } else if (iPickType == 2)
        {
			m_pDesktopView.SetLoseRound();
            iLastTimer = 0;
            m_iCurClockNumber = 0;
            bIsPickAnimation = false;
			// The six listed room types use m_pSingleWinning. All other types use m_pSingleWinMgr,
			// which SingleWinningEx must have created before this point.
			if(GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_HN||
				GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_QD||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_SK
				||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_CZ ||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHZ
				||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHM)
			{
				m_pSingleWinning.show(true);
				singWinUpdatePlayerScore();

			}
			else
			{
				m_pSingleWinMgr.Show(true);
				singWinMgrUpdatePlayerScore();
			}

        }
    }
#region 在线语音实现接口
	public void ShowChatInfo(int iPlayer, int iSoundType, string sMsg) {
		// Seats outside 0 to 3 are dropped before conversion, so ConverPlayer only sees valid
		// server seats; the two methods below follow the same rule.
		if (iPlayer < 0 || iPlayer > 3) {
			return;
		}
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		pPlayer[iPlayer].showChatInfo(iSoundType, sMsg);
	}

	public void ChatInfo(int iPlayer, string sMsg) {
		if (iPlayer < 0 || iPlayer > 3) {
			return;
		}
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		pPlayer[iPlayer].chatInfo(sMsg);
	}

	public void ChatAudioInfo(int iPlayer, string sMsg) {
		if (iPlayer < 0 || iPlayer > 3) {
			return;
		}
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		// Voice messages play through the shared voice manager under the converted slot, not
		// through the Player object.
		m_pYayaSoundMgr.PlaySound(iPlayer, sMsg);
	}
#endregion
    /// <summary>
    /// Close callback given to every round popup. If AllResult has loaded a final result view and
    /// it has not been closed, that view is shown when the popup closes.
    /// </summary>
    protected void SingleCloseFunc()
    {
        if (m_pResultView != null)
        {
            m_pResultView.SetActive(true);
        }
    }
	// 即时聊天
	YayaSoundMgr m_pYayaSoundMgr;
    /// <summary>
    /// Close callback for ResultCountView. Clearing m_pResultView stops SingleCloseFunc from
    /// activating a result view that was already closed.
    /// </summary>
    private void ResultClose()
    {
        m_pResultView = null;
    }

	/// <summary>
	/// Advances the desktop view, the direction indicator and each existing Player, then checks the
	/// three tick-stamp timers; a stamp of 0 means that timer is off.
	/// </summary>
	virtual public void Update() {
		m_pDesktopView.update();
		m_pCardDirection.update();
		for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++)
        {
			if (pPlayer[i] != null) {
				pPlayer[i].Update();
			}
		}
        if (iLastTimer != 0)
        {
            // 10*1000*1000 ticks is one second, since a tick is 100 ns, so the clock steps once
            // per second. Starting from 15, it shows "15" down to "10", then "09" down to "00",
            // playing the clock sound while showing 3 and 2. After "00" the timer stops and the
            // counter is left at -1.
            if (DateTime.Now.Ticks - iLastTimer >= (long)10*1000*1000)
            {
                if (m_iCurClockNumber > 9)
                {
                    m_pClock.text = m_iCurClockNumber.ToString();
                }
                else
                {
					if(m_iCurClockNumber>=2 && m_iCurClockNumber<=3){
						Global.pSoundManager.PlaySound("Sound/clock");
					}
                    m_pClock.text = "0" + m_iCurClockNumber;
                }
                if (m_iCurClockNumber == 0)
                {
                    iLastTimer = 0;
                }
                else
                {
                    iLastTimer = DateTime.Now.Ticks;
                }
                m_iCurClockNumber--;
            }
        }
        // 胡是特效
        if (iLastTimer2 != 0)
        {
            // 20*1000*1000 ticks is two seconds after winBanker stamped the effect.
            if (DateTime.Now.Ticks - iLastTimer2 >= (long)20*1000*1000)
            {
                m_pEffect.SetActive(false);
                iLastTimer2 = 0;
            }
        }
        // 解散房间倒计时
        if (iStartLoseTime != 0)
        {
            // Two seconds after a lose round in SingleWinningEx, the result is shown once and the
            // stamp is cleared.
            if (DateTime.Now.Ticks - iStartLoseTime >= (long)20 * 1000 * 1000)
            {
                iStartLoseTime = 0;
                showWinView();
            }
        }

        // 解散房间
        if (m_pRemoveRoom != null) {
			m_pRemoveRoom.Update();
        }
		// Only the six listed room types tick m_pSingleWinning, and only after it exists.
		if(GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_HN||
			GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_QD||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_SK
			||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_CZ ||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHZ
			|| GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHM)
		{
			if (m_pSingleWinning != null)
			{
				 m_pSingleWinning.update();
			}
		}
       
	}
	// 海南结束显示
	public void showWinView() {
		// Stops the clock, calls SetSystemEvent(true), and clears m_bDownPickAnimationStatus,
		// which AllResult checks. It then reports animation type 2 through Global.pGlobal.
		iLastTimer = 0;
		m_iCurClockNumber = 0;
		Global.SetSystemEvent(true);
		GlobalVariable.m_bDownPickAnimationStatus = false;
		Global.pGlobal.AnimationFinish(2);
	}
	// 出牌处理
	virtual public void cardOut(int iPlayer,int iCardIndex) {
		// Server seat must be 0 to 3. The card's sprite and ucIndex are cached in the static
		// fields before any view changes.
		if (iPlayer < 0 || iPlayer > 3) {
			return;
		}
        m_iCurCardOut = iCardIndex;
	    // iCardIndex indexes MjManager.g_mahjongDatas directly. m_iCurCardOut is the value
	    // playerOpt later appends to a claimed meld.
	    MahjongData cardData = (MahjongData)MjManager.g_mahjongDatas[iCardIndex];
        m_pOutCard = cardData.pImage;
        m_iOutCardIndex = cardData.ucIndex;

		// Discard previews of every slot are reset to unit scale before the new discard is shown.
		for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++) {
			pPlayer[i].cardTemp.transform.localScale = new Vector3(1, 1, 1);  
		}
		// 重进房间，直接出牌
		if (bIsReJoinRoom) {
			bIsReJoinRoom = false;
			if (GlobalVariable.m_iPlayer == iPlayer) {
				pPlayer[0].ShowCardOut(iCardIndex);
				pPlayer[0].UpdateCardInfo();
				m_iPlayerCardOutIndex = 0;
            } else {
				iPlayer = PlayerDirection.ConverPlayer(iPlayer);
				pPlayer[iPlayer].ShowCardOut(iCardIndex);
				pPlayer[iPlayer].UpdateCardInfo();
				m_iPlayerCardOutIndex = iPlayer;
			}
			pPlayer[m_iPlayerCardOutIndex].PlayerCardOutSound(iCardIndex);
			return;
		}
		// Local discard. Dragging stays off until SetCardDirection gives the turn back, and the
		// card moves from hand to discard pile. Leftover drag icons on every hand card and on the
		// drawn card are then destroyed and nulled.
		if (GlobalVariable.m_iPlayer == iPlayer) { // 我出牌
			GlobalVariable.bCanDragCard = false;
			pPlayer[0].CardOut(iCardIndex, true);
			pPlayer[0].ShowCardOut(iCardIndex);
			pPlayer[0].AddCardOut(m_iCurCardOut, false);
			pPlayer[0].PlayerCardOutSound(iCardIndex);
			// 清除所有拖动显示图片
			for(int i = 0; i <pPlayer[0].cards.transform.childCount;i++){
				GameObject tempDragIcon = pPlayer[0].cards.transform.GetChild(i).GetComponent<DragCard>().m_DraggingIcon;
				if(tempDragIcon != null){
					UnityEngine.Object.Destroy(tempDragIcon);
					pPlayer[0].cards.transform.GetChild(i).GetComponent<DragCard>().m_DraggingIcon = null;
				}
			}
			GameObject DragIcon =pPlayer[0].pCardIn.transform.GetComponent<DragCard>().m_DraggingIcon;
			if(DragIcon != null){
				UnityEngine.Object.Destroy(DragIcon);
				pPlayer[0].pCardIn.transform.GetComponent<DragCard>().m_DraggingIcon = null;
			}
			// m_iPlayerCardOutIndex records whose discard is on display, so playerOpt can take it
			// off that pile when it is claimed.
			m_iPlayerCardOutIndex = 0;
		} else {
			iPlayer = PlayerDirection.ConverPlayer(iPlayer);
			pPlayer[iPlayer].CardOut(iCardIndex, false);
			pPlayer[iPlayer].ShowCardOut(iCardIndex);
			pPlayer[iPlayer].AddCardOut(m_iCurCardOut, false);
			pPlayer[iPlayer].PlayerCardOutSound(iCardIndex);
			m_iPlayerCardOutIndex = iPlayer;
		}
		
	}

	virtual public void cardOutTip(int iPlayer, int iCardIndex, ArrayList vecData) {
		m_pCardOptTip.cardOutTip(iPlayer, iCardIndex, vecData);
	}
	// 流局
	public void loseRound() {
		m_pDesktopView.LoseRound();
	}
	// 摸牌, 是否服务器摸牌
	virtual public void cardIn(int iPlayer,int iCardIndex) {
		// Only the local hand receives real card indexes, so iPlayer is unused and the card always
		// goes to slot 0, flagged if it is a pick card.
		pPlayer[0].CardIn(iCardIndex,MjManager.IsPickCard(iCardIndex));
	}
	public void cardIn(int iPlayer) {
		// The local seat returns early; every other seat gets a face-down draw in its converted
		// slot.
		if (GlobalVariable.m_iPlayer == iPlayer) {
			return;
		}  
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		pPlayer[iPlayer].CardIn();
	}
	// 玩家操作
	public void playerOpt(int iPlayer, int iOpt, ArrayList vec) {
		// Keeps the unconverted seat because AddBar2 takes the server seat, while pPlayer is
		// indexed by local slot.
		int iServerPlayer = iPlayer;// 暂存
		// 删除提示
		m_pCardOptTip.Clear();
        // Meld claims (eat, touch, both bar kinds and repair) remove the used cards from the
        // claimer's hand, take the shown discard off its owner's pile, append m_iCurCardOut and
        // add the meld. Winning and robbing-bar only play the effect and the sound.
        switch ((OptTypeEnum)iOpt)
        {
            case OptTypeEnum.kOPT_Eat:
            case OptTypeEnum.kOPT_Touch:
            case OptTypeEnum.kOPT_Bar1:
            case OptTypeEnum.kOPT_Bar2:
			case OptTypeEnum.kOPT_Repair:
                pPlayer[0].ClearAnimation();
                m_pCardOptTip.Clear();
				// Stays 0 when the local player claims; otherwise it becomes the converted slot.
				int singleIndex = 0;
                if (GlobalVariable.m_iPlayer == iPlayer)
                {
					// Repair removes one card named by vec[0]; every other claim removes all cards
					// listed in vec.
					if((int)OptTypeEnum.kOPT_Repair == iOpt){
						pPlayer[0].RemoveUICardRepair((int)vec[0]);
					}else if((int)OptTypeEnum.kOPT_Bar2 == iOpt){
						pPlayer[0].RemoveUICard(vec);
					}else{
						pPlayer[0].RemoveUICard(vec);
					}
                }
                else
                {
                    iPlayer = PlayerDirection.ConverPlayer(iPlayer);
					if((int)OptTypeEnum.kOPT_Repair == iOpt){
						pPlayer[iPlayer].RemoveUICardRepair((int)vec[0]);
					}else if((int)OptTypeEnum.kOPT_Bar2 == iOpt){
						pPlayer[iPlayer].RemoveUICard(vec);
					}else{
						pPlayer[iPlayer].RemoveUICard(vec);
					}
                    singleIndex = iPlayer;
                }
					// Bar2 and repair take no discard, so the marker is reset here and nothing is
					// removed from a pile.
					if(((int)OptTypeEnum.kOPT_Bar2==iOpt) || ((int)OptTypeEnum.kOPT_Repair==iOpt))
					{
						m_iPlayerCardOutIndex = -1;
					}
					
					// For other claims the discard shown at the marked slot is removed once and
					// the marker is cleared.
					if (m_iPlayerCardOutIndex != -1) {
						pPlayer[m_iPlayerCardOutIndex].RemoveSelfCardOut();
						m_iPlayerCardOutIndex = -1;
					}
					// The discard goes after the hand cards. For example, an eat with hand cards
					// [5, 6] on discard 4 passes [5, 6, 4] to AddEat. Bar1 and Bar2 read only
					// vec[0]; repair reads vec[0] and vec[1].
					vec.Add(m_iCurCardOut);
				
                // Effect and sound index: 0 for eat, 1 for touch, 2 for either bar or repair, 3
                // for winning and robbing-bar.
                switch ((OptTypeEnum)iOpt)
                {
                    case OptTypeEnum.kOPT_Eat:
                        pPlayer[singleIndex].m_pCardOutMgr.AddEat(vec);
                        pPlayer[singleIndex].PlayerEffect(0);
                        pPlayer[singleIndex].PlayOptSound(0);
                        break;
                    case OptTypeEnum.kOPT_Touch:
                        pPlayer[singleIndex].m_pCardOutMgr.AddTouch(vec);
                        pPlayer[singleIndex].PlayerEffect(1);
                        pPlayer[singleIndex].PlayOptSound(1);


                        break;
                    case OptTypeEnum.kOPT_Bar1:
                        pPlayer[singleIndex].m_pCardOutMgr.AddBar1((int)vec[0]);
                        pPlayer[singleIndex].PlayerEffect(2);
                        pPlayer[singleIndex].PlayOptSound(2);
                        break;
                    case OptTypeEnum.kOPT_Bar2:
                         pPlayer[singleIndex].m_pCardOutMgr.AddBar2((int)vec[0],iServerPlayer);
                         pPlayer[singleIndex].PlayerEffect(2);
                         pPlayer[singleIndex].PlayOptSound(2);
                         break;
					case OptTypeEnum.kOPT_Repair:
						pPlayer[singleIndex].m_pCardOutMgr.Repair((int)vec[0],(int)vec[1]);
						pPlayer[singleIndex].PlayerEffect(2);
						pPlayer[singleIndex].PlayOptSound(2);
						break;
                }
                break;
            case OptTypeEnum.kOPT_Winning:
            case OptTypeEnum.kOPT_RobbingBar:
                iPlayer  = PlayerDirection.ConverPlayer(iPlayer);
                pPlayer[iPlayer].PlayerEffect(3);
                pPlayer[iPlayer].PlayOptSound(3);
                m_pCardOptTip.Clear();
                break;
            case OptTypeEnum.kOPT_None:
                break;
        }
	}

	public void PlayerIntegral(string[] sIntegral) {
		// Ignored unless exactly four scores arrive. Each score is parsed with int.Parse, which
		// throws on non-numeric text, and applied to server seat i.
		if (sIntegral.Length != 4) {
			return;
		}
		for (int i = 0; i < sIntegral.Length; i++) {
			SetPlayerIntegral(i, int.Parse(sIntegral[i]));
		}
	}

	// 设置玩家积分
	public void SetPlayerIntegral(int iPlayer, int iIntegral) {
		// iPlayer is a server seat; both the Player and the wait view are keyed by the converted
		// slot.
		int iVirPlayer = PlayerDirection.ConverPlayer(iPlayer);
		pPlayer[iVirPlayer].UpdateIntegral(iIntegral);
		if (m_pWaitView != null) {
			m_pWaitView.UpdateIntegral(iVirPlayer, iIntegral);
		}

	}
	// 倒计时
	int m_iCurClockNumber = 15;
    // 胡
    public void SingleWinning(UnSerialize ar, bool bPlayback)
    {
		// Ends the round: sets m_bStopPlay, stops the countdown and shows "00". bIsPickAnimation
		// keeps SetCardDirection from restarting the clock.
		GlobalVariable.m_bStopPlay = true;
        iLastTimer = 0;
        m_iCurClockNumber = 0;
        bIsPickAnimation = true;
        m_pClock.text = "0" + m_iCurClockNumber;
        // Stays 0 for room types outside the list, so those never take the loseRound branch below.
        int winIndex = 0;
        if (GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_HN ||
            GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_QD || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_SK || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_CZ ||
			GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHZ ||GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHM)
        {
			// For the listed room types the packet starts with a play type, which chooses the
			// winningResult variant. A play type not listed leaves winIndex at 0 and reads nothing
			// more.
			int iGameType = ar.getInt();
			switch(iGameType) {
				// 无赖子不拉因实际上是无赖子二百七
				case GlobalVariable.PLAY_TYPE_WZQ:
				case GlobalVariable.PLAY_TYPE_JINANPAIJU:
				{
					winIndex = m_pSingleWinning.winningResult(ar,bPlayback,m_pIWeixinData);
					break;
				}
				case GlobalVariable.PLAY_TYPE_JINAN_ZHAZHADA:
				case GlobalVariable.PLAY_TYPE_JINAN_JIABEI:
				case GlobalVariable.PLAY_TYPE_JINAN_DONGDANDA:
				case GlobalVariable.PLAY_TYPE_JINAN_49DA:
				{
					winIndex = m_pSingleWinning.winningResultJABJ(ar,bPlayback,m_pIWeixinData);
					break;
				}
				case GlobalVariable.PLAY_TYPE_HUATAN:
				{
					winIndex = m_pSingleWinning.winningResultHTYX(ar,bPlayback,m_pIWeixinData);
					break;
				}
				case GlobalVariable.PLAY_TYPE_TAIYUAN :
				{
				    winIndex = m_pSingleWinning.winningResultTYSG(ar,bPlayback,m_pIWeixinData);
					break;
				}
				case GlobalVariable.PLAY_TYPE_GUANZHONGBUKAIWEI:
				{
					winIndex = m_pSingleWinning.winningResultEx(ar, bPlayback,m_pIWeixinData);
					break;
				}
			}
        }
        // With the desktop visible, the popup is built hidden, a winIndex of -1 triggers
        // loseRound, and the hands are laid down. Otherwise the popup is shown at once and the
        // scores are applied.
        if(Global.pDeskTopView.activeSelf){
        if ( GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_HN ||
            GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_QD || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_SK
			|| GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_CZ || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHZ || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHM)
        {
            m_pSingleWinning.show(false);
        }
        if (winIndex == -1)
        {
            loseRound();
        }
        TrueDownCard();
        // 移除提示
        m_pCardOptTip.Clear();

        }else{
         if (GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_HN ||
            GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_QD || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_SK || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_CZ 
			|| GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHZ || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHM)
         {
            m_pSingleWinning.show(true);
				singWinUpdatePlayerScore();

         }
        }
		if (m_pYayaSoundMgr != null) {
			m_pYayaSoundMgr.Clear();
		}
    }
	virtual public void SingleWinning(UnSerialize ar) {
		this.SingleWinning(ar, false);
	}
	/// <summary>
	/// Live entry point; bPlayback is always false here.
	/// </summary>
	virtual public void SingleWinningEx(UnSerialize ar) {
		SingleWinningEx(ar, false);
	}
	//新加的
	public void SingleWinningEx(UnSerialize ar, bool bPlayback)
	{
		GlobalVariable.m_bStopPlay = true;
		iLastTimer = 0;
		m_iCurClockNumber = 0;
		bIsPickAnimation = true;
		m_pClock.text = "0" + m_iCurClockNumber;
		List<int> iResult = null;
		// A new SingleWinManager is created for each result, keyed by room type and wired to
		// SingleCloseFunc.
		m_pSingleWinMgr = new SingleWinManager(GlobalVariable.s_iCreateRoomType, new SingleWinManager.SingleClose(SingleCloseFunc));
		iResult = m_pSingleWinMgr.WinningResult(ar, bPlayback, m_pIWeixinData);
		
		if (Global.pDeskTopView.activeSelf)
		{
			m_pSingleWinMgr.Show(false);
			// A null result or a first entry of -1 is a lose round: loseRound runs now and
			// showWinView follows two seconds later through Update. A second entry of 0 shows the
			// result at once; any other value goes to ShowBirdInfo with the whole list.
			if (iResult == null || iResult[0] == -1)
			{
				loseRound();
                iStartLoseTime = DateTime.Now.Ticks;
			}
			else if (iResult[1] == 0)
			{
				//无鸟
				showWinView();
			}
			else
			{
				ShowBirdInfo(iResult);
			}

			// 移除提示
			m_pCardOptTip.Clear();
		}
		else
		{
			m_pSingleWinMgr.Show(true);
			//算个人点数
			singWinMgrUpdatePlayerScore();
		}

		if (m_pYayaSoundMgr != null) {
			m_pYayaSoundMgr.Clear();
		}
	}

	//点数
	private void singWinUpdatePlayerScore()
    {
        // Applies the popup's four totals by server seat; any other count leaves the scores
        // unchanged.
        if (m_pSingleWinning.m_pPlayerIntegral.Count != 4)
        {
            return;
        }
        for (int i = 0; i < 4; i++)
        {
            SetPlayerIntegral(i, (int)m_pSingleWinning.m_pPlayerIntegral[i]);
        }

    }

	//新加的
	private void singWinMgrUpdatePlayerScore()
	{
		// Always applies four seats, taken from getPlayerScore(0) through getPlayerScore(3).
		for (int i = 0; i < 4; i++)
		{
			SetPlayerIntegral(i, m_pSingleWinMgr.getPlayerScore(i));
		}
	}

	// 退出 解散房间
	public void exitGame(int iPlayer) {
		// m_pWaitView must exist, since it is used without a check. The slot's data and wait-view
		// entry are removed. If the slot is the local one, the main room returns and the wait view
		// is destroyed.
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		m_pIWeixinData.RemoveData(iPlayer);
		m_pWaitView.SetPlayerShow(iPlayer, false);
		m_pWaitView.ClearPlayerData(iPlayer);
		if (PlayerDirection.ConverPlayer(GlobalVariable.m_iPlayer) == iPlayer) {
			Global.pMainRoomView.SetActive(true);
			CloseWaitView();
		}
	}
	// 玩家手中牌
	public void showAllPlayerCard(UnSerialize ar) {
		// For each server seat 0 to 3 the packet holds an int count, then that many unsigned-char
		// card indexes. Each index is shown in the converted slot and flagged if it is a pick
		// card.
		for (int i = 0; i < 4; i++) {
			int iPlayer = PlayerDirection.ConverPlayer(i);
			pPlayer[iPlayer].showAllCard(true);
			int count = ar.getInt();
			for (int j = 0; j < count; j++) {
				int iIndex = ar.getUChar();
				pPlayer[iPlayer].setShowAllCard(iIndex, MjManager.IsPickCard(iIndex));
			}
		}
	}

	// 显示鸟信息
	public void ShowBirdInfo(List<int> iResult) {
        iLastTimer = 0;
        m_iCurClockNumber = 0;
		m_pDesktopView.ShowBirdInfo(iResult, m_pIWeixinData);
	}

	// display winbanker效果
	public void winBanker() {
		// Two tweens run on the "chaozhuang" object: first to 3x scale over 1.5 s, then to 1.5x
		// after a 0.8 s delay. The "scale" key is removed before being added again because
		// Hashtable.Add throws on a duplicate key.
		m_pEffect = m_pObj.transform.Find("chaozhuang").gameObject;
		m_pEffect.SetActive(true);
		Hashtable args;
		args= new Hashtable();
		args.Add("scale", new Vector3(3f, 3f, 1f));
		args.Add("time", 1.5f);
		iTween.ScaleTo(m_pEffect, args);
        args.Remove("scale");
        args.Add("delay", 0.8f);
        args.Add("scale", new Vector3(1.5f, 1.5f, 1f));
        iTween.ScaleTo(m_pEffect, args);

		// Update hides the effect two seconds after this stamp.
		iLastTimer2 = DateTime.Now.Ticks;
	}

	public void TrueDownCard()
    {
        // Stops the clock before the desktop lays the hands down.
        iLastTimer = 0;
        m_iCurClockNumber = 0;
		m_pDesktopView.TrueDownCard();
    }
	// 重载入房间
	public void reJoinRoom(int iPlayer, int iCurPlayer, UnSerialize ar) {
		// Rebuilds a running table after reconnecting. The wait view is opened first, and
		// wait-room options are enabled only for server seat 0.
		GlobalVariable.m_iPlayer = iPlayer;
		OpenWaitView();
		m_pWaitView.SetWaitRoomOpt((iPlayer == 0) ? true : false);
		// Own hand comes first: an int count, then unsigned-char card indexes. Any index outside 0
		// to 135 is skipped.
		int iCount = ar.getInt();
		ArrayList tempVec = new ArrayList();
		for (int i = 0; i < iCount; i++) {
		   
            int iData = ar.getUChar();
			if (iData < 0 || iData > 135) {
				continue;
			}
                tempVec.Add(iData);
		}
		// m_bReLink is true only for this call, so InitCards flags pick cards, refreshes the hand
		// and skips the dice.
		m_bReLink = true;
		ReInitCards(tempVec,Global.pDeskTopView,m_bReLink);
		m_bReLink = false;
		
		// 各玩家打牌状态
		for (int i = 0; i < 4; i++) {
			int iTempPlayer = ar.getInt();
			// 记录碰杠的牌
			int iSAPlayer = iTempPlayer ;
			// bIsID marks the local seat. Its hand is already real, so it gets no placeholders
			// below.
			bool bIsID = (iTempPlayer == iPlayer)?true:false;
			iTempPlayer = PlayerDirection.ConverPlayer(iTempPlayer);
			for (int k = 0; k < 4; k++) {
				int iOpt = ar.getInt();
				int iOptCount = ar.getInt();
				switch(iOpt) {
				case OptTypeSpecialCardDefine.EPlayerOpt_Eaten:
					// Eat and peng carry three cards per meld, so only counts divisible by 3 are
					// read; for example, 6 gives two melds.
					if (iOptCount % 3 == 0) {
						for (int iSuIndex = 1; iSuIndex <= iOptCount; iSuIndex += 3) {
							ArrayList vecTemp1 = new ArrayList();
							vecTemp1.Add((int)ar.getUChar());
							vecTemp1.Add((int)ar.getUChar());
							vecTemp1.Add((int)ar.getUChar());
							pPlayer[iTempPlayer].m_pCardOutMgr.AddEat(vecTemp1);
						}  
					}
					break;
				case OptTypeSpecialCardDefine.EPlayerOpt_Peng:
					if (iOptCount % 3 == 0) {
						int iSu = -1;
						for (int iSuIndex = 1; iSuIndex <= iOptCount; iSuIndex += 3) {
							ArrayList vecTemp1 = new ArrayList();
							vecTemp1.Add((int)ar.getUChar());
							vecTemp1.Add((int)ar.getUChar());
							vecTemp1.Add((int)ar.getUChar());
							pPlayer[iTempPlayer].m_pCardOutMgr.AddTouch(vecTemp1);
						}   
					}
					break;
				case OptTypeSpecialCardDefine.EPlayerOpt_SmallBar:
					// Bar groups carry four cards per meld. Only the first card goes to AddBar1 or
					// AddBar2, and the other three are read to advance the stream.
					if (iOptCount % 4 == 0) {
						int iSu1 = -1;
						for (int iSuIndex = 1; iSuIndex <= iOptCount; iSuIndex += 4) {
							pPlayer[iTempPlayer].m_pCardOutMgr.AddBar1(ar.getUChar());
							iSu1 = ar.getUChar();
							iSu1 = ar.getUChar();
							iSu1 = ar.getUChar();
						}   
					}
					break;
				case OptTypeSpecialCardDefine.EPlayerOpt_DarkBar:
					if (iOptCount % 4 == 0) {
						int iSu1 = -1;
						for (int iSuIndex = 1; iSuIndex <= iOptCount; iSuIndex += 4) {
							// As in playerOpt, AddBar2 receives the server seat (iSAPlayer), not
							// the slot.
							pPlayer[iTempPlayer].m_pCardOutMgr.AddBar2(ar.getUChar(),iSAPlayer);
							iSu1 = ar.getUChar();
							iSu1 = ar.getUChar();
							iSu1 = ar.getUChar();
						}   
					}
					break;
				default:
					break;
				}
			}
			// 打出的牌
			iCount = ar.getInt();
			// Discards are restored with the relink flag set to true.
			for (int j = 0; j < iCount; j++) {
				int iCardData = ar.getUChar();
				// 重新进房间，arraylist
				pPlayer[iTempPlayer].AddCardOut(iCardData, true);
			} 
			// The hand count is always read, but it only sizes the placeholders for other seats.
			int iCardInCount = ar.getInt();
			if(!bIsID){
				for (int j = 0; j < iCardInCount; j++) {
					pPlayer[iTempPlayer].addCardIn(-1, false);
				}
			}
		}

		// 显示拿牌
		m_pDesktopView.ShowPick(true);
		// The next cardOut takes the rejoin path. The voice manager moves to the desktop because
		// OpenWaitView pointed it at the wait view.
		bIsReJoinRoom = true;

		m_pYayaSoundMgr.ReInit(Global.pDeskTopView);
    }
	public void DragEnd(int iCardIndex, string parentName) {
		// Runs when the local player drops a card. It clears the rejoin flag and records in
		// m_bIsCardIn whether the parent name contains "cardIn", then sends the index to the
		// server as a byte.
		bIsReJoinRoom = false;
		int isCardIn = parentName.IndexOf("cardIn");
		if (isCardIn != -1) {
			m_bIsCardIn = true;
		} else {
			m_bIsCardIn = false;
		}
		Global.pGlobal.getNetOpt().Cardout((byte)iCardIndex);
	}

    // 开奖
    public void OpenPrize(bool bOpen)
    {
        Global.pMainRoomView.GetComponent<MainRoom>().OpenPrize(bOpen);
    }

	public void UpdatePickCard(int iGameType,int iPick1,int iPick2)
	{
		GlobalVariable.s_iGamePlayType = iGameType;
		MjManager.UpdatePickCard(iPick1,iPick2);
		// Sets the play type, stores both pick cards in MjManager and shows their sprites, taken
		// from slot 0's CardOutMgr.
		m_pDesktopView.UpdatePick( pPlayer[0].m_pCardOutMgr.GetSprite(iPick1),pPlayer[0].m_pCardOutMgr.GetSprite(iPick2));
	}
	public void BackPickCard(int iPickCard1,int iPickCard2,UnSerialize ar)
	{
		MjManager.UpdateBackPickCard(iPickCard1,iPickCard2,ar);
	}
    public void CloseWaitView()
    {
        // Does nothing when no wait view exists. Otherwise the object is destroyed immediately and
        // the reference nulled, so later null checks skip it.
        if (m_pWaitView != null)
        {
			UnityEngine.Object.DestroyImmediate(m_pWaitView.gameObject);
			m_pWaitView = null;
        }
    }
    public virtual void OpenWaitView()
    {
		// Destroying any existing view first keeps at most one wait view. The new one is bound to
		// the Weixin data and room number, and the voice manager is re-pointed at it.
		CloseWaitView();
		GameObject tempobj = Global.LoadView("WaitView");
		//生成新的
		m_pWaitView = tempobj.GetComponent<WaitView>();

		m_pWaitView.Init(m_pIWeixinData);
		m_pWaitView.SetRoomNumber(GlobalVariable.m_iRoomNumber);
		tempobj.SetActive(true);
		m_pYayaSoundMgr.ReInit(m_pWaitView.gameObject);
    }
    public void PickMultiple(UnSerialize ar)
    {
        // The leading player count is read only to advance the stream. Four multipliers are always
        // read, one per server seat, and stored by converted slot.
        int iPlayerCount = ar.getInt();
        for(int iPlayer=0;iPlayer<4;iPlayer++)
        {
            int pickMul = ar.getInt();
            int virPlayer = PlayerDirection.ConverPlayer(iPlayer);
            pPlayer[virPlayer].setPickMultiple(pickMul);
        }
    }
	public void TestPackage(UnSerialize ar)
	{
		int iCount = ar.getInt();
		// Compares the local hand with the server's list. A count that differs from
		// m_pCardDataList reports an error at once, before any card is read.
		if(iCount != pPlayer[0].m_pCardDataList.Count){
			Global.ShowErrorInfo("BUG 服务器与本地牌不匹配");
		}else{
			ArrayList serverCard = new ArrayList();
			for(int i = 0;i<iCount;i++){
				int pai = ar.getUChar();
				serverCard.Add(pai);
			}
			ArrayList localCard = new ArrayList();
			// Displayed values come from the Text on child 2 of each hand card, plus the drawn
			// card when it is active; int.Parse throws if that text is not a number.
			for(int i = 0;i < pPlayer[0].cards.transform.childCount;i++){
				GameObject temp = pPlayer[0].cards.transform.GetChild(i).gameObject;
				Text pTxtBg = temp.transform.GetChild(2).gameObject.GetComponent<Text>();
				localCard.Add(int.Parse(pTxtBg.text));
			}
			if(pPlayer[0].pCardIn.activeSelf){
				Text pTxtBg = pPlayer[0].pCardIn.transform.GetChild(2).gameObject.GetComponent<Text>();
				localCard.Add(int.Parse(pTxtBg.text));
			}
			//比较本地牌与服务器数
			for(int i = 0;i<iCount;i++){
				// Each server card must appear both in m_pCardDataList and in the displayed list.
				// Only presence is checked, not counts, so server cards 3, 3 pass when each list
				// holds a 3. The first card that fails prints all three lists and stops the loop.
				int tempNum = (int)serverCard[i];
				int sameNum = 0;
				foreach(Player.CardImageData tempCard in pPlayer[0].m_pCardDataList){
					if(tempCard.iCardIndex == tempNum){
						sameNum++;
						break;
					}
				}
				foreach(int tempCard in localCard){
					if(tempCard == tempNum){
						sameNum++;
						break;
					}
				}
				if(sameNum != 2){
					string tempsss = "服务器牌";
					foreach(int tmeppp in serverCard){
						tempsss = tempsss + tmeppp.ToString() + ",";
					}
					tempsss = tempsss +"手中牌\n";
					foreach(Player.CardImageData tempCard in pPlayer[0].m_pCardDataList){
						tempsss = tempsss + tempCard.iCardIndex.ToString() + ",";
					}
					tempsss = tempsss +"显示牌\n";
					foreach(int tempCard in localCard){
						tempsss = tempsss + tempCard.ToString() + ",";
					}
					Global.ShowErrorInfo("BUG.." + tempsss);
					break;
				}
			}
		}
	}

	// 取出图片
	public void InitPickIcon () {
		// Chooses a pick icon folder by room type: "image/jing" for six types, "image/lai" for
		// kZZHGame, and "image/gui" for kGDGame with play type 1 or 2. Any other case leaves the
		// path empty and pPickSprite null.
		string resourcePath = string.Empty;
		switch((GameType)GlobalVariable.s_iCreateRoomType){
		case GameType.kJAGame :
		case GameType.kXGGame :
		case GameType.kSCBJGame :
		case GameType.kSCCGGame :
		case GameType.kJXNCGame :
		case GameType.kJXGZGame :
			resourcePath = "image/jing";
			break;
		case GameType.kZZHGame :
			resourcePath = "image/lai";
			break;
		case GameType.kGDGame:
			if((GlobalVariable.s_iCreateRoomPlayType == 1) || (GlobalVariable.s_iCreateRoomPlayType == 2)){
				resourcePath = "image/gui";
			}
			break;
		default :
			break;
		}
		GlobalVariable.pPickSprite = null;
		if(resourcePath != string.Empty){
			GlobalVariable.pPickSprite = ImageUtils.GetPickSprite(resourcePath);
		}
	}

	// 解散房间
	public void RemoveRoomTip(int iPlayer) {
		// Hides the notice view if it is showing. The requesting player gets no refuse button. The
		// new RemoveRoom replaces any earlier one and is advanced by Update.
		if (Global.pNoticeView.activeSelf) {
			Global.pNoticeView.SetActive(false);
		}
		
        bool bShowRefuse = true;
        if (GlobalVariable.m_iPlayer == iPlayer)
        {
            bShowRefuse = false;
        }
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		m_pRemoveRoom = new RemoveRoom(Global.pJiesanRoom, iPlayer,m_pIWeixinData);
		Global.pJiesanRoom.SetActive(true);
		m_pRemoveRoom.Show(bShowRefuse);
	}

	public void UpdateRemoveRoomStatus(ArrayList vec) {
		// vec holds (seat, status) pairs, and an odd length is ignored. Status -1 is skipped and 1
		// means agreed. Rows are packed: [0,1, 1,-1, 2,0] fills row 0 with seat 0 agreed and row 1
		// with seat 2 not agreed.
		if (m_pRemoveRoom != null && vec.Count % 2 == 0) {
			m_pRemoveRoom.Clear();
			int iCount = 0;
			for (int i = 0; i < vec.Count; i += 2) {
				int iPlayer = (int)vec[i];
				int iStatus = (int)vec[i+1];
				if (iStatus == -1) {
					continue;
				}
				m_pRemoveRoom.UpdateData(iCount++, iPlayer, (iStatus == 1) ? true : false);
			}
		}
	}

	public void RemoveRoomOpt(bool bStartGame, int iOpt, string sPlayerNames) {
		switch (iOpt) {
		case SpecialCardDefine.ERemoveRoomOpt_Agree:
		case SpecialCardDefine.ERemoveRoomOpt_System:
        case SpecialCardDefine.ERemoveRoomOpt_Creater:
            // Agree, system and creator dissolutions reset the round count, leave the room, stop
            // the clock and hide the dissolve dialog; ERemoveRoomOpt_Remove only hides the dialog.
            GlobalVariable.iCurCount = 0;
			GlobalVariable.bInJoinRoom = false;
			iLastTimer = 0;
			Global.pJiesanRoom.SetActive(false);
            
			// 系统解散或者创建者解散
			if (!bStartGame) {
				// Before the game starts, sPlayerNames is one Base64-encoded UTF-8 name. After it
				// starts, it is a comma-separated list of such names, which are decoded and joined
				// again with commas.
				byte[] tempdata = System.Convert.FromBase64String(sPlayerNames);
				sPlayerNames = System.Text.Encoding.UTF8.GetString(tempdata);
				Global.ShowErrorInfo("2.房主[ " + sPlayerNames + " ]解散了房间");
			} else {
				string[] allData = sPlayerNames.Split(',');
				string oklist = string.Empty;    
				for (int i = 0; i < allData.Length; i++) {
					if (oklist != string.Empty) {
						oklist += ",";
					}

					byte[] tempdata = System.Convert.FromBase64String(allData[i]);
					oklist += System.Text.Encoding.UTF8.GetString(tempdata);
				}
				Global.ShowErrorInfo("2.玩家[ " + oklist + " ] 同意解散,解散房间成功");
				// 创建房间
				GameObject temp = GameObject.Find("ConfigView(Clone)");
                if (temp != null && temp.activeSelf)
                {
                    temp.SetActive(true);
                }
			}
            if (GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_HN ||
                GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_QD || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_SK || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_GD_CZ
				|| GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHZ || GlobalVariable.s_iCreateRoomType == GlobalVariable.TYPE_YZHM)
            {
                // The listed room types call updateButton(1) on the existing round popup.
                m_pSingleWinning.updateButton(1);
            }
			
			break;
		case SpecialCardDefine.ERemoveRoomOpt_Remove:
			Global.pJiesanRoom.SetActive(false);
			break;
		}
	}

    // 全部结算
	public void AllResult(UnSerialize ar) {
		// Final results: ResultView2 is loaded with ResultClose as its close callback. During the
		// lose-round animation it stays hidden so SingleCloseFunc can show it when the round popup
		// closes. Otherwise it shows now and the desktop is hidden.
		GlobalVariable.bInJoinRoom = false;
        Global.SetSystemEvent(true);
        iLastTimer = 0;
        m_pResultView = Global.LoadView("ResultView2");
        m_pResultView.GetComponent<ResultCountView>().ShowResult(ar, m_pIWeixinData, new ResultCountView.ResultClose(ResultClose));
        if (GlobalVariable.m_bDownPickAnimationStatus)
        {
            //当前处于流局动画中
            m_pResultView.SetActive(false); 
            Global.pMainRoomView.SetActive(true);
        }
        else
        {
            //当前主动解散
            m_pResultView.SetActive(true);
            Global.pDeskTopView.SetActive(false);
            Global.pMainRoomView.SetActive(true);
        }

		//结束后断开网络
		GlobalVariable.bGameoverCloseConn = true;
		Global.pJiesanRoom.SetActive(false);
        
	}

    public void AllResultEx(UnSerialize ar)
    {
        // One leading int is read and discarded; AllResult parses the rest.
        int temp = 0;
        temp = ar.getInt();
        AllResult(ar);
    }

	public void LoginSuccess(int iRandNumber, int iRoomNumber, System.Object data) {
		// Weixin data is cleared and the logged-in user is stored in slot 0. A positive room
		// number requests that room's address before LoginGame is sent.
		Global.pGlobal.SetLoginView(true);
		GlobalVariable.m_iRandNumber = iRandNumber;
		Global.pMainRoomView.SetActive(true);
		WeixinData pData = (WeixinData)data;
		m_pIWeixinData.ClearAllData();
		m_pIWeixinData.SetData(0, pData);
		if (iRoomNumber > 0) {
			Global.pGlobal.getNetOpt().JoinRoomAddr(iRoomNumber);
		}
		Global.pGlobal.getNetOpt().LoginGame();

		// 登入语音聊天
		GameObject pCamera = GameObject.FindGameObjectWithTag("MainCamera");
		YayaFunc pYayaGame = pCamera.GetComponent<YayaFunc>();
		pYayaGame.Init();
		pYayaGame.Login("test", "test");
	} 
		
	public void JoinRoomAddrInfo(string sIp, int iPort, int iRoomNumber) {
		Global.pGlobal.getNetOpt().JoinRoom(sIp, iPort, iRoomNumber);
	}

	// 重新开始游戏
	public void ReStartGame(byte[] sData) {
		// The wait view opens before the room info is parsed, so updateRoomInfo can fill it. All
		// Players and Weixin data are reset.
		OpenWaitView();
	    for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++) {
			pPlayer[i].ReInit();
		}
		m_pIWeixinData.ClearAllData();
		// 游戏字符串
		updateRoomInfo(sData);
	}
	// 更新房间信息
	protected void updateRoomInfo(byte[] sData) {
		// Packet layout: room type, start-option count and strings, then creator count and
		// strings. Start options are joined with commas, and each creator string gets a leading
		// comma, so ["a","b"] and ["c"] store "a,b,c".
		UnSerialize ar = new UnSerialize();
		ar.unpackage(sData);
		int iCreateRoomType = ar.getInt();
		int iStartCount = ar.getInt();
		string sStartTxt = string.Empty;
		for (int i = 0; i < iStartCount; i++) {
			if (i == 0) {
				sStartTxt += ar.getString();
			} else {
				sStartTxt += "," + ar.getString();
			}
		}
		int iCreaterCount = ar.getInt();
		string sCreaterTxt =  string.Empty;
		for (int i = 0; i < iCreaterCount; i++) {
				sCreaterTxt += "," + ar.getString();
		}
        GlobalVariable.s_iCreateRoomType = iCreateRoomType;
	    GlobalVariable.s_sCreateRoomInfoText = sStartTxt + sCreaterTxt;
		if(m_pWaitView != null)
            m_pWaitView.UpdateRoomInfo(iCreateRoomType, sStartTxt, sCreaterTxt);
	}

	// 活动操作
	public void OptPrize(OperateOptEnum optType, UnSerialize opt, INetCmd pINetCmd) {
        Global.pMainRoomView.GetComponent<MainRoom>().OptPrize(optType, opt, pINetCmd);
	}
	
	public virtual void SetCardDirection(int iPlayer) {
		// Dragging is enabled only on the local player's turn. The head highlight moves to the
		// converted slot, and the clock restarts at 15 unless a deal or win animation is running.
		if (GlobalVariable.m_iPlayer == iPlayer) {
			GlobalVariable.bCanDragCard = true;
		} else {
			GlobalVariable.bCanDragCard = false;
		}

		m_pCardDirection.SetTarDirection(iPlayer);
		iPlayer = PlayerDirection.ConverPlayer(iPlayer);
		ShowHeadIconEffect(iPlayer);
		if(!bIsPickAnimation){
			m_iCurClockNumber = 15;
			iLastTimer = DateTime.Now.Ticks;
		}
	}

    public void ClearTip()
    {
        m_pCardOptTip.Clear();
    }
}
