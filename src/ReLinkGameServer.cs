/*
 * Supports reconnecting to the game server. WaitLink is a polled timer: each ReLink call schedules
 * an attempt that is reported one second later. The first call also starts a countdown that shows
 * a loading message every second and gives up after 30. ReLinkGameServer records socket events as
 * a pending success or failure, which its update delivers through the callback and then clears.
 */
using UnityEngine;
using System;

class WaitLink
{
    long iLastTimer;//用于记录最后设置断线时的系统时间
    int iLinkCount;//用于记录全局链接次数(链接一次加一)

    long iCountTimer;//记录开始计数时间(判断是否要重新链接)
    int iCount = 0;//初始计数值

    int iMaxCount = 30;//设置30秒
    public delegate bool ReLinkGame(bool bReLinkFailed, int iLinkCount);
    ReLinkGame m_FuncReLinkGameNet;

    public WaitLink(ReLinkGame pFuncReLinkGameNet)
    {
        iLastTimer = 0;
        iLinkCount = 0;
        iCountTimer = 0;
        m_FuncReLinkGameNet = pFuncReLinkGameNet;
    }
    public void Update()
    {
        // Countdown tick: once per second it shows the seconds left (30 - iCount). At 30 it
        // reports failure with (true, 0) and stops ticking.
        if (iCountTimer != 0)
        {
            if (System.DateTime.Now.Ticks - iCountTimer >= 1 * 10000 * 1000L)
            {
                iCount++;
                iCountTimer = System.DateTime.Now.Ticks;

                Global.pLoadingView.SetActive(true);

                string szText = "连接中..." + (iMaxCount - iCount);
                Global.pLoadingView.GetComponent<LoadingTrun>().setText(szText);
                Global.pLoadingView.GetComponent<AutoHide>().setTime(3000f);

                if (iCount >= iMaxCount)
                {
                    iCountTimer = 0;
                    m_FuncReLinkGameNet(true, 0);
                }
            }
        }
        if (iLastTimer != 0)
        {
            // One second after ReLink, counts the attempt and reports (false, attempts left). For
            // example, after the third attempt the callback gets 27.
            if (System.DateTime.Now.Ticks - iLastTimer >= 1 * 10000 * 1000L)
            {
                iLinkCount++;
                iLastTimer = 0;

                m_FuncReLinkGameNet(false, iMaxCount - iLinkCount);
            }
        }
    }
    public void ReLink()
    {
        // After 30 counted attempts, the next call resets every counter and reports final failure
        // instead of scheduling another attempt.
        if (iLinkCount >= iMaxCount)
        {
            iLinkCount = 0;
            iLastTimer = 0;
            iCountTimer = 0;
            iCount = 0;

            m_FuncReLinkGameNet(true, 0);
        }
        else
        {
            // Only the first attempt of a run starts the countdown, so later calls don't restart
            // it.
            if (iLinkCount == 0)
            {
                iCountTimer = System.DateTime.Now.Ticks;
            }
            iLastTimer = System.DateTime.Now.Ticks;
        }
    }
    public void ReSet()
    {
        iCount = 0;
        iLinkCount = 0;
        iLastTimer = 0;
        iCountTimer = 0;
    }
}

class ReLinkGameServer : NetworkWrapper
{
    public delegate void ReLinkGameNet(bool bSuccess);
    ReLinkGameNet m_FuncReLinkGameNet;
    /// <summary>
    /// -1 nothing pending, 0 failed, 1 connected.
    /// </summary>
    int iLinkGameServerStatus = -1;

    public ReLinkGameServer(INetCmd pINetCmd, ReLinkGameNet pFuncReLinkGameNet)
        : base(pINetCmd)
    {
        m_FuncReLinkGameNet = pFuncReLinkGameNet;
    }
    public override void update()
    {
        base.update();

        // The result is delivered from update, once per event, rather than inside the socket
        // callbacks.
        if (iLinkGameServerStatus == -1) return;

        m_FuncReLinkGameNet(iLinkGameServerStatus == 1 ? true : false);
        iLinkGameServerStatus = -1;

    }
    //即时回调(接收到断线，而没有连接线程断线时触发)
    protected override void LinkLost(string sErrorInfo)
    {
        CloseSocket();
        // A deliberate close only clears the flag. An unexpected one records a failure unless
        // m_bSilence is set, in which case nothing is reported.
        if (m_bCloseLink)
        {
            m_bCloseLink = false;
        }
        else if (!m_bSilence)
        {
            iLinkGameServerStatus = 0;
        }
    }
    //链接回调
    public override bool LinkStatus(bool bSuccess)
    {
        iLinkGameServerStatus = bSuccess ? 1 : 0;
        return false;
    }

    protected override void ErrorInfo(string sError)
    {
        // Errors after CloseLink are ignored; any other error records a failure.
        if (m_bCloseLink) return;
        iLinkGameServerStatus = 0;
    }
}
