/*
 * Shows the end-of-session results for four seats. ShowResult stores the close callback and calls
 * Init, which finds each seat's child objects and wires the back and share buttons. ShowResult
 * then reads the scores from an UnSerialize stream in a fixed order. Afterwards, Update polls the
 * IWeixinData source each frame to fill in names, IDs and avatars until every seat is ready. Init
 * must run before Update does any work, because m_pObj and the seat views are only assigned there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ResultCountView : MonoBehaviour
{
	public delegate void ResultClose ();
	private bool bInitFinish;
	private GameObject       m_pObj;
	/// <summary>
	/// One view per seat, indexed 0 to 3 after the Player0 to Player3 children, each holding 16
	/// score rows.
	/// </summary>
	private ResultView[]     m_pResultView 	= new ResultView[4];
	protected Text	roomnum;
	protected Text	time;
	protected Text 	version;
	IWeixinData              m_pIWeixinData;
	ResultClose              m_pResultClose;
	void Init()
	{
		m_pObj = gameObject;

		for(int i = 0;i < 4;i++){

			string fix = "Player" + i + "/";

			m_pResultView[i] = new ResultView ();

			m_pResultView[i].icon = m_pObj.transform.Find( fix + "icon").gameObject;
			m_pResultView[i].name = m_pObj.transform.Find( fix + "name").gameObject;
			m_pResultView[i].id   = m_pObj.transform.Find( fix + "ID").gameObject;
			m_pResultView[i].home = m_pObj.transform.Find( fix + "home").gameObject;
			m_pResultView[i].all  = m_pObj.transform.Find( fix + "all_score_number").gameObject;
			m_pResultView[i].allPng  = m_pObj.transform.Find( fix + "all_score_title").gameObject;
			m_pResultView[i].yinjia = m_pObj.transform.Find( fix + "win").gameObject; 
			m_pResultView[i].paoshou = m_pObj.transform.Find( fix + "achievement").gameObject; 
			m_pResultView[i].scroll = m_pObj.transform.Find( fix + "scroll").gameObject; 

			for(int j = 0; j < 16; j++)
			{
				// Child names run 1 to 16 and list indices run 0 to 15, so m_pResult[j] is the row
				// named j + 1.
				string text = fix + "scroll/Viewport/Content/" + (j + 1);
				m_pResultView[i].m_pResult.Add(m_pObj.transform.Find(text).gameObject);
			}
		}

		GameObject back = m_pObj.transform.Find("back").gameObject;
		Button back_button = back.GetComponent<Button>();
		back_button.onClick.AddListener(()=>{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Global.pMainRoomView.SetActive(true);
			GlobalVariable.iCurCount = 0;
			// Destroy takes effect at the end of the frame, so the callback on the next line still
			// runs on this instance.
			Destroy(m_pObj);
			m_pResultClose();
		});

		GameObject share = m_pObj.transform.Find("btnShare").gameObject;
		Button share_button = share.GetComponent<Button>();
		share_button.onClick.AddListener(()=>{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Global.pShareContext.shareAtAllResult();
		});

		roomnum = m_pObj.transform.Find("fanghao").GetComponent<Text>();
		version = m_pObj.transform.Find("banbenhao").GetComponent<Text>();
		time    = m_pObj.transform.Find("shijian").GetComponent<Text>();

		roomnum.text = "房号:" + GlobalVariable.m_iRoomNumber;
		version.text = "版本号:" + GlobalVariable.version;
		time.text = string.Format("{0:MM-dd HH:mm:ss}",System.DateTime.Now);
	}

	void Update(){
		if(!m_pObj.activeSelf || bInitFinish){
			return;
		}

		for(int i = 0;i < 4;i++){
			// The seat view is indexed by i, but the data lookup uses the converted player index.
			int iPlayer = PlayerDirection.ConverPlayer(i);
			if(m_pResultView[i].bInit){
				continue;
			}
			WeixinData pData = m_pIWeixinData.GetData(iPlayer);
			if(pData != null){
				m_pResultView[i].name.GetComponent<Text>().text = pData.sName;
				m_pResultView[i].id.GetComponent<Text>().text = "ID:" + pData.uid;
				// A seat is ready only when loading has finished with an icon or with a confirmed
				// missing icon; a finished load with neither keeps it polling.
				if(pData.bIsFinish){
					if(pData.icon != null){
						m_pResultView[i].icon.GetComponent<Image>().sprite = pData.icon;
						m_pResultView[i].bInit = true;
					}else{
						if(pData.bIconIsNull){
							m_pResultView[i].bInit = true;
						}
					}
				}
			}
		}

		// If any seat is not ready, bInitFinish stays false and the next frame tries again.
		for(int i = 0;i < 4;i++){
			if(!m_pResultView[i].bInit){
				return;
			}
		}

		bInitFinish = true;
	}


	public void ShowResult (UnSerialize ar, IWeixinData pIWeixinData, ResultClose func)
	{	
		m_pResultClose = func;
		Init();
		bInitFinish = false;
		m_pIWeixinData = pIWeixinData;
		// This bool is read first so the reads that follow start at the round count.
		bool bLiuJu = ar.getBool ();
		for(int i = 0;i < 4;i++){
			m_pResultView[i].home.SetActive(false);
			m_pResultView[i].yinjia.SetActive(false);
			m_pResultView[i].paoshou.SetActive(false);
		}
			

		int iTotal = ar.getInt();
		for(int i = 0;i < 4;i++){
			// More than 8 rounds gives a content height of 510, otherwise 570; for example, 12
			// rounds gives 510.
			if(iTotal > 8){
				m_pResultView[i].scroll.transform.GetComponent<ScrollRect>().content.sizeDelta = new Vector2(0,510);
			}else{
				m_pResultView[i].scroll.transform.GetComponent<ScrollRect>().content.sizeDelta = new Vector2(0,570);
			}
		}

		m_pResultView[0].home.SetActive(true);

		for(int i = 0;i < 4;i++){

			// Per seat, the stream holds a total score, a round count n and then n round scores.
			// For example, -5, 3, 10, -20, 5 shows -5, swaps the title image for the negative
			// total, fills rows 1 to 3 and hides rows 4 to 16. n must not exceed the 16 rows.
			m_pResultView[i].bInit = false;
			int iItem  = ar.getInt ();
			m_pResultView[i].all.GetComponent<Text>().text = iItem.ToString();
			if(iItem < 0){
				ImageUtils.ChangeImageFromFile(m_pResultView[i].allPng,"text/zongchengji2");
			}
			iTotal = ar.getInt ();
			for(int j = 0;j < iTotal;j++){
				int iTemp = ar.getInt ();
				GameObject pTemp = (GameObject)m_pResultView[i].m_pResult[j];
				pTemp.SetActive(true);
				Transform pTrans = pTemp.transform.Find("Text_1");
				pTrans.gameObject.GetComponent<Text>().text = iTemp.ToString() + "分";
			}

			for(int j = iTotal;j < 16;j++){
				GameObject pTemp = (GameObject)m_pResultView[i].m_pResult[j];
				pTemp.SetActive(false);
			}
		}
		// iTotal still holds the last seat's round count here, so the touch object shows when that
		// count is 8 or less.
		if(8 >= iTotal){
			m_pObj.transform.Find("touch").gameObject.SetActive(true);
		}else{
			m_pObj.transform.Find("touch").gameObject.SetActive(false);
		}
			

		// Two lists follow, each a count and then seat indices 0 to 3. The first list turns on win
		// markers, the second achievement markers.
		iTotal  = ar.getInt ();
		for(int i = 0;i < iTotal;i++){
			int pPlayer = ar.getInt ();
			m_pResultView[pPlayer].yinjia.SetActive(true);
		}
		iTotal  = ar.getInt ();
		for(int i = 0;i < iTotal;i++){
			int pPlayer = ar.getInt ();
			m_pResultView[pPlayer].paoshou.SetActive(true);
		}
	}
}
