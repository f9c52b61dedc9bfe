/*
 * Creates and drives the single-round result view. WinningResult reads the game type from the
 * stream. For some types it replaces any existing SingleResult1 view with a fresh one carrying a
 * ZZSingleWin component, then passes the rest of the stream to that component. The view's close
 * request is forwarded to the callback given to the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleWinManager
{
    public delegate void SingleClose();
    private GameObject m_pObj;
    private int m_iType;
    private ZZWinningBase m_pSingleWinBase;
    private SingleClose m_pSingleCloseFunc;
    public SingleWinManager(int iType, SingleClose func)
    {
        m_iType = iType;
        m_pSingleCloseFunc = func;
    }
    public void Init(IWeixinData pIWeixinData)
    {
    }
    public void Show(bool pIsShow)
    {
        if (m_pObj != null)
        {
            m_pObj.SetActive(pIsShow);
        }
    }
    public void UpdateButton(int iType)
    {
        if (m_pSingleWinBase != null)
        {
            m_pSingleWinBase.UpdateButton(iType);
        }
    }
    void closeFunc()
    {
        m_pSingleCloseFunc();
    }
    /// <summary>
    /// Requires an earlier WinningResult call that created the component.
    /// </summary>
    public int getPlayerScore(int iId)
    {
        return m_pSingleWinBase.GetPlayerScore(iId);
    }
    /// <summary>
    /// For types that create no view, a component left by an earlier call is reused; if there is
    /// none, null is returned.
    /// </summary>
    public List<int> WinningResult(UnSerialize ar, bool bPlayback, IWeixinData pIWeixinData)
    {
        int type = ar.getInt();
        GameType iGameType = (GameType)type;
        switch (iGameType)
        {
            case GameType.kSCBJGame:
            case GameType.kSCCGGame:
            case GameType.kJAGame:
            case GameType.kXGGame:
            case GameType.kJXNCGame:
            case GameType.kJXGZGame:
            case GameType.kJXGZDGGame:
                break;
            case GameType.kSCDPGame:
            case GameType.kJXNCDGGame:
            case GameType.kZZGame:
            case GameType.kZZHGame:
            case GameType.kGDGame:
            case GameType.kNDGame:
                // Destroys a leftover clone found by name, so only one result view exists at a
                // time.
                m_pObj = GameObject.Find("SingleResult1(Clone)");
                if (m_pObj != null)
                {
                    MonoBehaviour.Destroy(m_pObj);
                    m_pObj = null;
                }
                m_pObj = Global.LoadView("View/SingleResult1");
                m_pObj.SetActive(true);
                m_pSingleWinBase = m_pObj.AddComponent<ZZSingleWin>();
                break;
        }
        if (m_pSingleWinBase == null)
        {
            return null;
        }
        m_pSingleWinBase.Init(pIWeixinData);
        return m_pSingleWinBase.WinningResult((int)iGameType, ar, bPlayback, closeFunc);
    }
}
