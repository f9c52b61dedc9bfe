/*
 * Wraps a TCP client socket that sends bytes as hex text in framed packets and reassembles
 * incoming text frames for a subclass. One of three connect methods opens the socket. On success,
 * StartAsyncRead begins the receive loop and a background thread runs checkNetwork, which sends a
 * one-byte heartbeat every two seconds and drops the link when incoming data stops. Incoming text
 * is split on '#', and each frame's six-digit length is checked before the frame is decoded and
 * passed to recvData. The connecting thread, the socket callbacks and the heartbeat thread share
 * the link state in m_iLinkResult.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Net;

public class SocketWrapper
{
	public Socket m_socket;
	string m_strRemoteHost;
	int m_iRemotePort;
	protected int m_iTimerOut;
	protected volatile bool m_bCloseLink = false;
	public bool m_bSilence;
	//Every activeterval time activeelapsed timer excutes
	protected int m_iKeepAliveTimer = 1000;
	//-1初始状态 0 正在连接中 1 连接成功 2 连接失败
	int m_iLinkResult = -1;
	
	/// <summary>
	/// The connect callbacks signal this event so the waiting connect methods can block with a
	/// timeout. It is reset before each attempt.
	/// </summary>
	ManualResetEvent timeoutobject = new ManualResetEvent(false);
	object m_objIsConnectSuccess = new object();

	/// <summary>
	/// Its sb carries an unfinished frame from one receive to the next.
	/// </summary>
	StateObject m_ReadBuffer = new StateObject();
	StateObject m_WriteBuffer = new StateObject();
	public int getLinkStatus()
	{
		return m_iLinkResult;
	}
	protected bool syncConnect(string ip,int port,int timeoutMsec)
	{
		m_strRemoteHost = ip;
		m_iRemotePort = port;
		timeoutobject.Reset();
		
		IPAddress ip_address =null;
		IPEndPoint endPoint = null;
		
		
		ip_address = IPAddress.Parse(ip);
		endPoint = new IPEndPoint(ip_address, port);
		m_socket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
		m_socket.BeginConnect(endPoint,new AsyncCallback(syncConnectCallBack),m_socket);
		// Blocks for up to timeoutMsec. The callback sets the event in every case, so false here
		// means the connect did not finish in time.
		if(timeoutobject.WaitOne(timeoutMsec,true))
		{
			//链接成功。
			if(m_iLinkResult==1)
			{
				m_ReadBuffer.workSocket=m_socket;
				m_WriteBuffer.workSocket = m_socket;
				StartAsyncRead();
				Thread thrdChkLine = new Thread(new ThreadStart(checkNetwork));
				thrdChkLine.IsBackground = true;
				thrdChkLine.Start();
			}
			else
			{
				ErrorInfo("链接失败");
				m_socket.Close();
			}
		}
		else
		{
			ErrorInfo("链接失败超时");
			m_socket.Close();
		}
		return m_iLinkResult==1;
	}
	/// <summary>
	/// 连接结果回调
	/// </summary>
	/// <param name="bSuccess"></param>
	/// <returns>是否关闭当前连接</returns>
	public virtual bool LinkStatus(bool bSuccess)
	{
		// The base version always returns true; checkNetwork shows its error message only when
		// this returns true.
		return true;
	}
	void syncConnectCallBack(IAsyncResult asyncresult)
	{
		try
		{
			m_iLinkResult = 0;
			Socket s = asyncresult.AsyncState as Socket;
			if(null!=s)
			{
				s.EndConnect(asyncresult);
				m_iLinkResult = 1;
			}
		}
		catch(Exception)
		{
			m_iLinkResult = 0;
		}
		finally
		{
			// Set in finally so that an exception from EndConnect still wakes the waiting thread.
			timeoutobject.Set();
		}
		// Runs after the event is set, so it can overlap with the waiting thread handling the same
		// result.
		LinkStatus((m_iLinkResult==1)?true:false);
	}

	protected bool asyncConnect(string ip,int port,int timeoutMsec)
	{
		try
		{
			m_strRemoteHost = ip;
			m_iRemotePort = port;
			timeoutobject.Reset();
			
			IPAddress ip_address = IPAddress.Parse(ip);
			IPEndPoint endPoint = new IPEndPoint(ip_address, port);
			m_socket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
			SocketAsyncEventArgs e = new SocketAsyncEventArgs();
			e.UserToken=m_socket;
			e.RemoteEndPoint = endPoint;
			e.Completed += new EventHandler<SocketAsyncEventArgs>(asyncConnectCallback);
			// ConnectAsync returns false when it completed synchronously, and then Completed is
			// not raised, so the callback is called directly.
			if(!m_socket.ConnectAsync(e)) asyncConnectCallback(m_socket, e);
			if(timeoutobject.WaitOne(timeoutMsec,true))
			{
				//链接成功。
				if(m_iLinkResult==1)
				{
					m_ReadBuffer.workSocket=m_socket;
					m_WriteBuffer.workSocket = m_socket;
					StartAsyncRead();//开始监听收取的数据
					Thread thrdChkLine = new Thread(new ThreadStart(checkNetwork));
					thrdChkLine.IsBackground = true;
					thrdChkLine.Start();
				}
				else
				{
					ErrorInfo("链接失败");
					m_socket.Close();
				}
			}
			else
			{
				ErrorInfo("链接失败");
				m_socket.Close();
			}
		}
		catch(Exception ex)
		{
			string errorInfo = ex.Message;
		}
		return m_iLinkResult==1;
	}

	/// <summary>
	/// Does not wait: the callback itself starts reading and the heartbeat thread, and LinkStatus
	/// reports the outcome.
	/// </summary>
	protected void asyncConnect2(string ip,int port)
	{
		try
		{
			m_strRemoteHost = ip;
			m_iRemotePort = port;
			timeoutobject.Reset();
			
			IPAddress ip_address = IPAddress.Parse(ip);
			IPEndPoint endPoint = new IPEndPoint(ip_address, port);
			m_socket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
			SocketAsyncEventArgs e = new SocketAsyncEventArgs();
			e.UserToken=m_socket;
			e.RemoteEndPoint = endPoint;
			e.Completed += new EventHandler<SocketAsyncEventArgs>(asyncConnectCallback2);
			if(!m_socket.ConnectAsync(e)) asyncConnectCallback2(m_socket, e);
		}
		catch(Exception ex)
		{
			string errorInfo = ex.Message;
			// Setup errors, such as an address that cannot be parsed, are reported as a failed
			// link.
			LinkStatus(false);
		}
	}
	void asyncConnectCallback(object sender, SocketAsyncEventArgs e)
	{
		m_iLinkResult = (e.SocketError==SocketError.Success)?1:0;
		timeoutobject.Set();
		LinkStatus((m_iLinkResult==1)?true:false);
	}
	void asyncConnectCallback2(object sender, SocketAsyncEventArgs e)
	{
		m_iLinkResult = (e.SocketError==SocketError.Success)?1:0;
		if(m_iLinkResult==1)
		{
			m_ReadBuffer.workSocket=m_socket;
			m_WriteBuffer.workSocket = m_socket;
			StartAsyncRead();//开始监听收取的数据
			Thread thrdChkLine = new Thread(new ThreadStart(checkNetwork));
			thrdChkLine.IsBackground = true;
			thrdChkLine.Start();
		}
		timeoutobject.Set();
		LinkStatus((m_iLinkResult==1)?true:false);
	}
	
	bool fetchAndCheckPackage(string pkg,out string appData)
	{
		appData=null;
		// Each piece starts with a six-digit decimal length followed by that many characters, e.g.
		// "000004ABCD" yields "ABCD". A piece fails if it is shorter than six characters, has a
		// non-numeric head or gives a length longer than the piece.
		if(pkg==null||pkg.Length<6)
		{
			return false;
		}
		string head =pkg.Substring(0,6);
		int dataLen;
		bool ret=false;
		if(int.TryParse(head,out dataLen) && (dataLen+6)<=pkg.Length)
		{
			appData=pkg.Substring(6,dataLen);
			ret=true;
		}
		return ret;
	}
	/// <summary>
	/// Writes two uppercase hex digits per byte; null gives an empty string.
	/// </summary>
	static string byteToHexStr(byte[] bytes) { 
        string returnStr = ""; 
        if (bytes != null) { 
            StringBuilder builder = new StringBuilder(); 
            for (int i = 0; i < bytes.Length; i++) { 
                builder.Append(bytes[i].ToString("X2")); 
            } 
            returnStr = builder.ToString(); 
        } 
        return returnStr; 
    }
	
	static byte[] hexStrToByte(string hexString) { 
		
        // An odd-length string returns null, and a non-hex pair makes Convert.ToByte throw.
        if(hexString.Length%2!=0) 
		{
            return null; 
		}
        byte[] returnBytes = new byte[hexString.Length / 2]; 
        for (int i = 0; i < returnBytes.Length; i++) 
            returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2),16); 
        return returnBytes; 
    } 
	
	/// <summary>
	/// Frame layout is '#', then the hex text's length as six zero-padded digits, then the hex
	/// text. For example, 3 bytes become 6 hex chars and a 13-byte frame that starts "#000006".
	/// </summary>
	byte[] packData(byte []data) {
    	
    	string hexStr = byteToHexStr(data);
    	//十六进制转字符串
    	byte[] outData = Encoding.UTF8.GetBytes(hexStr.ToString());
    	StringBuilder dataLeng = new StringBuilder();
        dataLeng.Append("#");
        dataLeng.AppendFormat("{0:D6}", outData.Length);
        
        byte[] sendBuf = new byte[7+outData.Length];
        byte[] headBytes = Encoding.UTF8.GetBytes(dataLeng.ToString());
        headBytes.CopyTo(sendBuf,0);
        outData.CopyTo(sendBuf,7);
        return sendBuf;        
    }

	public bool CloseSocket()
	{
		bool isOK = false;
		try 
		{
			if(null!=m_socket)
			{
				m_socket.Close();
				m_socket=null;
				isOK=true;
			}
		}
		catch(Exception e)
		{
			Logger.Log("CloseSocket="+e.Message);
		}
		// Reset to the initial state even when there was no socket or Close threw.
		m_iLinkResult=-1;
		return isOK;
	}
	/// <summary>
	/// 子类实现
	/// </summary>
	/// <param name="sData">完整的数据</param>
	/// <exception cref="">可能会收到不完整的数据</exception>
	protected virtual void recvData(byte[] sData)
	{
        
	}
	void remoteClose(string sErrorInfo)
	{
        m_iLinkResult = 2;
		// A loss is reported only when the close was not requested locally through m_bCloseLink.
		if(!m_bCloseLink)
		{
			LinkLost(sErrorInfo);
		}
	}
	protected virtual void LinkLost(string sErrorInfo)
	{
	    
	}
	protected virtual void ErrorInfo(string sError)
	{
        
	}

    private static void OnAsyncSendCallback(IAsyncResult ar)
    {
        StateObject so = (StateObject)ar.AsyncState;
        Socket s = so.workSocket;
        int read = 0;
        try
        {
            read = s.EndSend(ar);
        }
        catch (Exception)
        {
            return;
        }
        
        // Records when a send completed; the receive path turns this into the delay from the send
        // to the next decoded frame.
        GlobalVariable.m_iPackTimer = DateTime.Now.Ticks;
        GlobalVariable.m_bSend = true;
    }

	/// <summary>
	/// Returns false only when packing or BeginSend throws synchronously. Failures during the
	/// actual send end in OnAsyncSendCallback, which drops them.
	/// </summary>
	public bool Send(byte[] data)
	{
		try
		{
			data = packData(data);

			m_WriteBuffer.sb = new StringBuilder();
            m_WriteBuffer.sb.Append(data);
            
			m_socket.BeginSend(data, 0, data.Length, 0,OnAsyncSendCallback,m_WriteBuffer);//异步发送          
		}
        catch(Exception ex)
        {
            string errorInfo = ex.Message.ToString();//已移除的通道不能发送消息。
            return false;
        }
		return true;
	}
	
	bool StartAsyncRead()
	{		
	
		try
		{
			if (m_iLinkResult == 1)
			{
				//收取数据线程
				
				m_socket.BeginReceive(m_ReadBuffer.buffer, 0, m_ReadBuffer.buffer.Length, SocketFlags.None, OnAsyncReceiveCallback,m_ReadBuffer);
			}
		}
        catch (Exception ex)
        {
        string str = ex.ToString();
            return false;
		}		
		return true;
	}
	void OnAsyncReceiveCallback(IAsyncResult ar)
	{
		try
		{
			var so = (StateObject)ar.AsyncState;
			Socket s = so.workSocket;  
			int read = 0; 
			try
			{
				read = s.EndReceive(ar);  
			}
			catch(Exception )
			{ 
			}
			//无读取数据 or 连接中断
			if (read <= 0)
			{
				// A failed EndReceive leaves read at 0, which ends the loop here without starting
				// another receive.
				return;
			}         
			lock(so.m_sbMutex)
			{
				so.sb.Append(Encoding.UTF8.GetString(so.buffer,0,read));
				string pkgs = so.sb.ToString();
				//心跳包
				if(pkgs=="8")
				{
					Global.m_iTickCount = 0;
					pkgs = string.Empty;
				}
				
				so.sb=new StringBuilder();
				// Anything before the first '#' is dropped, and all of the text is dropped when
				// there is no '#'.
				int pkgpos = pkgs.IndexOf("#");
				if(pkgpos>=0)
				{
					pkgs=pkgs.Substring(pkgpos+1);
				}
				else
				{
					pkgs = string.Empty;
				}
                
				Global.m_iTickCount=0;
				
				// Every piece except the last is treated as complete. For example,
				// "#000004ABCD#0000" splits into "000004ABCD", which is decoded, and "0000", which
				// fails the check and is put back with its '#'.
				string []plist = pkgs.Split(new Char[]{'#'});
				int n =plist.Length;
				
				//最后一个不完整包需要继续读取剩余数据
				int sbidx = pkgpos+1;
				for(int i=0;i<n-1;i++)
				{
					//前n-1个完整包切割后即是要解析的包
					string pkgAll = plist[i];
					string appData;
					if(fetchAndCheckPackage(pkgAll,out appData))
					{
						long start_load_timer=System.DateTime.Now.Ticks;
						byte[] appBytes = hexStrToByte(appData);
						float fLoadTime=((System.DateTime.Now.Ticks - start_load_timer)/10000f);
						if(GlobalVariable.m_bSend==true)
						{
							GlobalVariable.m_bSend=false;
							// Ticks are 100 ns, so dividing by 10000 gives milliseconds.
							GlobalVariable.m_fTimer = (System.DateTime.Now.Ticks-GlobalVariable.m_iPackTimer)/10000f;
							GlobalVariable.m_sTimer = "\n解包"+fLoadTime.ToString("f2")+"ms";
							GlobalVariable.m_iPackTimer = 0;
						}
						
						recvData(appBytes);
					}
				}
				string lastPkg = plist[n-1];
				string lastAppData;
				if(fetchAndCheckPackage(lastPkg,out lastAppData))
				{
					long start_load_timer=System.DateTime.Now.Ticks;
					byte[] lastAppBytes = hexStrToByte(lastAppData);
					float fLoadTime=((System.DateTime.Now.Ticks - start_load_timer)/10000f);
					if(GlobalVariable.m_bSend==true)
					{
						GlobalVariable.m_bSend=false;
						GlobalVariable.m_fTimer = (System.DateTime.Now.Ticks-GlobalVariable.m_iPackTimer)/10000f;
						GlobalVariable.m_sTimer = "\n解包"+fLoadTime.ToString("f2")+"ms";
						GlobalVariable.m_iPackTimer = 0;
					}
					recvData(lastAppBytes);
				}
				//最后一个包可能是完整包有可能是截断后的包 若不是完整的包，则拼上刚刚收到数据的开头的“#”进入下一次轮训再进行处理
				else if(lastPkg!=null && lastPkg.Length>0)
				{
					// StartAsyncRead passes m_ReadBuffer as so, so this tail is the start of the
					// text for the next receive.
					m_ReadBuffer.sb.Append("#");
					m_ReadBuffer.sb.Append(lastPkg);
				}
			}
			// The next receive is queued only after the current data is handled.
			StartAsyncRead();
		}
        catch (Exception)
        {
				ErrorInfo("未知错误!");
			return;
        }       
		
	}
	void checkNetwork()
	{

		Global.m_iTickCount=0;
		while(!m_bCloseLink)
		{
			if(m_iLinkResult==2)
			{
				break;
			}
			//连接之前进入后台的设置为静默
			if(m_bSilence)
				break;
			try
			{
				// This count goes up on each send and back to 0 whenever data arrives, so it
				// counts heartbeats that got no reply.
				Global.m_iTickCount++;
				byte []byEmptyData = new byte[1];
				byEmptyData[0] = 0x08;
				m_socket.Send(byEmptyData,byEmptyData.Length,0);
				Global.m_iSendCount++;
				System.Threading.Thread.Sleep(2000);
			}
			catch(SocketException )
			{
			}
			catch(Exception)
			{
			}
			//如果累计次数超过5次则强制关闭当前连接掉线
			if(Global.m_iTickCount>5)
			{
				//通知失败掉线
				if(LinkStatus(false))
				{
					Global.ShowErrorInfo("1.网络不给力，请尝试重新连接。");
				}
				// Once more than five heartbeats are counted with no incoming data, the socket is
				// closed and this thread ends.
				CloseSocket();
				break;
			}
		}
	}
}
