/*
 * Drives the main hall screen. Start wires each named child button to OnClick by object name,
 * hides account-only features for guests, loads extra bundle panels for logged-in users and seeds
 * the two-line notice ticker. OnClick maps each button name to opening a view, sending a network
 * request or opening a URL. Each frame, Update opens the notice dialog on Android Escape. For
 * non-guests it also runs the ticker rotation and diamond refresh through updateDia, and it copies
 * avatar, ID and name from the data given to Init until an icon arrives. m_pLotteryLayer links a
 * running lottery view to OptPrize.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using DragonBones;

public class MainRoom : MonoBehaviour
{
	/// <summary>
	/// This is the front notice line; MoveEnd swaps it with objNoticeText1, so the two text objects
	/// trade roles every cycle.
	/// </summary>
	private 	GameObject objNoticeText=null;
    private 	GameObject  objNoticeText1 = null;
    /// <summary>
    /// Index into GlobalVariable.sNotes of the note most recently loaded into a ticker line.
    /// </summary>
    private 	int         CurNote;
    /// <summary>
    /// Tick stamp (100 ns units) of the last ticker move, compared against the current time in
    /// updateDia.
    /// </summary>
    private		long        iLastTimer;
	/// <summary>
	/// Ticker stops read from marker children: the front line scrolls out to pos1's height, the
	/// back line scrolls in to pos2's height, and the line that left is parked at pos3.
	/// </summary>
	private     Vector3     Noticepos1;
    private     Vector3     Noticepos2;
	private     Vector3     Noticepos3;
    /// <summary>
    /// Set while a lottery view opened from OnClick is running; its Run callback clears it, after
    /// which OptPrize does nothing.
    /// </summary>
    private     LotteryLayer m_pLotteryLayer;
    private     IWeixinData  m_pIWeixinData;
    public Image pObjInfoimage;
    public Text pObjNameText;
    private static Dictionary<string, int> fs = null;
	/// <summary>
	/// This flag is static, so once an avatar icon has been applied it stays false for every later
	/// MainRoom instance, and Update then skips all avatar, ID and name refreshes.
	/// </summary>
	public static bool isHasImage = true;
	void Start()
	{
		// These are paths relative to this object, but OnClick receives only the object's own
		// name, so "mainRoomNumber/mainRoomAdd" arrives as "mainRoomAdd".
		List<string> nameList = new List<string>();
		nameList.Add("mainRoomNumber/mainRoomAdd");
		nameList.Add("share");
		nameList.Add("play");
		nameList.Add("mainRoomMsg");
		nameList.Add("mainRoomHelp");
		nameList.Add("mainRoomConfig");
		nameList.Add("mainRoomCreateRoom");
        nameList.Add("mainRoomJoin");
        nameList.Add("mainRoomUserInfo");
        nameList.Add("returnButton");
        nameList.Add("mainRoomUserIcon");
		nameList.Add("mainRoombuy");
		nameList.Add("mainRoominvite");
		nameList.Add("mainRoomleft");
		nameList.Add("mainRoomright");
        nameList.Add("mainRoomleft_back");
        nameList.Add("Activety");
        nameList.Add("task");
         nameList.Add("lottery");
        nameList.Add("mall_btn");
        nameList.Add("mainRoomlearn");
        nameList.Add("moregame");
		// A missing child or Button component throws here, so every listed path must exist in the
		// prefab, even those guest mode hides afterwards.
		foreach (string name in nameList)
		{
			GameObject obj = gameObject.transform.Find(name).gameObject;
			Button btn = obj.GetComponent<Button>();
			// obj is a fresh variable on each iteration, so each listener passes its own button's
			// name.
			btn.onClick.AddListener(() => { OnClick(obj.name); });
		}

		objNoticeText = gameObject.transform.Find("mainRoomNotice/notice/Text").gameObject;
        objNoticeText1 = gameObject.transform.Find("mainRoomNotice/notice/Text1").gameObject;
        Noticepos1 = transform.Find("mainRoomNotice/notice/pos1").localPosition;
        Noticepos2 = transform.Find("mainRoomNotice/notice/pos2").localPosition;
        Noticepos3 = transform.Find("mainRoomNotice/notice/pos3").localPosition;

		// These children are only deactivated, so their listeners stay attached and they could be
		// shown again.
		if (GlobalVariable.m_bGuestStatus)
		{
			gameObject.transform.Find("mainRoomMsg").gameObject.SetActive(false);
			gameObject.transform.Find("mainRoomNumber").gameObject.SetActive(false);
			gameObject.transform.Find("mainRoombuy").gameObject.SetActive(false);
			gameObject.transform.Find("lottery").gameObject.SetActive(false);
            gameObject.transform.Find("mall_btn").gameObject.SetActive(false);
            gameObject.transform.Find("Activety").gameObject.SetActive(false);
            gameObject.transform.Find("task").gameObject.SetActive(false);
            gameObject.transform.Find("share").gameObject.SetActive(false);
            gameObject.transform.Find("play").gameObject.SetActive(false);
            gameObject.transform.Find("mainRoominvite").gameObject.SetActive(false);
            gameObject.transform.Find("mainRoomNotice/mainRoomTrice").gameObject.SetActive(false);
			gameObject.transform.Find("mainRoomNotice").gameObject.SetActive(false);
            gameObject.transform.Find("mainRoomlearn").gameObject.SetActive(false);
            gameObject.transform.Find("moregame").gameObject.SetActive(false);
		}

		if (!GlobalVariable.m_bGuestStatus)
		{
			// The announcement opens only when the stored NotShowActivityView flag is false (it
			// reads as true when unset) and the hot-panel flag is on.
			if(!GlobalVariable.GetPersistentBool("NotShowActivityView", true))
            {
                if(GlobalVariable.m_bHotShowPanel){
                    Camera.main.GetComponent<Global>().LoadViewInCoroutine("hotview_ab", "Announcement", null);
                }
			}

			// The prefab comes from the hotview_ab bundle. The callback clones it under this view
			// at a fixed local position and routes its click through OnClick like the built-in
			// buttons. A null result adds nothing.
			Camera.main.GetComponent<Global>().LoadViewInCoroutine("hotview_ab", "fuliBtn", (GameObject obj) => {
				if(obj != null){
                    GameObject fuliBtn = Instantiate(obj);
					fuliBtn.transform.SetParent(transform);
					fuliBtn.transform.localPosition = new Vector3(574.0f, 154f);
					fuliBtn.transform.localScale = new Vector3(1f, 1f);
					fuliBtn.SetActive(true);
					fuliBtn.GetComponent<Button>().onClick.AddListener(() => { OnClick("fuliBtn"); });
				}
			});
			Camera.main.GetComponent<Global>().LoadViewInCoroutine("hotview_ab", "buttons", (GameObject obj) => {
				if(obj != null){
					GameObject buttonsPanel = Instantiate(obj);
					buttonsPanel.transform.SetParent(transform);
					buttonsPanel.transform.localPosition = new Vector3(-550.0f, -100f);
					buttonsPanel.transform.localScale = new Vector3(1f, 1f);
					buttonsPanel.SetActive(true);
					// Each child of the panel needs a "url" child carrying a Text; children whose
					// text is empty get no listener. url is declared inside the loop, so each
					// listener opens its own address.
					for (int i = 0; i < buttonsPanel.transform.childCount; i++){
						string url = buttonsPanel.transform.GetChild(i).Find("url").GetComponent<Text>().text;
                        if(!string.IsNullOrEmpty(url)){
							buttonsPanel.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() => {
								Application.OpenURL(url);
							});
						}
					}
				}
			});
		}

		// Starts the ticker clock, so the first scroll happens about 4 seconds after Start.
		iLastTimer = System.DateTime.Now.Ticks;
		// With two or more notes the lines show notes 0 and 1 and CurNote is 1. With one note both
		// lines show note 0. With none, the texts keep their prefab content and CurNote stays 0.
		if (GlobalVariable.sNotes.Count != 0)
		{
			objNoticeText.GetComponent<Text>().text = GlobalVariable.sNotes[0];
			if (GlobalVariable.sNotes.Count > 1)
			{
				objNoticeText1.GetComponent<Text>().text = GlobalVariable.sNotes[1];
				CurNote = 1;
			}
			else
			{
				objNoticeText1.GetComponent<Text>().text = GlobalVariable.sNotes[0];
				CurNote = 0;
			}
		}
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{

	}
    public void OnClick(string sName)
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        switch (sName)
        {
        // Destroying any earlier instance, found by the "(Clone)" name Unity gives instantiated
        // objects, before loading keeps a single copy on screen. BindView and ConfigViewEX use the
        // same pattern.
        case "mainRoombuy":
        case "mainRoomAdd":            
            {
				var existingView = GameObject.Find("BuyMenuView(Clone)");
				if(existingView != null){
					GameObject.DestroyImmediate(existingView);
				}
				GameObject obj = Global.LoadView("hall/BuyMenuView");
				obj.SetActive(true);
                break;
            }
		case "mainRoominvite":
			{
				var existingView = GameObject.Find("BindView(Clone)");
				if(existingView != null){
					GameObject.DestroyImmediate(existingView);
				}
				GameObject obj = Global.LoadView("hall/BindView");
				obj.SetActive(true);
				break;
			}
        case "share":
            {
                GameObject obj = Global.LoadView("ShareView");
                obj.SetActive(true);
                obj.GetComponent<ShareLayer>().setShareId(0);
                break;
            }
        case "play":
            {
                // The playback list is requested only when not waiting in a joined room; otherwise
                // an error message is shown and nothing else happens.
                if (GlobalVariable.bInJoinRoom)
                {
                    Global.ShowErrorInfo("等待游戏中不能查看战绩");
                    return;
                }
                Global.pGlobal.getNetOpt().getPlaybackList();
				break;
            }
        case "mainRoomMsg":
            {
				GameObject obj = Global.LoadView("EmailView");
				obj.SetActive(true);
                break;
            }
        case "mainRoomHelp":
            {
                GameObject obj = Global.LoadView("hall/HelpView");
                obj.SetActive(true);
                break;
            }
        case "mainRoomConfig":
            {
				var existingView = GameObject.Find("ConfigViewEX(Clone)");
				if(existingView != null){
					GameObject.DestroyImmediate(existingView);
				}
                GameObject obj = Global.LoadView("ConfigViewEX");
                obj.SetActive(true);
                break;
            }
        case "mainRoomUserInfo":
        case "mainRoomUserIcon":
            {
                // Guests get no profile view.
                if (GlobalVariable.m_bGuestStatus)
                {
                    return;
                }
                GameObject obj = Global.LoadView("PopView/UserMoreInfoView");
                obj.SetActive(true);
                obj.GetComponent<UserMoreInfoView>().InitStart(m_pIWeixinData);
                break;
            }
        case "mainRoomJoin":
        case "mainRoomright":
            {
                // While already in a room, this shows an error message instead of opening the join
                // dialog.
                if (GlobalVariable.bInJoinRoom)
                {
                    Global.ShowErrorInfo("您已经在房间中，不能重复加入房间");
                    return;
                }
				Global.pJoinRoomView.SetActive(true);
                break;
            }
        case "mainRoomCreateRoom":
        case "mainRoomleft":
            {
                GameObject crLayer = Global.LoadView("hall/CR");
                crLayer.SetActive(true);
                break;
            }
        case "returnButton":
        case "mainRoomleft_back":
            {
                // Hides the shared main-room view, then puts the create buttons back in place of
                // the return buttons.
                Global.pMainRoomView.SetActive(false);
                UpdateCreateButton(true);
                break;
            }
        case "Activety":
            {
                GameObject obj = Global.LoadView("ActivityView");
                obj.SetActive(true);
                break;
            }
        case "task":
            {
                GameObject obj = Global.LoadView("TaskView");
                obj.SetActive(true);
                break;
            }
        case "lottery":
            {
                GameObject obj = Global.LoadView("PrizeView");
                // The reference is kept so OptPrize can forward prize replies to it. Run is called
                // before SetActive(true) and registers the callback that clears the reference.
                m_pLotteryLayer = obj.GetComponent<LotteryLayer>();
                m_pLotteryLayer.Run(() => {
                    m_pLotteryLayer = null;
                });
                obj.SetActive(true);
                break;
            }
       case "mall_btn":
            {
                GameObject obj = Global.LoadView("ScoreMall/ScoreMallView");
                obj.SetActive(true);
                obj.GetComponent<ScoreMallView>().InitStart();
                break;
            }
        case "mainRoomlearn":
            {
                GameObject obj = Global.LoadView("GuideLayer");
                obj.SetActive(true);
                obj.GetComponent<GuideLayer>().Run();
                break;
            }
        case "moregame":
            {
                // Opens a fixed external page in the system browser.
                Application.OpenURL("http://www.moregames.example");
                break;
            }
		case "fuliBtn":
			{
                // Reopens the announcement from the same bundle, with no load callback.
                Camera.main.GetComponent<Global>().LoadViewInCoroutine("hotview_ab", "Announcement");
				break;
			}
        }
    }


    public void OptPrize(OperateOptEnum optType, UnSerialize opt, INetCmd pINetCmd)
    {
        // Replies that arrive while no lottery view is running are dropped.
        if (m_pLotteryLayer == null)
        {
            return;
        }
        m_pLotteryLayer.OptPrize(optType, opt, pINetCmd);
    }

    //创建房间和返回按钮切换
    public void UpdateCreateButton(bool bIsCreate)
    {
        // The create buttons show with bIsCreate, the return buttons without it.
        GameObject createRoom = gameObject.transform.Find("mainRoomCreateRoom").gameObject;
        createRoom.SetActive(bIsCreate);
        GameObject leftobj = gameObject.transform.Find("mainRoomleft").gameObject;
        leftobj.SetActive(bIsCreate);

        GameObject returnButtonobj = gameObject.transform.Find("returnButton").gameObject;
        returnButtonobj.SetActive(!bIsCreate);
        GameObject left_backobj = gameObject.transform.Find("mainRoomleft_back").gameObject;
        left_backobj.SetActive(!bIsCreate);
    }

    public void Init(IWeixinData pIWeixinData)
    {
        m_pIWeixinData = pIWeixinData;
    }

    public void OpenPrize(bool bOpen)
    {
        // In guest mode Start hid this button; calling this with true shows it again.
        GameObject lotteryobj = gameObject.transform.Find("lottery").gameObject;
        lotteryobj.SetActive(bOpen);
    }

	private void updateDia()
    {
        
		// Ticks are 100 ns, so 40,000,000 ticks is 4 seconds. Every 4 s the front line slides to
		// pos1's height and the back line to pos2's height, each over 1 s, and MoveEnd finishes
		// the cycle when the front tween completes.
		if (System.DateTime.Now.Ticks - iLastTimer >= 40000000)
		{
			objNoticeText.transform.DOLocalMoveY(Noticepos1.y, 1).OnComplete(() => { MoveEnd(); });
            objNoticeText1.transform.DOLocalMoveY(Noticepos2.y, 1);
			
			// The clock resets when the tweens start, so the 1 s slide counts toward the next 4 s
			// wait.
			iLastTimer = System.DateTime.Now.Ticks;
		}

		// The flag is consumed here, so the diamond label is rewritten once per change rather than
		// every frame.
		if(GlobalVariable.IsUpdateCardCount)
		{
            GlobalVariable.IsUpdateCardCount = false;
            gameObject.transform.Find("mainRoomNumber/mainRoomAmount").GetComponent<Text>().text = GlobalVariable.m_iDiamondCount.ToString();
		}
    }

	private void MoveEnd()
	{
		// The line that just scrolled out is parked at pos3, loaded with the next note and becomes
		// the back line. With 3 notes, Start leaves CurNote at 1; the first cycle loads note 2 and
		// the next loads note 0.
		objNoticeText.transform.localPosition = Noticepos3;
		if (GlobalVariable.sNotes.Count != 0)
		{
			// Wraps to the first note after the last; with a single note CurNote stays 0.
			if(CurNote == GlobalVariable.sNotes.Count-1)
			{
				CurNote =0;
			}
			else
			{
				CurNote++;
			}
			objNoticeText.GetComponent<Text>().text = GlobalVariable.sNotes[CurNote];
		}
		// The swap makes the line that just scrolled in the front line for the next cycle.
		GameObject obj = objNoticeText;
		objNoticeText = objNoticeText1;
        objNoticeText1 = obj;
	}

	void Update()
	{
		// On Android, the Back key opens the shared notice dialog and sends it the hall message
		// id.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
                Global.pNoticeView.SetActive(true);
                Global.pNoticeView.SendMessage("Opt", new object[] { VIEW_MSG._HALL_DAI_KAI.GetHashCode() });
			}
		}

        // Guests skip both the ticker and the diamond count refresh.
        if(GlobalVariable.m_bGuestStatus == false) {
            updateDia();
        }
        
		//头像
        if (!isHasImage)
            return;
        if(m_pIWeixinData == null)
        {
            return;
        }
        // Entry 0 of the player data supplies the avatar, uid and name.
        WeixinData pIWeixinData = m_pIWeixinData.GetData(0);
        if (pIWeixinData == null)
        {
            return;
        }
        // ID and name are rewritten every frame until an icon is present; once it is applied,
        // isHasImage stops later passes.
        if (pIWeixinData.icon != null)
        {
            GameObject obj = gameObject.transform.Find("mainRoomUserInfo").gameObject;
            pObjInfoimage = obj.GetComponent<Image>();
            pObjInfoimage.sprite = pIWeixinData.icon;
            isHasImage = false;
        }
        GameObject objUid = gameObject.transform.Find("mainRoomUserID").gameObject;
        objUid.GetComponent<Text>().text = "ID: " + pIWeixinData.uid;
        GameObject objText = gameObject.transform.Find("mainRoomUserName").gameObject;
        objText.GetComponent<Text>().text = pIWeixinData.sName;
        pObjNameText = objText.GetComponent<Text>();
        pObjNameText.text = pIWeixinData.sName;
    }
}
