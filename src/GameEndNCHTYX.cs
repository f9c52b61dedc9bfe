using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a one-shot card-reveal animation as a frame-driven state machine. StartEndGameHTYX prepares
/// the views and sets status to 1. Update then calls one handler per frame, and each handler moves
/// status forward when its step ends, in the order 1, 2, 3, 5, 6, 7, 8, 9, 10, 11, 12. Done
/// restores the views and sets status to 0, where Update does nothing.
/// </summary>
public class GameEndNCHTYX : MonoBehaviour
{
    /// <summary>
    /// Status codes dispatched by Update. Status 0, which is the field's default and is set by
    /// Done, falls into the default case, so the component is idle until StartEndGameHTYX runs.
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
    /// Both values are durations in seconds, because the countdowns subtract Time.deltaTime.
    /// showNullTime is the delay before the up panel appears, and showTime is how long each panel
    /// stays fully visible.
    /// </summary>
    private const float showTime = 2.0f;
    private const float showNullTime = 1f;

    private const float speedMove = 100f;

    /// <summary>
    /// This is alpha removed per second. Starting from alpha 1, setAlphaToZero reaches its 0.1 snap
    /// point after about 0.9 s.
    /// </summary>
    private const float fadeF = 1; // 消失速度

    private int status;

    /// <summary>
    /// Working countdowns. Each one is reset to its constant when it expires, so the next run
    /// starts from the full time. showTimeF is used by both the up-layer and down-layer hold
    /// phases, which works because it is reset at the end of the first phase.
    /// </summary>
    private float showTimeF = showTime;
    private float showNullTimeF = showNullTime;

    /// <summary>
    /// This is x-scale units per second. Going from 1 down to 0.01 takes about 0.25 s per half of
    /// the flip.
    /// </summary>
    private float speedRotate = 4;

    /// <summary>
    /// Target scale for both cards. Init sets it, and statusDownTrunFront grows the left card back
    /// up to it.
    /// </summary>
    private float scaleF = 1;

    private GameObject down_obj_left;
    private GameObject down_obj_right;

    private GameObject up_Panel;
    private GameObject down_Panel;

    private GameObject HTYX_up_Panel;

    /// <summary>
    /// Screen-space position of the left card before it moves. statusSplit measures the horizontal
    /// travel from this point. oldCenDownCard is the world-space position that Done puts both cards
    /// back to.
    /// </summary>
    private Vector3 centerDownCard;

    private Vector3 oldCenDownCard;

    private Transform tranDown;
    private Transform tranDownPick;

    public GameEndNCHTYX()
    {
    }

    /// <summary>
    /// Must run before Init, which dereferences tranDownPick. The pick group is shown and the desk
    /// group is hidden for the duration of the animation, and Done reverses both.
    /// </summary>
    public void setData()
    {
        tranDown = gameObject.transform.Find("deskxiajing");
        tranDownPick = gameObject.transform.Find("down_down_pick");
        tranDown.gameObject.SetActive(false);
        tranDownPick.gameObject.SetActive(true);
    }
    /// <summary>
    /// The order matters. The transforms are found first, then Init fills the panels, and only then
    /// does setting status let Update start animating. System events are switched off here and
    /// switched back on in Done.
    /// </summary>
    public void StartEndGameHTYX()
    {
        GlobalVariable.m_bDownPickAnimationStatus = true;
        Global.SetSystemEvent(false);
        setData();
        Init();
        status = NULLTIME_SHOW;
    }

