/*
 * Adds connection settings, a command parser and user-facing error messages on top of
 * SocketWrapper. Each connect method records its settings and clears m_bCloseLink before calling
 * the base connect. Received bytes go to the parser through addData, and update runs the same
 * parser when the caller polls it.
 */
using UnityEngine;

public class NetworkWrapper : SocketWrapper
{
    protected ParseData m_pParseNetCmd;

    bool m_bAutoLink;
    protected	string m_sIp;
    protected	int m_iPort;
    public NetworkWrapper(INetCmd pINetCmd)
    {
        m_pParseNetCmd = new ParseData(pINetCmd);

    }

    public bool syncConnect(string sIp, int iPort, bool bAutoLink, int iTimerOut, int iKeepAliveTimer)
    {
        m_sIp = sIp;
        m_iPort = iPort;
        m_bAutoLink = bAutoLink;
        m_iTimerOut = iTimerOut;
        m_iKeepAliveTimer = iKeepAliveTimer;
        m_bCloseLink = false;
        return syncConnect(sIp, iPort, iTimerOut);
    }
    public bool asyncConnect(string sIp, int iPort, bool bAutoLink, int iTimerOut, int iKeepAliveTimer)
    {
        m_sIp = sIp;
        m_iPort = iPort;
        m_bAutoLink = bAutoLink;
        m_iTimerOut = iTimerOut;
        m_iKeepAliveTimer = iKeepAliveTimer;
        m_bCloseLink = false;
        return asyncConnect(sIp, iPort, iTimerOut);
    }
    /// <summary>
    /// Unlike the other two connect methods, this one leaves the timeout field unchanged.
    /// </summary>
    public void asyncConnect2(string sIp, int iPort, bool bAutoLink, int iKeepAliveTimer)
    {
        m_sIp = sIp;
        m_iPort = iPort;
        m_bAutoLink = bAutoLink;
        m_iKeepAliveTimer = iKeepAliveTimer;
        m_bCloseLink = false;
        asyncConnect2(sIp, iPort);
    }


    public virtual void update()
    {
        m_pParseNetCmd.update();
    }
    public void CloseLink()
    {
        // Setting the flag before closing marks the coming LinkLost as deliberate, so that handler
        // clears the flag and shows no error.
        m_bCloseLink = true;
        CloseSocket();
    }
    protected override void LinkLost(string sErrorInfo)
    {
        if (m_bCloseLink)
        {
            m_bCloseLink = false;
        }
        else
        {
            // An unexpected loss shows an error unless m_bSilence is set; the socket is closed
            // either way.
            if (!m_bSilence)
            {
                Global.ShowErrorInfo("1.网络不给力，请尝试重新连接。");
            }
            CloseSocket();
        }
    }
    protected override void ErrorInfo(string sError)
    {
        // Errors after CloseLink are ignored.
        if (m_bCloseLink) return;

        if (!m_bSilence)
        {
            Global.ShowErrorInfo("3.连接服务失败或本地网络未开启，请稍后重试");
        }
    }
    protected override void recvData(byte[] sData)
    {
        m_pParseNetCmd.addData(sData);
    }
}
