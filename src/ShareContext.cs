/*
 * Produces share posts for the screens of a mahjong client. A caller picks a share index, and the
 * class asks a web server for that share's link, icon, title and text. It then hands either those
 * values or built-in fallback text to the ShareTools component. shareFromWebServerById starts a
 * GET request and marks it pending, HttpResult stores the parsed reply and a result code, and
 * Update, which the owner must call repeatedly, turns that state into one share call through
 * shareContext. A pending request blocks new ones until it succeeds, fails or passes the
 * three-second timeout.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class ShareContext {
    private const string urlIcon = "http://www.mahjong-game.example/sc/icon.png";

    private const string urlApp = "http://www.mahjong-game.example/sc/shareApp.html";

    private const string urlIndex = "http://www.mahjong-game.example/sc/";

    /// <summary>
    /// Scene codes handed to ShareTools; each share method passes the same scene on its server path
    /// and its fallback path.
    /// </summary>
    private const int WXSceneSession = 0;

    private const int WXSceneTimeline = 1;

    private const int WXSceneFavorite = 2;

    /// <summary>
    /// ShareIndex values are sent as the shareIndex query parameter, stored in m_iShareIndex and
    /// matched in shareContext, so each must stay distinct for a share to reach its own method.
    /// </summary>
    private const int ShareIndex_MainRoomFriend = 3;

    private const int ShareIndex_MainRoomFriends = 4;

    private const int ShareIndex_WaitViewFriend = 1;

    private const int ShareIndex_LotteryFriends = 2;

    private const int ShareIndex_RequestFriends = 5;

    private const int ShareIndex_ResultViewFriend = 0;

    private const int ShareIndex_ARequestFriend = 6;

    private const int ShareIndex_ARequestFriends = 7;

    private const int ShareIndex_TaskFriends = 8;

    private const int ShareIndex_LoginAdFriends = 9;

    private const int ShareIndex_InviteFriend = 10;

    private const int ShareIndex_InviteFriends = 11;

    /// <summary>
    /// Holds the last parsed server reply and is passed back into HttpManager.ParseJson when the
    /// next reply arrives.
    /// </summary>
    private Hashtable m_pJsonObjects = new Hashtable();

    /// <summary>
    /// Sent as the taskReward query parameter; set by each shareFromWebServerById call that is not
    /// ignored, and empty by default.
    /// </summary>
    private string m_sValue = string.Empty;

    /// <summary>
    /// Share fields from the server reply. ReInit empties them before each request, and HttpResult
    /// fills only those whose keys appear, so a missing key leaves its field empty. The wait view
    /// uses m_sUrlApp as its link, while every other link share uses m_sIndex.
    /// </summary>
    private string m_sUrlApp = string.Empty;

    private string m_sUrlIcon = string.Empty;

    private string m_sTitle = string.Empty;

    private string m_sContext = string.Empty;

    private string m_sIndex = string.Empty;

    /// <summary>
    /// 0 when idle, 1 while a request is pending; Update acts only on 1.
    /// </summary>
    private int m_iShareStatus;

    /// <summary>
    /// 0 while no reply has been handled, 1 after a reply parsed to a table, 2 after parsing gave
    /// null.
    /// </summary>
    private int m_iShareResult;

    /// <summary>
    /// DateTime ticks at the moment the request was sent; 0 disables the timeout check in Update.
    /// </summary>
    private long m_iStartShareTime;

    private ShareTools sTools;

    /// <summary>
    /// Index of the pending share, read by Update to choose the method in shareContext.
    /// </summary>
    private int m_iShareIndex;

    /// <summary>
    /// Needs an active object tagged MainCamera that carries a ShareTools component; every share
    /// goes through that component, so without it later calls fail.
    /// </summary>
    public ShareContext() {
        GameObject mainCamera = GameObject.FindWithTag("MainCamera");
        this.sTools = mainCamera.GetComponent<ShareTools>();
    }

    /// <summary>
    /// With bResult true, the server's link, icon, title and text are used. Otherwise the post is
    /// built locally from the room globals: for example, room 123456, base score 1 and 8 games give
    /// a text naming room 123456, score 1, the room info text and 8 games.
    /// </summary>
    public void shareAtWaitView(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_WaitViewFriend, WXSceneSession, this.m_sUrlApp, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        // Maps the room-type code to a play-type label, and an unlisted code keeps the first
        // label. shareFromWebServerById holds the same mapping, so a new room type needs a case in
        // both.
        string sPlayType = "南昌冲关";
        switch (GlobalVariable.s_iCreateRoomType) {
            case 1572864:
                sPlayType = "南昌冲关";
                break;

            case 3670528:
                sPlayType = "南昌德国";
                break;

            case 2621441:
                sPlayType = "赣州冲关";
                break;

            case 3675392:
                sPlayType = "赣州德国";
                break;

            case 5439488:
                sPlayType = "转转麻将";
                break;

            case 6815840:
                sPlayType = "红中麻将";
                break;

            case 6815872:
                sPlayType = "广东推倒麻将";
                break;

            case 6815888:
                sPlayType = "宁都麻将";
                break;

            case 6815896:
                sPlayType = "吉安麻将";
                break;

            case 6815897:
                sPlayType = "新干代庄";
                break;

            case 6816012:
                sPlayType = "遂川博精";
                break;

            case 6816013:
                sPlayType = "遂川冲关";
                break;

            case 6816014:
                sPlayType = "遂川点炮";
                break;
        }
        this.sTools.shareWebLink(ShareIndex_WaitViewFriend, WXSceneSession, "http://www.mahjong-game.example/sc/shareApp.html", "http://www.mahjong-game.example/sc/icon.png", "[" + sPlayType + "]邀请好友玩麻将，游戏钻石免费领", "房号【" + GlobalVariable.m_iRoomNumber + "】底分" + GlobalVariable.iBaseScore + "分，" + GlobalVariable.s_sCreateRoomInfoText + "，大战" + GlobalVariable.iMaxCount + "局，速来！");
    }

    private void shareAtSingResult() {
    }

    /// <summary>
    /// bResult is not taken, so server success, failure and timeout all end in a screen capture
    /// shared under index 0.
    /// </summary>
    public void shareAtAllResult() {
        this.sTools.setShareIndex(ShareIndex_ResultViewFriend);
        this.sTools.CaptureShare();
    }

    private void shareLottery(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_LotteryFriends, WXSceneTimeline, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        // The fallback text embeds the uid from getWx().GetData(0), the same value the server
        // request sends as playerNum.
        this.sTools.shareWebLink(ShareIndex_LotteryFriends, WXSceneTimeline, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "正宗遂川本地麻将游戏，下载输入ID【" + this.sTools.getWx().GetData(0).uid + "】，我是雀神，不服来战！", string.Empty);
    }

    private void shareAtMainRoom(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_MainRoomFriend, WXSceneSession, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        // This fallback is a plain-text share with an empty title, so the site address is written
        // into the text itself; shareOfRequestFriend uses the same form.
        this.sTools.shareText(ShareIndex_MainRoomFriend, WXSceneSession, string.Empty, "推荐给你一款正宗的遂川本地麻将游戏，下载输入我的ID【" + this.sTools.getWx().GetData(0).uid + "】，帮我赢取游戏钻石！麻将三缺一，速来凑脚！ www.mahjong-game.example/sc/");
    }

    private void shareAtMainRoomFriends(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_MainRoomFriends, WXSceneTimeline, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareWebLink(ShareIndex_MainRoomFriends, WXSceneTimeline, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "有人@你，速来玩遂川本地正宗麻将游戏！轻松有趣，礼品多多，走起！", "有人@你，速来玩遂川本地正宗麻将游戏！轻松有趣，礼品多多，走起！");
    }

    private void shareOfRequest(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_RequestFriends, WXSceneTimeline, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareWebLink(ShareIndex_RequestFriends, WXSceneTimeline, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "有人@你，速来玩遂川本地正宗麻将游戏！轻松有趣，礼品多多，走起！", "有人@你，速来玩遂川本地正宗麻将游戏！轻松有趣，礼品多多，走起！");
    }

    private void shareOfRequestFriend(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_ARequestFriend, WXSceneSession, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareText(ShareIndex_ARequestFriend, WXSceneSession, string.Empty, "推荐给你一款正宗的遂川本地麻将游戏，下载输入我的ID【" + this.sTools.getWx().GetData(0).uid + "】，帮我赢取游戏钻石！麻将三缺一，速来凑脚！ www.mahjong-game.example/sc/");
    }

    private void shareOfRequestFriends(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_ARequestFriends, WXSceneTimeline, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareWebLink(ShareIndex_ARequestFriends, WXSceneTimeline, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "正宗遂川本地麻将游戏，下载输入ID【" + this.sTools.getWx().GetData(0).uid + "】，我是雀神，不服来战！", string.Empty);
    }

    private void shareOfTaskFriends(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_TaskFriends, WXSceneTimeline, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareWebLink(ShareIndex_TaskFriends, WXSceneTimeline, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "正宗遂川本地麻将游戏，下载输入ID【" + this.sTools.getWx().GetData(0).uid + "】，我是雀神，不服来战！", string.Empty);
    }

    private void shareOfLoginADFriends(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_LoginAdFriends, WXSceneTimeline, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareWebLink(ShareIndex_LoginAdFriends, WXSceneTimeline, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "你建群 我给钱 送1888元现金红包", string.Empty);
    }

    private void shareIndexOfInviteFriend(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_InviteFriend, WXSceneSession, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareWebLink(ShareIndex_InviteFriend, WXSceneSession, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "一半遂川美女都在玩的正宗麻将游戏！且都是高手！\\n快来下载后绑定我的ID号【" + this.sTools.getWx().GetData(0).uid + "】助我领免费钻石哦！", string.Empty);
    }

    private void shareIndexOfInviteFriends(bool bResult) {
        if (bResult) {
            this.sTools.shareWebLink(ShareIndex_InviteFriends, WXSceneTimeline, this.m_sIndex, this.m_sUrlIcon, this.m_sTitle, this.m_sContext);
            return;
        }
        this.sTools.shareWebLink(ShareIndex_InviteFriends, WXSceneTimeline, "http://www.mahjong-game.example/sc/", "http://www.mahjong-game.example/sc/icon.png", "一半遂川美女都在玩的正宗麻将游戏！且都是高手！\\n快来下载后绑定我的ID号【" + this.sTools.getWx().GetData(0).uid + "】助我领免费钻石哦！", string.Empty);
    }

    /// <summary>
    /// Routes a share index to its method. An index with no case shares nothing, and Update still
    /// resets the state afterwards.
    /// </summary>
    private void shareContext(int iConttextIndex, bool bResult) {
        switch (iConttextIndex) {
            case ShareIndex_MainRoomFriend:
                this.shareAtMainRoom(bResult);
                break;

            case ShareIndex_MainRoomFriends:
                this.shareAtMainRoomFriends(bResult);
                break;

            case ShareIndex_WaitViewFriend:
                this.shareAtWaitView(bResult);
                break;

            case ShareIndex_LotteryFriends:
                this.shareLottery(bResult);
                break;

            case ShareIndex_RequestFriends:
                this.shareOfRequest(bResult);
                break;

            case ShareIndex_ResultViewFriend:
                this.shareAtAllResult();
                break;

            case ShareIndex_ARequestFriend:
                this.shareOfRequestFriend(bResult);
                break;

            case ShareIndex_ARequestFriends:
                this.shareOfRequestFriends(bResult);
                break;

            case ShareIndex_TaskFriends:
                this.shareOfTaskFriends(bResult);
                break;

            case ShareIndex_LoginAdFriends:
                this.shareOfLoginADFriends(bResult);
                break;

            case ShareIndex_InviteFriend:
                this.shareIndexOfInviteFriend(bResult);
                break;

            case ShareIndex_InviteFriends:
                this.shareIndexOfInviteFriends(bResult);
                break;
        }
    }

    /// <summary>
    /// Ignored while a request is pending (m_iShareStatus 1), so a second tap cannot start an
    /// overlapping request or replace m_iShareIndex.
    /// </summary>
    public void shareFromWebServerById(int iId, string sValue = "") {
        if (this.m_iShareStatus == 1) {
            return;
        }
        // Stored before the request so shareFromWebServer can put the value into the URL and
        // Update can later dispatch on the index.
        this.m_sValue = sValue;
        this.m_iShareIndex = iId;
        string sPlayType = "南昌冲关";
        // Same room-type mapping as shareAtWaitView; here the label goes to the server as
        // playType.
        switch (GlobalVariable.s_iCreateRoomType) {
            case 1572864:
                sPlayType = "南昌冲关";
                break;

            case 3670528:
                sPlayType = "南昌德国";
                break;

            case 2621441:
                sPlayType = "赣州冲关";
                break;

            case 3675392:
                sPlayType = "赣州德国";
                break;

            case 5439488:
                sPlayType = "转转麻将";
                break;

            case 6815840:
                sPlayType = "红中麻将";
                break;

            case 6815872:
                sPlayType = "广东推倒麻将";
                break;

            case 6815888:
                sPlayType = "宁都麻将";
                break;

            case 6815896:
                sPlayType = "吉安麻将";
                break;

            case 6815897:
                sPlayType = "新干代庄";
                break;

            case 6816012:
                sPlayType = "遂川博精";
                break;

            case 6816013:
                sPlayType = "遂川冲关";
                break;

            case 6816014:
                sPlayType = "遂川点炮";
                break;
        }
        // Room number, base score, max game count and room info text are read from GlobalVariable
        // at call time, and the player number from getWx().GetData(0).uid.
        this.shareFromWebServer(iId, ShareContext.DefaultToUtf8(sPlayType), GlobalVariable.m_iRoomNumber, GlobalVariable.iBaseScore, GlobalVariable.iMaxCount, ShareContext.DefaultToUtf8(GlobalVariable.s_sCreateRoomInfoText), this.sTools.getWx().GetData(0).uid);
    }

    /// <summary>
    /// Encodes with Encoding.Default, converts those bytes to UTF-8 and decodes them as UTF-8.
    /// Characters Default can represent come back as they were, and when Default is already UTF-8
    /// the string returns unchanged.
    /// </summary>
    private static string DefaultToUtf8(string str) {
        byte[] defaultBytes = Encoding.Default.GetBytes(str);
        byte[] utf8Bytes = Encoding.Convert(Encoding.Default, Encoding.UTF8, defaultBytes);
        return Encoding.UTF8.GetString(utf8Bytes);
    }

    private void shareFromWebServer(int iShareIndex, string sPlayType, int iRoomNum, int iBaseScore, int iGameTimes, string playDesc, string sPlayerNum) {
        // For example, index 3, room 123456, base score 1, 8 games and no task value give a URL of
        // the form
        // ...?shareIndex=3&playerNum=<uid>&playType=<label>&roomNum=123456&baseScore=1&gameTimes=8&playDesc=<text>&taskReward=
        // with nothing after the last equals sign.
        string sUrl = string.Concat(new object[]{
                "http://www.mahjong-game.example/sc/share/index.jsp?shareIndex=",
                iShareIndex,
                "&playerNum=",
                sPlayerNum,
                "&playType=",
                sPlayType,
                "&roomNum=",
                iRoomNum,
                "&baseScore=",
                iBaseScore,
                "&gameTimes=",
                iGameTimes,
                "&playDesc=",
                playDesc,
                "&taskReward=",
                this.m_sValue
        });
        // A reply that came after an earlier request timed out is dropped first. The start time and
        // status are set before the request is sent, so Update can time it out even if HttpResult
        // never runs.
        this.ReInit();
        this.m_iStartShareTime = DateTime.Now.Ticks;
        this.m_iShareStatus = 1;
        // A new HttpManager is used per request, and HttpResult is registered before the GET is
        // sent so the reply has a handler.
        HttpManager httpManager = new HttpManager();
        httpManager.Set(new HttpManager.HttpHandler(this.HttpResult));
        httpManager.CreateGetHttpResponse(sUrl);
    }

    /// <summary>
    /// Can run when no request is pending; Update ignores the result code then, and the next
    /// request clears it.
    /// </summary>
    public void HttpResult(string sJson) {
        Debug.Log("sJson=" + sJson);
        this.m_pJsonObjects = HttpManager.ParseJson(this.m_pJsonObjects, sJson);
        // Any non-null table counts as success, even one with none of the expected keys, in which
        // case the share uses the empty fields.
        if (this.m_pJsonObjects != null) {
            this.m_iShareResult = 1;
            if (this.m_pJsonObjects.ContainsKey("urlApp")) {
                this.m_sUrlApp = this.m_pJsonObjects["urlApp"].ToString();
            }
            if (this.m_pJsonObjects.ContainsKey("urlIcon")) {
                this.m_sUrlIcon = this.m_pJsonObjects["urlIcon"].ToString();
            }
            if (this.m_pJsonObjects.ContainsKey("title")) {
                this.m_sTitle = this.m_pJsonObjects["title"].ToString();
            }
            if (this.m_pJsonObjects.ContainsKey("context")) {
                this.m_sContext = this.m_pJsonObjects["context"].ToString();
            }
            if (this.m_pJsonObjects.ContainsKey("urlIndex")) {
                this.m_sIndex = this.m_pJsonObjects["urlIndex"].ToString();
            }
            return;
        }
        this.m_iShareResult = 2;
    }

    /// <summary>
    /// Returns to idle. Status 0 allows a new request, result 0 stops Update from acting again,
    /// start time 0 stops the timer, and the server fields are emptied. m_iShareIndex, m_sValue and
    /// m_pJsonObjects are kept.
    /// </summary>
    private void ReInit() {
        this.m_iShareStatus = 0;
        this.m_iShareResult = 0;
        this.m_iStartShareTime = 0L;
        this.m_sUrlApp = string.Empty;
        this.m_sUrlIcon = string.Empty;
        this.m_sTitle = string.Empty;
        this.m_sContext = string.Empty;
        this.m_sIndex = string.Empty;
    }

    /// <summary>
    /// Delivers exactly one share per request: success, failure or timeout, each followed by
    /// ReInit, which drops m_iShareStatus to 0.
    /// </summary>
    public void Update() {
        if (this.m_iShareStatus == 1) {
            if (this.m_iShareResult == 1) {
                this.shareContext(this.m_iShareIndex, true);
                this.ReInit();
            } else if (this.m_iShareResult == 2) {
                this.shareContext(this.m_iShareIndex, false);
                this.ReInit();
            }
            // After either branch above, ReInit has already set the start time to 0, so this check
            // is skipped and only one share goes out.
            if (this.m_iStartShareTime != 0L) {
                // Ticks are 100 ns, so 30,000,000 ticks is 3 seconds: a request sent at 10.0 s
                // with no reply falls back on the first Update after 13.0 s.
                if (DateTime.Now.Ticks - this.m_iStartShareTime > 30000000L) {
                    this.shareContext(this.m_iShareIndex, false);
                    this.ReInit();
                }
            }
        }
    }

    /// <summary>
    /// Delegates to ShareTools.CaptureImage without a server request and without touching the
    /// pending state; isPYQ is passed through unchanged.
    /// </summary>
    public void shareImage(string sFilename, bool isPYQ = false) {
        this.sTools.CaptureImage(sFilename, isPYQ);
    }
}