    public void Init()
    {
        // Resets the image that statusUpLayerHide fades out, so a repeated run starts with it
        // visible.
        tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 1;
        ImageUtils.ChangeImageFromFile(tranDownPick.Find("down_pick").gameObject, GlobalVariable.CardPath + 35);

        HTYX_up_Panel = transform.Find("up_pick/up_PanelHTYX").gameObject;

        down_obj_left = transform.Find("down_pick/down_mj_left").gameObject;
        down_obj_right = transform.Find("down_pick/down_mj_right").gameObject;

        ImageUtils.ChangeImageFromFile(down_obj_left, GlobalVariable.CardPath + 35);
        ImageUtils.ChangeImageFromFile(down_obj_right, GlobalVariable.CardPath + 35);
        up_Panel = transform.Find("down_pick/up_Panel").gameObject;
        down_Panel = transform.Find("down_pick/down_Panel").gameObject;

        oldCenDownCard = down_obj_left.transform.position; // 记录下原始的位置
        // Captured before any movement, so statusSplit has a fixed reference point.
        centerDownCard = Camera.main.WorldToScreenPoint(down_obj_left.transform.position); // 中心位置
        // i is the slot index used in the child paths; for example, i = 2 addresses
        // "down_pick/up_Panel/2/...". The TurnJing entry is read through the player index returned
        // by PlayerDirection.ConverPlayer.
        for (int i = 0; i < 4; i++)
        {
            int player = PlayerDirection.ConverPlayer(i);

            // Only m_PickCard1 is tested, yet the other three pick cards are read in the same
            // block as well.
            if (MjManager.m_PickCard1 != null)
            {
                transform.Find("down_pick/up_Panel/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
                transform.Find("down_pick/up_Panel/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
                transform.Find("down_pick/down_Panel/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
                transform.Find("down_pick/down_Panel/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;

                transform.Find("down_pick/up_Panel/" + i + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[player].up;
                transform.Find("down_pick/up_Panel/" + i + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[player].upVice;
                transform.Find("down_pick/down_Panel/" + i + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[player].down;
                transform.Find("down_pick/down_Panel/" + i + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[player].downVice;
                // Each overload flag chooses between an empty label and a fixed label text.
                if (!TurnJing.turnJing[player].upOverload)
                {
                    transform.Find("down_pick/up_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    transform.Find("down_pick/up_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
                }
                if (!TurnJing.turnJing[player].downOverload)
                {
                    transform.Find("down_pick/down_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    transform.Find("down_pick/down_Panel/" + i + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
                }
                // A broke count of 0 clears the label. Any other count is appended to the text, so
                // upBroke = 3 gives "冲关 X3".
                if (TurnJing.turnJing[player].upBroke == 0)
                {
                    transform.Find("down_pick/up_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    transform.Find("down_pick/up_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[player].upBroke;
                }
                if (TurnJing.turnJing[player].downBroke == 0)
                {
                    transform.Find("down_pick/down_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    transform.Find("down_pick/down_Panel/" + i + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[player].downBroke;
                }
            }
        }

        // Both cards start at full scale, so the turn-back phase shrinks from scaleF.
        down_obj_left.transform.localScale = new Vector3(scaleF, scaleF, 1);
        down_obj_right.transform.localScale = new Vector3(scaleF, scaleF, 1);
        if (Global.pChatView)
        {
            Global.pChatView.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the animation. It puts the cards back at their recorded position, hides the animated
    /// objects, and shows the desk objects. Setting status to 0 keeps Update from calling Done
    /// again. It also re-enables system events, swaps the two view groups back, clears the
    /// animation flag, and reports 2 to AnimationFinish when Global.pGlobal exists.
    /// </summary>
    public void Done()
    {
        down_obj_left.transform.position = oldCenDownCard;
        down_obj_right.transform.position = oldCenDownCard;

        up_Panel.GetComponent<CanvasGroup>().alpha = 0;
        down_Panel.GetComponent<CanvasGroup>().alpha = 0;

        down_obj_left.GetComponent<CanvasGroup>().alpha = 0;
        down_obj_right.GetComponent<CanvasGroup>().alpha = 0;

        GameObject down_show = transform.Find("deskxiajing/SetxiajingPai").gameObject;
        down_show.GetComponent<CanvasGroup>().alpha = 1;
        GameObject down_left = transform.Find("deskxiajing/down_left").gameObject;
        down_left.GetComponent<CanvasGroup>().alpha = 0;
        GameObject down_right = transform.Find("deskxiajing/down_right").gameObject;
        down_right.GetComponent<CanvasGroup>().alpha = 0;

        down_obj_left.GetComponent<Image>().sprite = down_show.GetComponent<Image>().sprite;
        status = 0; // 动画播放完全了、一切还原
        transform.Find("down_pick").gameObject.SetActive(false);
        Global.SetSystemEvent(true);
        tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 0;
        tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 0;
        tranDown.gameObject.SetActive(true);
        tranDownPick.gameObject.SetActive(false);
        GlobalVariable.m_bDownPickAnimationStatus = false;
        if (Global.pGlobal != null)
        {
			Global.pGlobal.AnimationFinish (2); 
        }
    }

    /// <summary>
    /// 设置透明度0
    /// </summary>
    /// <returns>0 : success ， 1 : ing</returns>
    /// <param name="obj">对象</param>
    /// <param name="time">速度</param>
    private int setAlphaToZero(GameObject obj, float time)
    {
        // The step is subtracted from the current alpha, and anything at or below 0.1 is snapped
        // to 0. For example, alpha 0.12 with step 0.03 gives 0.09, which is set to 0, and the
        // method returns 0. With a zero step, such as Time.deltaTime when timeScale is 0, the fade
        // never finishes.
        float curTra = obj.GetComponent<CanvasGroup>().alpha;
        curTra -= time;

        if (curTra <= 0.1f)
        {
            curTra = 0; // 0.1已经看不见了,直接赋值为0
            obj.GetComponent<CanvasGroup>().alpha = curTra;
            return 0;
        }

        obj.GetComponent<CanvasGroup>().alpha = curTra;

        return 1;
    }

    private void nullTimeShow()
    {
        // Counts down about one second. Any time left over past zero is discarded when the timer
        // is reset.
        showNullTimeF -= 1 * Time.deltaTime;
        if (showNullTimeF <= 0)
        {
            const string liuju = "liuju";
            // If "liuju" is not a child of the desk view, Find returns null and nothing is hidden.
            Transform liujuTrans = Global.pDeskTopView.transform.Find(liuju);
            if (liujuTrans != null)
            {
                liujuTrans.gameObject.SetActive(false);
            }
            showNullTimeF = showNullTime;
            status = STATUS_UP_LAYER_SHOW;
            // The up panel appears at once. statusUpLayerShow then holds it for showTime before
            // the fade begins.
            up_Panel.GetComponent<CanvasGroup>().alpha = 1;
        }
    }

    private void statusUpLayerShow()
    {
        showTimeF -= 1 * Time.deltaTime;
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_UP_LAYER_HIDE;
        }
    }
    private void statusUpLayerHide()
    {
        // Fades at 0.5 per second, so alpha 1 reaches the snap point after about 1.8 s.
        int re = setAlphaToZero(up_Panel, 0.5f * Time.deltaTime);
        if (re == 0)
        {
            up_Panel.GetComponent<CanvasGroup>().alpha = 0;
            // The left card is shown and SetxiajingPai is hidden at the same moment, so the card
            // takes its place on screen. Status skips from 3 straight to 5.
            down_obj_left.GetComponent<CanvasGroup>().alpha = 1;

            GameObject down_show = transform.Find("deskxiajing/SetxiajingPai").gameObject;
            down_show.GetComponent<CanvasGroup>().alpha = 0;

            status = STATUS_DOWN_TURN_BACK;

            transform.Find("down_pick/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 1;
            tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 0;
        }
    }
    private void statusDownTurnBack()
    {
        // The card appears to flip by shrinking its x scale to nearly zero, swapping the sprite
        // while it is edge-on, and then growing back. On the last frame the scale can pass below
        // 0, for example 0.02 − 0.07 = −0.05, and the grow phase starts from that value.
        down_obj_left.transform.localScale -= new Vector3(speedRotate * Time.deltaTime, 0, 0);
        if (down_obj_left.transform.localScale.x <= 0.01f)
        {
            // If there is no down pick card, the back image loaded in Init stays on the card.
            if (MjManager.m_PickDownCard1!= null)
            {
                down_obj_left.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage; // 图片转变
                down_obj_right.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
            }
            status = STATUS_DOWN_TURN_FRONT;
        }
    }
    private void statusDownTrunFront()
    {
        down_obj_left.transform.localScale += new Vector3(speedRotate * Time.deltaTime, 0, 0);
        if (down_obj_left.transform.localScale.x >= scaleF)
        {
            // The right card appears exactly on top of the left one, so the split seems to come
            // from a single card.
            down_obj_right.GetComponent<CanvasGroup>().alpha = 1;
            down_obj_right.transform.localScale = new Vector3(scaleF, scaleF, 1); // 恢复原状态，否者在下一次Start方式会出问题，一半的大小
            down_obj_right.transform.position = down_obj_left.transform.position;
            status = STATUS_SPLIT;
        }
    }

    private void statusSplit()
    {
        // Translate relative to the camera's transform moves the cards along the camera's left and
        // right axes at one world unit per second.
        down_obj_left.transform.Translate(Vector3.left * Time.deltaTime, Camera.main.transform);
        down_obj_right.transform.Translate(Vector3.right * Time.deltaTime, Camera.main.transform);

        // Only the left card is measured, and the right card moves the same distance the other
        // way. On a screen 1920 pixels wide the split stops after about 101 pixels of travel.
        if (centerDownCard.x - Camera.main.WorldToScreenPoint(down_obj_left.transform.position).x > (Screen.width / 19f))
        {
            status = STATUS_DOWN_UP;
        }
    }

    private void statusDownUp()
    {
        // Both cards start this phase at alpha 1 and lose the same step each frame, so the right
        // card's result also marks the end of the left card's fade.
        setAlphaToZero(down_obj_left, fadeF * Time.deltaTime);
        int re = setAlphaToZero(down_obj_right, fadeF * Time.deltaTime);

        if (re == 0)
        {
            transform.Find("down_pick/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 0;
            up_Panel.GetComponent<CanvasGroup>().alpha = 0;


            down_obj_left.GetComponent<CanvasGroup>().alpha = 0;
            down_obj_right.GetComponent<CanvasGroup>().alpha = 0;


            // The moving cards are replaced by fixed desk objects and by pick1/pick2, all showing
            // the same down pick sprites.
            GameObject down_left = transform.Find("deskxiajing/down_left").gameObject;
            down_left.GetComponent<CanvasGroup>().alpha = 1;
            GameObject down_right = transform.Find("deskxiajing/down_right").gameObject;
            down_right.GetComponent<CanvasGroup>().alpha = 1;

            tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 1;
            tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 1;

            if (MjManager.m_PickDownCard1!= null)
            {
                tranDownPick.Find("pick1").GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
                tranDownPick.Find("pick2").GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;


                down_left.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
                down_right.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
            }

            // Update turns status 9 into 10 on the next frame, which leaves one idle frame before
            // the down panel appears.
            status = STATUS_DOWN_MOVE_DONE;
        }
    }
    private void statusDownLayerShow()
    {
        // The alpha is written again every frame. The hold reuses showTimeF, which was reset when
        // the up-layer hold ended.
        down_Panel.GetComponent<CanvasGroup>().alpha = 1;
        showTimeF -= 1 * Time.deltaTime;
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE;
        }
    }
    private void statusDownLayerHide()
    {
        // Uses the same 0.5 per second fade as the up panel.
        int re = setAlphaToZero(down_Panel, 0.5f * Time.deltaTime);
        if (re == 0)
        {
            down_Panel.GetComponent<CanvasGroup>().alpha = 0;
            status = STATUS_DONE;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame runs only the current status's handler. Status 4, status 0 and unknown values
        // do nothing. STATUS_DONE runs Done just once, because Done sets status to 0.
        switch (status)
        {
            case NULLTIME_SHOW:
                nullTimeShow(); break;
            case STATUS_UP_LAYER_SHOW:
                statusUpLayerShow(); break;
            case STATUS_UP_LAYER_HIDE:
                statusUpLayerHide(); break;
            case STATUS_DOWN_DOWN:
                break;
            case STATUS_DOWN_TURN_BACK:
                statusDownTurnBack(); break;
            case STATUS_DOWN_TURN_FRONT:
                statusDownTrunFront(); break;
            case STATUS_SPLIT:
                statusSplit(); break;
            case STATUS_DOWN_UP:
                statusDownUp(); break;
            case STATUS_DOWN_MOVE_DONE:
                status = STATUS_DOWN_LAYER_SHOW; break;
            case STATUS_DOWN_LAYER_SHOW:
                statusDownLayerShow(); break;
            case STATUS_DOWN_LAYER_HIDE:
                statusDownLayerHide(); break;
            case STATUS_DONE:
                Done(); break;
            default: break;
        }
    }


}
