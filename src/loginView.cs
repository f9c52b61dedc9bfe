/*
 * Drives the login screen. It first runs a hot update when needed, then logs in either with a
 * stored app id and token or through WeChat authorization, and finally sends the matching login
 * command over a linkGame connection. Unity's Update polls, in order, the spinner, the WeChat
 * authorization status, the WeChat-code link and the token link. Each poll acts only once, guarded
 * by bLogin, bLinkFinish and bTokenLogin. ShowAnimation and SetAnimation switch the screen between
 * the button state and the busy state with a rotating icon.
 */
using System;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class loginView : MonoBehaviour
{
    /// <summary>
    /// Seconds per spinner step before the 8x speed-up applied in AnimationUpdate.
    /// </summary>
    private const float delaty = 0.3f;
    private GameObject m_pLoading;
    private GameObject m_pButton;
    private GameObject m_pCheck;
    private GameObject m_pStatusText;
    private GameObject m_pGuestButton;
    private GameObject m_pSlider;
    private GameObject m_pInfo;
    private GameObject m_pPercentage;
    private GameObject m_pLoadPanle;
    private GameObject m_pButtons;
    private GameObject m_pVersion;

    void Start()
    {
        m_pVersion = transform.Find("version").gameObject;
        m_pVersion.GetComponent<Text>().text = GlobalVariable.version;
        m_pButtons = gameObject.transform.Find("buttons").gameObject;
        m_pLoading = m_pButtons.transform.Find("Loading").gameObject;
        m_pButton = m_pButtons.transform.Find("login-btn").gameObject;
        m_pGuestButton = m_pButtons.transform.Find("guest-btn").gameObject;
        m_pCheck = m_pButtons.transform.Find("login-check").gameObject;
        m_pStatusText = m_pButtons.transform.Find("status").gameObject;
        m_pLoadPanle = transform.Find("loadpanle").gameObject;
        m_pSlider = transform.Find("Slider").gameObject;
        m_pLoadPanle.SetActive(false);
        m_pSlider.SetActive(false);
        m_pInfo = m_pSlider.transform.Find("info").gameObject;
        m_pPercentage = m_pSlider.transform.Find("percentage").gameObject;
        // When the scene has no object named AssetBundleManager, the buttons are made invisible
        // through the CanvasGroup alpha and the hot update runs with the slider, and its callback
        // brings them back. Otherwise the loading panel is skipped.
        if (GameObject.Find("AssetBundleManager") == null)
        {
            m_pButtons.GetComponent<CanvasGroup>().alpha = 0;
            m_pLoadPanle.SetActive(true);
            m_pSlider.SetActive(true);
            Global.pGlobal.EnableHotUpdate(m_pSlider, m_pInfo, m_pPercentage, delegate()
            {
                m_pSlider.SetActive(false);
                m_pLoadPanle.SetActive(false);
                m_pButtons.GetComponent<CanvasGroup>().alpha = 1;
            });
        }
        else
        {
            m_pSlider.SetActive(false);
            m_pLoadPanle.SetActive(false);
            m_pButtons.GetComponent<CanvasGroup>().alpha = 1;
        }
        m_pLoading.SetActive(false);
        animationLoad = false;
        GameObject goMainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        // Requires a MainCamera-tagged object that carries ShareTools, or the next call throws,
        // and the MsWeChat reference found here is shared with that component.
        m_pMsWeChat = goMainCamera.GetComponent<com.msnow.MsWeChat>();
        ShareTools sTools = goMainCamera.GetComponent<ShareTools>();
        sTools.setMsWeChat(m_pMsWeChat);
        //修改按钮响应
        m_pButton.GetComponent<Button>().onClick.AddListener(delegate()
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            login(false);
        });
        m_pGuestButton.SetActive(false);
        m_pGuestButton.GetComponent<Button>().onClick.AddListener(delegate()
        {
            guestLogin();
        });
        m_pStatusText.GetComponent<Text>().text = "正在连接服务器...";
        // The first Start sets m_bGuestLink and shows the busy state with both buttons hidden.
        // Later Starts go straight to the button state for the stored m_bGuestStatus.
        if (GlobalVariable.m_bGuestLink)
        {
            guestLoginFinish(GlobalVariable.m_bGuestStatus);
        }
        else
        {
            GlobalVariable.m_bGuestLink = true;
            SetAnimation(true);
            ShowAnimation(false);
            m_pGuestButton.SetActive(false);
            m_pButton.SetActive(false);
        }
    }

    void guestLogin()
    {
        Close();
        Global.pGlobal.getNetOpt().Close();
        Global.pSoundManager.PlaySound("Sound/btn-click");
        bLinkFinish = false;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Global.ShowErrorInfo("网络连接失败");
            return;
        }
        Global.pGlobal.guestlogin();
        // Setting bLogin false stops checkWxLogin from acting on WeChat status while the guest
        // login runs.
        bLogin = false;
        m_pStatusText.GetComponent<Text>().text = "获取数据中，请稍后...";
        ShowAnimation(false);
        SetAnimation(true);
    }


    public  void login(bool bWeixinLogin)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Global.ShowErrorInfo("网络连接失败");
            return;
        }
        GlobalVariable.bInJoinRoom = false;
        GlobalVariable.iCurCount = 0;
        bLinkFinish = false;
        Close();
        // Any connection left open by GuestLogin is closed and dropped first, and an exception
        // from CloseLink is ignored so the login can continue.
        if (GuestLogin.m_pNetworkLink != null)
        {
            try
            {
                GuestLogin.m_pNetworkLink.CloseLink();
            }
            catch (Exception)
            {
               
            }
            GuestLogin.m_pNetworkLink = null;
        }
        Global.pGlobal.getNetOpt().Close();
        // If the terms toggle is unchecked, the licence view is shown and no connection is made.
        if(!isLiscense())
        {
            ShowLiscense();
            return;
        }
        ShowAnimation(false);
        SetAnimation(true);
        m_pStatusText.GetComponent<Text>().text = "正在连接微信服务器...";        
        int iAppid = PlayerPrefs.GetInt("u");
        string sToken = PlayerPrefs.GetString("l");
        bTokenLogin = false;
        // Stored credentials are the PlayerPrefs keys "u" and "l". A non-positive id, an empty
        // token or bWeixinLogin set to true sends the user through WeChat authorization, and
        // otherwise a token-login connection starts at once.
        if (iAppid <= 0 || sToken == string.Empty || bWeixinLogin)
        {
            if(bWeixinLogin)
            {
                m_pButton.SetActive(false);
                m_pStatusText.GetComponent<Text>().text = "获取数据中，请稍后...";
                SetAnimation(true);
                ShowAnimation(false);
            }
            
            // bLogin arms checkWxLogin, and it is cleared straight away when IsOK() is false so no
            // status gets polled.
            bLogin = true;
            if (!m_pMsWeChat.IsOK())
            {
                Global.ShowErrorInfo("1.没有微信客户端或请运行微信后重试");
                bLogin = false;
            }
            else
            {
                m_pStatusText.GetComponent<Text>().text = "开始验证微信授权，请稍后...";
                m_pMsWeChat.SendCode();
            }
        }
        else
        {
            bTokenLogin = true;
            pNetworkLink = new linkGame(Global.m_PlayerMgr);
            pNetworkLink.link();
            m_pStatusText.GetComponent<Text>().text = "正在验证授权，请稍后  ...";
        }
    }
    private void checkWxLogin()
    {
        if (!bLogin)
        {
            return;
        }
        // Status 1 stores the code in sToken, resets the status and opens the link that
        // checkWxNetLink uses later. Status 2 shows an error and resets. Any other value waits for
        // the next frame.
        int istatus = m_pMsWeChat.GetStatus();
        if (istatus == 1)
        {
            m_pStatusText.GetComponent<Text>().text = "正在验证微信授权，请稍后...";
            sToken = m_pMsWeChat.GetSCode();
            m_pMsWeChat.InitStatus();
            pNetworkLink = new linkGame(Global.m_PlayerMgr);
            pNetworkLink.link();
        }
        else if (istatus == 2)
        {
            Global.ShowErrorInfo("1.微信授权失败,请重新授权后登录游戏");
            m_pMsWeChat.InitStatus();
        }
    }
    private void checkWxNetLink()
    {
        if (pNetworkLink == null)
        {
            return;
        }
        // The link is pumped here every frame. A status of -1 returns without acting, 1 sends the
        // WeChat login once, and 0 closes the link and returns to the button state.
        pNetworkLink.update();
        if (pNetworkLink == null || pNetworkLink.getLinkStatus() == -1)
        {
            return;
        }
        if(bLinkFinish)
        {
            return;
        }
        // An empty sToken means no WeChat code has arrived, so a token-login connection is left to
        // checkTokenLogin.
        if (sToken.CompareTo(string.Empty) == 0)
        {
            return;
        }
        if (pNetworkLink.getLinkStatus() == 1)
        {
            bLinkFinish = true;
            CMDWeixinLogin cmd = new CMDWeixinLogin();
            cmd.token = sToken;
            pNetworkLink.Send(cmd.pack());
            m_pStatusText.GetComponent<Text>().text = "获取数据中，请稍后...";
        }
        else if (pNetworkLink.getLinkStatus() == 0)
        {
            Close();
            Global.ShowErrorInfo("获取数据失败，请重新登录");
            SetAnimation(false);
            ShowAnimation(true);
        }
    }

    private bool bTokenLogin =false;
    public void checkTokenLogin()
    {
        if (!bTokenLogin)
        {
            return;
        }
        if (pNetworkLink == null)
        {
            return;
        }
        pNetworkLink.update();

        if (pNetworkLink == null || pNetworkLink.getLinkStatus() == -1)
        {
            return;
        }
        if (bLinkFinish)
        {
            return;
        }
        if (pNetworkLink.getLinkStatus() == 1)
        {
            // bLinkFinish and bTokenLogin are both set here so the command is sent at most once
            // per login. The credentials are read from PlayerPrefs again, and if they are now
            // missing, nothing is sent and the screen stays busy.
            bLinkFinish = true;
            int iAppid = PlayerPrefs.GetInt("u");
            string sToken = PlayerPrefs.GetString("l");
            bTokenLogin = false;
            if (iAppid <= 0 || sToken == string.Empty)
            {
                return;
            }
            TokenLogin cmd = new TokenLogin();
            cmd.iAppid = iAppid;
            cmd.sToken = sToken;
            pNetworkLink.Send(cmd.pack());
            m_pStatusText.GetComponent<Text>().text = "获取数据中，请稍后...";
        }
        else if (pNetworkLink.getLinkStatus() == 0)
        {
            Close();
            Global.ShowErrorInfo("获取数据失败，请重新登录");
            SetAnimation(false);
            ShowAnimation(true);
        }
    }
    public void Update()
    {
        // The order matters, because checkWxLogin creates pNetworkLink in the same frame that
        // checkWxNetLink first pumps it.
        AnimationUpdate();
        checkWxLogin();
        checkWxNetLink();
        checkTokenLogin();
    }

    /// <summary>
    /// Drops the reference after CloseLink, so the pollers' null checks keep them idle until a new
    /// link is created.
    /// </summary>
    public void Close()
    {
        if (pNetworkLink != null)
        {
            pNetworkLink.CloseLink();
            pNetworkLink = null;
        }
    }
    public void guestLoginFinish(bool bGuest)
    {
        ShowAnimation(true);
        SetAnimation(false);
        // ShowAnimation runs first using the stored m_bGuestStatus, and the lines below then set
        // the buttons from bGuest. When offline, only the WeChat button is hidden.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            m_pButton.SetActive(false);
            Global.ShowErrorInfo("6.网络未开启，请打开网络后重试");
            return;
        }
        if (bGuest)
        {
            m_pButton.SetActive(false);
            m_pGuestButton.SetActive(true);
        }
        else
        {
            m_pButton.SetActive(true);
            m_pGuestButton.SetActive(false);
        }
    }
    /// <summary>
    /// A check object without a Toggle component counts as accepted.
    /// </summary>
    bool isLiscense()
    {
        Toggle toggle = m_pCheck.GetComponent<Toggle>();
        if (toggle != null)
        {
            return toggle.isOn;
        }
        return true;
    }
    public void ShowLiscense()
    {
        gameObject.transform.Find("LiscenseView").gameObject.SetActive(true);
    }
    void ShowAnimation(bool bShow)
    {
        // bShow true is the idle state, showing either the guest button or the WeChat button and
        // terms toggle as chosen by m_bGuestStatus. bShow false hides them and shows the spinner
        // and status text.
        m_pGuestButton.SetActive(GlobalVariable.m_bGuestStatus && bShow);
        m_pButton.SetActive(!GlobalVariable.m_bGuestStatus && bShow);
        m_pCheck.SetActive(!GlobalVariable.m_bGuestStatus && bShow);
        m_pLoading.SetActive(!bShow);
        m_pStatusText.SetActive(!bShow);
    }
    void SetAnimation(bool bShow)
    {
        if(bShow)
        {
            startAnimationUpdate();
        }
        else
        {
            stopAnimationUpdate();
        }
    }
    void AnimationUpdate()
    {
        if (animationLoad)
        {
            // Worked timing: time falls 8 units per second from 0.3, so a step happens about every
            // 0.0375 s. Twelve steps of 30 degrees, with the Z angle decreasing, make one full
            // turn in about 0.45 s.
            time -= Time.deltaTime*8;
            if (time <= 0.0f)
            {
                angle++;
                if (angle >= 12)
                {
                    angle = 0;
                }
                m_pLoading.transform.Find("icon").rotation = Quaternion.Euler(0, 0, 360 - 30 * angle);
                time = delaty;
            }
        }
    }

    void startAnimationUpdate()
    {
        // Returns early when the spinner is already running, so repeated calls keep the current
        // angle instead of restarting it.
        if (animationLoad)
            return;
        animationLoad = true;
        angle = 0;
        time = delaty;

        m_pLoading.transform.Find("icon").rotation = Quaternion.identity;
    }
    void stopAnimationUpdate()
    {
        if (!animationLoad)
            return;
        animationLoad = false;
        angle = 0;
        m_pLoading.transform.Find("icon").rotation = Quaternion.identity;
    }

    /// <summary>
    /// Holds the WeChat code from checkWxLogin. It stays empty until a code arrives and is not
    /// cleared after the code is sent.
    /// </summary>
    private string sToken = string.Empty;
    private bool bLogin;
    private bool bLinkFinish;
    linkGame pNetworkLink;
    com.msnow.MsWeChat m_pMsWeChat;
    private float time = delaty;
    private int angle;
    private bool animationLoad;
}
