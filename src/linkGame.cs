/*
 * Connects the client to a game server by trying a list of addresses in order: three fixed entries
 * first, then, only once, entries fetched over HTTP. setLinkIp moves through the list and starts
 * each asynchronous connect. LinkLost, ErrorInfo and a timeout in update each move on to the next
 * address, and the user sees an error only when the list runs out. update must be called every
 * frame, because it both checks the timeout and pumps the base parser.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class linkGame : NetworkWrapper
{
    private struct ServerAddr
    {
        public string sIp;
        public int iPort;
    }
    public static string ServerIP= "203.0.113.10";
    public static string DebugModelUserID= "111";
    public linkGame(INetCmd pINetCmd) : base(pINetCmd)
    {
    }
    
    private bool m_bIsLinkWeb;  

    public void link()
    {
        // Resets the failover state so setLinkIp starts at index 0. Setting m_bSilence true stops
        // LinkLost and ErrorInfo from failing over until reqWebAddr clears it, which leaves the
        // timeout in update as the only retry path for the fixed addresses.
        m_iIndex = -1;
        m_bSilence = true;
        vec.Clear();
        m_bIsLinkWeb = false;
        // Range(0, 60) on ints returns 0 to 59, so the three orders get 21, 20 and 19 of the 60
        // possible values.
        int iRandomServer = UnityEngine.Random.Range(0, 60);
        string sIp1 = ServerIP;
        string sIp2 = ServerIP;
        string sIp3 = ServerIP;
        string sLinkIp1 = string.Empty;
        string sLinkIp2 = string.Empty;
        string sLinkIp3 = string.Empty;
        //随机顺序
        if (iRandomServer < 21)
        {
            sLinkIp1 = sIp1;
            sLinkIp2 = sIp2;
            sLinkIp3 = sIp3;
        }
        else if (iRandomServer < 41)
        {
            sLinkIp1 = sIp2;
            sLinkIp2 = sIp3;
            sLinkIp3 = sIp1;
        }
        else
        {
            sLinkIp1 = sIp3;
            sLinkIp2 = sIp1;
            sLinkIp3 = sIp2;
        }

        ServerAddr addr1 = new ServerAddr();
        addr1.sIp = sLinkIp1;
        addr1.iPort = 19001;
        vec.Add(addr1);    

        ServerAddr addr2 = new ServerAddr();
        addr2.sIp = sLinkIp2;
        addr2.iPort = 19001;
        vec.Add(addr2);

        ServerAddr addr3 = new ServerAddr();
        addr3.sIp = sLinkIp3;
        addr3.iPort = 19001;
        vec.Add(addr3);

        if (!setLinkIp())
        {
            Global.ShowErrorInfo("3.连接服务失败或本地网络未开启，请稍后重试");
        }
    }

    private bool reqWebAddr()
    {
        bool bAddr = false;
        try
        {
            // GetResponse blocks the calling thread until the response arrives or fails.
            System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create("https://www.game-server.example/sc/baseurl.html");
            using (System.Net.HttpWebResponse result = (System.Net.HttpWebResponse)req.GetResponse())
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(result.GetResponseStream()))
                {
                    string sResult = sr.ReadToEnd().ToString();
                    // Expects space-separated "host:port" entries. An entry without exactly one
                    // colon is skipped, and a non-numeric port throws into the empty catch, which
                    // still returns true if earlier entries were added.
                    string[] allAddr = sResult.Split(' '); ;
                    foreach (string addr in allAddr)
                    {
                        string[] arr = addr.Split(':');
                        if (arr.Length == 2)
                        {
                            string sIp = arr[0];
                            int iPort = int.Parse(arr[1]);
                            ServerAddr serverAddr = new ServerAddr();
                            serverAddr.sIp = sIp;
                            serverAddr.iPort = iPort;
                            vec.Add(serverAddr);
                            bAddr = true;
                            m_bSilence = false;
                        }
                    }
                }
            }
        }
        catch
        {
        }
        return bAddr;
    }

    private bool setLinkIp()
    {
        m_iIndex++;
        // With the three fixed entries, indexes 0, 1 and 2 connect directly. Index 3 triggers the
        // single HTTP fetch, and if that fetch added entries, the first fetched one sits at index
        // 3. Once the fetched list is also used up, this method returns false.
        if (m_iIndex + 1 > vec.Count)
        {
            if (!m_bIsLinkWeb)
            {
                m_bIsLinkWeb = true;
                if (!reqWebAddr())
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        iLastTimer = System.DateTime.Now.Ticks;
        bCanLink = true;
        ServerAddr addr = (ServerAddr)vec[m_iIndex];
        iLastTimer = System.DateTime.Now.Ticks;
        m_bLinkStatus = asyncConnect(addr.sIp, addr.iPort, false, 5000, 3000);
        return true;
     }
    
    private long iLastTimer;
    bool bCanLink;
    System.Collections.ArrayList vec = new System.Collections.ArrayList();
    private int m_iIndex = -1;


    private bool m_bLinkStatus;

    protected override void LinkLost(string sErrorInfo)
    {
        if (!m_bSilence && !setLinkIp())
        {
            CloseSocket();
            Global.ShowErrorInfo("1.网络不给力，请尝试重新连接。");
        }
    }
    protected override void ErrorInfo(string sError)
    {
        if (!m_bSilence && !setLinkIp())
        {
            CloseSocket();
            Global.ShowErrorInfo("3.连接服务失败或本地网络未开启，请稍后重试");
        }
    }
    public override void update()
    {
        if(m_bLinkStatus)
        {
            if(GlobalVariable.m_bGuestFinish)
            {
                m_bLinkStatus = false;
                iLastTimer = 0;
            }
            else if ((System.DateTime.Now.Ticks - iLastTimer) >= 150 * 1000000)
            {
                m_bLinkStatus = false;
                iLastTimer = 0;
                CloseSocket();
                if (!setLinkIp())
                {
                    Global.ShowErrorInfo("3.连接服务器超时，请稍后重试");
                }
            }
        }
        
        // Runs on every call, whether or not a connect attempt is being timed.
        m_pParseNetCmd.update(); 
    }   
}
