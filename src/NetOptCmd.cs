/*
 * Client side of a socket game protocol: each public request builds a Serialize packet that starts
 * with an int package type, the player's m_iWeixinNumber and m_iRandNumber, appends its own fields
 * in order, and sends it through the ReLinkGameServer held in m_pNet. Most senders first call
 * CheckNetwork, which runs a blocking reconnect over GlobalVariable.pServerData when the link
 * status is not 1. Update must be called regularly, since it pumps the connection, the WaitLink
 * retry driver and the NetWaitTime check. When a connect succeeds, LinkResult sends a relink
 * packet with the token, and for wait-link reconnects NetWaitTimeResult then either hides the
 * loading view or asks WaitLink to retry.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Every connect path stores its new ReLinkGameServer in m_pNet before connecting, so senders and
/// LinkResult use whichever link was created last.
/// </summary>
public class NetOptCmd : INetOpt
{
    /// <summary>
    /// Null until the first connect and again after Close; each connect path closes the old link
    /// before it replaces it.
    /// </summary>
    private NetworkWrapper m_pNet = null;
    /// <summary>
    /// Retry driver built in the constructor; it reports back through WaitLinkResult and only
    /// advances when Update calls it.
    /// </summary>
    private WaitLink m_pWaitLink;
    /// <summary>
    /// Non-null only from a wait-link reconnect's success until NetWaitTimeResult runs or
    /// CloseReLink drops it.
    /// </summary>
    private NetWaitTime m_pNetWaitTime = null;
    /// <summary>
    /// Set by WaitLinkResult just before its async connect, so LinkResult can tell a wait-link
    /// reconnect from the blocking ones; NetWaitTimeResult and a failed retry clear it.
    /// </summary>
    private bool bIsWaitLink = false;

    public NetOptCmd()
    {
        m_pWaitLink = new WaitLink(new WaitLink.ReLinkGame(WaitLinkResult));
    }
    /// <summary>
    /// Callback from WaitLink. When it reports failure, everything is torn down and an error is
    /// shown. Otherwise it starts one async connect, using the stored room address when
    /// Global.m_bIsLink is set and both parts are non-empty, or else the first server pair. The
    /// loop breaks after one pass, so later pairs are not tried here, and an empty pServerData
    /// starts no connect. It always returns false, and iLinkCount is not read.
    /// </summary>
    private bool WaitLinkResult(bool bReLinkFailed,int iLinkCount)
    {
        if (bReLinkFailed)
        {
            // Hides the loading view and zeroes its AutoHide timer, the same two steps used
            // wherever the reconnect UI is dismissed.
            Global.pLoadingView.SetActive(false);
            Global.pLoadingView.GetComponent<AutoHide>().setTime(0);
            // Resetting WaitLink and clearing bIsWaitLink before Close leaves no retry pending, so
            // this error stands until a sender calls CheckNetwork again.
            m_pWaitLink.ReSet();

            bIsWaitLink = false;
            Close();
            Global.ShowErrorInfo("1.网络不给力，请尝试重新连接。");
        }
        else
        {
            for (int i = 0; i < GlobalVariable.pServerData.Count; i += 2)
            {
                // pServerData is read as a flat list of strings, with the host at even indexes and
                // the port at odd ones; the port goes through int.Parse, so a non-numeric entry
                // throws FormatException.
                string sIp = (string)GlobalVariable.pServerData[i];
                string sPort = (string)GlobalVariable.pServerData[i + 1];

                if (Global.m_bIsLink && Global.m_sLinkIp != string.Empty && Global.m_sLinkPort != string.Empty)
                {
                    sIp = Global.m_sLinkIp;
                    sPort = Global.m_sLinkPort;
                }

                Close();
                // Set before the connect so that LinkResult, on success, starts the NetWaitTime
                // check for this reconnect.
                bIsWaitLink = true;
                m_pNet = new ReLinkGameServer(Global.m_PlayerMgr, new ReLinkGameServer.ReLinkGameNet(LinkResult));
                // The call does not report the outcome; it comes later through LinkResult, the
                // callback handed to ReLinkGameServer above.
                m_pNet.asyncConnect2(sIp, int.Parse(sPort), true, 500000);
                break;
            }
        }
        return false;
    }
    /// <summary>
    /// Outcome of the NetWaitTime check after a wait-link reconnect. Both fields are cleared first
    /// so Update stops pumping the finished checker. Success hides the loading view, and failure
    /// hands control back to WaitLink for another try.
    /// </summary>
    private void NetWaitTimeResult(bool bSuccess)
    {
        m_pNetWaitTime = null;
        bIsWaitLink = false;
        if (bSuccess)
        {
            // 加载完了
            Global.pLoadingView.SetActive(false);
            Global.pLoadingView.GetComponent<AutoHide>().setTime(0);
        }
        else
        {
            m_pWaitLink.ReLink();
        }
    }

    /// <summary>
    /// Connect callback for every ReLinkGameServer this class creates, whether from the async
    /// wait-link path or from the blocking ReLink and JoinRoom paths. On success it resets WaitLink
    /// and sends the relink packet; on failure it asks WaitLink to retry.
    /// </summary>
    private void LinkResult(bool bLink)
    {
        if (bLink)
        {
            // Any successful link stops pending retries, including one made by ReLink or JoinRoom.
            m_pWaitLink.ReSet();
           
            if (bIsWaitLink)
            {
                // Only reconnects started by WaitLinkResult get this follow-up check, and its
                // callback decides whether the loading view can close.
                m_pNetWaitTime = new NetWaitTime(new NetWaitTime.Callback(NetWaitTimeResult));
            }
            // begin1
            Serialize spReLink = new Serialize();
            spReLink.setInt((int)PackageType.kReLink); //0x28000008
            spReLink.setInt(GlobalVariable.m_iWeixinNumber);
            spReLink.setInt(GlobalVariable.m_iRandNumber);
            spReLink.setString(GlobalVariable.sTokenEx);
            // m_pNet is the link that just reported success, since each connect path stores the
            // new object there before connecting.
            m_pNet.Send(spReLink.package());
        }
        else
        {
            m_pWaitLink.ReLink();
        }
    }

	// 关闭网络连接
	public void Close()
	{
        // Does nothing when no link exists; afterwards m_pNet stays null until the next connect
        // path assigns it.
        if(null != m_pNet)
        {
            m_pNet.CloseLink();
            m_pNet = null;
        }
	}

	// 事件处理
	public void Update()
	{
        // All three pieces of state advance only here; the WaitLink and NetWaitTime callbacks
        // above depend on these calls.
        if (null != m_pNet)
        {
            m_pNet.update();
        }

        m_pWaitLink.Update();

        if (m_pNetWaitTime != null)
            m_pNetWaitTime.update();
	}

    //发送数据
    public void SendData(byte[] sData)
    {
        // Sends the caller's bytes as given, with no CheckNetwork and no header added, so the
        // caller must pass a whole packet.
        m_pNet.Send(sData);
    }

    //创建房间
    public bool CreateRoom(int iCardType, byte bCardCount, List<int> bPlay, List<int> list)
    {
        // After the usual header come the card type, the card count, a byte count of bPlay with
        // one int per entry, and then a byte count of list with one bool per entry. Counts are
        // written as single bytes, so 300 entries would write 44 while all 300 values still
        // follow. The loading view is shown here and not hidden in this class on this path. Always
        // returns true.
        if (!CheckNetwork())
        {
            // Reached only when CheckNetwork had to run the blocking ReLink; the calling thread
            // then waits another 500 ms before sending.
            Thread.Sleep(500);
        }
        Global.pLoadingView.SetActive(true);
        Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在创建房间");
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kCreateRoom); //0x20000001
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        sl.setInt(iCardType);
        sl.setUChar(bCardCount);
        sl.setUChar((byte)(bPlay.Count));
        foreach (var item in bPlay)
        {
            sl.setInt(item);
        }
        sl.setUChar((byte)list.Count);
        foreach (var item in list)
        {
            // Only the sign reaches the server: 3 and 1 go out as true, and 0 and -2 go out as
            // false.
            sl.setBool(item > 0 ? true : false);
        }
        m_pNet.Send(sl.package());
        return true;
    }

    /// <summary>
    /// Blocking connect over the server pairs. It stops at the first one whose link status is 1,
    /// which this class treats as connected. A failed last try stays in m_pNet, closed, so the
    /// senders after it do not meet a null link and its failure starts the wait-link retries.
    /// </summary>
    private void ReLink()
    {
        for (int i = 0; i < GlobalVariable.pServerData.Count; i += 2)
        {
            string sIp = (string)GlobalVariable.pServerData[i];
            string sPort = (string)GlobalVariable.pServerData[i + 1];

            // With a stored address and m_bIsLink set, every pass uses that same address, so it is
            // tried once per server pair.
            if (Global.m_bIsLink && Global.m_sLinkIp != string.Empty && Global.m_sLinkPort != string.Empty)
            {
                sIp = Global.m_sLinkIp;
                sPort = Global.m_sLinkPort;
            }

			Close();
			m_pNet = new ReLinkGameServer(Global.m_PlayerMgr,new ReLinkGameServer.ReLinkGameNet(LinkResult));
			// A blocking connect whose success is read from getLinkStatus straight after it
			// returns. LinkResult is also wired here, so a success sends the relink packet as
			// well.
			m_pNet.syncConnect(sIp, int.Parse(sPort), true, 1500000, 500000);
            if (m_pNet.getLinkStatus() == 1)
            {
                break;
            }
            else
            {
                m_pNet.CloseLink();
            }
        }
    }

    public bool CheckNetwork()
    {
        // Returns true only if the link was already up. When it had to call ReLink it returns
        // false even if that reconnect worked, which is what CreateRoom uses to decide on its
        // pause; the other senders ignore the result.
        if(m_pNet == null || m_pNet.getLinkStatus() != 1)
        {
            ReLink();
            return false;
        }
		return true;
    }

    //请求登录游戏
    public void LoginGame()
    {
        CheckNetwork();
        // Only login checks for a null connection. The other senders call m_pNet.Send even when
        // ReLink did not connect; the closed link then refuses the send.
        if (m_pNet == null)
        {
            return; 
        }
        Serialize sLogin = new Serialize();
        sLogin.setInt((int)PackageType.kLoginGame); //0x2100000E
        sLogin.setInt(GlobalVariable.m_iWeixinNumber);
        sLogin.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(sLogin.package());
    }

    //获取玩家属性
    public void GetPlayerAttr()
    {
		// A header-only request with nothing after the three ints; GetGameList, Pass,
		// getPlaybackList and OptUserLogin have the same shape.
		CheckNetwork();
        Serialize spGetPlayerAttr = new Serialize();
        spGetPlayerAttr.setInt((int)PackageType.kPlayerInfo); //0x2100000F
        spGetPlayerAttr.setInt(GlobalVariable.m_iWeixinNumber);
        spGetPlayerAttr.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(spGetPlayerAttr.package());
	}

    //获取游戏列表
    public void GetGameList()
    {
		CheckNetwork();
        Serialize spGetGameList = new Serialize();
        spGetGameList.setInt((int)PackageType.kGameList); //0x20000006
        spGetGameList.setInt(GlobalVariable.m_iWeixinNumber);
        spGetGameList.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(spGetGameList.package());
    }

    //进入房间
    public bool JoinRoom(string sIp, int iPort, int iRoomNumber)
    {
        // Connects straight to the room server the caller names and falls back to ReLink when that
        // fails, then sends the join packet. Only after sending does it store the address and
        // clear m_bIsLink, so the fallback uses whatever address was stored before. Always returns
        // true.
        Close();
		m_pNet = new ReLinkGameServer(Global.m_PlayerMgr,new ReLinkGameServer.ReLinkGameNet(LinkResult));
        // The first timeout is shorter than ReLink's (15000 against 1500000), while the second
        // matches.
        m_pNet.syncConnect(sIp, iPort, true, 15000, 500000);
        if (m_pNet.getLinkStatus() != 1)
            ReLink();
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kJoinRoom); //0x20000002
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        sl.setInt(iRoomNumber);
        m_pNet.Send(sl.package());
        
        Global.m_sLinkIp = sIp;
        Global.m_sLinkPort = iPort.ToString();
        // With this cleared, ReLink and WaitLinkResult stay on the server list until
        // Global.m_bIsLink is set true again.
        Global.m_bIsLink = false;
        return true;
    }

    //退出房间
    public void ExitRoom()
    {
        CheckNetwork();
        Serialize spQuitRoom = new Serialize();
        spQuitRoom.setInt((int)PackageType.kExitRoom); //0x20000003
        spQuitRoom.setInt(GlobalVariable.m_iWeixinNumber);
        spQuitRoom.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(spQuitRoom.package());
    }

    //解散房间
    public void RemoveRoom()
    {
		CheckNetwork();
        Serialize spRemoveRoom = new Serialize();
        spRemoveRoom.setInt((int)PackageType.kRemoveRoom); //0x20000004
        spRemoveRoom.setInt(GlobalVariable.m_iWeixinNumber);
        spRemoveRoom.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(spRemoveRoom.package());
    }


	public void JoinRoomAddr(int iRoomNumber)
	{
		// Unlike JoinRoom, this sends on the current link and makes no new connection; the payload
		// is only the room number.
		CheckNetwork();
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kJoinRoomAddr); //0x20000005
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        sl.setInt(iRoomNumber);
        m_pNet.Send(sl.package());
	}
    //开始游戏
    public void StartGame(bool bStart)
    {
		CheckNetwork();
        Serialize spStart = new Serialize();
        spStart.setInt((int)PackageType.kStartGameAction); //0x21000001
        spStart.setInt(GlobalVariable.m_iWeixinNumber);
        spStart.setInt(GlobalVariable.m_iRandNumber);
        spStart.setBool(bStart);
        m_pNet.Send(spStart.package());
    }

    //玩家出牌
    public void Cardout(byte iOutCard)
    {
		CheckNetwork();
        // Card requests send their cards as single bytes after the header, in argument order;
        // EatCard, TouchCard, OpenBar, SecretBar and RepairBar follow this pattern with two, two,
        // three, four and one card.
        Serialize spCardOut = new Serialize();
        spCardOut.setInt((int)PackageType.kCardOutAction); //0x21000002
        spCardOut.setInt(GlobalVariable.m_iWeixinNumber);
        spCardOut.setInt(GlobalVariable.m_iRandNumber);
        spCardOut.setUChar(iOutCard);
        m_pNet.Send(spCardOut.package());
    }

    //吃牌
    public void EatCard(byte iFirstCard, byte iSecondCard)
    {
		CheckNetwork();
        Serialize spEat = new Serialize();
        spEat.setInt((int)PackageType.kEatCardAction); //0x21000003
        spEat.setInt(GlobalVariable.m_iWeixinNumber);
        spEat.setInt(GlobalVariable.m_iRandNumber);
        spEat.setUChar(iFirstCard);
        spEat.setUChar(iSecondCard);
        m_pNet.Send(spEat.package());
    }

    //使用道具
    public void UseItem(int itemGroupType, int itemId, int to)
    {
        CheckNetwork();
        Serialize spUse = new Serialize();
        spUse.setInt((int)PackageType.kUseItem); //0x27000001
        spUse.setInt(GlobalVariable.m_iWeixinNumber);
        spUse.setInt(GlobalVariable.m_iRandNumber);
        spUse.setInt(itemGroupType);
        spUse.setInt(itemId);
        spUse.setInt(GlobalVariable.m_iPlayer);
        // to is not sent as given: it passes through PlayerDirection.ConverPlayer, after the local
        // player from GlobalVariable.m_iPlayer.
        spUse.setInt(PlayerDirection.ConverPlayer(to));
        m_pNet.Send(spUse.package());
    }
    /// <summary>
    /// 提示牌  
    /// </summary>
    /// <param name="iFirstCard"></param>
    /// <param name="iSecondCard"></param>
    public void TouchCard(byte iFirstCard, byte iSecondCard)
    {
        CheckNetwork();
        Serialize spTouch = new Serialize();
        spTouch.setInt((int)PackageType.kTouchCardAction); //0x21000004
        spTouch.setInt(GlobalVariable.m_iWeixinNumber);
        spTouch.setInt(GlobalVariable.m_iRandNumber);
        spTouch.setUChar(iFirstCard);
        spTouch.setUChar(iSecondCard);
        m_pNet.Send(spTouch.package());
    }

    //玩家打弯
    public void OpenBar(byte iFirstCard, byte iSecondCard, byte iThirdCard)
    {
		CheckNetwork();
        Serialize spBar = new Serialize();
        spBar.setInt((int)PackageType.kOpenBarCardAction); //0x21000005
        spBar.setInt(GlobalVariable.m_iWeixinNumber);
        spBar.setInt(GlobalVariable.m_iRandNumber);
        spBar.setUChar(iFirstCard);
        spBar.setUChar(iSecondCard);
        spBar.setUChar(iThirdCard);
        m_pNet.Send(spBar.package());
    }

    //玩家碰 
    public void SecretBar(byte iFirstCard, byte iSecondCard, byte iThirdCard, byte iFourthCard)
    {
		CheckNetwork();
        Serialize spBar = new Serialize();
        spBar.setInt((int)PackageType.kSecretBarCardAction); //0x21000006
        spBar.setInt(GlobalVariable.m_iWeixinNumber);
        spBar.setInt(GlobalVariable.m_iRandNumber);
        spBar.setUChar(iFirstCard);
        spBar.setUChar(iSecondCard);
        spBar.setUChar(iThirdCard);
        spBar.setUChar(iFourthCard);
        m_pNet.Send(spBar.package());
    }

    //玩家修理
    public void RepairBar(byte iRepairCard)
    {
		CheckNetwork();
		Serialize spBar = new Serialize();
		spBar.setInt((int)PackageType.kRepairBarCardAction); //0x21000007
		spBar.setInt(GlobalVariable.m_iWeixinNumber);
		spBar.setInt(GlobalVariable.m_iRandNumber);
		spBar.setUChar(iRepairCard);
		m_pNet.Send(spBar.package());
	}

    //玩家过
    public void Pass()
    {
		CheckNetwork();
        Serialize spPass = new Serialize();
        spPass.setInt((int)PackageType.kGiveupPrivateAction); //0x21000008
        spPass.setInt(GlobalVariable.m_iWeixinNumber);
        spPass.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(spPass.package());
    }

    //玩家胜利
    public void Winning(byte type)
    {
		CheckNetwork();
        Serialize spWinning = new Serialize();
        spWinning.setInt((int)PackageType.kWinningAction); //0x21000009
        spWinning.setInt(GlobalVariable.m_iWeixinNumber);
        spWinning.setInt(GlobalVariable.m_iRandNumber);
        spWinning.setUChar(type);
        m_pNet.Send(spWinning.package());
    }

    //回复解散
    public void RespRemoveRoom(bool bAgree)
    {
		CheckNetwork();
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kResponseRemoveRoomAction); //0x2100000A
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        sl.setBool(bAgree);
        m_pNet.Send(sl.package());
    }

    //播放语言
    public void PlayAudio(int iIndex)
    {
		CheckNetwork();
        Serialize spAudio = new Serialize();
        spAudio.setInt((int)PackageType.kPlayAudioAction); //0x2100000B
        spAudio.setInt(GlobalVariable.m_iWeixinNumber);
        spAudio.setInt(GlobalVariable.m_iRandNumber);
        spAudio.setInt(iIndex);
        m_pNet.Send(spAudio.package());
    }

    //文字聊天
    public void TextChat(string sText)
    {
		CheckNetwork();
        Serialize spTextChat = new Serialize();
        spTextChat.setInt((int)PackageType.kTextChatAction); //0x2100000C
        spTextChat.setInt(GlobalVariable.m_iWeixinNumber);
        spTextChat.setInt(GlobalVariable.m_iRandNumber);
        spTextChat.setString(sText);
        m_pNet.Send(spTextChat.package());
    }

    //文件聊天
    public void SoundChat(string sUrl)
    {
		CheckNetwork();
        // Only the sUrl string is sent, so the sound itself must already be reachable at that
        // string.
        Serialize spSoundChat = new Serialize();
        spSoundChat.setInt((int)PackageType.kSoundChatAction); //0x2100000D
        spSoundChat.setInt(GlobalVariable.m_iWeixinNumber);
        spSoundChat.setInt(GlobalVariable.m_iRandNumber);
        spSoundChat.setString(sUrl);
        m_pNet.Send(spSoundChat.package());
    }

    public void getPlaybackList()
    {
		CheckNetwork();
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kPlaybackRoom); //0x20000007
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(sl.package());
    }

    public void ResultShareSuccess(int SingorAll)
    {
        CheckNetwork();
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kShareSuccess); //0x27000007
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        sl.setInt(SingorAll);
        m_pNet.Send(sl.package());
    }

    public void getPlaybackInfo(string sKey,string sTableInfo)
    {
		CheckNetwork();
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kPlaybackRoomInfo); //0x20000008
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        sl.setString(sKey);
        // The key comes before the table info, and the server reads them in that order.
        sl.setString(sTableInfo);
        m_pNet.Send(sl.package());
    }

    /// <summary>
    /// Dismisses the reconnect UI and stops WaitLink retries, but neither closes m_pNet nor clears
    /// bIsWaitLink. Dropping m_pNetWaitTime means Update stops pumping it, so NetWaitTimeResult
    /// does not run for that check.
    /// </summary>
    public void CloseReLink()
    {
        Global.pLoadingView.SetActive(false);
        Global.pLoadingView.GetComponent<AutoHide>().setTime(0);
        m_pWaitLink.ReSet();
        m_pNetWaitTime = null;
    }

    public void getPlaybackData(string sKey, byte uIndex,string sTableInfo)
    {
		CheckNetwork();
        Serialize sl = new Serialize();
        sl.setInt((int)PackageType.kPlaybackData); //0x20000009
        sl.setInt(GlobalVariable.m_iWeixinNumber);
        sl.setInt(GlobalVariable.m_iRandNumber);
        sl.setString(sKey);
        // The index byte sits between the two strings, so it can range from 0 to 255.
        sl.setUChar(uIndex);
        sl.setString(sTableInfo);
        m_pNet.Send(sl.package());
    }
    public void OptUserLogin()
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptUserLogin); //0x25000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);
        m_pNet.Send(sOperate.package());
    }
    public void OptGameRoomBindInviter(int iInviter)
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptGameRoom); //0x22000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        // A nested packet: a child Serialize holding the sub-command and its data is packaged on
        // its own, and that output is appended as bytes after the outer header. The activity,
        // email, task, item-list and shop requests below use the same shape.
        Serialize spChild = new Serialize();
        spChild.setInt((int)OperateChildEnum.kBindInviter);
        spChild.setInt(iInviter);

        sOperate.setBytes(spChild.package());
        m_pNet.Send(sOperate.package());
    }
    public void OptActivityPrize()
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptActivity); //0x24000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        // The child holds only the sub-command with no further data, and the next two methods
        // differ only in that value.
        Serialize spChild = new Serialize();
        spChild.setInt((int)OperateOptEnum.kPrize); //0x00030000

        sOperate.setBytes(spChild.package());
        m_pNet.Send(sOperate.package());
    }
    public void OptActivityPrizeCount()
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptActivity); //0x24000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        Serialize spChild = new Serialize();
        spChild.setInt((int)OperateOptEnum.kPrizeCount); //0x00030001

        sOperate.setBytes(spChild.package());

        m_pNet.Send(sOperate.package());
    }
    public void OptActivityGetPrizeList()
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptActivity); //0x24000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        Serialize spChild = new Serialize();
        spChild.setInt((int)OperateOptEnum.kPrizeListData); //0x00030002

        sOperate.setBytes(spChild.package());

        m_pNet.Send(sOperate.package());
    }
    public void GetEmailList()
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptEmailMsg); //0x26000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        Serialize spChild = new Serialize();
        spChild.setInt((int)OpterateEmailChildEnum.kGetEmailList); //0x00000100

        sOperate.setBytes(spChild.package());

        m_pNet.Send(sOperate.package());
    }
    public void GetEmailItem(int iOptId)
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptEmailMsg); //0x26000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        Serialize spChild = new Serialize();
        spChild.setInt((int)OpterateEmailChildEnum.kGetMailItem); //0x00000101
        // Unlike the email list request, the child here also carries iOptId after the sub-command.
        spChild.setInt(iOptId);

        sOperate.setBytes(spChild.package());

        m_pNet.Send(sOperate.package());
    }
    //任务相关
    void DayTask(OperateTaskEnum iType, int iItemId)
    {
		// A private helper that sends kOptGameRoom with child kDayTask, followed by the task type
		// and an item id. The wrappers below pass 0 as the item id when the task needs none.
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptGameRoom); //0x22000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        Serialize spChild = new Serialize();
        spChild.setInt((int)OperateChildEnum.kDayTask);
        spChild.setInt((int)iType);
        spChild.setInt(iItemId);

        sOperate.setBytes(spChild.package());

        m_pNet.Send(sOperate.package());
    }
    //共享给微信好友
    public void SharedToFriendTask()
    {
        DayTask(OperateTaskEnum.kSharedFriend, 0);
    }
    //领取奖励
    public void GetTaskItem(int iItemId)
    {
        DayTask(OperateTaskEnum.kDayTaskItem, iItemId);
    }
    //每日签到
    public void SignTask()
    {
        DayTask(OperateTaskEnum.kDayTaskSign, 0);
    }
    //装备道具列表协议
    public void GetItemList(OperateChildEnum iType)
    {
		// The caller picks the sub-command, so any OperateChildEnum value goes out with no data
		// after it.
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptGameRoom); //0x22000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        Serialize spChild = new Serialize();
        spChild.setInt((int)iType);
        sOperate.setBytes(spChild.package());
        m_pNet.Send(sOperate.package());
    }
    //商城购买道具请求
    public void GetShopItem(byte bItemIndex)
    {
		CheckNetwork();
        Serialize sOperate = new Serialize();
        sOperate.setInt((int)PackageType.kOptGameRoom); //0x22000001
        sOperate.setInt(GlobalVariable.m_iWeixinNumber);
        sOperate.setInt(GlobalVariable.m_iRandNumber);

        Serialize spChild = new Serialize();
        // The item index follows the kShop sub-command as one byte, which limits it to 0 through
        // 255.
        spChild.setInt((int)OperateChildEnum.kShop);
        spChild.setUChar(bItemIndex);

        sOperate.setBytes(spChild.package());

        m_pNet.Send(sOperate.package());
    }
}
