/*
 * Three pieces of the start-up flow: GuestLogin opens the guest connection on a background thread
 * and is polled from its Update each frame, GuideLayer pages the first-run guide by swipes, and
 * UpdateLayer handles the update prompt and a call into an Android plugin. GuestLogin's thread and
 * the main thread share m_iGuestLoginStatus and the static m_pNetworkLink: reLink writes them
 * while connecting, and UpdateGuest reads them to tell the login view how the attempt ended.
 * Update does nothing until a link exists, so Init has to run first.
 */
using UnityEngine;
using System.Threading;
using System;
using UnityEngine.UI;
using Assets.Script.Common;

public class GuestLogin
{
    private bool m_bLinkFinish = false;
    public static NetworkWrapper m_pNetworkLink = null;
    private int m_iGuestLoginStatus;

    /// <summary>
    /// Runs reLink(false) on a background thread so the blocking syncConnect does not stall the
    /// frame loop; as a background thread it does not keep the process alive on exit.
    /// </summary>
    public void Init()
    {
        new Thread(new ThreadStart(guestLoginStatus))
        {
            IsBackground = true
        }.Start();
    }

    private long iLastTimer = 0;
    public void guestLoginStatus()
    {
        reLink(false);
    }

    /// <summary>
    /// Resets all progress first, closes any earlier link, then connects and writes -1 for failure
    /// or 1 for success for UpdateGuest to read. With bReLink the guest login command goes out at
    /// once, while a first connect leaves the next send to UpdateGuest's status request.
    /// </summary>
    public void reLink(bool bReLink)
    {
        m_iGuestLoginStatus = 0;
        m_bLinkFinish = false;
        iLastTimer = 0;
        Close();
        m_pNetworkLink = new NetworkWrapper(Global.m_PlayerMgr);
        m_pNetworkLink.m_bSilence = true;
        string ip = linkGame.ServerIP;
        // Starts the timeout clock that Update checks; it keeps running until a result is reported
        // to the login view.
        iLastTimer = DateTime.Now.Ticks;
        if (!m_pNetworkLink.syncConnect(ip, 10007, false, 15000, 3000))
        {
            m_iGuestLoginStatus = -1;
        }else{
            m_iGuestLoginStatus = 1;
            if (bReLink)
            {
                CMDGuestLogin pCmd = new CMDGuestLogin();
                m_pNetworkLink.Send(pCmd.pack());
            }
        }
    }

    /// <summary>
    /// Called each frame by Update after the link's own update. A failure is reported once, because
    /// the status goes back to 0 and the link is closed. Once GlobalVariable.m_bGuestFinish is set
    /// after the link finished, its status goes to the login view and the flag is cleared so it is
    /// reported only once.
    /// </summary>
    private void UpdateGuest()
    {

        if (m_iGuestLoginStatus == -1)
        {
            iLastTimer = 0;
            m_iGuestLoginStatus = 0;
            Global.m_pLoginView.GetComponent<loginView>().guestLoginFinish(false);
            Close();
        }

        if (m_bLinkFinish && GlobalVariable.m_bGuestFinish)
        {
            iLastTimer = 0;
            GlobalVariable.m_bGuestFinish = false;
            Global.m_pLoginView.GetComponent<loginView>().guestLoginFinish(GlobalVariable.m_bGuestStatus);
        }

        if (m_pNetworkLink == null || m_pNetworkLink.getLinkStatus() == -1 || m_bLinkFinish)
        {
            return;
        }

        // On the first frame the link reports status 1, the link stops being silent and asks for
        // the guest status; m_bLinkFinish then blocks any further sends from here.
        if (m_pNetworkLink.getLinkStatus() == 1)
        {
            m_bLinkFinish = true;
            CMDGuestStatus pCmd = new CMDGuestStatus();
            m_pNetworkLink.m_bSilence = false;
            m_pNetworkLink.Send(pCmd.pack());
        }
    }




    public void Update()
    {
        if (m_pNetworkLink != null)
        {
            m_pNetworkLink.update();
            UpdateGuest();

            if (iLastTimer != 0)
            {
                // A tick is 100 ns, so 1500 * 100000 = 150,000,000 ticks is 15 seconds; past that
                // with no reported result the network error is shown once and the clock stops.
                if (DateTime.Now.Ticks - iLastTimer >= 1500 * 100000)
                {
                    iLastTimer = 0;
                    Global.ShowErrorInfo("6.网络未开启，请打开网络后重试...");
                }
            }
        }
    }
    /// <summary>
    /// Exceptions from CloseLink are swallowed so reLink and the failure path can go on; the static
    /// link is cleared either way.
    /// </summary>
    public void Close()
    {
        if (m_pNetworkLink != null)
        {
            try
            {
                m_pNetworkLink.CloseLink();

            }
            catch (Exception)
            {
            }
            m_pNetworkLink = null;
        }
    }


}

