/*
 * Drives a frame-by-frame reveal of the down pick cards, using an integer state machine stepped by
 * Update, then hands the desktop back. StartEndGame must be called first. It blocks system events,
 * swaps which desktop children are active, and lets Init fill the up and down panels for four
 * seats from MjManager pick cards and TurnJing entries. The states then run in order: a short
 * wait, the up panel held and faded, the left card flipped by shrinking and regrowing its x scale,
 * both cards split apart and faded while their desktop copies appear, and the down panel held and
 * faded. Done restores the desktop, re-enables events, reports AnimationFinish(2) and destroys
 * this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownPickAnime : MonoBehaviour {

	/// <summary>
	/// State codes read by Update. No code in this class sets STATUS_DOWN_DOWN (4), and its case
	/// does nothing, so a normal run goes 1, 2, 3, then 5 through 12.
	/// </summary>
	private const int NULLTIME_SHOW = 1;
	private const int STATUS_UP_LAYER_SHOW = 2;
	private const int STATUS_UP_LAYER_HIDE = 3;

	private const int STATUS_DOWN_DOWN = 4;
	private const int STATUS_DOWN_TURN_BACK = 5;
	private const int STATUS_DOWN_TURN_FRONT = 6;
	private const int STATUS_SPLIT = 7;
	private const int STATUS_DOWN_UP = 8;
	private const int STATUS_DOWN_MOVE_DONE = 9;

	private const int STATUS_DOWN_LAYER_SHOW = 10;
	private const int STATUS_DOWN_LAYER_HIDE = 11;

	private const int STATUS_DONE = 12;

    /// <summary>
    /// The default 0, also written by Done, matches no case in Update, so nothing animates.
    /// SetSatus may preset this field, but StartEndGame keeps only STATUS_DONE and overwrites any
    /// other value with NULLTIME_SHOW.
    /// </summary>
    private int status;
	
	private GameObject down_obj_left;
	private GameObject down_obj_right;
	
	private GameObject up_Panel;
	private GameObject down_Panel;
	/// <summary>
	/// Screen-space x of the left card, taken in Init. statusSplit measures travel from this point.
	/// </summary>
	private Vector3 centerDownCard;
	/// <summary>
	/// World position of the left card before any movement. Done puts both cards back here.
	/// </summary>
	private Vector3 oldCenDownCard;

	/// <summary>
	/// Countdowns that are reset to their full value when they expire, so the up-panel and
	/// down-panel holds each get a fresh 2 seconds from the same field.
	/// </summary>
	private float showTimeF = showTime;
	private float showNullTimeF = showNullTime;

	private const float showTime = 2f;
	private const float showNullTime = 1f;
	private const float speedMove = 100f;
	
	/// <summary>
	/// Scale units per second for the flip. At 4, one half of the flip from x = 1 to 0.01 takes
	/// about 0.25 s.
	/// </summary>
	private float speedRotate = 4f;
	private const float fadeF = 1f;
	
	/// <summary>
	/// Full card scale. Init and the flip states return the cards to this value.
	/// </summary>
	private float scaleF = 1f;
	
	
	private Transform tranDown;
	private Transform tranDownPick;
	private GameObject m_pDesktop;

    /// <summary>
    /// Lets a caller choose the starting state. TrunPick passes 12 (STATUS_DONE) to skip straight
    /// to Done.
    /// </summary>
    public void SetSatus(int iSatus)
    {
        status = iSatus;
    }

	/// <summary>
	/// Hides the desktop's "deskxiajing" child and shows "down_down_pick" while the animation runs.
	/// Done swaps them back.
	/// </summary>
	public void setData(GameObject pDesktop){
		m_pDesktop = pDesktop;
		tranDown = m_pDesktop.transform.Find ("deskxiajing");
		tranDownPick = m_pDesktop.transform.Find ("down_down_pick");
		tranDown.gameObject.SetActive (false);
		tranDownPick.gameObject.SetActive (true);

	}

	/// <summary>
	/// The global flag set here is cleared only in Done. Init runs even for a preset STATUS_DONE,
	/// so Done still finds the objects it has to reset.
	/// </summary>
	public void StartEndGame(GameObject pDesktop){ 
		GlobalVariable.m_bDownPickAnimationStatus = true;

		Global.SetSystemEvent (false);
		setData (pDesktop);
          
		Init ();
		if (status == STATUS_DONE)
			return;

		status = NULLTIME_SHOW;
	}

	/// <summary>
	/// Resets down_pick to full alpha with the image at CardPath + "35", caches this object's
	/// children and records the left card's start positions in world and screen space.
	/// </summary>
	public void Init(){

		tranDownPick.Find ("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 1;
        ImageUtils.ChangeImageFromFile ( tranDownPick.Find ("down_pick").gameObject, GlobalVariable.CardPath + "35");
		down_obj_left = transform.Find("down_mj_left").gameObject;
		down_obj_right = transform.Find("down_mj_right").gameObject;
		up_Panel = transform.Find("up_Panel").gameObject;
		down_Panel = transform.Find("down_Panel").gameObject;
		
		oldCenDownCard = down_obj_left.transform.position;

		centerDownCard = Camera.main.WorldToScreenPoint(down_obj_left.transform.position);
		// The index i names the panel child, but TurnJing.turnJing is indexed by
		// PlayerDirection.ConverPlayer(i), so panel order and data order can differ.
		for (int i=0;i<4;i++){
			int player = PlayerDirection.ConverPlayer (i);
			// Only m_PickCard1 is checked, so when it is set the other three pick cards are
			// expected to be set as well.
			if (MjManager.m_PickCard1 != null) {
				transform.Find ("up_Panel/" + i + "/up_up_left").gameObject.GetComponent<Image> ().sprite = MjManager.m_PickCard1.pImage;
				transform.Find ("up_Panel/" + i + "/up_up_right").gameObject.GetComponent<Image> ().sprite = MjManager.m_PickCard2.pImage;
				transform.Find ("down_Panel/" + i + "/up_up_left").gameObject.GetComponent<Image> ().sprite = MjManager.m_PickDownCard1.pImage;
				transform.Find ("down_Panel/" + i + "/up_up_right").gameObject.GetComponent<Image> ().sprite = MjManager.m_PickDownCard2.pImage;
				transform.Find ("up_Panel/" + i + "/up_up_left_text").gameObject.GetComponent<Text> ().text = "X "+TurnJing.turnJing [player].up;
				transform.Find ("up_Panel/" + i + "/up_up_right_text").gameObject.GetComponent<Text> ().text = "X "+TurnJing.turnJing [player].upVice;
				transform.Find ("down_Panel/" + i + "/up_up_left_text").gameObject.GetComponent<Text> ().text = "X "+TurnJing.turnJing [player].down;
				transform.Find ("down_Panel/" + i + "/up_up_right_text").gameObject.GetComponent<Text> ().text = "X "+TurnJing.turnJing [player].downVice;
				// A true overload flag shows a fixed label. False clears the label, so no text is
				// left over from earlier data.
				if(!TurnJing.turnJing[player].upOverload){
					transform.Find ("up_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = string.Empty;
				}else{
					transform.Find ("up_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";

				}
				if(!TurnJing.turnJing[player].downOverload){
					transform.Find ("down_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = string.Empty;
				}else{
					transform.Find ("down_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
				}
				// A count of 0 clears the label. Otherwise the count is appended, so upBroke = 3
				// gives a label ending in "X3".
				if(TurnJing.turnJing[player].upBroke == 0){
					transform.Find ("up_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = string.Empty;
				}else{
					transform.Find ("up_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X"+TurnJing.turnJing[player].upBroke;
				}
				if(TurnJing.turnJing[player].downBroke == 0){
					transform.Find ("down_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = string.Empty;
				}else{
					transform.Find ("down_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X"+TurnJing.turnJing[player].downBroke;
				}
			}
		}
		// Both cards start at full scale because the flip states change the left card's x scale.
		down_obj_left.transform.localScale = new Vector3 (scaleF, scaleF, 1); 
		down_obj_right.transform.localScale = new Vector3 (scaleF, scaleF, 1); 
        if (Global.pChatView)
            Global.pChatView.SetActive(false);
	}
    
	/// <summary>
	/// Undoes every visual change the states made, putting cards back at oldCenDownCard and hiding
	/// the panels. Setting status to 0 keeps Update from calling Done again before Destroy takes
	/// effect.
	/// </summary>
	public void Done(){
		down_obj_left.transform.position = oldCenDownCard;
		down_obj_right.transform.position = oldCenDownCard;
		up_Panel.GetComponent<CanvasGroup> ().alpha = 0;
		down_Panel.GetComponent<CanvasGroup> ().alpha = 0;
		down_obj_left.GetComponent<CanvasGroup> ().alpha = 0; 
		down_obj_right.GetComponent<CanvasGroup> ().alpha = 0; 
		// SetxiajingPai was hidden in statusUpLayerHide and is shown again here. down_left and
		// down_right, revealed in statusDownUp, are hidden again.
		GameObject SetxiajingPai = m_pDesktop.transform.Find ("deskxiajing/SetxiajingPai").gameObject; 
		SetxiajingPai.GetComponent<CanvasGroup> ().alpha = 1;
		GameObject down_left = m_pDesktop.transform.Find ("deskxiajing/down_left").gameObject;
		down_left.GetComponent<CanvasGroup>().alpha = 0;
		GameObject down_right = m_pDesktop.transform.Find ("deskxiajing/down_right").gameObject;
		down_right.GetComponent<CanvasGroup>().alpha = 0;
		down_obj_left.GetComponent<Image> ().sprite = SetxiajingPai.GetComponent<Image> ().sprite;
		status = 0;
		Global.SetSystemEvent (true); 

		tranDownPick.Find ("pick1").GetComponent<CanvasGroup> ().alpha = 0;
		tranDownPick.Find ("pick2").GetComponent<CanvasGroup> ().alpha = 0;

		tranDown.gameObject.SetActive (true);
		tranDownPick.gameObject.SetActive (false);

		GlobalVariable.m_bDownPickAnimationStatus = false;
		if (Global.pGlobal != null)
			Global.pGlobal.AnimationFinish(2);
		Destroy (gameObject);
	}

	/// <summary>
	/// Subtracts time from the object's CanvasGroup alpha. Once the result is 0.1 or less it snaps
	/// to 0 and returns 0; otherwise it returns 1. Example: with a step of 0.5 × deltaTime, alpha
	/// falls from 1 to 0.1 in about 1.8 s.
	/// </summary>
	private int setAlphaToZero(GameObject obj,float time){
		float alpha = obj.GetComponent<CanvasGroup> ().alpha;
		alpha -= time;
		if (alpha <= 0.1f) {
			alpha = 0;
			obj.GetComponent<CanvasGroup> ().alpha = alpha;
			return 0;
		} else {
			obj.GetComponent<CanvasGroup> ().alpha = alpha;
			return 1;
		}
	}

	/// <summary>
	/// showNullTime is 1, so this counts down by deltaTime and waits about 1 s. It then hides the
	/// optional "liuju" child of Global.pDeskTopView and shows the up panel.
	/// </summary>
	private void nullTimeShow(){
		showNullTimeF -= showNullTime * Time.deltaTime;
		if (showNullTimeF <= 0) {
			Transform lj = Global.pDeskTopView.transform.Find("liuju");
			if (lj!=null)
			{
				lj.gameObject.SetActive(false);
			}
			showNullTimeF = showNullTime;
			status = STATUS_UP_LAYER_SHOW;
			up_Panel.GetComponent<CanvasGroup> ().alpha = 1f;
		}
	}

	/// <summary>
	/// Holds the up panel for showTime (2 s) before fading it.
	/// </summary>
	private void statusUpLayerShow(){
		showTimeF -= Time.deltaTime;
		if(showTimeF <= 0){
			showTimeF = showTime;
			status = STATUS_UP_LAYER_HIDE;
		}
	}

	/// <summary>
	/// Fades the up panel at 0.5 per second. When it is gone, the left card and down_show appear,
	/// while SetxiajingPai and down_pick are hidden, ready for the flip.
	/// </summary>
	private void statusUpLayerHide(){
		int ret = setAlphaToZero (up_Panel, 0.5f*Time.deltaTime);
		if (ret == 0) {
			up_Panel.GetComponent<CanvasGroup>().alpha = 0;
			down_obj_left.GetComponent<CanvasGroup>().alpha = 1;
			
			GameObject SetxiajingPai = m_pDesktop.transform.Find("deskxiajing/SetxiajingPai").gameObject;
			SetxiajingPai.GetComponent<CanvasGroup>().alpha = 0;
			
			status = STATUS_DOWN_TURN_BACK;
			transform.Find("down_show").GetComponent<CanvasGroup>().alpha = 1;
			tranDownPick.Find("down_pick").GetComponent<CanvasGroup>().alpha = 0;
		}
	}

	/// <summary>
	/// First half of the flip. Near zero width the card is edge-on, so the sprite swap is not seen.
	/// The last step can push x below 0.01, even below 0 after a long frame.
	/// </summary>
	private void statusDownTurnBack(){
		down_obj_left.transform.localScale -= new Vector3(speedRotate*Time.deltaTime,0,0);
		if(down_obj_left.transform.localScale.x <= 0.01f){
			if (MjManager.m_PickDownCard1 != null) {
				down_obj_left.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
				down_obj_right.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
			}
			status = STATUS_DOWN_TURN_FRONT;
		}
	}

	/// <summary>
	/// Second half of the flip. x is not clamped, so it may end slightly above scaleF. The right
	/// card is placed exactly on the left one and shown, so the split looks like one card becoming
	/// two.
	/// </summary>
	private void statusDownTrunFront(){
		down_obj_left.transform.localScale += new Vector3(speedRotate*Time.deltaTime,0,0);
		if(down_obj_left.transform.localScale.x >= scaleF){
			down_obj_right.GetComponent<CanvasGroup>().alpha = 1;
			down_obj_right.transform.localScale = new Vector3(scaleF,scaleF,1);
			down_obj_right.transform.position = down_obj_left.transform.position;
			status = STATUS_SPLIT;
		}
	}

	/// <summary>
	/// Each card moves one unit per second along the camera's x axis. The state ends when the left
	/// card is more than Screen.width/19 pixels from its Init position, e.g. about 101 px on a
	/// 1920-wide screen.
	/// </summary>
	private void statusSplit(){
		down_obj_left.transform.Translate(Vector3.left*Time.deltaTime,Camera.main.transform);
		down_obj_right.transform.Translate(Vector3.right*Time.deltaTime,Camera.main.transform);
		if((centerDownCard.x - Camera.main.WorldToScreenPoint(down_obj_left.transform.position).x)>Screen.width/19f){
			Logger.Log("centerDownCard.x="+centerDownCard.x);
			Logger.Log("oldCenDownCard.x="+oldCenDownCard.x);
			status = STATUS_DOWN_UP;
		}
	}

	/// <summary>
	/// Only the right card's result is checked. Both cards start at alpha 1 and lose the same
	/// amount each frame, so they finish together. On finish, the desktop copies and pick1/pick2
	/// become visible, with the down pick sprites if MjManager has them.
	/// </summary>
	private void statusDownUp(){
		setAlphaToZero (down_obj_left, fadeF*Time.deltaTime);
		int ret = setAlphaToZero (down_obj_right, fadeF*Time.deltaTime);
		if (ret == 0) {
			transform.Find("down_show").GetComponent<CanvasGroup>().alpha = 0;
			up_Panel.GetComponent<CanvasGroup> ().alpha = 0;
			down_obj_left.GetComponent<CanvasGroup>().alpha = 0; 
			down_obj_right.GetComponent<CanvasGroup>().alpha = 0;  
			GameObject down_left = m_pDesktop.transform.Find ("deskxiajing/down_left").gameObject;
			down_left.GetComponent<CanvasGroup>().alpha = 1;
			GameObject down_right = m_pDesktop.transform.Find ("deskxiajing/down_right").gameObject;
			down_right.GetComponent<CanvasGroup>().alpha = 1;
			tranDownPick.Find ("pick1").GetComponent<CanvasGroup> ().alpha = 1;
			tranDownPick.Find ("pick2").GetComponent<CanvasGroup> ().alpha = 1;
			if (MjManager.m_PickDownCard1 != null) {
				tranDownPick.Find ("pick1").GetComponent<Image> ().sprite = MjManager.m_PickDownCard1.pImage;
				tranDownPick.Find ("pick2").GetComponent<Image> ().sprite = MjManager.m_PickDownCard2.pImage;

				down_left.GetComponent<Image> ().sprite = MjManager.m_PickDownCard1.pImage;
				down_right.GetComponent<Image> ().sprite = MjManager.m_PickDownCard2.pImage;
			}
			status = STATUS_DOWN_MOVE_DONE;
		}
	}

	/// <summary>
	/// Shows the down panel and holds it for 2 s. The countdown was reset when the up-panel hold
	/// ended.
	/// </summary>
	private void statusDownLayerShow(){
		down_Panel.GetComponent<CanvasGroup>().alpha = 1;
		showTimeF -= Time.deltaTime;
		if(showTimeF <= 0){
			showTimeF = showTime;
			status = STATUS_DOWN_LAYER_HIDE;
		}
	}

	/// <summary>
	/// Same 0.5-per-second fade as the up panel. Done runs on the next frame.
	/// </summary>
	private void statusDownLayerHide(){
		int ret = setAlphaToZero (down_Panel, 0.5f*Time.deltaTime);
		if (ret == 0) {
			down_Panel.GetComponent<CanvasGroup>().alpha = 0;
			status = STATUS_DONE;
		}


	}

	/// <summary>
	/// Runs exactly one state handler per frame. STATUS_DOWN_MOVE_DONE only passes through, costing
	/// one frame.
	/// </summary>
	void Update () {
		switch(status){
		case NULLTIME_SHOW:
			nullTimeShow();
			break;
		case STATUS_UP_LAYER_SHOW:
			statusUpLayerShow();
			break;
		case STATUS_UP_LAYER_HIDE:
			statusUpLayerHide();
			break;
		case STATUS_DOWN_DOWN:
			break;
		case STATUS_DOWN_TURN_BACK:
			statusDownTurnBack();
			break;
		case STATUS_DOWN_TURN_FRONT:
			statusDownTrunFront();
			break;
		case STATUS_SPLIT:
			statusSplit();
			break;
		case STATUS_DOWN_UP:
			statusDownUp();
			break;
		case STATUS_DOWN_MOVE_DONE:
			// Advances without any work, so the down panel appears on the frame after the cards
			// finish fading.
			status = STATUS_DOWN_LAYER_SHOW;
		break;
		case STATUS_DOWN_LAYER_SHOW:
			statusDownLayerShow();
			break;
		case STATUS_DOWN_LAYER_HIDE:
			statusDownLayerHide();
			break;
		case STATUS_DONE:
			Done();
			break;
		}
	}
}
