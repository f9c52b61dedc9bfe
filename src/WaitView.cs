/*
 * Drives the room waiting screen. Init takes the IWeixinData source, finds the four seat slots and
 * the room labels, and wires each button to OnClick or to an inline handler. OnClick routes
 * presses by GameObject name to the notice, share or user-info views. Callers adjust seats and
 * controls through the public setters. Update refreshes the clock every frame and polls seat names
 * and avatars until all four are ready, and ClearPlayerData restarts that polling for a seat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class WaitView : MonoBehaviour
{
	#region Private Variable List
	private GameObject                   m_pObj;
	/// <summary>
	/// Indexed by seat 0 to 3, matching the Player0 to Player3 children.
	/// </summary>
	private PlayerWaitStatus[]           pPlayer = new PlayerWaitStatus[4];
	private GameObject                   m_pRoomNumber;
	private Text                         m_pTimer;
	private GameObject                   m_pJuShu;
	private bool                         bInitFinish;
	private IWeixinData                  m_pIWeixinData;
	private Text				         m_pRoomInfoText;
	private GameObject                   m_pRuleInfoImage;
	private GameResource                 m_pGameResource = new GameResource();
	private GameObject                   m_pCardTypeObj;// 游戏类型
	private GameObject                   m_pDesktopBg;
	#endregion

	public void Init(IWeixinData pIWeixinData)
	{
		m_pIWeixinData = pIWeixinData;

		m_pObj = gameObject;
		m_pDesktopBg = m_pObj.transform.Find("deskBg").gameObject;

		m_pCardTypeObj = m_pObj.transform.Find("bg/0").gameObject;
		// The card-type image comes from GlobalVariable.s_iCreateRoomType through GameResource;
		// UpdateRoomInfo repeats this step.
		ImageUtils.ChangeImageFromFile(m_pCardTypeObj,m_pGameResource.GetCreateRoomType(GlobalVariable.s_iCreateRoomType));

		for(int i = 0;i < 4;i++){
			pPlayer[i] = new PlayerWaitStatus ();

			string fix = "Player" + i;
			pPlayer [i].icon = m_pObj.transform.Find (fix + "/icon").gameObject;
			pPlayer [i].name = m_pObj.transform.Find (fix + "/name").gameObject;
			pPlayer [i].number = m_pObj.transform.Find (fix + "/number").gameObject;
			pPlayer [i].status = m_pObj.transform.Find (fix + "/status").gameObject;
			pPlayer [i].tag    = m_pObj.transform.Find (fix + "/tag").gameObject;
			pPlayer [i].online = m_pObj.transform.Find (fix + "/online").gameObject;
			pPlayer [i].sound = m_pObj.transform.Find (fix + "/sound_audio").gameObject;
			pPlayer [i].sound.SetActive (false);

			pPlayer [i].root = m_pObj.transform.Find (fix).gameObject;
			// Seat slots start hidden until SetPlayerShow reveals them.
			pPlayer [i].root.SetActive(false);

		}

		m_pJuShu       = m_pObj.transform.Find ("jushu").gameObject;
		m_pRoomNumber  = m_pObj.transform.Find ("RoomNumerBg/roomNumber").gameObject;
		m_pTimer       = m_pObj.transform.Find ("timer").gameObject.GetComponent<Text>();
		m_pRoomInfoText = m_pObj.transform.Find ("RulesInfo/Text").gameObject.GetComponent<Text>();
		// Commas become line breaks, giving one rule per line.
		m_pRoomInfoText.text = GlobalVariable.s_sCreateRoomInfoText.Replace(",","\n");

		m_pRuleInfoImage = m_pObj.transform.Find("RulesInfo").gameObject;

		// 添加按钮事件
		List<string> list = new List<string>{"return", "removeRoom", "ButtonWechat", "exitRoom", "Player0", "Player1", "Player2", "Player3"};
		foreach (string value in list)
		{
			// pTemp is declared inside the loop, so each listener captures its own object. For
			// example, Player2 calls OnClick with itself and sRoot "Player2".
			GameObject pTemp = m_pObj.transform.Find (value).gameObject;
			Button pButton = pTemp.GetComponent<Button>();
			pButton.onClick.AddListener(()=>{
				OnClick(pTemp,pTemp.name);
			});
		}

		GameObject pConfig = m_pObj.transform.Find("tip/config").gameObject;
		Button pConfigButton = pConfig.GetComponent<Button>();
		pConfigButton.onClick.AddListener(()=>{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			GameObject configView = Global.LoadView("ConfigView");
			configView.SetActive(true);
		});

		GameObject pChatGame = m_pObj.transform.Find("tip/exit").gameObject;
		Button      pChatButton = pChatGame.GetComponent<Button>();
		pChatButton.onClick.AddListener(()=>{
			// The object at tip/exit is named exit, so OnClick treats it like return; sRoot is
			// empty here.
			OnClick(pChatGame,string.Empty);
		});


		GameObject pPlayTypeOff = m_pObj.transform.Find ("PlayTypeOpenBtn").gameObject;
		Button pPlayOffBtn = pPlayTypeOff.GetComponent<Button> ();
		pPlayOffBtn.onClick.AddListener (() => {

			// Slides the rule panel to x -557 over 0.3 s and hides the open button.
			m_pRuleInfoImage.transform.DOLocalMoveX (-557, 0.3f).SetEase (Ease.InCirc);

			pPlayTypeOff.gameObject.SetActive(false);
		});

		GameObject pPlayTypeOn = m_pRuleInfoImage.transform.Find ("PlayTypeCloseBtn").gameObject;
		Button pPlayOnBtn = pPlayTypeOn.GetComponent<Button> ();
		pPlayOnBtn.onClick.AddListener (() => {

			// The open button reappears only after the slide back to -776 completes.
			m_pRuleInfoImage.transform.DOLocalMoveX (-776, 0.3f).OnComplete(()=>{
				pPlayTypeOff.gameObject.SetActive(true);
			});


		});
		// After the first round, the panel starts parked at -776 with the open button showing;
		// otherwise it keeps its scene position.
		if (GlobalVariable.iCurCount >= 1) {
			
			pPlayTypeOff.gameObject.SetActive (true);//创建房间只需显示打开按钮就行
			m_pRuleInfoImage.transform.localPosition =new Vector3(-776,32.5f,0);
		}

		updateUI();

		updateDekstopBg();
		GameObject pYayaSoundLayer = m_pObj.transform.Find ("YataSoundLayerW").gameObject;
		pYayaSoundLayer.SetActive (YayaFunc.IsYaya);
	}

	public void updateDekstopBg(){
		if(m_pDesktopBg == null){
			return;
		}

		// PlayerPrefs.GetInt returns 0 when the key is absent, so the default is setMenu/bg0; a
		// stored 2 loads setMenu/bg2.
		int iIndex =  PlayerPrefs.GetInt("DesktopBg");
		string sName = string.Format("setMenu/bg{0}",iIndex);

		ImageUtils.ChangeImageFromFile(m_pDesktopBg,sName);
	}

	public void Down(BaseEventData eventData){
		Global.pSoundManager.PlaySound("Sound/btn-click");
	}

	public void OnClick(GameObject obj,string sRoot){
		Global.pSoundManager.PlaySound("Sound/btn-click");
		// Dispatch is by GameObject name. return and exit open the notice with option 2,
		// removeRoom with 1 and exitRoom with 4, each passed as a one-element array through
		// SendMessage.
		if (obj.name == "return" || obj.name=="exit") {
			Global.pNoticeView.SetActive(true);
			object[] param=new object[]{2};
			Global.pNoticeView.SendMessage("Opt",param);
		}else  if (obj.name == "removeRoom"){
			Global.pNoticeView.SetActive(true);
			object[] param=new object[]{1};
			Global.pNoticeView.SendMessage("Opt",param);
		}else  if (obj.name == "exitRoom"){
			Global.pNoticeView.SetActive(true);
			object[] param=new object[]{4};
			Global.pNoticeView.SendMessage("Opt",param);
		}else  if (obj.name == "ButtonWechat"){
			Global.pLoadingView.SetActive(true);
			Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在进行邀请中");
			Global.pShareContext.shareFromWebServerById(ShareTools.ShareIndex_WaitViewFriend,string.Empty);
		}else {
			// Any other name is a seat slot. Its tag text holds the seat number written by Update,
			// and that text must parse as an integer.
			GameObject obPara = obj.transform.Find ("tag").gameObject;
			String text = obPara.GetComponent<Text> ().text;
			Global.pUserInfoMenuView.SetActive (true);
			Global.pUserInfoMenuView.GetComponent<UserInfoView> ().show (Int32.Parse(text),m_pIWeixinData,sRoot);
		}
	}
		
	public void SetWaitStatus(int iPlayer,bool bWaitStatus){
		// Seat numbers outside 0 to 3 are ignored.
		if (iPlayer < 0 || iPlayer > 3) {
			return;
		}
		pPlayer [iPlayer].status.SetActive (bWaitStatus); 
	}

	public void SetOnline(int iPlayer,bool bOnline){
		// The online object is active when the player is not online, so it acts as an offline
		// marker.
		pPlayer [iPlayer].online.SetActive (!bOnline);
	}

	public void SetPlayerShow(int iPlayer,bool bShow){
		if (iPlayer < 0 || iPlayer > 3) {
			return;
		}
		pPlayer [iPlayer].root.SetActive (bShow);
	}

	public void ClearPlayerData(int iPlayer){
		pPlayer [iPlayer].root.SetActive (false);
		pPlayer [iPlayer].bInit = false;
		// Clearing bInitFinish makes Update poll again, so this seat refills once its data
		// arrives.
		bInitFinish = false;
		pPlayer [iPlayer].icon.GetComponent<Image>().sprite = null;
	}

	public void SetRoomNumber(int iRoomNumber){
		Text pTemp = m_pRoomNumber.GetComponent<Text> ();
		pTemp.text = "房间号:" + iRoomNumber;
	}


	public void UpdateCardCount(int iCurCount,int iBaseScore){
		GameObject share = m_pObj.transform.Find ("ButtonWechat").gameObject;
		GameObject tip   = m_pObj.transform.Find ("tip").gameObject;
		GameObject jiesan = m_pObj.transform.Find ("return").gameObject;
		GameObject tuichu = m_pObj.transform.Find ("exitRoom").gameObject;
		GameObject jieshu = m_pObj.transform.Find ("removeRoom").gameObject;
		// A positive count means rounds have begun, so share, return, exitRoom and removeRoom hide
		// and the tip bar shows. At zero, share shows unless the user is a guest, and exitRoom and
		// removeRoom keep what SetWaitRoomOpt chose.
		if (iCurCount > 0) {
			share.SetActive(false);
			tip.SetActive(true);
			jiesan.SetActive(false);
			tuichu.SetActive(false);
			jieshu.SetActive (false);
		}else{
			
			if(GlobalVariable.m_bGuestStatus){
				share.SetActive (false);//游客 分享按钮隐藏
			}else{
				share.SetActive (true);
			}
			tip.SetActive (false);
			jiesan.SetActive (true);
		}
	}


	public void SetWaitRoomOpt(bool bIsBanker){
		GameObject jieshu = m_pObj.transform.Find ("removeRoom").gameObject;
		jieshu.SetActive (false);
		GameObject tuichu = m_pObj.transform.Find ("exitRoom").gameObject;
		tuichu.SetActive (false);
		// Both buttons are hidden first, so exactly one ends up active: removeRoom for the banker,
		// exitRoom otherwise.
		if (bIsBanker) {
			jieshu.SetActive (true);
		} else {
			tuichu.SetActive (true);
		}
	}

	public void UpdateRoomInfo(int iCardType, string sPlay, string sSelName){
		if (m_pRoomInfoText != null) {
			m_pRoomInfoText.text =GlobalVariable.s_sCreateRoomInfoText.Replace(",","\n");
		}

		// 游戏类型
		ImageUtils.ChangeImageFromFile(m_pCardTypeObj,m_pGameResource.GetCreateRoomType(GlobalVariable.s_iCreateRoomType));
	}

	void Update () {
			
		if(m_pObj.activeSelf == false){
			return;
		}

		m_pTimer.text = Global.GetTimer();
		// The clock above updates even after seat data is complete; polling waits for
		// Global.bCanShowWeixinData.
		if(bInitFinish || !Global.bCanShowWeixinData){
			return;
		}

		for(int i = 0;i < 4;i++){
			int iPlayer = PlayerDirection.ConverPlayer(i);
			if(pPlayer[iPlayer].bInit){
				continue;
			}
			WeixinData pData = m_pIWeixinData.GetData(iPlayer);
			if(pData != null){
				pPlayer[iPlayer].name.GetComponent<Text>().text = pData.sName;
				// This seat number is what OnClick later parses when the slot is clicked.
				pPlayer[iPlayer].tag.GetComponent<Text>().text  = iPlayer.ToString();
				// A seat is ready only when loading has finished with an icon or with a confirmed
				// missing icon.
				if(pData.bIsFinish){
					if(pData.icon != null){
						pPlayer[iPlayer].icon.GetComponent<Image>().sprite = pData.icon;
						pPlayer[iPlayer].bInit = true;
					}else{
						if(pData.bIconIsNull){
							pPlayer[iPlayer].bInit = true;
						}
					}
				}
			}
		}
            
		for(int i = 0;i < 4;i++){
			if(!pPlayer[i].bInit){
				return;
			}
		}

		bInitFinish = true;
	}

	public void UpdateIntegral(int iPlayer,int iIntegral){
		Text pTemp = pPlayer [iPlayer].number.GetComponent<Text> ();
		pTemp.text = iIntegral.ToString ();
	}

	public void updateUI(){
		// Two tabs separate the round count from the base score.
		m_pJuShu.GetComponent<Text>().text = GlobalVariable.iMaxCount + "局"  + "\t\t" + "底分" + GlobalVariable.iBaseScore + "分";
	}
		
  
	void OnEnable()
	{
		// 清空游戏界面中使用的道具
		int childCount = transform.Find("props").childCount;
		// Destroy runs at the end of the frame, so the child count and the GetChild indices stay
		// valid through the loop.
		for ( int i = 0; i < childCount; ++i)
		{
			Destroy( transform.Find("props").GetChild(i).gameObject );
		}
	}

}
