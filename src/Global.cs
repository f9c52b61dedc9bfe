/*
 * Central scene object that publishes the game's views and managers as static fields, so other
 * code can reach them without holding references. Start copies the views assigned on this
 * component into those statics and builds the sound, player, error, share and guest-login helpers
 * in an order that matters: the player manager must exist before ChangeCardColor runs. Update then
 * pumps each helper once per frame, while FixedUpdate runs a ten-second cooldown on prop throwing.
 * The second part of the class handles the login view, asset-bundle hot updates, and face and prop
 * animations. GlobalVariable holds constants, shared game state and small PlayerPrefs helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public partial class Global : MonoBehaviour, IGlobal
{
    /// <summary>
    /// This is the view that face and prop animations are placed on. Faceanime and MoveAndRotate
    /// reassign it before each use.
    /// </summary>
    public static GameObject pCurrentView;
    public static GameObject pMainRoomView;
    public static GameObject pDeskTopView;
    public static GameObject pJoinRoomView;
    public static GameObject pUserInfoMenuView;
    public static GameObject pJiesanRoom;
    public static GameObject pChatView;
    public static GameObject pNoticeView;
    public static GameObject pWeixinObj;
    public static GameObject pLoadingView;
    public static GameObject pToastNoticeView;
    
    /// <summary>
    /// These are the per-instance view references. Start copies them into the static fields above.
    /// </summary>
    public GameObject MainRoomView;
    public GameObject DeskTopView;
    public GameObject JoinRoomView;
    public GameObject UserInfoMenuView;
    public GameObject JiesanRoom;
    public GameObject ChatView;
    public GameObject ErrorView;
    public GameObject NoticeView;
    public GameObject LoadingView;
    public GameObject ToastNoticeView;
    /// <summary>
    /// While this is false, FixedUpdate counts propcd up and sets it back to true once ten seconds
    /// have passed.
    /// </summary>
    public static bool iscanprop = true; 
    public static SoundManager pSoundManager;
    public static PlayerMgr m_PlayerMgr;
    private static ErrorView m_pErrorView;
    public static int m_iLocalVersion = -1;
    private float propcd;
    public static IGlobal pGlobal;
    public static IPlayback pIPlayback = null;
    public static IGameMgr pGameMgr;
    public static int m_iTickCount;
    public static int m_iSendCount;
    public static string m_sLinkIp = string.Empty;
    public static string m_sLinkPort = string.Empty;
    public static ShareContext pShareContext; 
    public AssetBundles.IsShowfuliDelegate IsShow;        //是否显示 福利页面中 抢红包处的影响
    /// <summary>
    /// Turns all UI input on or off by toggling the EventSystem component. It needs an object named
    /// EventSystem in the scene.
    /// </summary>
    public static void SetSystemEvent(bool bEnabled)
    {
        GameObject es = GameObject.Find("EventSystem");
        EventSystem ess = es.GetComponent<EventSystem>();
        ess.enabled = bEnabled;
    }

    void Start()
    {
        m_iTickCount = 0;
        m_iSendCount = 0;
        pGlobal = this;
        m_pNetOptCmd = new NetOptCmd();
        pIPlayback = new PlaybackOpt(this.gameObject);
        pMainRoomView = MainRoomView;
        pDeskTopView = DeskTopView;
        pJoinRoomView = JoinRoomView;
        pUserInfoMenuView = UserInfoMenuView;
        pJiesanRoom = JiesanRoom;
        pChatView = ChatView;
        pNoticeView = this.NoticeView;
        pWeixinObj = this.gameObject;
        pLoadingView = this.LoadingView;
        pToastNoticeView = this.ToastNoticeView;
        com.solrevan.MsWeChat com_wechat = this.gameObject.GetComponent<com.solrevan.MsWeChat>();

        com_wechat.Init();

        pSoundManager = new SoundManager(this.gameObject);
        // PlayerMgr is built before the ChangeCardColor call below, because that method calls
        // m_PlayerMgr.ChangeCardColor and needs the manager to exist.
        m_PlayerMgr = new PlayerMgr(DeskTopView.gameObject, this.gameObject);
        pGameMgr = m_PlayerMgr;

        pSoundManager.PlayBGSound("Sound/bg");

        // Loads a fresh login view, destroying any existing one first.
        SetLoginView(false);

        m_pErrorView = new ErrorView(this.ErrorView);

        pShareContext = new ShareContext();

        // Applies the saved card colour by picking the card sprite path and rebuilding the tile
        // data.
        ChangeCardColor();

        m_pGuestLogin = new GuestLogin();
        m_pGuestLogin.Init();

        //设置语言类型
        SoundManager.g_IsLanguagesOfChinese = (UserData.getLauage() == 0 ? true : false);
    }

    public void guestlogin()
    {
        if(m_pGuestLogin != null)
        {
            m_pGuestLogin.reLink(true);
        }
    }

    public void reCheckGuestLogin()
    {
        if(m_pGuestLogin != null)
        {
            m_pGuestLogin.guestLoginStatus();
        }
    }

    /// <summary>
    /// Each helper is skipped while null, except the network layer, which getNetOpt creates on
    /// demand.
    /// </summary>
    void Update()
    {
        if(m_pGuestLogin != null)
        {
            m_pGuestLogin.Update();
        }

        if (pIPlayback != null)
        {
            pIPlayback.Update();
        }

        if (m_PlayerMgr != null)
        {
            m_PlayerMgr.Update();
        }

        if (m_pErrorView != null)
        {
            m_pErrorView.Update();
        }

        getNetOpt().Update();

        if (pShareContext != null)
        {
            pShareContext.Update();
        }
    }

    void FixedUpdate()
    {
        // propcd accumulates fixed-step time only while props are locked. At 10 seconds it unlocks
        // and resets; with a 0.02 s fixed step, for example, that takes 500 steps.
        if(!iscanprop) propcd += Time.fixedDeltaTime;
        if(!iscanprop && propcd >= 10)
        {
            iscanprop = true;
            propcd = 0;
        }
    }

    public static void ClearPlayback()
    {
        // Ends playback, shows the main room again and clears the joining flag. pIPlayback must be
        // set, which Start does.
        pIPlayback.ClosePlayback();
        pMainRoomView.SetActive(true);
        GlobalVariable.bInJoinRoom = false;
    }

    public static void DragEnd(int iCardIndex, string parentName)
    {
        m_PlayerMgr.DragEnd(iCardIndex, parentName);
    }

    public static void ShowErrorInfo(string sText)
    {
        if (m_pErrorView != null)
        {
            m_pErrorView.setShowText(sText);
        }
    }

    public static string GetTimer()
    {
        // Hour and minute are each padded to two digits, so 9:05 gives "09:05" and 14:30 gives
        // "14:30".
        string sH = DateTime.Now.Hour < 10 ? "0" + DateTime.Now.Hour.ToString() : DateTime.Now.Hour.ToString();
        string sM = DateTime.Now.Minute < 10 ? "0" + DateTime.Now.Minute.ToString() : DateTime.Now.Minute.ToString();
        return sH + ":" + sM; ;
    }

    public void AnimationFinish(int iPickType)
    {
        // Animation completions go to the playback object while a replay is running, and to the
        // live player manager otherwise.
        if (pIPlayback != null && pIPlayback.Run())
        {
            pIPlayback.AnimationFinish(iPickType);
        }
        else
        {
            m_PlayerMgr.AnimationFinish(iPickType);
        }
    }

    public INetOpt getNetOpt()
    {
        // Creates the command handler on first use if none exists yet, so callers never receive
        // null.
        if (m_pNetOptCmd == null)
        {
            m_pNetOptCmd = new NetOptCmd();
        }
        return m_pNetOptCmd;
    }
}

/// <summary>
/// Static holder for constants and state shared across views. The helpers at its end read and write
/// boolean flags in PlayerPrefs.
/// </summary>
public class GlobalVariable
{
    public const int Version = 20000;
    //热更新服务器
    public const string HOT_UPDATE_ROOT_URL = "http://hotupdate.example/sc/";
    
    //热更新AssetBundle包名
    public const string HOT_UPDATE_ASSETBUNDLE_NAME = "hotview_ab";

    //分享分包活动已改为与红包活动界面一起
    public const string ACTIVE_SHARE_AB_NAME = "activeshare_ab";

    //总结算界面的分享分包
    public const string RESULT_SHARE_AB_NAME = "pageshare_ab";
    
    public const string NOT_SHOW_ACTIVITY_VIEW = "NotShowActivityView";

    /// <summary>
    /// The operation and error codes are the integer values of the game's enums, so they can be
    /// compared directly with raw integer codes.
    /// </summary>
    public const int OPT_MEND = (int)OptTypeEnum.kOPT_Repair;
    public const int OPT_HUROBBING = (int)OptTypeEnum.kOPT_RobbingBar;

    public const int ERRORCODE_ROOM_CREATE_ISIN = (int)GameCode.k0001;
    public const int ERRORCODE_ROOM_CREATE_CARDNUMLACK = (int)GameCode.k0002;
    public const int ERRORCODE_ROOM_JOIN_ISIN = (int)GameCode.k0003;
    public const int ERRORCODE_ROOM_CREATE_OVERLOAD = (int)GameCode.k0004;
    public const int ERRORCODE_ROOM_CREATE_OTHER = (int)GameCode.k0005;
    public const int ERRORCODE_ROOM_JOIN_NULL = (int)GameCode.k0006;
    public const int ERRORCODE_ROOM_JOIN_OVERLOAD = (int)GameCode.k0007;
    public const int ERRORCODE_GATEWAY_CREATE_OVERLOAD = (int)GameCode.k0008;
    public const int ERRORCODE_RELINK = (int)GameCode.k0009;
    public const int ERRORCODE_PLAYBACK_NULL = (int)GameCode.k0010;
    public const int ERRORCODE_KIND_NULL = (int)GameCode.k0011;
    public const int ERRORCODE_USERINFO_NULL = (int)GameCode.k0012;
    public const int ERRORCODE_HALLCONNECT = (int)GameCode.k0013;
    public const int ERRORCODE_HALLAPPCODE = (int)GameCode.k0014;
    public const int ERRORCODE_GATEWAYSWITCH = (int)GameCode.k0015;
    public const int ERRORCODE_ACTIVITY_NULL = (int)OperateErrorEnum.kOperate001;
    public const int ERRORCODE_BINGDING_SAME = (int)OperateErrorEnum.kOperate002;
    public const int ERRORCODE_DATA_NULL = (int)OperateErrorEnum.kOperate003;
    public const int ERRORCODE_ITEM_NULL = (int)OperateErrorEnum.kOperate004;
    public const int ERRORCODE_BINDING_NOT_REPEAT = (int)OperateErrorEnum.kOperate005;
    public const int ERRORCODE_BINDING_NOT_PLAYER = (int)OperateErrorEnum.kOperate006;
    public const int ERRORCODE_BINDING_FAILED = (int)OperateErrorEnum.kOperate007;
    public const int ERRORCODE_TASK_SIGNIN = (int)OperateErrorEnum.kOperate008;
    public const int ERRORCODE_SHOP_ID_NULL = (int)OperateErrorEnum.kOperate009;
    public const int ERRORCODE_SHOP_SCORE_LACK = (int)OperateErrorEnum.kOperate010;
    public const int ERRORCODE_SHOP_LV_LACK = (int)OperateErrorEnum.kOperate011;
    public const int ERRORCODE_SHOP_FAILED = (int)OperateErrorEnum.kOperate012;

    //玩法类型，与开局动画(ShaiZiActon)和结束动画(DesktopView.TrueDownCard)的编号一致
    public const int PLAY_TYPE_WZQ = 0;
    public const int PLAY_TYPE_HUATAN = 1;
    public const int PLAY_TYPE_TAIYUAN = 2;
    public const int PLAY_TYPE_JINANPAIJU = 3;
    public const int PLAY_TYPE_GUANZHONGBUKAIWEI = 4;
    public const int PLAY_TYPE_JINAN_ZHAZHADA = 6;
    public const int PLAY_TYPE_JINAN_JIABEI = 7;
    public const int PLAY_TYPE_JINAN_DONGDANDA = 8;
    public const int PLAY_TYPE_JINAN_49DA = 9;

    //走SingleWinning结算的房间类型，其余类型走SingleWinManager
    public const int TYPE_HN = (int)GameType.kJXNCGame;
    public const int TYPE_GD_QD = (int)GameType.kJXGZGame;
    public const int TYPE_GD_SK = (int)GameType.kJAGame;
    public const int TYPE_GD_CZ = (int)GameType.kXGGame;
    public const int TYPE_YZHZ = (int)GameType.kSCBJGame;
    public const int TYPE_YZHM = (int)GameType.kSCCGGame;

    public static int iCurCount;
    public static int iMaxCount;
    public static int iBaseScore;

    public static string version = "V1.2.0";
    public static string sInfo1 = "购买钻石请加QQ: 10000001\n代理咨询请加微信: demo_agent\n投诉建议请加QQ: 10000002";
    public static string sNote = "祝您在欢乐麻将玩的愉快!!!";
    public static List<string> sNotes = new List<string>();
    public static bool m_bStopPlay = false;      // true  游戏已经开始，不可玩法
    public static byte[] m_sGameList = null;

    public static string OldPlayerInfo = "邀请新玩家绑定ID即可免费获得3钻石的奖励快去呼唤小伙伴吧！";
    public static string NewPlayerInfo = "绑定推荐者游戏ID，可获得免费钻石哦~";
    public static string s_sUpdateURL = "http://update.example/sc/";
	public static string WEB_URL = "www.portal.example";
    public static int s_iCreateRoomType = 6816012;
    public static string s_sCreateRoomInfoText = String.Empty;
    public static int s_iGamePlayType = 0;
    public static Sprite pPickSprite = null;
    public static int s_iCreateRoomPlayType = 0;
    public static int CardColorIsGreen = 0;     //牌的颜色是否为绿色,0:绿色，1:蓝色
    public static string CardPath = "Player/p0/";      //牌的路径   
    public static bool bCanDragCard = false;
    public static bool bIsAutoJoinRoom = false;     //自动加入
    public static bool m_bDownPickAnimationStatus = false;
    public static bool bIsOpenLogin = false;
    public static bool bIsShowBirdAnimation = true;
    public static bool bGameoverCloseConn = false;
    public static bool m_bGuestStatus = false;
    public static bool m_bGuestFinish = false;
    public static bool m_bHotShowPanel = false;

    public static int iGuestPort = 15001;
    public static bool bInJoinRoom = false;
    public static bool bInviter = false;

    public static string sWeixinNumber = "微信号demo_service或demo_agent";
    public static string sWeixinNumber2 = "微信号demo_service或demo_agent";
    public static long m_iPackTimer = 0;

    public static float m_fTimer = 0;
    public static string m_sTimer = string.Empty;
    public static bool m_bSend = false;

    public static int m_iWeixinNumber = 0;    // 1表示微信二次确认了 2表示获取了用户的微信号并且保存在手机里面;

    public static string sToken = "0";
    public static string m_sUid;
    public static string sTokenEx = "0";
    public static int m_iRoomNumber = 0;
    public static int m_iRandNumber = 0;
    public static int m_iPlayer = -1;
    public static bool m_bGuestLink = false;
    public static ArrayList pGameTag = new ArrayList();
    public static ArrayList pServerData = new ArrayList();   

    public static int m_iDiamondCount = 0;
    public static bool IsUpdateCardCount = false;
    public static int m_iPlayerIntegral = 0;
    //钻石广告平铺
    public static bool s_bShow = false;
    public static string s_sInfo = "更多";
    public static string s_sDownUrl = "www.download.example";

    public static bool m_bShowTopView = false;      //是否显示头部TopView
    public static DynAdImage s_pLoginAd = new DynAdImage();   //登陆界面图片广告
    public static DynAdImage s_pWelfareAd = new DynAdImage();   //福利界面广告
  
    //玩家数据缓存--是否存在
    public static bool GetPersistentBool(string keyStr, bool defaultValue)
    {
        // Returns the default only when the key was never written. A stored 0 reads as false, and
        // any other int reads as true.
        if (PlayerPrefs.HasKey(keyStr))
        {
            return GetBool(keyStr);
        }
        else
        {
            return defaultValue;
        }
    }
    private static bool GetBool(string keyStr)
    {
        return PlayerPrefs.GetInt(keyStr) == 0 ? false : true;
    }

    public static void SetPersistentBool(string keyStr, bool value)
    {
        // Stores true as 1 and false as 0, and calls Save at once rather than waiting for the
        // application to quit.
        PlayerPrefs.SetInt(keyStr, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    //广告图片和分享图片的链接\信息
    public class DynAdImage
    {
        /// <summary>
        /// Holds image and share-image links with their MD5 fields and a show flag. One instance
        /// each serves the login ad and the welfare ad.
        /// </summary>
        public string s_ImageUrl = string.Empty;
        public string s_ShareImageUrl = string.Empty;
        public string s_MD5_One = string.Empty;
        public string s_MD5_Two = string.Empty;
        public bool bIsShow = false;
    }

}

public partial class Global
{
    private NetOptCmd m_pNetOptCmd;
    public static int m_iGameVersion;
    public static bool m_bIsLink;
    public static NetworkWrapper m_pNetworkLink = null;
    private GuestLogin m_pGuestLogin;
    public static bool bCanShowWeixinData = false;

    /** 登陆界面 **/
    public static GameObject m_pLoginView;

    /// <summary>
    /// Any current login view is always closed and destroyed first. With bClose true the method
    /// stops there; otherwise it loads and shows a new view, so repeated calls never leave two
    /// login views.
    /// </summary>
    public void SetLoginView(bool bClose)
    {
        if(m_pLoginView != null)
        {
            m_pLoginView.GetComponent<loginView>().Close();
            Destroy(m_pLoginView);
            m_pLoginView = null;
        }

        if(bClose)
        {
            return;
        }

        m_pLoginView = LoadView("LoginView");
        m_pLoginView.SetActive(true);
    }

    public void weixinLogin()
    {
       // A login view must exist here, since SetLoginView(true) leaves m_pLoginView null.
       m_pLoginView.GetComponent<loginView>().login(true);
    }

    public static GameObject LoadView(string sPath)
    {
        // Loads the prefab from Resources under Prefab/. The prefab must carry a Canvas, whose
        // world camera is set to the main camera.
        GameObject pObject = Instantiate(Resources.Load<GameObject>("Prefab/" + sPath));
        pObject.GetComponent<Canvas>().worldCamera = Camera.main;
        return pObject;
    }

    //Hot Update
    private long m_iStartTipsTime;

    //Hot Update
    public void EnableHotUpdate(GameObject pSlider, GameObject pInfo,GameObject pPercentage,AssetBundles.LoadAssetBundleFinish func)
    {
        StartCoroutine(HotUpdateCoroutine(pSlider, pInfo, pPercentage, func));
    }

    public IEnumerator HotUpdateCoroutine(GameObject pSlider, GameObject pInfo, GameObject pPercentage, AssetBundles.LoadAssetBundleFinish func)
    {
        yield return StartCoroutine(IsHaveAndroidorIos(pSlider,pInfo,pPercentage,func));
    }
    private IEnumerator IsHaveAndroidorIos(GameObject pSlider, GameObject pInfo, GameObject pPercentage, AssetBundles.LoadAssetBundleFinish func)
    {
        //是否有更新
        string url = GlobalVariable.HOT_UPDATE_ROOT_URL + AssetBundles.Utility.GetPlatformName() + '/' + AssetBundles.Utility.GetPlatformName();
        // The URL is the hot-update root, then the platform name, a slash and the platform name
        // again. It then goes through the manager's anti-cache randomizer before the request is
        // made.
        url = AssetBundles.AssetBundleManager.URLAntiCacheRandomizer(url);
        WWW www = new WWW(url);
        m_iStartTipsTime = System.DateTime.Now.Ticks;

        while (!www.isDone)
        {
            // Ticks are 100 ns, so 30,000,000 ticks is 3 seconds. Past that, the finish callback
            // runs and the update is skipped.
            if (System.DateTime.Now.Ticks - m_iStartTipsTime >= 30000000)
            {
                m_iStartTipsTime = 0;
                func();
                yield break;
            }

            yield return null;
        }
        
        //WWW连接错误
        if (www.error != null)
        {
            // On a connection error the callback also runs, so a failed check still lets the
            // caller go on.
            Debug.Log(www.error);
            func();
            yield break;
        }

        //Initialize
        yield return StartCoroutine(HotUpdateInitialize());

        // The two bundles are refreshed only after the manifest is initialised. The finish
        // callback is handed on to the refresh.
        yield return StartCoroutine(InstantiateGameObjectAsync(pSlider, pInfo, pPercentage, func));
    }

    //静态包初始化整个显示系统
    protected IEnumerator HotUpdateInitialize()
    {
        //让AbMgr知道从哪个服务器下载assetbundle
        AssetBundles.AssetBundleManager.SetSourceAssetBundleURL(GlobalVariable.HOT_UPDATE_ROOT_URL);

        // Initialize may return null; in that case there is nothing to wait for.
        AssetBundles.AssetBundleLoadManifestOperation request = AssetBundles.AssetBundleManager.Initialize();
        if (request != null)
        {
            yield return StartCoroutine(request);
        }
    }

    protected IEnumerator InstantiateGameObjectAsync(GameObject pSlider, GameObject pInfo, GameObject pPercentage, AssetBundles.LoadAssetBundleFinish func)
    {

        // Refreshes the announcement bundle and the share-activity bundle in one call, passing the
        // slider and text objects on to the manager.
        string[] allNeedRefleshBundles = new string[2] { GlobalVariable.HOT_UPDATE_ASSETBUNDLE_NAME, GlobalVariable.ACTIVE_SHARE_AB_NAME };

        yield return StartCoroutine(AssetBundles.AssetBundleManager.RefleshAssetAsync(allNeedRefleshBundles, pSlider, pInfo, pPercentage, func));
    }

    private static bool FileExists(string shortFileName)
    {
        // Looks under the persistent data path and logs the full path together with the result.
        string filePath = Path.Combine(Application.persistentDataPath, shortFileName);
        bool exists = File.Exists(filePath);
        Debug.LogFormat("#Test# {0} Exists {1}", filePath, exists);
        return exists;
    }

    //Hot Update
    public void LoadViewInCoroutine(string abName, string viewName)
    {
        // With no callback, the loaded prefab is instantiated directly.
        StartCoroutine(InstantiateGameObjectAsync(abName, viewName, null));
    }

    //Hot Update 加载福利界面活动与抢红包界面
    public void LoadViewInCoroutine(string abName, string viewName, AssetBundles.IsShowfuliDelegate isshowfuli)
    {
        StartCoroutine(InstantiateGameObjectAsync(abName, viewName, isshowfuli));
    }

    /// <summary>
    /// Loads one named asset from a bundle. A null request ends the coroutine without calling the
    /// callback.
    /// </summary>
    protected IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName, AssetBundles.IsShowfuliDelegate isshowfuli)
    {
        // This is simply to get some accurate profiling of the framerate,
        // we don't normally need to do this.
        float startTime = Time.realtimeSinceStartup;

        // Load asset from assetBundle.
        AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        // Get the asset.
        GameObject prefab = request.GetAsset<GameObject>();

        // With a callback, the callback receives the prefab, even when it is null, and decides
        // what to create. Without one, a non-null prefab is instantiated as is.
        if (isshowfuli != null)
        {
            //回调函数
            isshowfuli(prefab);
        }
        else if (prefab != null)
        {
            Instantiate(prefab);
        }

        // The logged time covers the load plus the instantiation or callback, and the message says
        // whether the prefab came back.
        float elapsedTime = Time.realtimeSinceStartup - startTime;
        Debug.Log(assetName + (prefab == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
    }

    public void Faceanime(ItemDefine.FACEID anim, int who)
    {
        // Faces play only on the table view; otherwise the call does nothing.
        if (!pDeskTopView.activeSelf)
        {
            return;
        }
        pCurrentView = pDeskTopView;
        // Seat objects are named Player followed by the seat number; for example, who = 2 finds
        // Player2.
        Transform pPlayerTransform = pCurrentView.transform.Find("Player" + who.ToString());
        StartCoroutine(PlayFace((int)anim, pPlayerTransform));
    }

    IEnumerator PlayFace(int anim, Transform who)
    {
        ResourceRequest request = Resources.LoadAsync("SpecialEffect/face/expression" + anim.ToString(), typeof(GameObject));
        if (request == null)
            yield break;
        yield return request;

        GameObject prefab = request.asset as GameObject;

        if (prefab != null)
        {
            GameObject face = Instantiate(prefab);

            // The effect is enlarged by half again and placed at the seat's facepoint. Its
            // Animator then receives the face id as the Face integer.
            face.transform.localScale = face.transform.localScale * 1.5f;
            face.transform.position = who.Find("facepoint").position;
            face.GetComponent<Animator>().SetInteger("Face", anim);
        }
    }

    public void ThrowProp(ItemDefine.PROPID anim, int from, int to)
    {
        // The user info menu is closed and its events removed before the throw animation starts.
        pUserInfoMenuView.SetActive(false);
        pUserInfoMenuView.GetComponent<UserInfoView>().RemoveEvent();
        string sPropFilename = string.Empty;
        // Each of the four prop ids maps to an effect prefab name. That name is reused for the
        // animator child, its parameter and the arrival sound.
        switch (anim)
        {
            case ItemDefine.PROPID.PROPID_BOMB: { sPropFilename = "biaoqing_bomb"; } break;
            case ItemDefine.PROPID.PROPID_FLOWER: { sPropFilename = "biaoqing_flower"; } break;
            case ItemDefine.PROPID.PROPID_EGG: { sPropFilename = "biaoqing_egg"; } break;
            case ItemDefine.PROPID.PROPID_RING: { sPropFilename = "biaoqing_ring"; } break;
        }
        StartCoroutine(MoveAndRotate(sPropFilename, from, to));
    }


    IEnumerator MoveAndRotate(string filename, int from, int to)
    {
        // Props fly over the table view when it is shown, and otherwise over the waiting view,
        // which must then exist.
        if (pDeskTopView.activeSelf)
        {
            pCurrentView = pDeskTopView;
        }
        else
        {
            pCurrentView = GameObject.Find("WaitView(Clone)");
        }

        Transform FromPlayer = pCurrentView.transform.Find("Player" + from.ToString());
        Transform ToPlayer = pCurrentView.transform.Find("Player" + to.ToString());
        ResourceRequest request = Resources.LoadAsync("SpecialEffect/prop/" + filename, typeof(GameObject));
        if (request == null)
            yield break;
        yield return request;
        GameObject prefab = request.asset as GameObject;

        if (prefab != null)
        {
            GameObject prop = Instantiate(prefab);
            prop.transform.SetParent(pCurrentView.transform.Find("props"));
            prop.transform.position = FromPlayer.position;
            prop.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            Vector3 vec = ToPlayer.position - prop.transform.position;
            // On the child named after the prop plus " 1", the parameter is set to 1 during the
            // flight and to 2 on arrival.
            prop.transform.Find(filename + " 1").GetComponent<Animator>().SetInteger(filename, 1);
            Global.pSoundManager.PlaySound("Sound/Effect/biaoqing_shoes");

            // Each frame moves the prop by 5% of the initial offset, so an unrotated prop needs
            // about 20 frames. The assignment after the loop then snaps it exactly onto the
            // target.
            while (Vector3.Distance(prop.transform.position, ToPlayer.position) >=0.01f)
            {
                prop.transform.Translate(vec * 0.05f);
                yield return null;
            }
            prop.transform.position = ToPlayer.position;
            prop.transform.Find(filename + " 1").GetComponent<Animator>().SetInteger(filename, 2);
            Global.pSoundManager.PlaySound("Sound/Effect/" + filename);
        }
    }
    public void ChangeCardColor()
    {
        // Reads the saved colour, where 0 selects PlayerGreen/p0/ and any other value selects
        // Player/p0/. Because it reads PlayerPrefs, any value assigned to CardColorIsGreen just
        // before the call is replaced by the saved one.
        GlobalVariable.CardColorIsGreen = PlayerPrefs.GetInt("IsGreen");
        if (GlobalVariable.CardColorIsGreen == 0)
            GlobalVariable.CardPath = "PlayerGreen/p0/";
        else
            GlobalVariable.CardPath = "Player/p0/";

        MjManager pMjMgr = new MjManager();
        // The shared tile table is cleared before initMahjong refills it for the chosen colour;
        // after that, the player manager refreshes its cards.
        MjManager.g_mahjongDatas.Clear();
        pMjMgr.initMahjong(GlobalVariable.CardColorIsGreen == 0);
        m_PlayerMgr.ChangeCardColor();
    }
}
