/*
 * Manages the replay UI under a root object: a list of recorded games and a single replay view
 * driven by a Playback instance. PlaybackData replaces any running replay. UpdatePlaybackInfo
 * shows the list and hides the main room view until the list's close callback restores it. Update
 * and AnimationFinish forward to the current Playback, and Run reports whether one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;

public class PlaybackOpt : IPlayback
{
    GameObject m_pPlaybackList;
    Playback m_pPlayback;
    GameObject m_pPlaybackView;
    GameObject m_pRootObj;

    public PlaybackOpt( GameObject pRootObj)
    {
        m_pRootObj = pRootObj;
    }

    public void PlaybackData(Byte[] data)
    {
        // Tearing down first keeps at most one replay view and one Playback at a time.
        ClosePlayback();
        m_pPlaybackView = Global.LoadView("view/DesktopPlaybackView");
        m_pPlaybackView.SetActive(true);
        m_pPlayback = new Playback(m_pPlaybackView, m_pRootObj);
        m_pPlayback.LoadPlaybackData(data);
    }

    public void UpdatePlaybackInfo( ArrayList vec, bool bSingleList)
    {
        if (m_pPlaybackList == null) {
            // The list view is created once and reused; later calls only refresh its data and
            // mode.
            m_pPlaybackList = Global.LoadView("PlaybackList");
        }
        PlaybackList sPlaybackList = m_pPlaybackList.GetComponent<PlaybackList>();
        sPlaybackList.Init(CloseListInfo);
        // A single list is shown in mode 2, otherwise in mode 1.
        sPlaybackList.showUI(bSingleList ? 2 : 1);
        sPlaybackList.setData(vec);
        m_pPlaybackList.SetActive(true);
        Global.pMainRoomView.SetActive( false);
    }

    void CloseListInfo()
    {
        Global.pMainRoomView.SetActive(true);
        if (m_pPlaybackList != null) {
            GameObject.Destroy(m_pPlaybackList);
            m_pPlaybackList = null;
        }
    }

    public void ClosePlayback()
    {
        if (m_pPlaybackView != null)
        {
            GameObject.Destroy( m_pPlaybackView);
            m_pPlaybackView = null;
        }
        m_pPlayback = null;
    }

    public void Update()
    {
        if(m_pPlayback != null)
        {
            m_pPlayback.Update();
        }
    }

    public void AnimationFinish( int iType)
    {
        if (m_pPlayback != null)
        {
            m_pPlayback.AnimationFinish(iType);
        }
    }

    public bool Run()
    {
        return (m_pPlayback != null) ? true : false;
    }

    public GameObject GetPlaybackObj()
    {
        return m_pPlaybackView;
    }
}
