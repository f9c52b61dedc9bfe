/*
 * Drives two Unity UI panels: RemoveRoom, a vote dialog for dissolving the room with a 120-second
 * countdown, and SingleWinning, the end-of-round result screen. SingleWinning.winningResult
 * destroys any earlier result view, loads a fresh prefab, binds its children through ReInit, then
 * reads one round's result from an UnSerialize stream in a fixed field order. It fills flags,
 * per-player scores and card groups, then leaves the view hidden. Player names and head icons can
 * arrive later, so the per-frame update polls IWeixinData until every seat is filled and then
 * stops. Buttons on the view restart the game, end it through the constructor's callback, or leave
 * a playback, and each of these paths destroys the view through Clear.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Wraps an existing dissolve-room dialog object: it shows who asked, lists each player's vote as
/// it arrives, and hides itself when Update sees the countdown run out.
/// </summary>
public class RemoveRoom
{
    private Button m_pOk;
    private Button m_pCancel;
    private Text m_pText;
    private GameObject m_pObj;
    /// <summary>
    /// Four text rows found as children "0" to "3". Row 0 holds the request message and rows 1 to 3
    /// hold the votes written by UpdateData.
    /// </summary>
    private GameObject[] m_pPlayerText = new GameObject[4];
    private IWeixinData m_pIWeixinData;

    public RemoveRoom(GameObject obj, int iPlayer, IWeixinData pIWeixinData)
    {
        m_pObj = obj;
        m_pIWeixinData = pIWeixinData;

        // Every row is emptied first so text left from an earlier request does not show.
        for (int i = 0; i < 4; i++)
        {
            m_pPlayerText[i] = obj.transform.Find(i.ToString()).gameObject;

            Text t = m_pPlayerText[i].GetComponent<Text>();
            t.text = string.Empty;

        }

        // If no profile data exists for the requester, the raw seat number is shown in place of a
        // name.
        WeixinData pData = m_pIWeixinData.GetData(iPlayer);
        string name = string.Empty;
        if (pData != null)
        {
            name = pData.sName;
        }
        else
        {
            name = iPlayer.ToString();
        }

        Text t1 = m_pPlayerText[0].GetComponent<Text>();
        t1.text = "玩家【" + name + "】申请解散房间，是否同意?\n(超过2分钟未选择，则默认同意)";

        m_pText = obj.transform.Find("Text").gameObject.GetComponent<Text>();

        m_pOk = obj.transform.Find("ok").gameObject.GetComponent<Button>();
        // Both buttons share Click, which tells them apart by comparing the sender with the stored
        // fields.
        m_pOk.onClick.AddListener(delegate { Click(m_pOk); });

        m_pCancel = obj.transform.Find("cancel").gameObject.GetComponent<Button>();
        m_pCancel.onClick.AddListener(delegate { Click(m_pCancel); });


    }

    /// <summary>
    /// Sends this client's vote to the server and hides both buttons so the player cannot vote
    /// twice. Any button other than ok counts as a refusal, because bOk starts as false.
    /// </summary>
    private void Click(Button obj)
    {
        bool bOk = false;
        if (obj == m_pOk)
        {
            bOk = true;
        }
        else if (obj == m_pCancel)
        {
            bOk = false;
        }

        Global.pGlobal.getNetOpt().RespRemoveRoom(bOk);
        Show(false);
    }

    /// <summary>
    /// Besides toggling the buttons, it restarts the countdown and raises GUI.depth. It does this
    /// on both true and false, so after a vote the panel stays up until 120 seconds after that
    /// call.
    /// </summary>
    public void Show(bool bShow)
    {
        m_pOk.gameObject.SetActive(bShow);
        m_pCancel.gameObject.SetActive(bShow);

        iLastTimer = System.DateTime.Now.Ticks;
        GUI.depth = 1000 * 10;

        lTimeReal = System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// Starts at row 1 so the request message in row 0 survives while the vote rows are wiped.
    /// </summary>
    public void Clear()
    {
        for (int i = 1; i < 4; i++)
        {
            Text t = m_pPlayerText[i].GetComponent<Text>();
            t.text = string.Empty;
        }
    }

    /// <summary>
    /// Writes one vote into row iCurCount + 1, so iCurCount must be 0 to 2 to stay within the four
    /// rows; for example, the first vote, with iCurCount 0, goes to row 1. The seat is converted
    /// through PlayerDirection.ConverPlayer before the lookup, but the fallback text shows the
    /// unconverted seat number.
    /// </summary>
    public void UpdateData(int iCurCount, int iPlayer, bool bStatus)
    {
        int iPlayer2 = PlayerDirection.ConverPlayer(iPlayer);

        WeixinData pData = m_pIWeixinData.GetData(iPlayer2);
        string name = string.Empty;
        if (pData != null)
        {
            name = pData.sName;
        }
        else
        {
            name = iPlayer.ToString();
        }

        Text t1 = m_pPlayerText[iCurCount + 1].GetComponent<Text>();

        if (bStatus)
        {
            t1.text = "玩家【" + name + "】同意解散房间";
        }
        else
        {
            t1.text = "玩家【" + name + "】拒绝解散房间";
        }
        
    }

    /// <summary>
    /// Tick value when the countdown started; ticks are 100-nanosecond units from DateTime.Now.
    /// </summary>
    private long lTimeReal;
    /// <summary>
    /// Non-zero means a countdown is running. Update sets it back to 0 when time runs out, which
    /// stops further updates.
    /// </summary>
    private long iLastTimer;
    /// <summary>
    /// Meant to be called every frame. The remaining time is 120 minus the elapsed ticks divided by
    /// 10,000,000, which converts ticks to whole seconds. For example, 30.7 seconds after Show
    /// gives 120 - 30 = 90, shown as the countdown text.
    /// </summary>
    public void Update()
    {
        if (iLastTimer != 0)
        {
            long lNow = System.DateTime.Now.Ticks;

            long lLeft = 120 - (lNow- lTimeReal)/1000/1000/10;

            if (lLeft > 0)
            {
                string str = "倒计时"+lLeft.ToString() + "秒";
                m_pText.text = str;
            }
            else
            {
                // At zero the whole dialog is hidden and GUI.depth drops back from the value Show
                // set.
                iLastTimer = 0;
                lLeft = 0;
                m_pObj.SetActive(false);
                GUI.depth = 1000;
            }

            
            
        }
    }
}


/// <summary>
/// End-of-round result screen. The controller calls winningResult to build it, show to reveal it
/// and update every frame; its buttons tear it down again.
/// </summary>
public class SingleWinning
{
    /// <summary>
    /// Callback run when the player presses the game-over button. Only the constructor that takes a
    /// SingleClose sets it.
    /// </summary>
    public delegate void SingleClose();
    protected SingleClose  m_SingleCloseFunc;

    /// <summary>
    /// Kinds of card groups in the result stream. kCTEat and kCTTouch are drawn alike as groups of
    /// three, and kCTEmpty is another name for value 0.
    /// </summary>
    public enum CardTypeEnum
    {
        kCTEat = 0,
        kCTTouch,
        kCTBar1,
        kCTBar2,
        kCTNone,	//无/错误值
        kCTEmpty = kCTEat,
    };

    /// <summary>
    /// Codes read in the winning-type loop of winningResult. Only codes 0 to 7 have cases there;
    /// other codes, and any unknown code, show nothing.
    /// </summary>
    protected enum CardWinningEnum
    {
        kWinning = 0,//扎鸟---几种胡
        kPick,//扎鸟
        kSmall7Touch,//七对
        kBigTouch,//碰碰胡
        k13_1,//1条龙
        k13_7,//3条龙
        kDeguo,//一点红
        kDeguoEx,//二点红
        kSmallBig,//大小咖
        kSingleWinning,//炮胡
        kEndWinning,//自摸
        // Flags of the GZ and HTYX views, slots 8 to 13 like the fixed flags in winningResult.
        kKingWin = 8,
        kDianpao,
        kZimo,
        kAlone,
        kHundred,
        kCeiling,
    };

    /// <summary>
    /// When true, the restart and return buttons open the wait view before closing the result
    /// screen.
    /// </summary>
    public bool                     bOpenWaitView = true;

    /// <summary>
    /// Winner's seat read from the stream; -1 means nobody won. update compares it with the seat
    /// index to fill the winner's name and icon.
    /// </summary>
    protected int                   iPlayer; //赢家
    /// <summary>
    /// Template objects found under "cards". winningResult instantiates et, bar1 and bar2 for each
    /// group, and copies card1, using its "card" child as the template for single tiles.
    /// </summary>
    protected GameObject            et;
    protected GameObject            bar1;
    protected GameObject            bar2;
    protected GameObject            card;
    protected GameObject            card1;
    protected GameObject            cards;
    protected Text                  id;
    protected Text                  roomnum;
    protected Text                  time;
    protected Text                  version;

    protected GameObject            m_pObj;
    protected PlayerData[]          m_pPlayerData = new PlayerData[4];
    /// <summary>
    /// Fourteen flag images from WinningType/0 to WinningType/13, indexed by slot number. Both the
    /// fixed flags and the loop codes in winningResult turn them on by index.
    /// </summary>
    protected ArrayList             m_pWinningType = new ArrayList();
    /// <summary>
    /// Each player's total score from the latest result, in stream order. It is public so other
    /// code can read it after winningResult returns.
    /// </summary>
    public ArrayList                m_pPlayerIntegral = new ArrayList();

    /// <summary>
    /// Copy of card1 that holds the winner's hand; addCard parents every tile it creates under it.
    /// </summary>
    protected GameObject            card1Copy;

    /// <summary>
    /// True means update has nothing left to poll. winningResult sets it to false at the end, and
    /// update sets it back to true once all four seats have their profile.
    /// </summary>
    protected bool                  bInitFinish = true;
    protected IWeixinData           m_pIWeixinData;

    private GameObject m_pCardTypeObj;
    /// <summary>
    /// Bundles the UI objects of one seat's column on the result screen. bInit marks that the
    /// seat's name and head icon no longer need polling.
    /// </summary>
    protected class PlayerData
    {
        public GameObject headIcon;
        public GameObject PlayerResult;
        public GameObject dianpao;
        public GameObject name;
        public GameObject Banker;
        public GameObject iPick2;
        public GameObject iPick1Result;
        public GameObject iPick2Result;
        public GameObject iPick3Result;
        public GameObject iPick4Result;
        public GameObject iPickRetopResult;
        public GameObject iPickBjResult;
        public GameObject pFengding;
        public GameObject iPickResult;
        public GameObject winningResult;
        public GameObject RewardResult;
        public GameObject Bar1;
        public GameObject Bar2;
        public GameObject PickBar;
        public GameObject chaoGang;

        public GameObject all;
        public bool bInit;

        public PlayerData()
        {

        }

        public void SetBanker(bool bBanker)
        {
            Banker.SetActive(bBanker);
        }

        public void ShowWinning(bool bShow)
        {
            PlayerResult.SetActive(bShow);
        }

        public void ShowDianpao(bool bShow)
        {
            dianpao.SetActive(bShow);
        }
    };

    public GameObject m_winningName;
    public GameObject m_winningIcon;

    GameResource m_pGameResource = new GameResource();

    public SingleWinning()
    {

    }

    public SingleWinning(SingleClose func)
    {
        m_SingleCloseFunc = func;
    }

    /// <summary>
    /// Rebinds every field to children of obj by fixed path, so the prefab must contain all of
    /// them. It runs on a freshly loaded view each time and makes new player and flag arrays, so no
    /// state carries over from the previous round's view. It also writes the header texts and the
    /// room-type image, then attaches the three button handlers.
    /// </summary>
    public virtual void ReInit(GameObject obj)
    {
        m_pPlayerData = new PlayerData[4];
        m_pWinningType = new ArrayList();
        bInitFinish = true;

        m_pObj = obj;

        et    = obj.transform.Find("cards/et").gameObject;
        bar1  = obj.transform.Find("cards/bar1").gameObject;
        bar2  = obj.transform.Find("cards/bar2").gameObject;
        card  = obj.transform.Find("cards/card1/card").gameObject;
        card1 = obj.transform.Find("cards/card1").gameObject;
        cards = obj.transform.Find("cards").gameObject;
        id    = obj.transform.Find("id").GetComponent<Text>();
        roomnum = obj.transform.Find("fanghao").GetComponent<Text>();
        version= obj.transform.Find("banbenhao").GetComponent<Text>();
        time  = obj.transform.Find("shijian").GetComponent<Text>();

        id.text = "玩家ID:" + GlobalVariable.m_iWeixinNumber;
        roomnum.text = "房号:" + GlobalVariable.m_iRoomNumber;
        version.text = "版本号:" + GlobalVariable.version;
        // Timestamp of when the view was built, shown as month-day and time.
        time.text = string.Format("{0:MM-dd HH:mm:ss}", DateTime.Now);

        m_winningName = obj.transform.Find("winningName").gameObject;
        m_winningIcon =  obj.transform.Find("winningIcon").gameObject;

        m_pCardTypeObj = m_pObj.transform.Find("type/0").gameObject;
        ImageUtils.ChangeImageFromFile(m_pCardTypeObj, m_pGameResource.GetCreateRoomTypeSingleWin(GlobalVariable.s_iCreateRoomType));

        {
            for (int i = 0; i < 14; i++)
            {
                string s = "WinningType/" + i.ToString();
                m_pWinningType.Add(obj.transform.Find(s).gameObject);
            }
        }

        {
            for (int i = 0; i < 4; i++)
            {
                string s = "Player" + i.ToString();


            

                m_pPlayerData[i] = new PlayerData();
                m_pPlayerData[i].headIcon = obj.transform.Find(s + "/head").gameObject;
                m_pPlayerData[i].PlayerResult = obj.transform.Find(s + "/head/result").gameObject;
                m_pPlayerData[i].dianpao = obj.transform.Find(s + "/head/dianpao").gameObject;
                m_pPlayerData[i].name = obj.transform.Find(s + "/head/name").gameObject;
                m_pPlayerData[i].Banker = obj.transform.Find(s + "/head/Banker").gameObject;

                m_pPlayerData[i].iPick2 = obj.transform.Find(s + "/pick/p2").gameObject;


                m_pPlayerData[i].iPick1Result = obj.transform.Find(s + "/pick/p1/result").gameObject;
                m_pPlayerData[i].iPick2Result = obj.transform.Find(s + "/pick/p2/result").gameObject;

                m_pPlayerData[i].iPickResult = obj.transform.Find(s + "/pick/result").gameObject;
                
                m_pPlayerData[i].winningResult = obj.transform.Find(s + "/winning/result").gameObject;
                
                m_pPlayerData[i].RewardResult = obj.transform.Find(s + "/Reward/result").gameObject;

               
                m_pPlayerData[i].Bar1 = obj.transform.Find(s + "/Reward/bar1/result").gameObject;
                m_pPlayerData[i].Bar2 = obj.transform.Find(s + "/Reward/bar2/result").gameObject;
                m_pPlayerData[i].PickBar = obj.transform.Find(s + "/Reward/pickBar/result").gameObject;
                m_pPlayerData[i].chaoGang = obj.transform.Find(s + "/Reward/chaoGang/result").gameObject;
                
                m_pPlayerData[i].all = obj.transform.Find(s + "/all/result").gameObject;
            }
        }

        {
            GameObject pObj = obj.transform.Find("reStartGame").gameObject;
            Button pButton = pObj.GetComponent<Button>();
            pButton.onClick.AddListener(delegate { OnClick(pObj); });
        }
         
        GameObject pObj2 = obj.transform.Find("returnBtn").gameObject;
        Button pButton2 = pObj2.GetComponent<Button>();
        pButton2.onClick.AddListener(delegate { OnClick2(); });

        GameObject pObj3 = obj.transform.Find("gameOver").gameObject;
        Button pButton3 = pObj3.GetComponent<Button>();
        // Game-over button: plays the click sound, hides the desk view, destroys this result view
        // and then runs the close callback given to the constructor.
        pButton3.onClick.AddListener(delegate{
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Global.pDeskTopView.SetActive(false);
            Clear();
            m_SingleCloseFunc();
        } );
    }

    /// <summary>
    /// Only toggles visibility; does nothing if the view has already been destroyed.
    /// </summary>
    public void show(bool bShow)
    {
        if (m_pObj != null)
        {
            m_pObj.SetActive(bShow);
        }
    }

    /// <summary>
    /// Destroys the whole result view and clears the reference, so later calls that check m_pObj
    /// for null skip their work.
    /// </summary>
    protected void Clear()
    {
        if (m_pObj != null)
        {
            UnityEngine.Object.Destroy(m_pObj);
            m_pObj = null;
        }
            
    }

    /// <summary>
    /// Shows exactly one footer button: 0 shows restart, 1 shows game over and 2 shows return. Any
    /// other value hides all three.
    /// </summary>
    public void updateButton(int iType)
    {
        if (m_pObj != null)
        {
            GameObject res = m_pObj.transform.Find("reStartGame").gameObject; 
            res.SetActive(iType == 0);

            GameObject go = m_pObj.transform.Find("gameOver").gameObject;
            go.SetActive(iType == 1);

            GameObject rb = m_pObj.transform.Find("returnBtn").gameObject;
            rb.SetActive(iType == 2);
        }
    }

    /// <summary>
    /// 扩展玩法
    /// </summary>
    public virtual int winningResultEx(UnSerialize ar, bool bPlayback, IWeixinData pIWeixinData)
    {
        return 0;
    }

    /// <summary>
    /// 红桃
    /// </summary>
    public virtual int winningResultHTYX(UnSerialize ar, bool bPlayback, IWeixinData pIWeixinData)
    {
        return 0;
    }

    /// <summary>
    /// 300糖
    /// </summary>
    public virtual int winningResultTYSG(UnSerialize ar, bool bPlayback, IWeixinData pIWeixinData)
    {
        return 0;
    }

    /// <summary>
    /// 家有宝贝
    /// </summary>
    public virtual int winningResultJABJ(UnSerialize ar, bool bPlayback, IWeixinData pIWeixinData)
    {
        return 0;
    }

    /// <summary>
    /// Builds the result view from one round's data in ar and returns the winner's seat, or -1. The
    /// reads must follow the stream order exactly: winner, a bool flag, banker, discarding player,
    /// four bool flags, the winning-type codes, the per-player scores, the card groups and, only
    /// when there is a winner, the winning hand. Reading one field out of order shifts every later
    /// value.
    /// </summary>
    public int winningResult(UnSerialize ar, bool bPlayback, IWeixinData pIWeixinData)
    {
        // Any earlier result view is destroyed before a new one is loaded.
        Clear();
        m_pIWeixinData = pIWeixinData;

        GameObject obj;


        //变形钓鱼结果界面
        if (GlobalVariable.s_iCreateRoomType == 6816013)
        {
            obj = Global.LoadView("SingleResultSC");
        }
        else
        {
            obj = Global.LoadView("SingleResult");
        }

        ReInit(obj);
        obj.SetActive(true);
        m_pPlayerIntegral = new ArrayList();

        // On the last round only the game-over button shows. Otherwise restart shows, so players
        // can continue to the next round.
        if(GlobalVariable.iCurCount == GlobalVariable.iMaxCount)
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

        // A playback replaces both buttons with the return button alone.
        if(bPlayback)
        {
            m_pObj.transform.Find("reStartGame").gameObject.SetActive(false);
            m_pObj.transform.Find("gameOver").gameObject.SetActive(false);

            m_pObj.transform.Find("returnBtn").gameObject.SetActive(true);
        }

        // All flags and both background variants are hidden first; later reads turn on only the
        // ones this round needs.
        foreach (var item in m_pWinningType)
        {
            GameObject t = (GameObject)item;
            t.SetActive(false);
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

        {
            // Shows the four pick tiles kept by MjManager in the two pick areas.
            Transform trans = m_pObj.transform.Find("pick");
            GameObject up_up_left = trans.Find("up_up_left").gameObject;
            up_up_left.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;

            GameObject up_up_right = trans.Find("up_up_right").gameObject;
            up_up_right.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;

            Transform downtrans = m_pObj.transform.Find("down_pick");
            GameObject up_up_left1 = downtrans.Find("up_up_left").gameObject;
            up_up_left1.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;

            GameObject up_up_right1 = downtrans.Find("up_up_right").gameObject;
            up_up_right1.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
        }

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

        // Each fixed flag maps straight to a slot: this one turns on slot 13, a discarding player
        // turns on slot 8, and the next four bools turn on slots 11, 12, 9 and 10 in that order.
        bool bHasDeguoEx = ar.getBool();                    //二点红(bHasDeguoEx)
        if (bHasDeguoEx)
        {
            GameObject pType = (GameObject)m_pWinningType[13];
            pType.SetActive(true);
        }

        int banker = ar.getInt();                                     //当前庄
        int iFirstPlayer = ar.getInt();                 //放炮玩家
        if (iFirstPlayer != -1)
        {
            GameObject pType = (GameObject)m_pWinningType[8];
            pType.SetActive(true);
        }
        bool bbh = ar.getBool();                                      //碰碰胡
        if (bbh)
        {
            GameObject pType = (GameObject)m_pWinningType[11];
            pType.SetActive(true);
        }

        bool bqd = ar.getBool();                                      //七对
        if (bqd)
        {
            GameObject pType = (GameObject)m_pWinningType[12];
            pType.SetActive(true);
        }

        bool isKAtenw = ar.getBool();                                 //是否是天天喜
        if (isKAtenw)
        {
            GameObject pType = (GameObject)m_pWinningType[9];
            pType.SetActive(true);
        }

        bool isKAtend = ar.getBool();                                    //是否是地地喜
        if (isKAtend)
        {
            GameObject pType = (GameObject)m_pWinningType[10];
            pType.SetActive(true);
        }
        // Number of winning-type codes that follow, read only after all the fixed flags.
        int ib = ar.getInt();
        // Background choice: with no winner, the liuju title and background 2 show; if the local
        // player won, shengli and background 0; if someone else won, liuju and background 1.
        if (iPlayer == -1)
        {
            m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(true);
            bg.transform.Find("2").gameObject.SetActive(true);
        }
        else if (GlobalVariable.m_iPlayer == iPlayer)
        {
            m_pObj.transform.Find("bg0/shengli").gameObject.SetActive(true);
            bg.transform.Find("0").gameObject.SetActive(true);
        }
        else
        {
            m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(true);
            bg.transform.Find("1").gameObject.SetActive(true);
        }

        for (int i = 0; i < 4; i++)
        {
            if (i == banker)
            {
                m_pPlayerData[i].SetBanker(true);
            }
            else
            {
                m_pPlayerData[i].SetBanker(false);
            }
        }

        // Markers are only set for seats 0 to 3, so -1, meaning no winner or no discard, marks
        // nobody.
        if(iPlayer >= 0 && iPlayer <= 3)
        {
            m_pPlayerData[iPlayer].ShowWinning(true);
        }
        
        if(iFirstPlayer >= 0 && iFirstPlayer <=3)
        {
            m_pPlayerData[iFirstPlayer].ShowDianpao(true);
        }

        // Reads ib codes. Each code from 0 to 7 turns on the flag slot with the same number.
        for (int i = 0; i < ib; i++)
        {
            int ie  = ar.getInt();
            switch (((CardWinningEnum) ie))
            {
                case CardWinningEnum.kWinning:
                    {                       //扎鸟---几种胡
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.kWinning];
                        pType.SetActive(true);
                    }
                    break;
                case CardWinningEnum.kPick:
                    {                       //扎鸟
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.kPick];
                        pType.SetActive(true);
                    }
                    break;
                case CardWinningEnum.kSmall7Touch:
                    {                       //七对
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.kSmall7Touch];
                        pType.SetActive(true);
                    }
                    break;
                case CardWinningEnum.kBigTouch: //碰碰胡
                    {                   
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.kBigTouch];
                        pType.SetActive(true);
                    }
                    break;
                case CardWinningEnum.k13_1:    //1条龙
                    {                   
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.k13_1];
                        pType.SetActive(true);
                    }
                    break;
                case CardWinningEnum.k13_7:    //3条龙
                    {                       
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.k13_7];
                        pType.SetActive(true);
                    }
                    break;
                case CardWinningEnum.kDeguo:    //一点红
                    {                  
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.kDeguo];
                        pType.SetActive(true);
                    }
                    break;
                case CardWinningEnum.kDeguoEx:  //二点红
                    {                   
                        GameObject pType = (GameObject)m_pWinningType[(int)CardWinningEnum.kDeguoEx];
                        pType.SetActive(true);
                    }
                    break;
                default:
                    break;
            }
        }



        // Per-player block: i indexes m_pPlayerData directly, so the count must not exceed 4. Each
        // player takes eleven ints in this order: name field, total, pick result, pick 1, pick 2,
        // winning, reward, bar 1, bar 2, pick bar and chaoGang.
        int ic =  ar.getInt();
        for(int i = 0;i < ic; i++)
        {
            {
                int ii =  ar.getInt();
                // The number written here is a placeholder; update replaces it with the profile
                // name once one is available.
                m_pPlayerData[i].name.GetComponent<Text>().text = ii.ToString();
            }

            {
                string id = ar.getInt().ToString();
                // The total is both added to m_pPlayerIntegral and shown in the seat's "all" text.
                m_pPlayerIntegral.Add((int.Parse(id)));
                m_pPlayerData[i].all.GetComponent<Text>().text = id;
            }

            {
                int i2r = ar.getInt();
                m_pPlayerData[i].iPickResult.GetComponent<Text>().text = (i2r).ToString();
            }

            {
                m_pPlayerData[i].iPick1Result.GetComponent<Text>().text = (ar.getInt()).ToString();
            }

            {
                m_pPlayerData[i].iPick2Result.GetComponent<Text>().text = (ar.getInt()).ToString();
            }


            {
                m_pPlayerData[i].winningResult.GetComponent<Text>().text = (ar.getInt()).ToString();
            }
            {
                m_pPlayerData[i].RewardResult.GetComponent<Text>().text = (ar.getInt()).ToString();
            }
            {
                m_pPlayerData[i].Bar1.GetComponent<Text>().text = (ar.getInt()).ToString();
            }
            {
                m_pPlayerData[i].Bar2.GetComponent<Text>().text = (ar.getInt()).ToString();
            }
            {
                m_pPlayerData[i].PickBar.GetComponent<Text>().text = (ar.getInt()).ToString();
            }
            {
                m_pPlayerData[i].chaoGang.GetComponent<Text>().text = (ar.getInt()).ToString();
            }
            // Clearing bInit makes update fetch this seat's name and icon again. Seats beyond the
            // count keep the bInit value set when ReInit created them.
            m_pPlayerData[i].bInit = false;
        }

        // Card groups: each entry is a type, a count, and that many byte-sized card values. A
        // count of 0 reads nothing more and draws nothing.
        ic = ar.getInt();
        for (int i = 0; i < ic; i++)
        {
            int iCardType = ar.getInt();
            int iCount = ar.getInt();
            if(iCount == 0)
            {
                continue;
            }

            ArrayList vec = new ArrayList();
            for (int j = 0; j < iCount; j++)
            {
                vec.Add((int)ar.getUChar());
            }


            // Eat and touch groups go to AddOptEat in threes. Bar groups take four values per
            // group, and only the first value of each four sets the face; for example, a count of
            // 8 draws two groups from vec[0] and vec[4]. If the count is not a multiple of 4, the
            // values are still read but nothing is drawn.
            switch (((CardTypeEnum) iCardType))
            {
                case CardTypeEnum.kCTEat:
                case CardTypeEnum.kCTTouch:
                {
                    AddOptEat(vec, et);
                }
                break;
                case CardTypeEnum.kCTBar1:
                {
                    if ((iCount%4) == 0)
                    {
                        for (int j = 0; j < vec.Count; j += 4)
                        {
                            AddOptCard(bar1, (int)vec[j], 4);
                        }
                    }
                }
                break;
                case CardTypeEnum.kCTBar2:
                {
                    if ((iCount % 4) == 0)
                    {
                        for (int j = 0; j < vec.Count; j += 4)
                        {
                            AddOptCard(bar2, (int)vec[j], 5);
                        }
                    }
                }
                break;
                default:
                    break;
            }  
        }
        
        // With a winner, the group templates are hidden, since copies of them already exist, and
        // the winner's hand goes into a fresh copy of card1 with the original hidden. Its "card"
        // child becomes the tile template and is hidden after use, so only the created tiles show.
        if(iPlayer != -1)
        {
            et.SetActive(false);
            bar1.SetActive(false);
            bar2.SetActive(false);

            card1Copy = CreateUtils.Copy(card1, cards.transform);
            card1.SetActive(false);

            GameObject go = card1Copy.transform.Find("card").gameObject;

            {
                // The first byte is the winning card, used by addCard for highlighting. Next come
                // the number of entries; each entry has one int that is read and discarded, then a
                // card count and that many card bytes.
                int iPlayerLen = ar.getUChar();
                ic = ar.getInt();//下一堆牌玩家个数
                for(int j = 0; j < ic; j++)
                {
                    ar.getInt();
                    int size =  ar.getInt();        //一个玩家牌的数量
                    for(int i2 = 0;i2 < size; i2++)
                    {
                        addCard(iPlayerLen, ar.getUChar(),go, false);
                    }
                }
                go.SetActive(false);
            }

            card1Copy.SetActive(true);
        }
        
                
        // The result is built hidden; show(true) reveals it, and until then update skips polling
        // because the view is inactive.
        obj.SetActive(false);

        // Fills the footer with the room description and base score from GlobalVariable.
        m_pObj.transform.Find("bg/10").gameObject.GetComponent<Text>().text = GlobalVariable.s_sCreateRoomInfoText +"底分"+GlobalVariable.iBaseScore+"分";

        // Clearing this flag starts update's profile polling for the new view.
        bInitFinish = false;
        return iPlayer;
    }

    
    /// <summary>
    /// Draws card groups of three: each triple becomes one copy of copyCard, with children 0 to 2
    /// holding its faces. For example, six values draw two groups, and the second uses vec[3] to
    /// vec[5]. If the count is not a multiple of 3, nothing is drawn.
    /// </summary>
    protected void AddOptEat(ArrayList vec, GameObject copyCard)
    {
        if((vec.Count%3) == 0)
        {
            int iSize =  vec.Count/3;
            for(int i = 0;i < iSize; i++)
            {
                GameObject pGroup =  UnityEngine.Object.Instantiate(copyCard);
                int iIndex = i*3;
                for(int j = 0;j < 3; j++)
                {
                    Image pImage = pGroup.transform.GetChild(j).gameObject.GetComponent<Image>();
                    if(pImage != null)
                    {
                        string str = GlobalVariable.CardPath;
                        // Card value shifted right by two, plus one, gives the sprite file number,
                        // so four consecutive values share one face; for example, 13 gives 3 + 1 =
                        // 4.
                        int index = ((((int)vec[j+iIndex])>>2) + 1);
                        pImage.sprite = (Sprite) Resources.Load(str + index.ToString(), typeof(Sprite));
                    }
                }
                pGroup.transform.SetParent(cards.transform);
                pGroup.transform.localScale = new Vector3(1, 1, 1);
                pGroup.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Draws one bar group of a single card. With iCount 4, the first four children all show that
    /// card's face. With iCount 5, every child first gets one fixed image from CardPath, and then
    /// only child 3 shows the face.
    /// </summary>
    protected void AddOptCard(GameObject copyCard, int iCardIndex, int iCount)
    {
        // Same value-to-file mapping as AddOptEat: for example, 13 >> 2 = 3, plus one gives file
        // 4.
        int index = ((iCardIndex>>2) + 1);
        GameObject pGroup =  UnityEngine.Object.Instantiate(copyCard);
        String str = GlobalVariable.CardPath;
        Sprite pImage = (Sprite)Resources.Load(str + index.ToString(), typeof(Sprite));
        if(iCount == 5)
        {
            for (int i = 0; i < pGroup.transform.childCount; i++)
            {
                ImageUtils.ChangeImageFromFile(pGroup.transform.GetChild(i).gameObject, GlobalVariable.CardPath+"35");
            }

            Image card = pGroup.transform.GetChild(3).gameObject.GetComponent<Image>();
            card.sprite = pImage;
        }
        else
        {
            for (int j = 0; j < iCount; j++)
            {
                Image  card = pGroup.transform.GetChild(j).gameObject.GetComponent<Image>();
                card.sprite = pImage;
            }
        }

        pGroup.transform.SetParent(cards.transform);
        pGroup.transform.localScale = new Vector3(1, 1, 1);
        pGroup.SetActive(true);
        
    }


    /// <summary>
    /// Adds one tile of the winner's hand as a new child of card1Copy. Its sprite comes from
    /// MjManager.g_mahjongDatas at iCardIndex, and a tile matching iWinCard is tinted yellow.
    /// </summary>
    protected void addCard(int iWinCard, int iCardIndex, GameObject copyObj, bool bIsPick)           //bIsPick 是否有高亮
    {

        GameObject pCard =  UnityEngine.Object.Instantiate(copyObj);
        pCard.transform.SetParent( card1Copy.transform);
        pCard.transform.localScale = new Vector3(1, 1, 1);
        if(iCardIndex != -1)
        {
            MahjongData pData =  (MahjongData)MjManager.g_mahjongDatas[iCardIndex];
            Image pImage = pCard.GetComponent<Image>();
            pImage.sprite = pData.pImage;


            if(iWinCard == iCardIndex)
            {
                pImage.color = Color.yellow;
            }
        }
        
        pCard.SetActive(true);
    }



    /// <summary>
    /// Restart button: opens the wait view when bOpenWaitView is set, asks the server to start the
    /// next game, then hides and destroys the result view.
    /// </summary>
    private void OnClick(GameObject sender)
    {
        if (bOpenWaitView)
        {
            Global.pGameMgr.OpenWaitView();
        }

        Global.pSoundManager.PlaySound("Sound/btn-click");
        Global.pGlobal.getNetOpt().StartGame(true);

        m_pObj.SetActive(false);
        Global.pDeskTopView.SetActive(false);
        Clear();
    }

    /// <summary>
    /// Return button shown during playback: closes and destroys the view, resets the round counter
    /// to 0 and clears the playback state. Unlike restart, it sends nothing to the server.
    /// </summary>
    private void OnClick2()
    {
        if (bOpenWaitView)
        {
            Global.pGameMgr.OpenWaitView();
        }


        m_pObj.SetActive(false);
        Global.pDeskTopView.SetActive(false);
        Clear();
        GlobalVariable.iCurCount = 0;
        Global.ClearPlayback();
    }

    /// <summary>
    /// Meant to run every frame. It fills in names and head icons as profile data arrives and does
    /// nothing while the view is missing, hidden or already complete.
    /// </summary>
    public void update()
    {
        if (m_pObj == null)
        {
            return;
        }

        if (!m_pObj.activeSelf || bInitFinish)
        {
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            if(m_pPlayerData[i].bInit)
            {
                continue;
            }

            // Seat index i is converted through PlayerDirection.ConverPlayer before the profile
            // lookup.
            int player = PlayerDirection.ConverPlayer(i);
            
            WeixinData pData = m_pIWeixinData.GetData(player);
            if (pData != null)
            {
                m_pPlayerData[i].name.GetComponent<Text>().text = pData.sName;
                // A seat is marked done only once loading has finished and either an icon exists
                // or the profile says there is no icon. Until then the seat is polled again on the
                // next frame.
                if ( pData.bIsFinish)
                {
                    if (pData.icon != null)
                    {
                        m_pPlayerData[i].headIcon.GetComponent<Image>().sprite = pData.icon;
                        m_pPlayerData[i].bInit = true;
                    }
                    else if (pData.bIconIsNull)
                    {
                        m_pPlayerData[i].bInit = true;
                    }
                }

                // The seat matching the winner also fills the winner banner's name and icon, on
                // every pass, until that seat is marked done.
                if (i == iPlayer)
                {
                    
                    if (pData != null)
                    {
                        m_winningName.GetComponent<Text>().text = pData.sName;
                        m_winningIcon.GetComponent<Image>().sprite= pData.icon;
                    }
                }
            }            
        }

        // Polling stops only after all four seats are done, so one seat without a profile keeps
        // update running.
        for (int i = 0; i < 4; i++)
        {
            if (!m_pPlayerData[i].bInit)
            {
                return;
            }
        }

        bInitFinish = true;
    }
}
