/*
 * Replays a recorded game on the PlayerMgr desk. LoadPlaybackData unpacks four player records,
 * room settings and a list of recorded messages. It seats the local user's seat as the viewpoint,
 * then parses an optional first message and one hand message per seat at once. After that, Update
 * parses one more message each time m_iPlaySpeed ticks pass while playback is running, or
 * immediately when bPlayback has been set by a direction, card-count or animation event. The
 * player-bar buttons change the speed, pause and resume, and exit. The overrides send card events
 * to the PlayerEx seats, converting seat numbers where needed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Playback : PlayerMgr {

    private GameObject m_pPlayerBg;
    /// <summary>
    /// 0 means playback is paused or stopped. Any other value is the tick time of the last step.
    /// </summary>
    private long iLastTimerPlayback = 0;
    private int m_iPlaybackCount;
    private GameObject m_pCardTypeObj=null;
    private Text m_pRoomInfoText=null;
    private int m_iRoomNumberBak;
    private int m_iPlayerBak;
    /// <summary>
    /// The interval between steps, in 100 ns ticks. 10,000,000 is one second at X1.
    /// </summary>
    private long m_iPlaySpeed = 10000000;
    private GameResource m_pGameResource = new GameResource();

    protected ArrayList m_pPlaybackData;

    public Playback(GameObject sender, GameObject pRootObj):base(sender, pRootObj) {
        m_pPlayerBg = m_pObj.transform.Find("PlayerBg").gameObject;
        m_pCardTypeObj = m_pObj.transform.Find("bg/0").gameObject;
        ImageUtils.ChangeImageFromFile(m_pCardTypeObj, m_pGameResource.GetCreateRoomType(GlobalVariable.s_iCreateRoomType));
        m_pRoomInfoText = m_pObj.transform.Find("RulesInfo/Text").gameObject.GetComponent<Text>();
        m_pRoomInfoText.text = GlobalVariable.s_sCreateRoomInfoText.Replace(",","\n");
        GameObject pObj1 = m_pPlayerBg.transform.GetChild(0).gameObject;
        m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X1";
        Button pbutton1 = pObj1.transform.GetChild(0).gameObject.GetComponent<Button>();
        // The speed cycles on each press. 10,000,000 minus 3,000,000 is 7,000,000 (X2). Next,
        // 4,000,000 is bumped down to 3,000,000 (X4). Next, 0 wraps back to 10,000,000 (X1).
        pbutton1.onClick.AddListener(() => {
            m_iPlaySpeed -= 3000000;
            m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X2";
            if(m_iPlaySpeed == 4000000)
            {
                m_iPlaySpeed = 3000000;
                m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X4";
            }
            else if (m_iPlaySpeed <= 0)
            {
                m_iPlaySpeed = 10000000;
                m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X1";
            }
        });
        m_pPlayerBg.SetActive(false);
        Button pbutton2 = pObj1.transform.GetChild(1).gameObject.GetComponent<Button>();
        Button pbutton3 = pObj1.transform.GetChild(2).gameObject.GetComponent<Button>();
        // Play stamps the current time, so the first step waits one full interval, then swaps in
        // the pause button.
        pbutton2.onClick.AddListener(() => {
            iLastTimerPlayback = 1;
            iLastTimerPlayback = System.DateTime.Now.Ticks;
            pbutton3.gameObject.SetActive(true);
            pbutton2.gameObject.SetActive(false);
        });
        // Pause zeroes the timestamp, which makes Update skip stepping.
        pbutton3.onClick.AddListener(() => {
            iLastTimerPlayback = 0;
            pbutton2.gameObject.SetActive(true);
            pbutton3.gameObject.SetActive(false);
        });
        Button pbutton4 = pObj1.transform.GetChild(3).gameObject.GetComponent<Button>();
        pbutton4.onClick.AddListener(() => {
            RestoryBak();
            Global.ClearPlayback();
        });
    }
    protected override void initPlayer(GameObject sender)
    {
        for(int i = 0; i < 4; i++)
        {
            pPlayer[i] = new PlayerEx();
            pPlayer[i].Init(i,sender,"Player" + i.ToString(), m_pIWeixinData);
        }
    }

    private int m_iInitPlayeData;
    private ParseData pParse;
    bool bPlayback = false;
    public void LoadPlaybackData(byte [] sData)
    {
        m_iInitPlayeData = 0;
        m_pPlaybackData = new ArrayList();
        // A new parser is created on each load and bound to this object, so parsed messages call
        // back into the overrides below, such as cardData.
        pParse = new ParseData(this);
        MjManager.m_PickCard1 = null;
        MjManager.m_PickCard2 = null;
        UnSerialize pRecv = new UnSerialize();
        // If unpacking fails, the method returns with an empty message list and no seats set up.
        if (!pRecv.unpackage(sData))
            return;
        int iMasterPlayer = 0;
        WeixinData[] weixinDatas = new WeixinData[4];
        // Each record reads, in order: seat, uid, Base64 UTF-8 name, sex flag (1 means true), URL,
        // integral and IP.
        for (int i = 0; i < 4; i++)
        {
            int iPlayer = pRecv.getInt();
            if (iPlayer < 0 || iPlayer>3)
            {
                continue;
            }
            WeixinData weixinData = new WeixinData();
            weixinData.uid = pRecv.getInt().ToString();
            weixinData.sName = pRecv.getString();
            weixinData.bSex = pRecv.getInt() == 1 ? true : false;
            weixinData.sUrl = pRecv.getString();
            weixinData.iIntegral = pRecv.getInt();
            weixinData.sIp = pRecv.getString();
            byte[] sNameByte = Convert.FromBase64String(weixinData.sName);
            weixinData.sName = System.Text.Encoding.UTF8.GetString(sNameByte);

            // The seat whose uid matches GlobalVariable.m_iWeixinNumber becomes the viewpoint. If
            // none matches, seat 0 is used.
            if (GlobalVariable.m_iWeixinNumber == int.Parse(weixinData.uid))
            {
                iMasterPlayer = iPlayer;
            }
            // Records with a seat outside 0..3 are skipped, leaving that slot null, which the
            // integral loop below passes over.
            weixinDatas[iPlayer] = weixinData;
        }
        // The live room number and seat are copied to backup fields before they are overwritten
        // for the replay.
        m_iRoomNumberBak = GlobalVariable.m_iRoomNumber;
        m_iPlayerBak = GlobalVariable.m_iPlayer;

        GlobalVariable.m_iPlayer = iMasterPlayer;

        joinRoom(iMasterPlayer, 0, 0, true);
        for (int i = 0; i < 4; i++)
        {
            joinToRoom(i, weixinDatas[i]);
        }
        for(int i = 0; i < 4; i++)
        {
            pPlayer[i].SetPlayback(true);
            pPlayer[i].ReStart();
        }
        GlobalVariable.m_iRoomNumber = pRecv.getInt();
        updateRoomInfo(pRecv.getByteString());
        bool PlaybackFirstCard = pRecv.getBool();
        int iMaxBureau = pRecv.getInt();
        int iMaxLianZhuang = pRecv.getInt();
        m_pDesktopView.UpdateMaxCount(iMaxBureau, iMaxLianZhuang, GlobalVariable.iBaseScore);
        int iCount1 = pRecv.getInt();
        // With fewer than four messages, the method returns after seating the players and before
        // any hand is dealt.
        if (iCount1 < 4)
        {
            return;
        }
        for (int i = 0; i < iCount1; i++)
        {
            m_pPlaybackData.Add(pRecv.getByteString());
        }
        m_iPlaybackCount = 0;
        // When the flag is set, message 0 is parsed before the hands. The hands are then messages
        // 1 to 4, and m_iPlaybackCount ends at 5; without the flag it ends at 4.
        if (PlaybackFirstCard)
        {
            pParse.parse((byte[])m_pPlaybackData[m_iPlaybackCount++]);
        }
        m_iInitPlayeData = 0;
        // m_iInitPlayeData is the seat whose hand message is being parsed. cardData reads it to
        // decide where the cards go.
        for (int i = 0; i < 4; i++)
        {
            pParse.parse((byte[])m_pPlaybackData[m_iPlaybackCount++]);
            m_iInitPlayeData++;
            if (weixinDatas[i] != null)
            {
                SetPlayerIntegral(i, weixinDatas[i].iIntegral);
            }
        }
        pPlayer[1].UpdateUICards();
        // bPlayback is cleared so that no step runs until a later event or the play button starts
        // it.
        bPlayback = false;
        // The room-type image and rules text are refreshed from the globals after the room info
        // and first messages have been parsed.
        ImageUtils.ChangeImageFromFile(m_pCardTypeObj, m_pGameResource.GetCreateRoomType(GlobalVariable.s_iCreateRoomType));
        m_pRoomInfoText.text = GlobalVariable.s_sCreateRoomInfoText.Replace(",", "\n");
        if (m_pSingleWinning != null)
        {
            m_pSingleWinning.bOpenWaitView = false;
        }
    }

    private void RestoryBak()
    {
    }
    /// <summary>
    /// Called by the parser during the initial deal. The viewer's own hand goes through InitCards.
    /// Any other seat's hand is sorted ascending and added card by card to that seat's relative
    /// slot.
    /// </summary>
    public override void cardData(ArrayList vec)
    {
        if (m_iInitPlayeData == GlobalVariable.m_iPlayer)
        {
            m_pCardOptTip.Clear();
            InitCards(vec, Global.pIPlayback.GetPlaybackObj(), false);
        }
        else
        {
            int iPlayer = PlayerDirection.ConverPlayer(m_iInitPlayeData);
            vec.Sort();
            foreach (int item in vec)
            {
                pPlayer[iPlayer].addCardIn(item, MjManager.IsPickCard(item));
            }
        }
    }
    public override void cardIn(int iPlayer, int iCardIndex)
    {
        if (iPlayer < 0 || iPlayer > 3)
        {
            return;
        }
        iPlayer = PlayerDirection.ConverPlayer(iPlayer);
        pPlayer[iPlayer].CardIn(iCardIndex, MjManager.IsPickCard(iCardIndex));
    }
    /// <summary>
    /// Play tips are shown only for the viewer's own seat.
    /// </summary>
    public override void cardOutTip(int iPlayer, int iCardIndex, ArrayList vecData)
    {
        if (GlobalVariable.m_iPlayer != iPlayer)
        {
            return;
        }
        base.cardOutTip(iPlayer, iCardIndex, vecData);
    }
    public override void cardOut(int iPlayer, int iCardIndex)
    {
        if (iPlayer < 0 || iPlayer > 3)
        {
            return;
        }
        m_iCurCardOut = iCardIndex;

        // Looks up the card's image and ucIndex in g_mahjongDatas and stores them in static
        // PlayerMgr fields.
        MahjongData poObj = (MahjongData)MjManager.g_mahjongDatas[iCardIndex];
        PlayerMgr.m_pOutCard = poObj.pImage;
        PlayerMgr.m_iOutCardIndex = poObj.ucIndex;

        // The viewer always sits in slot 0. Other seats are converted to their on-screen slot
        // first.
        if (GlobalVariable.m_iPlayer == iPlayer)
        {
            // Dragging is disabled so that the viewer cannot interact with the replayed hand.
            GlobalVariable.bCanDragCard = false;

            pPlayer[0].CardOut(iCardIndex, true);
            pPlayer[0].ShowCardOut(iCardIndex);
            pPlayer[0].AddCardOut(m_iCurCardOut,false);
            
            pPlayer[0].PlayerCardOutSound(iCardIndex);

            m_iPlayerCardOutIndex = 0; 
        }
        else
        {
            iPlayer = PlayerDirection.ConverPlayer(iPlayer);
            pPlayer[iPlayer].CardOut(iCardIndex, false);
            pPlayer[iPlayer].ShowCardOut(iCardIndex);
            pPlayer[iPlayer].AddCardOut(m_iCurCardOut,false);
            
            pPlayer[iPlayer].PlayerCardOutSound(iCardIndex);
     
            m_iPlayerCardOutIndex = iPlayer;
        }
        iLastTimer = 0;
    }
    /// <summary>
    /// Clears the wait view instead of opening one.
    /// </summary>
    public override void OpenWaitView()
    {
        m_pWaitView = null;
    }
    public override void SingleWinning(UnSerialize ar)
    {
        SingleWinning(ar, true);
    }
    public override void SingleWinningEx(UnSerialize ar)
    {
        SingleWinningEx(ar, true);
    }
    /// <summary>
    /// Runs one step per call at most. The bPlayback flag skips the time check. Example: at
    /// 7,000,000 ticks, a message is parsed every 0.7 s. Once every message is used, the timer is
    /// zeroed and the count still advances one past the end.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if(iLastTimerPlayback != 0)
        {
            if(bPlayback || (System.DateTime.Now.Ticks - iLastTimerPlayback >= m_iPlaySpeed))
            {
                bPlayback = false;
                if (m_iPlaybackCount >= m_pPlaybackData.Count)
                {
                    iLastTimerPlayback = 0;
                    RestoryBak();
                }
                else
                {
                    pParse.parse((byte[])m_pPlaybackData[m_iPlaybackCount]);
                    iLastTimerPlayback = System.DateTime.Now.Ticks;
                }
                m_iPlaybackCount++;
            }
        }
    }
    /// <summary>
    /// A type-1 pick animation shows the player bar and starts playback. A timestamp of 1 is
    /// nonzero, so Update runs, and bPlayback makes the first step immediate.
    /// </summary>
    public override void AnimationFinish(int iPickType)
    {
        base.AnimationFinish(iPickType);
        if (iPickType == 1)
        {
            m_pPlayerBg.SetActive(true);
            iLastTimerPlayback = 1;
            bPlayback = true;
        }
        else if (iPickType == 2)
        {
        }
    }
    public override void SetCardDirection(int iPlayer)
    {
        base.SetCardDirection(iPlayer);
        // Forces the next Update to parse the following message without waiting, provided playback
        // is running.
        bPlayback = true;
    }
    public override void SetCardCount(UnSerialize ar)
    {
        base.SetCardCount(ar);
        // Like SetCardDirection, this makes the next message follow without waiting for the
        // interval.
        bPlayback = true;
    }
}
