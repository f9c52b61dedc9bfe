/*
 * Plays a timed end-of-round reveal on UI objects under this transform, then restores the desk
 * view. StartEndGameGZ resolves the objects, fills four score panels from MjManager and TurnJing,
 * and sets the first state. After that, Update advances the integer status through the phases: a
 * short wait, the up panel, a card flip, a split and fade, then the down, left and right panels in
 * turn. Done puts every object back, clears status to stop the sequence and reports completion
 * through Global. Timers and fades are all driven by Time.deltaTime, so the durations are in
 * seconds whatever the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEndGZ : MonoBehaviour {

    /// <summary>
    /// Phase codes held in status and dispatched by Update; 0 is the idle value, which no case
    /// handles.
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
    private const int STATUS_DOWN_LAYER_SHOW1 = 10;
    private const int STATUS_DOWN_LAYER_HIDE1 = 11;
    private const int STATUS_DOWN_LAYER_SHOW2 = 12;
    private const int STATUS_DOWN_LAYER_HIDE2 = 13;
    private const int STATUS_DOWN_LAYER_SHOW3 = 14;
    private const int STATUS_DOWN_LAYER_HIDE3 = 15;
    private const int STATUS_DONE = 16;

    /// <summary>
    /// Current phase. It stays 0 until StartEndGameGZ runs and goes back to 0 in Done, so Update
    /// does nothing outside a sequence.
    /// </summary>
    private int status = 0;
    /// <summary>
    /// The hold timer showTimeF is reloaded from this value each time a hold expires, so every
    /// panel phase starts with a full hold.
    /// </summary>
    private const float showTime = 2;//显示2秒
    private const float showNullTime = 1;

    /// <summary>
    /// One countdown shared by the up-panel hold and the three down-layer holds; only one of those
    /// phases runs at a time.
    /// </summary>
    private float showTimeF = showTime;
    private float showNullTimeF = showNullTime;
    private const float speedMove = 100;
    /// <summary>
    /// Rate of change of localScale.x per second during the flip. Going from 1 to 0.01 at 4 per
    /// second takes about 0.25 s, and growing back takes about the same.
    /// </summary>
    private float speedRotate = 4;
    /// <summary>
    /// Full card width. Init resets the three front cards to it, and the flip-front phase stops
    /// once each card reaches it.
    /// </summary>
    private float scaleF = 1.0f;

    private GameObject down_obj_left;
    private GameObject down_obj_right;
    private GameObject down_obj_middle;

    /// <summary>
    /// Second layer of cards. They get their own sprites at the flip, appear once the flip
    /// finishes, and are the ones that move during the split.
    /// </summary>
    private GameObject down_obj_fuleft;
    private GameObject down_obj_fumiddle;
    private GameObject down_obj_furight;

    private GameObject up_Panel = null;
    private GameObject down_Panel = null;
    private GameObject right_Panel = null;
    private GameObject left_Panel = null;

    /// <summary>
    /// Screen-space point, in pixels, taken from down_obj_left at Init. The split phase measures
    /// the vertical travel of down_obj_fumiddle from this point's y.
    /// </summary>
    private Vector3 centerDownCard;
    /// <summary>
    /// World positions of the three front cards at Init; Done moves both card layers back onto
    /// them.
    /// </summary>
    private Vector3 oldLeftDownCard;
    private Vector3 oldCenterDownCard;
    private Vector3 oldRightDownCard;

    /// <summary>
    /// tranDown and tranDownPick are swapped in and out: setData shows the pick object and hides
    /// the desk object, and Done reverses that.
    /// </summary>
    private Transform tranDown = null;
    private Transform tranDownPick = null;

    /// <summary>
    /// Alpha lost per second while the six cards fade, so from full alpha the fade lasts about 0.9
    /// s before the snap to zero.
    /// </summary>
    private const float fadeF = 1;

    /// <summary>
    /// Must run before Init, because Init reads tranDownPick. Transform.Find returns null for a
    /// missing child, so a missing object fails on the SetActive calls.
    /// </summary>
    public void setData()
    {
        tranDown = transform.Find("deskxiajing");
        tranDownPick = transform.Find("down_down_pickGZ");

        tranDown.gameObject.SetActive(false);
        tranDownPick.gameObject.SetActive(true);
    }
    /// <summary>
    /// Entry point for the sequence. It raises the global animation flag and turns off system
    /// events, and Done undoes both. Setting status last makes the first phase start on the next
    /// Update.
    /// </summary>
    public void StartEndGameGZ()
    {
        GlobalVariable.m_bDownPickAnimationStatus = true;

        Global.SetSystemEvent(false);

        setData();
        // Init must follow setData; it caches the objects that every later phase and Done use.
        Init();
        status = NULLTIME_SHOW;
    }

    /// <summary>
    /// Resolves and resets the animated objects, and records their start positions for Done. It
    /// also fills the four panels, each holding one child per index 0 to 3.
    /// </summary>
    public void Init()
    {

        // Resets the pick group's alpha to full; statusUpLayerHide later sets it to 0 when the
        // cards take over.
        tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;

        down_obj_left = transform.Find("down_pickGZ/down_mj_left").gameObject;
        down_obj_right = transform.Find("down_pickGZ/down_mj_right").gameObject;
        down_obj_middle = transform.Find("down_pickGZ/down_mj_middle").gameObject;

        down_obj_fuleft = transform.Find("down_pickGZ/down_mj_fuleft").gameObject;
        down_obj_fumiddle = transform.Find("down_pickGZ/down_mj_fumiddle").gameObject;
        down_obj_furight = transform.Find("down_pickGZ/down_mj_furight").gameObject;



        // All six cards start hidden. The front three appear after the up panel fades, and the
        // second three appear after the flip.
        down_obj_middle.GetComponent<CanvasGroup> ().alpha = 0f;
        down_obj_left.GetComponent<CanvasGroup> ().alpha = 0f;
        down_obj_right.GetComponent<CanvasGroup> ().alpha = 0f;

        down_obj_fuleft.GetComponent<CanvasGroup>().alpha = 0f;
        down_obj_fumiddle.GetComponent<CanvasGroup> ().alpha = 0f;
        down_obj_furight.GetComponent<CanvasGroup> ().alpha = 0f;

        up_Panel = transform.Find("down_pickGZ/up_Panel").gameObject;
        down_Panel = transform.Find("down_pickGZ/down_Panel").gameObject;
        right_Panel = transform.Find("down_pickGZ/right_Panel").gameObject;
        left_Panel = transform.Find("down_pickGZ/left_Panel").gameObject;


        // Saved before anything moves, so that Done can undo the split translation.
        oldLeftDownCard = down_obj_left.transform.position;
        oldRightDownCard = down_obj_right.transform.position;
        oldCenterDownCard = down_obj_middle.transform.position;

        // Converted to screen pixels so that the split phase can compare it against Screen.height
        // directly.
        centerDownCard = Camera.main.WorldToScreenPoint (down_obj_left.transform.position);

        for (int i2 = 0; i2 < 4; i2++)
        {
            // The TurnJing entry for child i2 is the one PlayerDirection.ConverPlayer returns, so
            // the child index and the data index can differ.
            int pos = PlayerDirection.ConverPlayer(i2);
			// Only m_PickCard1 is checked for null. When it is null, every panel keeps its
			// previous sprites and texts.
			if(MjManager.m_PickCard1!=null)
			{
	            transform.Find("down_pickGZ/up_Panel/" + i2 + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
	            transform.Find("down_pickGZ/up_Panel/" + i2 + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
	            transform.Find("down_pickGZ/down_Panel/" + i2 + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
	            transform.Find("down_pickGZ/down_Panel/" + i2 + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
	            transform.Find("down_pickGZ/left_Panel/" + i2 + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickLeftCard1.pImage;
	            transform.Find("down_pickGZ/left_Panel/" + i2 + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickLeftCard2.pImage;
	            transform.Find("down_pickGZ/right_Panel/" + i2 + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickRightCard1.pImage;
	            transform.Find("down_pickGZ/right_Panel/" + i2 + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickRightCard2.pImage;
	
	            // Each count is shown as "X " followed by the value, for example "X 3" when the
	            // field holds 3.
	            transform.Find("down_pickGZ/up_Panel/" + i2 + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].up;
	            transform.Find("down_pickGZ/up_Panel/" + i2 + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].upVice;
	            transform.Find("down_pickGZ/down_Panel/" + i2 + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].down;
	            transform.Find("down_pickGZ/down_Panel/" + i2 + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].downVice;
	            transform.Find("down_pickGZ/right_Panel/" + i2 + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].right;
	            transform.Find("down_pickGZ/right_Panel/" + i2 + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].rightVice;
	            transform.Find("down_pickGZ/left_Panel/" + i2 + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].left;
	            transform.Find("down_pickGZ/left_Panel/" + i2 + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[pos].leftVice;
	            // A false overload flag empties the label. A true one shows a fixed label that
	            // does not depend on the value.
	            if (!TurnJing.turnJing[pos].upOverload)
	            {
	                transform.Find("down_pickGZ/up_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/up_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
	            }
	            if (!TurnJing.turnJing[pos].downOverload)
	            {
	                transform.Find("down_pickGZ/down_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/down_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
	            }
	            if (!TurnJing.turnJing[pos].rightOverload)
	            {
	                transform.Find("down_pickGZ/right_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/right_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
	            }
	            if (!TurnJing.turnJing[pos].leftOverload)
	            {
	                transform.Find("down_pickGZ/left_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/left_Panel/" + i2 + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
	            }
	            // A zero count empties the label. Any other value is appended to the label text,
	            // so a value of 2 ends the text with "X2".
	            if (TurnJing.turnJing[pos].upBroke == 0)
	            {
	                transform.Find("down_pickGZ/up_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/up_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[pos].upBroke;
	            }
	            if (TurnJing.turnJing[pos].downBroke == 0)
	            {
	                transform.Find("down_pickGZ/down_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/down_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[pos].downBroke;
	            }
	            if (TurnJing.turnJing[pos].rightBroke == 0)
	            {
	                transform.Find("down_pickGZ/right_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/right_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[pos].rightBroke;
	            }
	            if (TurnJing.turnJing[pos].leftBroke == 0)
	            {
	                transform.Find("down_pickGZ/left_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "";
	            }
	            else
	            {
	                transform.Find("down_pickGZ/left_Panel/" + i2 + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[pos].leftBroke;
	            }
			}
        }
        // Undoes any partial flip left from an earlier run by resetting localScale.x, which the
        // flip phases change, back to full width.
        down_obj_left.transform.localScale = new Vector3(scaleF, scaleF, 1.0f);
        down_obj_right.transform.localScale = new Vector3(scaleF, scaleF, 1.0f);
        down_obj_middle.transform.localScale = new Vector3(scaleF, scaleF, 1.0f);

        // The chat view is hidden during the sequence, and nothing in this class shows it again.
        if (Global.pChatView)
        {
            Global.pChatView.SetActive(false);
        }
    }

    /// <summary>
    /// Final step, reached from the STATUS_DONE case. It restores positions, alphas and sprites,
    /// hands control back to the desk view, then signals completion.
    /// </summary>
    public void Done()
    {
        // Both layers return to the front cards' saved positions, so each second-layer card lands
        // on its matching front card's spot.
        down_obj_left.transform.position = oldLeftDownCard;
        down_obj_right.transform.position = oldRightDownCard;
        down_obj_middle.transform.position = oldCenterDownCard;

        down_obj_fuleft.transform.position = oldLeftDownCard;
        down_obj_furight.transform.position = oldRightDownCard;
        down_obj_fumiddle.transform.position = oldCenterDownCard;

        // All four panels are hidden again, because the next run's phases only ever set one panel
        // visible at a time.
        up_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;
        down_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;
        right_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;
        left_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;

        down_obj_middle.GetComponent<CanvasGroup> ().alpha = 0f;
        down_obj_left.GetComponent<CanvasGroup> ().alpha = 0f;
        down_obj_right.GetComponent<CanvasGroup> ().alpha = 0f;

        down_obj_fuleft.GetComponent<CanvasGroup> ().alpha = 0f;
        down_obj_fumiddle.GetComponent<CanvasGroup> ().alpha = 0f;
        down_obj_furight.GetComponent<CanvasGroup> ().alpha = 0f;

        GameObject tobj = transform.Find ("deskxiajing/SetxiajingPai").gameObject;
        tobj.GetComponent<CanvasGroup> ().alpha = 1f;

        GameObject left_obj = transform.Find ("deskxiajing/down_left").gameObject;
        left_obj.GetComponent<CanvasGroup> ().alpha = 0f;

        GameObject right_obj = transform.Find ("deskxiajing/down_right").gameObject;
        right_obj.GetComponent<CanvasGroup> ().alpha = 0f;

        // The front cards get back the SetxiajingPai sprite, which removes the face images set
        // during the flip.
        down_obj_left.GetComponent<Image>().sprite = tobj.GetComponent<Image>().sprite;
        down_obj_right.GetComponent<Image>().sprite = tobj.GetComponent<Image>().sprite;
        down_obj_middle.GetComponent<Image>().sprite = tobj.GetComponent<Image>().sprite;

        // Resetting status here stops Update from calling Done again on the next frame.
        status = 0;
        transform.Find("down_pickGZ").gameObject.SetActive(false);

        // Matches the SetSystemEvent(false) call in StartEndGameGZ.
        Global.SetSystemEvent(true);

        tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 0.0f;
        tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 0.0f;
        tranDownPick.Find("pick3").GetComponent<CanvasGroup>().alpha = 0.0f;

        tranDown.gameObject.SetActive(true);
        tranDownPick.gameObject.SetActive(false);
        // Cleared only after the view swap, so anything that reads this flag sees the animation as
        // running until its objects are back in place.
        GlobalVariable.m_bDownPickAnimationStatus = false;

		// The notification is skipped when there is no global instance; the objects are still
		// restored.
		if (Global.pGlobal != null) {
			Global.pGlobal.AnimationFinish (2);
		}
    }

    /// <summary>
    /// Lowers a CanvasGroup alpha by the given amount. It returns 1 while the fade is still going
    /// and 0 once alpha reaches 0.1 or less, in which case alpha is snapped to exactly 0. For
    /// example, at alpha 0.12 a step of 0.05 gives 0.07, which becomes 0 and returns 0.
    /// </summary>
    private int setAlphaToZero(GameObject obj, float time)
    {
        float alphaNow = obj.GetComponent<CanvasGroup>().alpha;
        alphaNow -= time;        
        // The 0.1 threshold ends each fade a little early, so the last frames never show a barely
        // visible object.
        if (alphaNow <= 0.1f)
        {
            alphaNow = 0.0f;
            obj.GetComponent<CanvasGroup>().alpha = alphaNow;
            return 0;
        }
        else
        {
            obj.GetComponent<CanvasGroup>().alpha = alphaNow;
            return 1;
        }
    }
    /// <summary>
    /// First phase: a one-second pause before anything is shown.
    /// </summary>
    private void nullTimeShow()
    {
        showNullTimeF -= 1 * Time.deltaTime;
        if (showNullTimeF <= 0)
        {
            // A "liuju" child under the desktop view is hidden if one exists; a missing child is
            // simply skipped.
            Transform hugang = Global.pDeskTopView.transform.Find("liuju");
            if (hugang != null)
            {
                hugang.gameObject.SetActive(false);
            }
            // Reloaded so that the next run waits a full second again.
            showNullTimeF = showNullTime;
            status = STATUS_UP_LAYER_SHOW;
            up_Panel.GetComponent<CanvasGroup>().alpha = 1.0f;
        }
    }
    /// <summary>
    /// Holds the up panel for showTime seconds, then hands over to its fade.
    /// </summary>
    private void statusUpLayerShow()
    {
        showTimeF -= 1 * Time.deltaTime;
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_UP_LAYER_HIDE;
        }
    }
    /// <summary>
    /// Fades the up panel at 0.5 per second, which takes about 1.8 s from full alpha to the 0.1
    /// cutoff. It then shows the front cards and hides the desk's SetxiajingPai object.
    /// </summary>
    private void statusUpLayerHide()
    {
        var result=setAlphaToZero(up_Panel, 0.5f*Time.deltaTime);
        if (result == 0)
        {
            up_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;
            // These cards are now visible and full width, which is the starting point the flip
            // expects.
            down_obj_left.GetComponent<CanvasGroup>().alpha = 1.0f;
            down_obj_middle.GetComponent<CanvasGroup>().alpha = 1.0f;
            down_obj_right.GetComponent<CanvasGroup>().alpha = 1.0f;

            GameObject tobj = transform.Find("deskxiajing/SetxiajingPai").gameObject;
            tobj.GetComponent<CanvasGroup>().alpha = 0f;

            // The state jumps straight to the flip; STATUS_DOWN_DOWN is never entered.
            status = STATUS_DOWN_TURN_BACK;

            transform.Find("down_pickGZ/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
            tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
        }
    }
    /// <summary>
    /// First half of the flip: all three cards narrow together until each is at most 0.01 wide.
    /// </summary>
    private void statusDownTurnBack()
    {
        down_obj_left.transform.localScale = down_obj_left.transform.localScale - new Vector3(speedRotate * Time.deltaTime, 0.0f, 0.0f);
        down_obj_middle.transform.localScale = down_obj_middle.transform.localScale - new Vector3(speedRotate * Time.deltaTime, 0.0f, 0.0f);
        down_obj_right.transform.localScale = down_obj_right.transform.localScale - new Vector3(speedRotate * Time.deltaTime, 0.0f, 0.0f);
        // The nested checks require all three cards to be narrow before the sprites change, so no
        // visible card ever changes its image.
        if (down_obj_left.transform.localScale.x <= 0.01f)
        {
            if (down_obj_middle.transform.localScale.x <= 0.01f)
            {
                if (down_obj_right.transform.localScale.x <= 0.01f)
                {
                    // When m_PickDownCard1 is null, the sprites stay as they were and the flip
                    // still continues.
                    if(MjManager.m_PickDownCard1!=null)
					{
	                    down_obj_left.GetComponent<Image>().sprite = MjManager.m_PickLeftCard1.pImage;
	                    down_obj_fuleft.GetComponent<Image>().sprite = MjManager.m_PickLeftCard2.pImage;
	
	                    down_obj_middle.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
	                    down_obj_fumiddle.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
	
	                    down_obj_right.GetComponent<Image>().sprite = MjManager.m_PickRightCard1.pImage;
	                    down_obj_furight.GetComponent<Image>().sprite = MjManager.m_PickRightCard2.pImage;
					}
                    status = STATUS_DOWN_TURN_FRONT;
                }
            }
        }
    }
    /// <summary>
    /// Second half of the flip: the cards widen back to scaleF and then reveal the second layer.
    /// </summary>
    private void statusDownTrunFront()
    {
        down_obj_left.transform.localScale = down_obj_left.transform.localScale + new Vector3(speedRotate * Time.deltaTime, 0.0f, 0.0f);
        down_obj_middle.transform.localScale = down_obj_middle.transform.localScale + new Vector3(speedRotate * Time.deltaTime, 0.0f, 0.0f);
        down_obj_right.transform.localScale = down_obj_right.transform.localScale + new Vector3(speedRotate * Time.deltaTime, 0.0f, 0.0f);
        // localScale.x can pass scaleF by up to one frame's step. It is left there, and the next
        // Init resets it.
        if (down_obj_left.transform.localScale.x >= scaleF)
        {
            if (down_obj_middle.transform.localScale.x >= scaleF)
            {
                if (down_obj_right.transform.localScale.x >= scaleF)
                {
                    // The second layer sits at the front cards' positions and only now becomes
                    // visible, just before it moves.
                    down_obj_fuleft.GetComponent<CanvasGroup>().alpha = 1.0f;
                    down_obj_fumiddle.GetComponent<CanvasGroup>().alpha = 1.0f;
                    down_obj_furight.GetComponent<CanvasGroup>().alpha = 1.0f;

                    status = STATUS_SPLIT;
                }
            }
        }
    }
    /// <summary>
    /// Moves the second layer downward along the camera's down axis at one world unit per second,
    /// until the middle card has fallen far enough on screen.
    /// </summary>
    private void statusSplit()
    {
        // Passing Camera.main.transform as relativeTo makes the downward direction follow the
        // camera rather than world axes.
        down_obj_fumiddle.transform.Translate(Vector3.down * Time.deltaTime, Camera.main.transform);
        down_obj_fuleft.transform.Translate(Vector3.down * Time.deltaTime, Camera.main.transform);
        down_obj_furight.transform.Translate(Vector3.down * Time.deltaTime, Camera.main.transform);
        // Screen y grows upward, so this difference grows as the card moves down. The phase ends
        // once it passes one sixth of the screen height; on a 1080-pixel screen that is 180
        // pixels.
        float yF = centerDownCard.y - Camera.main.WorldToScreenPoint(down_obj_fumiddle.transform.position).y;
        if (yF > (Screen.height / 6f))
        {
            status = STATUS_DOWN_UP;
        }
    }
    /// <summary>
    /// Fades all six cards at fadeF per second. Both layers entered this phase at full alpha, so
    /// all six reach the cutoff on the same frame.
    /// </summary>
    private void statusDownUp()
    {
        setAlphaToZero(down_obj_left, fadeF * Time.deltaTime);
        setAlphaToZero(down_obj_middle, fadeF * Time.deltaTime);
        setAlphaToZero(down_obj_fumiddle, fadeF * Time.deltaTime);
        setAlphaToZero(down_obj_fuleft, fadeF * Time.deltaTime);
        setAlphaToZero(down_obj_right, fadeF * Time.deltaTime);
        // Only the last result is checked. The other five fade at the same rate from the same
        // alpha, so they hit zero on the same frame.
        var result=setAlphaToZero(down_obj_furight, fadeF * Time.deltaTime);

        // Once the cards are gone, the desk's down_left and down_right objects and the three pick
        // slots are shown in their place.
        if (result == 0)
        {
            transform.Find("down_pickGZ/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;

            up_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;

            down_obj_left.GetComponent<CanvasGroup>().alpha = 0.0f;
            down_obj_right.GetComponent<CanvasGroup>().alpha = 0.0f;
            down_obj_middle.GetComponent<CanvasGroup>().alpha = 0.0f;

            down_obj_fumiddle.GetComponent<CanvasGroup>().alpha = 0.0f;
            down_obj_fuleft.GetComponent<CanvasGroup>().alpha = 0.0f;
            down_obj_furight.GetComponent<CanvasGroup>().alpha = 0.0f;

            // down_left is given m_PickDownCard1's image and down_right is given m_PickDownCard2's
            // image, as set further down in this block.
            GameObject left_obj = transform.Find("deskxiajing/down_left").gameObject;
			
            left_obj.GetComponent<CanvasGroup>().alpha = 1.0f;

            GameObject right_obj = transform.Find("deskxiajing/down_right").gameObject;
            right_obj.GetComponent<CanvasGroup>().alpha = 1.0f;

            tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 1.0f;
            tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 1.0f;
            tranDownPick.Find("pick3").GetComponent<CanvasGroup>().alpha = 1.0f;
            // With no card data, the pick slots and desk objects are shown with whatever sprites
            // they already had.
            if(MjManager.m_PickDownCard1!=null)
			{
	            tranDownPick.Find("pick1").GetComponent<Image>().sprite = MjManager.m_PickLeftCard1.pImage;
	            tranDownPick.Find("pick2").GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
	            tranDownPick.Find("pick3").GetComponent<Image>().sprite = MjManager.m_PickRightCard1.pImage;
	
	            left_obj.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
	            right_obj.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
			}

            // STATUS_DOWN_MOVE_DONE only passes on to the first down layer in Update, which adds a
            // single frame between the two.
            status = STATUS_DOWN_MOVE_DONE;
        }
    }
    /// <summary>
    /// The three layer phases follow the same pattern: show a panel, hold it for showTime, then
    /// fade it at 0.5 per second.
    /// </summary>
    private void statusDownLayerShow1()
    {
        // Alpha is set on every frame of the hold, not once. That has the same effect, because
        // nothing else changes it in this phase.
        down_Panel.GetComponent<CanvasGroup>().alpha = 1.0f;
        showTimeF -= 1 * Time.deltaTime;
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE1;
        }
    }
    private void statusDownLayerHide1()
    {
        // Once down_Panel's fade finishes, the left panel follows, then the right one.
        var result=setAlphaToZero(down_Panel, 0.5f * Time.deltaTime);
        if (result == 0)
        {
            down_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;
            status = STATUS_DOWN_LAYER_SHOW2;
        }
    }
    /// <summary>
    /// Same hold as the first layer, applied to left_Panel.
    /// </summary>
    private void statusDownLayerShow2()
    {
        left_Panel.GetComponent<CanvasGroup>().alpha = 1.0f;
        showTimeF -= 1 * Time.deltaTime;
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE2;
        }
    }
    private void statusDownLayerHide2()
    {
        var result=setAlphaToZero(left_Panel, 0.5f * Time.deltaTime);
        if (result == 0)
        {
            left_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;
            status = STATUS_DOWN_LAYER_SHOW3;
        }
    }
    /// <summary>
    /// Same hold as the first layer, applied to right_Panel.
    /// </summary>
    private void statusDownLayerShow3()
    {
        right_Panel.GetComponent<CanvasGroup>().alpha = 1.0f;
        showTimeF -= 1 * Time.deltaTime;
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE3;
        }
    }
    /// <summary>
    /// The last fade. When it completes, the sequence moves to STATUS_DONE, and Done runs on the
    /// next frame.
    /// </summary>
    private void statusDownLayerHide3()
    {
        var result=(setAlphaToZero(right_Panel, 0.5f * Time.deltaTime));
        if (result == 0)
        {
            right_Panel.GetComponent<CanvasGroup>().alpha = 0.0f;
            status = STATUS_DONE;
        }
    }
    /// <summary>
    /// Runs one phase step per frame. Each step either changes status itself or leaves it unchanged
    /// to repeat on the next frame.
    /// </summary>
    void Update()
    {
        switch (status)
        {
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
            // This state has no work and moves on at once.
            case STATUS_DOWN_MOVE_DONE:
                status = STATUS_DOWN_LAYER_SHOW1;
                break;
            case STATUS_DOWN_LAYER_SHOW1:
                statusDownLayerShow1();
                break;
            case STATUS_DOWN_LAYER_HIDE1:
                statusDownLayerHide1();
                break;
            case STATUS_DOWN_LAYER_SHOW2:
                statusDownLayerShow2();
                break;
            case STATUS_DOWN_LAYER_HIDE2:
                statusDownLayerHide2();
                break;
            case STATUS_DOWN_LAYER_SHOW3:
                statusDownLayerShow3();
                break;
            case STATUS_DOWN_LAYER_HIDE3:
                statusDownLayerHide3();
                break;
            // Done sets status back to 0, so this case runs only once per sequence.
            case STATUS_DONE:
                Done();
                break;
            default:
                break;
        }
    }
}
