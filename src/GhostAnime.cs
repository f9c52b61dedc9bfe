/*
 * Plays the reveal of the two up pick cards. The left card flips by shrinking its x scale to 0.01
 * and regrowing it while its sprite changes, then the pair splits apart, holds and fades, and the
 * desktop pick image appears. StartGame must be called first: setData caches children, and Init
 * records start positions and hides the desktop pick. Update then runs one state per frame until
 * statusDone re-enables system events, calls AnimationFinish(1), restores the cards and destroys
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GhostAnime : MonoBehaviour {

	private const int STATUS_ROTATE_BACK = 1;
	private const int STATUS_ROTATE_FRONT = 2;
	private const int STATUS_SPLIT = 3;
	private const int STATUS_UP_SHOW = 4;
	private const int STATUS_UP_MOVE = 5;
	private const int STATUS_DONE = 6;

	/// <summary>
	/// Stays 0, which matches no case in Update, until StartGame sets STATUS_ROTATE_BACK.
	/// </summary>
	private int status;
	
	/// <summary>
	/// At 4 scale units per second, each half of the flip takes about 0.25 s.
	/// </summary>
	private float speedRotate = 4f;
	private const float speedMove = 100f;
	private const float fadeF = 1.5f;
	
	private float showTimeF = showTime;
	
	private const float showTime = 1f;
	
	private float scaleF = 1f;
	
	private GameObject majiangUpL;
	private GameObject majiangUpR;
	
	private GameObject show_text;
	
	private GameObject m_pPick;
	private GameObject m_pCardDeal;
	
	/// <summary>
	/// Screen x of the left card at Init. statusSplist measures how far the card has travelled from
	/// it.
	/// </summary>
	private float posDiffX;
	private Vector3 initUpLeftPos;
	private Vector3 initUpRightPos;
	
	private Vector3 initDowntPos;

	private GameObject m_pDesktop;

	/// <summary>
	/// Both cards start with the image at CardPath + "35". The desktop's "gui/pick" and "CardDeal"
	/// children are cached for the end of the run.
	/// </summary>
	void setData(GameObject pDesktop){
		m_pDesktop = pDesktop;
		majiangUpL = transform.Find("up_left").gameObject;
		majiangUpR = transform.Find("up_right").gameObject;
		ImageUtils.ChangeImageFromFile ( majiangUpL, GlobalVariable.CardPath + "35");
		ImageUtils.ChangeImageFromFile ( majiangUpR, GlobalVariable.CardPath + "35");
		show_text = transform.Find("show_text").gameObject;
		m_pPick = m_pDesktop.transform.Find("gui/pick").gameObject;
		m_pCardDeal = m_pDesktop.transform.Find("CardDeal").gameObject;
	}

	public void StartGame(GameObject pDesktop){
		setData (pDesktop);
		Global.SetSystemEvent (false);
		Init ();
		status = STATUS_ROTATE_BACK;
	}
	/// <summary>
	/// The desktop pick is activated but left transparent, and becomes visible when the cards fade
	/// out.
	/// </summary>
	private void Init(){
		initUpLeftPos = majiangUpL.transform.position;
		initUpRightPos = majiangUpR.transform.position;
		posDiffX = Camera.main.WorldToScreenPoint (majiangUpL.transform.position).x;
		majiangUpL.transform.localScale = new Vector3(scaleF,scaleF,1);
		majiangUpR.transform.localScale = new Vector3(scaleF,scaleF,1);
		m_pPick.SetActive (true);
		m_pPick.transform.GetComponent<CanvasGroup> ().alpha = 0;
		show_text.SetActive (true);
		
		majiangUpL.GetComponentInChildren<CanvasGroup> ().alpha = 1;
	}
	
	/// <summary>
	/// Puts the cards back at their recorded positions and hides them. It also sets status to 0, so
	/// Update stops before Destroy takes effect.
	/// </summary>
	private void Done(){
		majiangUpL.GetComponentInChildren<CanvasGroup> ().alpha = 0;
		majiangUpR.GetComponentInChildren<CanvasGroup> ().alpha = 0;
		show_text.GetComponentInChildren<CanvasGroup> ().alpha = 0;
		majiangUpL.transform.position = initUpLeftPos;
		majiangUpR.transform.position = initUpRightPos;
		
		m_pPick.transform.GetComponent<CanvasGroup> ().alpha = 1;
		status = 0;
	}

	/// <summary>
	/// When the card is edge-on, its sprites are swapped; only m_PickCard1 is checked. x is then
	/// snapped to 0.01, so the front half always starts from the same width.
	/// </summary>
	void statusRotateBack(){
		majiangUpL.transform.localScale -= new Vector3(speedRotate*Time.deltaTime,0,0);
		if(majiangUpL.transform.localScale.x <= 0.01f){
			if (MjManager.m_PickCard1 != null) {
				majiangUpL.GetComponent<Image> ().sprite = MjManager.m_PickCard1.pImage;
				majiangUpR.GetComponent<Image> ().sprite = MjManager.m_PickCard2.pImage;
				m_pPick.GetComponent<Image> ().sprite = MjManager.m_PickCard2.pImage;

			}
			show_text.GetComponent<CanvasGroup> ().alpha = 1;
			majiangUpL.transform.localScale = new Vector3 (0.01f, scaleF, 1); 
			status = STATUS_ROTATE_FRONT;
		}
	}

	/// <summary>
	/// Unlike the back half, the end value is clamped to scaleF. The right card appears and the
	/// text is hidden as the split begins.
	/// </summary>
	void statusRotateFront(){
		majiangUpL.transform.localScale += new Vector3(speedRotate*Time.deltaTime,0,0);
		if(majiangUpL.transform.localScale.x >= scaleF){
			majiangUpL.transform.localScale = new Vector3(scaleF,scaleF,1);
			majiangUpR.GetComponent<CanvasGroup>().alpha = 1;
			show_text.GetComponent<CanvasGroup> ().alpha = 0;
			status = STATUS_SPLIT;
		}
	}

	void statusSplist(){
		majiangUpL.transform.Translate(Vector3.left*Time.deltaTime,Camera.main.transform);
		majiangUpR.transform.Translate(Vector3.right*Time.deltaTime,Camera.main.transform);
		// The split ends once the left card is more than Screen.width/19 pixels left of its Init
		// position.
		if((posDiffX - Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x)>Screen.width/19f){
			status = STATUS_UP_SHOW;
		}
	}

	void statusUpShow(){
		// showTime is 1, so this holds the split cards for about 1 s.
		showTimeF -= showTime*Time.deltaTime;
		if(showTimeF <= 0){
			showTimeF = showTime;
			status = STATUS_UP_MOVE;
		}
	}

	/// <summary>
	/// Both alphas fall at 1.5 per second, and only the right card is tested. From alpha 1 it takes
	/// about 0.6 s to drop below 0.1, and then the desktop pick appears.
	/// </summary>
	void statusUpMove(){
		majiangUpL.GetComponent<CanvasGroup>().alpha -= fadeF*Time.deltaTime;
		majiangUpR.GetComponent<CanvasGroup>().alpha -= fadeF*Time.deltaTime;
		if(majiangUpR.GetComponent<CanvasGroup>().alpha < 0.1f){
			majiangUpL.GetComponent<CanvasGroup>().alpha = 0;
			majiangUpR.GetComponent<CanvasGroup>().alpha = 0;
			m_pPick.GetComponent<CanvasGroup>().alpha = 1;
			status = STATUS_DONE;
		}
	}

	/// <summary>
	/// Shows CardDeal and reports completion before Done resets the cards. The object is then
	/// destroyed.
	/// </summary>
	void statusDone(){
		m_pCardDeal.GetComponent<CanvasGroup> ().alpha = 1;
		Global.SetSystemEvent (true);
		Global.pGlobal.AnimationFinish (1);
		Done ();
		Destroy (gameObject);
	}

	// Update is called once per frame
	void Update () {
		switch(status){
		case STATUS_ROTATE_BACK:
			statusRotateBack();
			break;
		case STATUS_ROTATE_FRONT:
			statusRotateFront();
			break;
		case STATUS_SPLIT:
			statusSplist();
			break;
		case STATUS_UP_SHOW:
			statusUpShow();
			break;
		case STATUS_UP_MOVE:
			statusUpMove();
			break;
		case STATUS_DONE:
			statusDone();
			break;
		}
	}
}
