/*
 * Queues incoming voice messages and plays them one at a time, lighting a per-seat sound_audio
 * indicator under PlayerN. PlaySound parses "url,time" into a queue entry. Update dequeues when
 * nothing is playing and playback is not paused, and PlayFinish ends playback from the SDK
 * callback or after time/1000 + 1 seconds. ReInit binds the four indicators and must run before
 * anything plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using YunvaIM;

public class YayaSoundMgr : YayaFunc
{
    private struct PlayData
    {
        public int iPlayer;

        public string sUrl;

        public int iTime;
    }

    private UnityEngine.GameObject[] m_pPlayerSound = new UnityEngine.GameObject[4];

    //有播放音频被占用
    private bool m_bInPlayer = false;

    private bool m_bPausePlaye = false;

    private Queue m_pQueue = new Queue();

    /// <summary>
    /// Treated as milliseconds by the timeout: 3000 allows 4 seconds, or 4*10^7 ticks.
    /// </summary>
    private int m_dateTime;

    private long m_startTime;

    private int m_iPlayer;


    public void ReInit(UnityEngine.GameObject obj)
    {

        m_pQueue.Clear();
        m_bInPlayer = false;
        m_bPausePlaye = false;

        for( int i = 0; i < 4; ++i )
        {
            if( m_pPlayerSound[i] != null )
            {
                m_pPlayerSound[i].SetActive(false);
            }
            string path = "Player" + i.ToString() + "/sound_audio";
            m_pPlayerSound[i] = obj.transform.Find(path).gameObject;
            m_pPlayerSound[i].SetActive(false);
        }
        stopPlaySound();
    }

    public void Update()
    {

        if (m_bInPlayer)
        {
            // The timeout ends playback even if the SDK never calls back.
            if (System.DateTime.Now.Ticks - m_startTime >= ((m_dateTime/1000.0f) +1.0f) * 10*1000 *1000)
            {
                PlayFinish(m_iPlayer,false);
            }
        }

        if (m_pQueue.Count <= 0)
        {
            return;
        }

        if (m_bInPlayer)
        {
            return;
        }
        if (m_bPausePlaye)
        {
            return;
        }
            
        m_bInPlayer = true;
        // The non-generic Queue returns object, so the entry is cast back to PlayData.
        PlayData pPalyData =(PlayData) m_pQueue.Dequeue();
        UnityEngine.GameObject m_pPlayerAnim = m_pPlayerSound[pPalyData.iPlayer];
        m_pPlayerAnim.SetActive(true);

        // Plays by url only; the player number is the tag that comes back to PlayFinish.
        startPlaySound(pPalyData.iPlayer, string.Empty, pPalyData.sUrl);
        m_iPlayer = pPalyData.iPlayer;
        m_dateTime = pPalyData.iTime;
        m_startTime = System.DateTime.Now.Ticks;
    }

    public void Pause(bool bPause)
    {
        m_bPausePlaye = bPause;
        // Pausing also stops the sound now playing; resuming only lets Update dequeue again.
        if (bPause)
        {
            stopPlaySound();
        }
    }

    /// <summary>
    /// Clears the busy flag and hides that seat's indicator, so a second call for the same play has
    /// no further effect.
    /// </summary>
    protected override void PlayFinish(int iTag,bool bSuccess)
    {
        m_bInPlayer = false;
        UnityEngine.GameObject m_pPlayerAnim = m_pPlayerSound[iTag];
        m_pPlayerAnim.SetActive(false);
    }

	public void PlaySound(int iPlayer,string sMsg)
	{
		string[] msg = sMsg.Split(new char[] { ',' });

		// Anything other than exactly two comma-separated parts is dropped; a non-numeric time
		// makes int.Parse throw. "a,3" queues url a with time 3.
		if( msg.Length != 2 )
		{
			return;
		}

		string sUrl = msg[0];

		int time = int.Parse(msg[1]);

		PlayData pPlayData = new PlayData();
		pPlayData.iPlayer = iPlayer;
		pPlayData.sUrl = sUrl;
		pPlayData.iTime = time;
		m_pQueue.Enqueue(pPlayData);
	}

	/// <summary>
	/// Empties the queue only; a sound already playing continues.
	/// </summary>
	public void Clear()
	{
		m_pQueue.Clear();
	}
}