public class GuideLayer : MonoBehaviour
{
    private int m_iSelectIndex = 0;
    private float fW;
    private GameObject m_pBg;
    private int m_iMoveTime = 0;
    private int m_iMoveStatus = 0;
    private bool m_bIsRight = false;
    private Vector2 m_pStartPos = new Vector2();
    /// <summary>
    /// Sets fW, the page width that the swipe threshold and the slide steps are based on, and wires
    /// the last page's start button.
    /// </summary>
    public void Run()
    {
        m_pBg = gameObject.transform.Find("bg").gameObject;
        fW = 1280f;

        GameObject pStartView = gameObject.transform.Find("bg/guide4/gotoGame").gameObject;
        Button pStartButton = pStartView.GetComponent<Button>();
        pStartButton.onClick.AddListener(() =>
        {
            gotoGame();
        });

    }



    /// <summary>
    /// Marks the guide as done and removes the whole guide object.
    /// </summary>
    private void gotoGame()
    {
        UserData.GuideDone();
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateMove();
        if (m_iMoveStatus == 0)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    m_pStartPos = Input.GetTouch(0).position;
                }
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    Vector2 pMove = Input.GetTouch(0).position;
                }
                if (Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    Vector2 pEnd = Input.GetTouch(0).position;

                    m_iMoveStatus = 0;
                }
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {

                    Vector2 pEnd = Input.GetTouch(0).position;
                    // Dragging left advances a page, dragging right goes back. It fires during
                    // Moved, and the slide blocks new swipes until it ends; the swipe then starts
                    // again from this point. Touch positions are already screen points.
                    if (m_pStartPos.x - pEnd.x > fW / 8)
                    {
                        // The index runs 0 to 3, four pages; a swipe past either end is ignored.
                        if (m_iSelectIndex >= 3)
                        {
                            return;
                        }
                        m_iMoveStatus = 1;
                        m_iMoveTime = 0;
                        m_bIsRight = true;
                        m_pStartPos = pEnd;
                    }
                    else if (pEnd.x - m_pStartPos.x > fW / 8)
                    {
                        if (m_iSelectIndex <= 0)
                        {
                            return;
                        }
                        m_iMoveStatus = 1;
                        m_iMoveTime = 0;
                        m_bIsRight = false;
                        m_pStartPos = pEnd;
                    }

                }
            }
        }
    }
    /// <summary>
    /// Slides the background a tenth of a page per frame: after 10 frames it has moved 10 * 128 =
    /// 1280, one full page, and only then does the index change and swipes open again.
    /// </summary>
    private void UpdateMove()
    {
        if (m_iMoveStatus == 1)
        {
            if (m_bIsRight)
            {
                m_iMoveTime++;
                m_pBg.transform.localPosition = new Vector3(m_pBg.transform.localPosition.x - fW / 10, m_pBg.transform.localPosition.y, 0);
                if (m_iMoveTime >= 10)
                {
                    m_iMoveStatus = 0;
                    m_iMoveTime = 0;
                    m_iSelectIndex++;
                }
            }
            else
            {
                m_iMoveTime++;
                m_pBg.transform.localPosition = new Vector3(m_pBg.transform.localPosition.x + fW / 10, m_pBg.transform.localPosition.y, 0);
                if (m_iMoveTime >= 10)
                {
                    m_iMoveStatus = 0;
                    m_iMoveTime = 0;
                    m_iSelectIndex --;
                }
            }
        }
    }
}

public class UpdateLayer : MonoBehaviour
{
    private GameObject m_pGameObj = null;
    // Use this for initialization
    void Start()
    {
        GameObject obj_update_button = gameObject.transform.Find("update_button").gameObject;
        Button update_button = obj_update_button.GetComponent<Button>();
        update_button.onClick.AddListener(() =>
        {
            this.doUpdate();
        });
    }

    /// <summary>
    /// Hides this layer and destroys the object handed in by setDestroyObj, if one was set.
    /// </summary>
    void doUpdate()
    {
        this.gameObject.SetActive(false);
        if (m_pGameObj)
        {
            Global.Destroy(m_pGameObj);
        }
    }

    public void setDestroyObj(GameObject pGameObj)
    {
        m_pGameObj = pGameObj;
    }

    /// <summary>
    /// Android only: gets Unity's current activity, hands it to the plugin's instance, and shows
    /// the plugin's message on the activity's UI thread, where Android runs UI calls.
    /// </summary>
    public static void CallPlugin()
    {
        AndroidJavaObject toastExample = null;
        if (toastExample == null)
        {
            AndroidJavaObject currentActivity;
            using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.solrevan.msupdate.UpdateCaller"))
            {
                if (pluginClass != null)
                {
                    toastExample =
                    pluginClass.CallStatic<AndroidJavaObject>("instance");
                    toastExample.Call("setContext", currentActivity);
                    currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        toastExample.Call("showMessage", "This is a Toast message");
                    }));
                }
            }
        }
    }
}
