/*
 * Plays a tile flip-and-reveal start animation as a per-frame state machine. StartGameTYSG calls
 * setData to look up and reset the child objects, blocks the global click events, then Init
 * records start positions and sets status to STATUS_ROTATE_BACK. From then on Update runs one step
 * method per frame, chosen by status, and each step moves status forward once its scale, distance,
 * timer or alpha condition is met. statusDone hides the panel, and Done restores positions, sets
 * status back to 0, unblocks clicks and reports AnimationFinish(1) to Global.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UECommon;

public class GameStartTYSG : MonoBehaviour   //天元神鬼开始动画
{
	/// <summary>
	/// States run in this numeric order; status 0 means idle, and Update ignores it and any other
	/// value.
	/// </summary>
	private const int STATUS_ROTATE_BACK=1;
	private const int STATUS_ROTATE_FRONT=2;
	private const int STATUS_SPLIT=3;
	private const int STATUS_UP_SHOW=4;
	private const int STATUS_UP_MOVE=5;
	private const int STATUS_UP_MOVE_DONE=6;
	private const int STATUS_DOWN_MOVE=7;
	private const int STATUS_DONE=8;

	private int status=0;

	private GameObject majiangUpL;
	private GameObject majiangUpR;
	private GameObject majingDown;
	private GameObject show_text;
	private GameObject show_text_down;
	private GameObject show_tysg_text;
	private GameObject m_pPickUp1;
	private GameObject m_pPickUp2;
	private GameObject m_pPickDown;

	private Transform tranDownTYSG ;
	private Transform tranDown;

	private const float speedMove = 100;
	/// <summary>
	/// Scale units per second for the flip: at 4, the x scale falls from 1 to 0.01 in about 0.25 s
	/// and grows back in about the same time.
	/// </summary>
	private float speedRotate = 4;
	private float scaleF = 1;
	/// <summary>
	/// Screen x of the left tile, taken in Init; the split ends once the tile is left of it by more
	/// than Screen.width / 19, about 101 pixels on a 1920-wide screen.
	/// </summary>
	private float posDiffX;
	private const float fadeF=1.5f;
	private const float showTime=1.0f;
	/// <summary>
	/// Countdown for STATUS_UP_SHOW; it is reset to showTime when it runs out, so a later run also
	/// waits one second.
	/// </summary>
	private float showTimeF=showTime;

	private Vector3 initUpLeftPos;
	private Vector3 initUpRightPos;
	private Vector3 initDowntPos;

	//设置数据
	public void setData() {
		// A missing path makes Find return null and the following access throw; Init reads these
		// fields, so this must run first.
		tranDown = transform.Find("deskxiajing");
		tranDownTYSG = transform.Find("deskxiajingTYSG");
		tranDown.gameObject.SetActive (false);
		tranDownTYSG.gameObject.SetActive (true);

		majiangUpL = transform.Find("up_pickTYSG/up_left").gameObject;
		majiangUpR = transform.Find("up_pickTYSG/up_right").gameObject;
		majingDown = transform.Find ("up_pickTYSG/down_left").gameObject;
		// The three tiles and the lower pick target are all reset to the same card image file.
		ImageUtils.ChangeImageFromFile(majiangUpL, GlobalVariable.CardPath + "35");
		ImageUtils.ChangeImageFromFile(majiangUpR, GlobalVariable.CardPath + "35");
		ImageUtils.ChangeImageFromFile(majingDown, GlobalVariable.CardPath + "35");
		show_text = transform.Find("up_pickTYSG/show_text").gameObject;
		show_tysg_text = transform.Find("up_pickTYSG/show_down_text").gameObject;

		m_pPickUp1 = transform.Find("pick/pick1").gameObject;
		m_pPickUp2 = transform.Find("pick/pick2").gameObject;
		m_pPickDown = transform.Find("deskxiajingTYSG/SetxiajingPai").gameObject;

		ImageUtils.ChangeImageFromFile(m_pPickDown, GlobalVariable.CardPath + "35");
	}

	public void StartGameTYSG()
	{
		setData ();
		Global.SetSystemEvent(false);//禁止通用的点击事件
		Init();
	}

	void Init() {
		status = 0;
		initUpLeftPos = majiangUpL.transform.position;
		initUpRightPos = majiangUpR.transform.position;
		initDowntPos = majingDown.transform.position;

		posDiffX = Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x;

		majiangUpL.transform.localScale = new Vector3 (scaleF, scaleF, 1);
		majiangUpR.transform.localScale = new Vector3 (scaleF, scaleF, 1);
		majingDown.transform.localScale = new Vector3 (scaleF, scaleF, 1);
		majiangUpL.GetComponent<Image>().sprite=majingDown.GetComponent<Image>().sprite;
		m_pPickUp1.transform.GetComponent<CanvasGroup>().alpha=0;
		m_pPickUp2.transform.GetComponent<CanvasGroup>().alpha=0;
		m_pPickDown.transform.GetComponent<CanvasGroup>().alpha = 0;

		status = STATUS_ROTATE_BACK;
		show_text.SetActive(true);
		majiangUpL.GetComponentInChildren<CanvasGroup>().alpha=1;

	}

	/// <summary>
	/// Final reset: hides every tile and text, restores the saved positions and reactivates the
	/// pick targets; status 0 stops Update from running further steps.
	/// </summary>
	void Done() {
		majiangUpL.GetComponentInChildren<CanvasGroup>().alpha=0;
		majiangUpR.GetComponentInChildren<CanvasGroup>().alpha=0;
		majingDown.GetComponentInChildren<CanvasGroup>().alpha=0;
		show_text.GetComponentInChildren<CanvasGroup>().alpha=0;
		show_tysg_text.GetComponentInChildren<CanvasGroup>().alpha=0;

		majiangUpL.transform.position=initUpLeftPos;
		majiangUpR.transform.position=initUpRightPos;
		majingDown.transform.position=initDowntPos;
		m_pPickUp1.SetActive(true);
		m_pPickUp2.SetActive(true);
		m_pPickDown.SetActive(true);
		status = 0;
		Global.SetSystemEvent(true);
		Global.pGlobal.AnimationFinish(1);
	}

	void statusRotateBack() {
		// Shrinking the x scale makes the left tile look like it is turning edge-on.
		majiangUpL.transform.localScale -= new Vector3(speedRotate * Time.deltaTime, 0);
		if (majiangUpL.transform.localScale.x <= 0.01f) {
			// Only m_PickCard1 is null-checked, yet m_PickCard2 is read here as well.
			if(MjManager.m_PickCard1 != null)
			{
				// The face is swapped while the tile is edge-on, so the second half of the turn
				// shows the picked cards; with no pick card the old sprite stays.
				majiangUpL.GetComponent<Image>().sprite=MjManager.m_PickCard1.pImage;
				majiangUpR.GetComponent<Image>().sprite=MjManager.m_PickCard2.pImage;
			}
			show_text.GetComponent<CanvasGroup>().alpha=1;
			// Clamped to 0.01 so the turn back always starts from the same width, even when a long
			// frame overshoots.
			majiangUpL.transform.localScale = new Vector3 (0.01f, scaleF, 1);
			status = STATUS_ROTATE_FRONT;
		}
	}

	void statusRotateFront() {
		majiangUpL.transform.localScale += new Vector3(speedRotate * Time.deltaTime, 0);
		if (majiangUpL.transform.localScale.x >= scaleF) {
			majiangUpL.transform.localScale = new Vector3 (scaleF, scaleF, 1);
			majiangUpR.GetComponent<CanvasGroup>().alpha=1;
			show_text.GetComponent<CanvasGroup>().alpha=0;
			status = STATUS_SPLIT;
		}
	}

	void statusSplist() {
		// Both tiles move apart one world unit per second along the camera's left and right axes.
		majiangUpL.transform.Translate (Vector3.left * Time.deltaTime, Camera.main.transform);
		majiangUpR.transform.Translate (Vector3.right * Time.deltaTime, Camera.main.transform);
		if (posDiffX - Camera.main.WorldToScreenPoint (majiangUpL.transform.position).x > Screen.width / 19f) {
			status = STATUS_UP_SHOW;
		}
	}

	void statusUpShow()  {
		showTimeF -= 1f*Time.deltaTime;
		if (showTimeF <= 0) {
			showTimeF = showTime;
			status = STATUS_UP_MOVE;
		}
	}

	void statusUpMove() {
		// Both tiles fade at 1.5 per second but only the right one is tested; from alpha 1 it
		// drops under 0.1 after about 0.6 s, and both are then set to 0.
		majiangUpL.GetComponent<CanvasGroup>().alpha-=fadeF*Time.deltaTime;
		majiangUpR.GetComponent<CanvasGroup>().alpha-=fadeF*Time.deltaTime;
		if (majiangUpR.GetComponent<CanvasGroup>().alpha<0.1f){
			majiangUpL.GetComponent<CanvasGroup>().alpha=0;
			majiangUpR.GetComponent<CanvasGroup>().alpha=0;
			GameObject pPick1 = transform.Find("pick/pick1").gameObject;
			GameObject pPick2 = transform.Find("pick/pick2").gameObject;
			
			pPick1.SetActive(true);
			pPick2.SetActive(true);
			pPick1.GetComponent<CanvasGroup>().alpha=1;
			pPick2.GetComponent<CanvasGroup>().alpha=1;
			transform.Find("pick/pick1/Image").GetComponent<CanvasGroup>().alpha=1;
			transform.Find("pick/pick2/Image").GetComponent<CanvasGroup>().alpha=1;
			status = STATUS_UP_MOVE_DONE;
		}
	}

	void statusUpMoveDone() {
		show_text.GetComponent<CanvasGroup>().alpha=0;
		show_tysg_text.GetComponent<CanvasGroup>().alpha=1;
		majingDown.GetComponent<CanvasGroup>().alpha=1;
		status = STATUS_DOWN_MOVE;
	}

	void statusDownMove() {
		// Same 1.5-per-second fade as the upper tiles; when it ends, the lower pick target becomes
		// visible.
		majingDown.GetComponent<CanvasGroup>().alpha-=fadeF*Time.deltaTime;
		if (majingDown.GetComponent<CanvasGroup>().alpha<0.1f){
			majingDown.GetComponent<CanvasGroup>().alpha=0;
			show_tysg_text.GetComponent<CanvasGroup>().alpha=0;
			m_pPickDown.GetComponent<CanvasGroup>().alpha=1;
			status = STATUS_DONE;
		}
	}

	void statusDone() {
		GameObject pDown = transform.Find("up_pickTYSG").gameObject;
		pDown.SetActive(false);
		if(Global.pDeskTopView!=null)
		{
			GameObject pCardDealTemp=Global.pDeskTopView.transform.Find("CardDeal").gameObject;
			pCardDealTemp.GetComponent<CanvasGroup>().alpha = 1;
		}
		Done();
	}
	
	// Update is called once per frame
	void Update () {
		switch(status)
		{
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
		case STATUS_UP_MOVE_DONE:
			statusUpMoveDone();
			break;
		case STATUS_DOWN_MOVE:
			statusDownMove();
			break;
		case STATUS_DONE:
			statusDone();
			break;
		}
	}
}
