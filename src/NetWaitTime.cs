/*
 * Waits up to six seconds for a network step and reports the outcome through the callback when
 * update is polled. The wait state is static, so Finish ends the current wait and each new
 * instance restarts it.
 */
using UnityEngine;
using System;

public class NetWaitTime
{
    public delegate void Callback(bool bSuccess);
    private Callback m_pCallback;
    /// <summary>
    /// 0 idle, 1 waiting, 2 finished; shared by all instances.
    /// </summary>
    private static int m_iWaitStatus = 0;
    public static void Finish()
    {
	    m_iWaitStatus = 2;
    }

    long iStartWaitTime = 0;
    public NetWaitTime(Callback pCallback)
    {
	    m_pCallback = pCallback;
	    m_iWaitStatus = 1;
        iStartWaitTime = System.DateTime.Now.Ticks;
    }

    public void update()
    {
	    if (m_iWaitStatus == 2)
	    {
		    m_iWaitStatus = 0;
		    m_pCallback(true);
	    }
	    else if (m_iWaitStatus == 1) 
	    {
		    // 6 * 10,000,000 ticks = 6 seconds. The status goes back to idle, so the false callback
		    // fires once.
		    if (DateTime.Now.Ticks - iStartWaitTime >= 6 * 10000 * 1000L)
		    {
			    m_iWaitStatus = 0;
			    m_pCallback(false);
		    } 
	    }
    }
}
