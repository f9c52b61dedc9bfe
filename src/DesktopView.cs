/*
 * Drives the in-game table panel that sits on the GameObject given to the constructor. The
 * constructor looks up fixed child objects by path and wires the config, chat and rule-panel
 * buttons. Init then fills the room number, rule and round texts and calls UpdateUI, which picks
 * the special-tile panels shown for the current GameType. UpdatePick loads sprites into those
 * panels, or for play types 7 and 8 recreates a separate OnlyDeskUp_pick object and hands it to
 * GameDesktop; ShowPick reveals them later. Shared state comes from the GlobalVariable and
 * MjManager statics, and update refreshes the clock text at most once a second per call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Events;

using DG.Tweening;

/// <summary>
/// Not a MonoBehaviour: it only keeps references into the object passed in, so every Find path used
/// below must exist under that object, or the chained .gameObject throws a NullReferenceException.
/// </summary>
public class DesktopView
{
    /// <summary>
    /// Used only by Init, to get the arrow image path for the current room type.
    /// </summary>
    private GameResource m_pGameResource = new GameResource();
    private GameObject m_pObj;
    private Text m_pTimer;
    private Text m_pCardCount;
    private Image pPick1;
    private Image pPick2;
    private Image pPick3;
    private Text m_pRoomInfoText;
    private GameObject m_pJuShu; //局数
    /// <summary>
    /// Hidden at construction and by UpdatePick's non-bao branch and SetLoseRound; shown and scaled
    /// by LoseRound.
    /// </summary>
    private Transform liujuTrans;

    /// <summary>
    /// The OnlyDeskUp_pick copy that UpdatePick creates for play types 7 and 8; null until then,
    /// and UpdateUI fills it only when non-null.
    /// </summary>
    private GameObject m_pUpPickDesk;

    /// <summary>
    /// Rule panel that slides between local x -557 (open) and -776 (closed).
    /// </summary>
    private GameObject m_pRuleInfoImage;

    private GameObject m_pDesktopBg;
    public PlayerMgr m_pPlayerMgr;
    public DesktopView(GameObject obj)
    {
        m_pObj = obj;
        m_pTimer = m_pObj.transform.Find("timer").gameObject.GetComponent<Text>();
        m_pCardCount = m_pObj.transform.Find("cardCount").gameObject.GetComponent<Text>();
        m_pRuleInfoImage = m_pObj.transform.Find("RulesInfo").gameObject;
        m_pRoomInfoText = m_pObj.transform.Find("RulesInfo/Text").gameObject.GetComponent<Text>();
        m_pJuShu = m_pObj.transform.Find("jushu").gameObject;
        liujuTrans = m_pObj.transform.Find("liuju");
        // Starts hidden at scale 1, which is the size LoseRound's second tween returns it to.
        liujuTrans.gameObject.SetActive(false);
        liujuTrans.localScale = new Vector3(1, 1, 1);
        Button config = m_pObj.transform.Find("tip/config").gameObject.GetComponent<Button>();

        // Each click loads ConfigView through Global.LoadView and activates it.
        config.onClick.AddListener
        (
            ()=>
            {
                GameObject o_pConfig = Global.LoadView("ConfigView");
                o_pConfig.SetActive(true);
            }
        );

		// The chat button is optional: when tip/chat is absent, no listener is attached and
		// nothing fails.
		var chat = m_pObj.transform.Find("tip/chat");
		if(chat != null)
		{
	        Button chatBtn = chat.gameObject.GetComponent<Button>();

	        chatBtn.onClick.AddListener
	        (
	            ()=>
	            {
	                Global.pChatView.SetActive(true);
	            }
	        );
		}

        //显示玩法按钮
        Button pPlayTypeOff = m_pObj.transform.Find("PlayTypeOpenBtn").gameObject.GetComponent<Button>();
        // Opening tweens the panel to x = -557 over 0.3s and hides the open button at once;
        // closing restores that button only in OnComplete, so it cannot be pressed again
        // mid-slide.
        pPlayTypeOff.onClick.AddListener(
            () =>
            {
                 m_pRuleInfoImage.transform.DOLocalMoveX(-557, 0.3f).SetEase(Ease.InCirc);
                 pPlayTypeOff.gameObject.SetActive(false);
            }
        );
        //关闭玩法按钮
        Button pPlayTypeON = m_pRuleInfoImage.transform.Find("PlayTypeCloseBtn").gameObject.GetComponent<Button>();
        pPlayTypeON.onClick.AddListener(
            () =>
            {
                
                m_pRuleInfoImage.transform.DOLocalMoveX(-776, 0.3f).OnComplete(
                    () =>
                    {
                        pPlayTypeOff.gameObject.SetActive(true);
                    }
                );
            }
        );
        m_pDesktopBg = m_pObj.transform.Find("bg").gameObject;
    }

    /// <summary>
    /// Indexed by getPickFileName: 0 is the default, 1 is used for kZZHGame and 2 for kGDGame.
    /// </summary>
    private static string[] sPickName = new string[] { "image/jing", "image/lai", "image/gui" };
    public GameObject getUpPickDesk()
    {
        return m_pUpPickDesk;
    }

    /// <summary>
    /// Reads the saved index from PlayerPrefs key "DesktopBg" (default 0); for example, a stored 2
    /// loads "setMenu/bg2".
    /// </summary>
    public void updateDekstopBg()
    {
        if (m_pDesktopBg == null)
            return;

        int ID = PlayerPrefs.GetInt("DesktopBg", 0);
        string path = string.Format("setMenu/bg{0}", ID);
        ImageUtils.ChangeImageFromFile(m_pDesktopBg, path);
    }
    /// <summary>
    /// Resets four panels to a default (pick and deskxiajing shown, gui and deskxiajingTYSG
    /// hidden), then lets each game-type case override that; called from Init with the room type.
    /// </summary>
    private void UpdateUI(int iGameType, bool bReLink)
    {
        updateDekstopBg();
        if(m_pObj != null)
        {
            m_pObj.transform.Find("pick").gameObject.SetActive(true);

            m_pObj.transform.Find("deskxiajing").gameObject.SetActive(true);

            m_pObj.transform.Find("gui").gameObject.SetActive(false);

            m_pObj.transform.Find("deskxiajingTYSG").gameObject.SetActive(false);
        }


        switch ((GameType)iGameType)
        {
            case GameType.kJXNCGame:
            {
                    //贪有算钢特殊处理
                if (GlobalVariable.s_iGamePlayType == 2)
                {
                    // Play type 2 swaps deskxiajing for deskxiajingTYSG and gives its
                    // SetxiajingPai the card image CardPath + "35"; other play types keep the
                    // reset state.
                    GameObject o_xiajingPic = m_pObj.transform.Find("deskxiajing").gameObject;

                    o_xiajingPic.SetActive(false);

                    GameObject deskxiajingHaoyou = m_pObj.transform.Find("deskxiajingTYSG").gameObject;

                    deskxiajingHaoyou.SetActive(true);

                    GameObject pSetxiajingPai = m_pObj.transform.Find("deskxiajingTYSG/SetxiajingPai").gameObject;

                    pSetxiajingPai.SetActive(true);

                    ImageUtils.ChangeImageFromFile(pSetxiajingPai, GlobalVariable.CardPath+"35");
                }
            }
                break;
            case GameType.kSCBJGame:
            case GameType.kSCCGGame:
            case GameType.kJAGame:
            {
                // Play types 7 and 8 show the special tiles on the separate OnlyDeskUp_pick
                // object. The on-table pick panels are hidden, and the copy is filled only when
                // bReLink is set and UpdatePick has created that object.
                if (GlobalVariable.s_iGamePlayType == 8 || GlobalVariable.s_iGamePlayType == 7)
                {
                    m_pObj.transform.Find("pick").gameObject.SetActive(false);

                    m_pObj.transform.Find("deskxiajing").gameObject.SetActive(false);

                    if (bReLink && m_pUpPickDesk != null)
                    {
                        GameObject pick1 = m_pUpPickDesk.transform.Find("pick/pick1").gameObject;

                        GameObject pick2 = m_pUpPickDesk.transform.Find("pick/pick2").gameObject;

                        pick1.SetActive( true );

                        pick2.SetActive( true );

                        // Only m_PickCard1 is null-checked, yet m_PickCard2 is read as well.
                        // Both are expected to be set together.
                        if (MjManager.m_PickCard1 != null)
                        {
                            pick1.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;

                            pick2.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
                        }
                    }
                }
            }
                break;
            // These four room types hide all three special-tile panels.
            case GameType.kSCDPGame:
            case GameType.kJXNCDGGame:
            case GameType.kZZGame:
            case GameType.kZZHGame:
            {
                m_pObj.transform.Find("pick").gameObject.SetActive(false);

                m_pObj.transform.Find("deskxiajing").gameObject.SetActive(false);

                m_pObj.transform.Find("gui").gameObject.SetActive(false);
            }
                break;

            case GameType.kGDGame:
            {
                // kGDGame shows gui with its pick at alpha 0, so the slot exists but is invisible;
                // with s_iCreateRoomPlayType 0, the whole gui is hidden again.
                m_pObj.transform.Find("pick").gameObject.SetActive(false);
                m_pObj.transform.Find("deskxiajing").gameObject.SetActive(false);
                m_pObj.transform.Find("gui").gameObject.SetActive(true);
                m_pObj.transform.Find("gui/pick").GetComponent<CanvasGroup>().alpha = 0;
                if(GlobalVariable.s_iCreateRoomPlayType == 0)//四人挂
                {
                    m_pObj.transform.Find("gui").gameObject.SetActive(false);
                }

               
            }
            break;

            // Repeats the reset state; kGDCKGame, for example, lands here, and ShowPick later
            // switches it to gui.
            default:
           
            {
                m_pObj.transform.Find("pick").gameObject.SetActive(true);

                m_pObj.transform.Find("deskxiajing").gameObject.SetActive(true);

                m_pObj.transform.Find("gui").gameObject.SetActive(false);
            }
            break;
        }
    }

    /// <summary>
    /// The branch depends on s_iGamePlayType. For 7 and 8, any existing "OnlyDeskUp_pick(Clone)" is
    /// destroyed before a new copy is loaded, so one copy stays in the scene, and the tiles are
    /// filled from MjManager by UpdateUI. For other types, the on-table panels get the given
    /// sprites.
    /// </summary>
    public void UpdatePick( Sprite sPickCard1, Sprite sPickCard2 )
    {
        //玩法为宝牌模式

        if (GlobalVariable.s_iGamePlayType == 8 || GlobalVariable.s_iGamePlayType == 7)
        {
            m_pUpPickDesk = GameObject.Find("OnlyDeskUp_pick(Clone)");

            //宝牌模式下叠牌的位置
            if (m_pUpPickDesk != null)
            {
                UnityEngine.GameObject.Destroy(m_pUpPickDesk);

                m_pUpPickDesk = null;
            }

            m_pUpPickDesk = Global.LoadView("Anime/OnlyDeskUp_pick");

            m_pUpPickDesk.SetActive(true);
            //宝牌预制体相关

            if (m_pUpPickDesk != null)
            {

                // The new copy starts with both tiles hidden. UpdateUI with bReLink set is what shows
                // them.
                GameObject pick1 = m_pUpPickDesk.transform.Find("pick/pick1").gameObject;

                GameObject pick2 = m_pUpPickDesk.transform.Find("pick/pick2").gameObject;

                pick1.SetActive(false);
                pick2.SetActive(false);
            }

            // Requires a GameDesktop component on m_pObj; registering the copy there lets
            // GameDesktop.OnDisable destroy it when the table is disabled.
            m_pObj.GetComponent<GameDesktop>().setUpPick(m_pUpPickDesk);
        }
        else
        {

            // Each panel gets its sprite, has alpha reset to 1 and is then hidden, so nothing
            // shows until ShowPick(true) is called.
            pPick1 = m_pObj.transform.Find("pick/pick1").gameObject.GetComponent<Image>();

            pPick1.sprite = sPickCard1;

            pPick1.GetComponent<CanvasGroup>().alpha = 1;

            pPick1.gameObject.SetActive(false);
            //--------------------
            pPick2 = m_pObj.transform.Find("pick/pick2").gameObject.GetComponent<Image>();

            pPick2.sprite = sPickCard2;

            pPick2.GetComponent<CanvasGroup>().alpha = 1;

            pPick2.gameObject.SetActive(false);
            //---------------------
            pPick3 = m_pObj.transform.Find("deskxiajing/SetxiajingPai").gameObject.GetComponent<Image>();

            // The third panel always gets card image CardPath + "35", not one of the arguments.
            ImageUtils.ChangeImageFromFile(m_pObj.transform.Find("deskxiajing/SetxiajingPai").gameObject, GlobalVariable.CardPath+"35");

            pPick3.GetComponent<CanvasGroup>().alpha = 1;

            pPick3.gameObject.SetActive(false);
            //---------------------
            liujuTrans.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// The six listed types and any unlisted type all return index 0, so only kZZHGame and kGDGame
    /// get a different name.
    /// </summary>
    public string getPickFileName()
    {
        switch((GameType)GlobalVariable.s_iCreateRoomType)
        {
            case GameType.kJAGame:
            case GameType.kXGGame:
            case GameType.kSCBJGame:
            case GameType.kSCCGGame:
            case GameType.kJXNCGame:
            case GameType.kJXGZGame:
            return sPickName[0];

            case GameType.kZZHGame:
            return sPickName[1];

            case GameType.kGDGame:
            return sPickName[2];

           
            default:
            return sPickName[0];
        }
    }

    /// <summary>
    /// Fills the table texts from GlobalVariable; for example, rule text "a,b" shows as two lines.
    /// bReLink is passed through so that a reconnect also fills the OnlyDeskUp_pick tiles in
    /// UpdateUI.
    /// </summary>
    public void Init(bool bReLink)
    {
        GameObject pArrow = m_pObj.transform.Find("bg/0").gameObject;

        ImageUtils.ChangeImageFromFile(pArrow, m_pGameResource.GetCreateRoomType(GlobalVariable.s_iCreateRoomType));

        Text pRoomNumberText = m_pObj.transform.Find("roomNumber").gameObject.GetComponent<Text>();

        pRoomNumberText.text = "房间号 " + GlobalVariable.m_iRoomNumber;

        m_pRoomInfoText.text = GlobalVariable.s_sCreateRoomInfoText.Replace(",","\n");
        m_pJuShu.GetComponent<Text>().text = GlobalVariable.iMaxCount + "局" +"\t\t" + "底分" + GlobalVariable.iBaseScore + "分";

        UpdateUI( GlobalVariable.s_iCreateRoomType, bReLink ); 
    }

    /// <summary>
    /// These room types return without change: HNCSHZ, AHCSHZ, GD, GDPN, GDMM, and GDCK with play
    /// type 0. For other GDCK play types, only bShow true acts. For all remaining types, the three
    /// panels are toggled together.
    /// </summary>
    public void ShowPick( bool bShow )
    {
        if (GlobalVariable.s_iCreateRoomType == (int)GameType.kHNCSHZGame
            || GlobalVariable.s_iCreateRoomType == (int)GameType.kAHCSHZGame
            || GlobalVariable.s_iCreateRoomType == (int)GameType.kGDGame
            || GlobalVariable.s_iCreateRoomType == (int)GameType.kGDPNGame
            || GlobalVariable.s_iCreateRoomType == (int)GameType.kGDMMGame
            ||
            (GlobalVariable.s_iCreateRoomType == (int)GameType.kGDCKGame && GlobalVariable.s_iCreateRoomPlayType == 0)
            )
        {
            return;
        }

        if (GlobalVariable.s_iCreateRoomType == (int)GameType.kGDCKGame)
        {

                if (bShow == true)
                {

                    m_pObj.transform.Find("pick").gameObject.SetActive(false);
                    m_pObj.transform.Find("deskxiajing").gameObject.SetActive(false);
                    m_pObj.transform.Find("gui").gameObject.SetActive(true);

                    m_pObj.transform.Find("gui/pick").GetComponent<CanvasGroup>().alpha = 1;
                    // MjManager.m_PickCard2 must be set before ShowPick(true) runs for kGDCKGame.
                    m_pObj.transform.Find("gui/pick").GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
                }

                return;
        }

        pPick1 = m_pObj.transform.Find("pick/pick1").gameObject.GetComponent<Image>();
        pPick2 = m_pObj.transform.Find("pick/pick2").gameObject.GetComponent<Image>();
        pPick3 = m_pObj.transform.Find("deskxiajing/SetxiajingPai").gameObject.GetComponent<Image>();
        pPick1.gameObject.SetActive(bShow);
        pPick2.gameObject.SetActive(bShow);
        pPick3.gameObject.SetActive(bShow);

    }

    /// <summary>
    /// Two ints are read in order; the second is the remaining count shown, e.g. 53 gives "剩余53张".
    /// </summary>
    public void UpdateCardCount( UnSerialize ar )
    {
        int iType = ar.getInt(); 

        int iCount = ar.getInt();

        m_pCardCount.text = "剩余" + iCount + "张" ;
    }

    public void UpdateMaxCount(int iUseCount,int iMaxCount,int iBaseScore)
    {
        Text pText = m_pObj.transform.Find("MaxCount").gameObject.GetComponent<Text>();
        // For example, iUseCount 3 and iMaxCount 8 give "第3/8局"; the jushu line is rebuilt from
        // GlobalVariable in the same format as Init.
        pText.text = "第"+iUseCount + "/" + iMaxCount + "局";
        m_pJuShu.GetComponent<Text>().text = GlobalVariable .iMaxCount+ "局" +"\t\t" + "底分" + GlobalVariable.iBaseScore + "分";
    }

    public void LoseRound()
    {
        liujuTrans.gameObject.SetActive(true);

        // Both ScaleTo calls share one Hashtable with time 1.5s: the first grows the banner to 3x,
        // and the second, with a 0.8s delay, scales it back to 1.
        System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
        hashTable.Add("scale",new Vector3(3,3,1));
        hashTable.Add("time",1.5f);
        iTween.ScaleTo(liujuTrans.gameObject,hashTable);

        // "scale" must be removed first, because Hashtable.Add throws ArgumentException on a key
        // that already exists.
        hashTable.Remove("scale");
        hashTable.Add("delay", 0.8f);
        hashTable.Add("scale", new Vector3(1, 1, 1));
        iTween.ScaleTo(liujuTrans.gameObject, hashTable);
    }

    public void SetLoseRound()
    {
        if (liujuTrans.gameObject.activeSelf)
        {
            liujuTrans.gameObject.SetActive(false);
        }
    }

    public void WinBanker()
    {
    }

    public void ShowBirdInfo(System.Collections.Generic.List<int> iResult, IWeixinData pIWeixinData)
    {
        GameObject o_birdCartoon = Global.LoadView("Anime/WinCartoon");
        o_birdCartoon.SetActive(true);

        BirdWinCartoon birdCartoonView = o_birdCartoon.GetComponent<BirdWinCartoon>();
        IWeixinData iWxData = pIWeixinData;
        // Passes 1 for the GDCK, AHCSHZ, GD and GDPN room types and 0 for any other, together with
        // the result list.
        int isjanghu = (
            GlobalVariable.s_iCreateRoomType == (int)GameType.kGDCKGame ||
            GlobalVariable.s_iCreateRoomType == (int)GameType.kAHCSHZGame ||
            GlobalVariable.s_iCreateRoomType == (int)GameType.kGDGame ||
            GlobalVariable.s_iCreateRoomType == (int)GameType.kGDPNGame
            ) ? 1 : 0;
        birdCartoonView.InitWXData(iWxData, isjanghu, iResult);

    }



    public void TrueDownCard()
    {
        // Each play type picks which down-pick object under Global.pDeskTopView to activate and
        // which message to send it. Types 7 and 8 load a separate Down_pickBao view instead, and 5
        // or any unlisted value does nothing.
        switch( GlobalVariable.s_iGamePlayType )
        {

            case 0:
            case 3:
            case 6:
            case 9:

                GameObject pDownPick = Global.pDeskTopView.transform.Find("down_pick").gameObject;

                pDownPick.SetActive(true);

                Global.pDeskTopView.SendMessage("StartEndGame");
                break;

            case 7:
            case 8:
                GameObject pOtherDownPicksBao = Global.LoadView("Anime/Down_pickBao");

                pOtherDownPicksBao.SendMessage("StartEndAnimation");
                break;
            case 1:
                GameObject pDownPick1 = Global.pDeskTopView.transform.Find("down_pick").gameObject;
                pDownPick1.SetActive(true);
                Global.pDeskTopView.SendMessage("StartEndGameHTYX");
                break;
            case 2:
                GameObject pDownPick3 = Global.pDeskTopView.transform.Find("down_pickTYSG").gameObject;

                pDownPick3.SetActive(true);

                Global.pDeskTopView.SendMessage("StartEndGameTYSG");
                break;
            case 4:
                GameObject pDownPick4 = Global.pDeskTopView.transform.Find("down_pickGZ").gameObject;

                pDownPick4.SetActive(true);

                Global.pDeskTopView.SendMessage("StartEndGameGZ");
                break;
            default:
            break;
            
        }
    }
    public void SetPlayerMgr(PlayerMgr pPlayerMgr)
    {
        m_pPlayerMgr = pPlayerMgr;
    }
    public void update()
    {
        if (!m_pObj.activeSelf)
        {
            return;
        }

        // 10,000,000 ticks of 100 ns make one second, so the clock text changes at most once a
        // second; since iLastTimer starts at 0, the first active call updates at once.
        if (DateTime.Now.Ticks - iLastTimer >= 10000000)
        {
            m_pTimer.text = Global.GetTimer();

            iLastTimer = DateTime.Now.Ticks;
        }
    }

    /// <summary>
    /// Tick count of the last clock refresh, read and written only by update.
    /// </summary>
    private Int64 iLastTimer = 0;
}
