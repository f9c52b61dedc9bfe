/*
 * Plays the end-of-game card reveal as a frame-by-frame state machine. StartEndGameTYSG swaps the
 * desk view for the pick view, looks up the scene objects, fills the result panels from
 * MjManager's pick cards and TurnJing's per-player data, and sets status to begin. Update then
 * runs one step method per frame according to status. Each step waits on a countdown, flips the
 * left card by shrinking and regrowing its x scale, slides the two cards apart, or fades a panel
 * through setAlphaToZero, and sets the next status when it finishes. Done restores positions and
 * alphas, swaps the views back, re-enables system events and reports finish code 2.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameEndNCTYSG : MonoBehaviour
{
    /// <summary>
    /// Status codes read by Update. Status 0, the field default and the value Done sets, matches no
    /// case, so Update does nothing until StartEndGameTYSG sets NULLTIME_SHOW.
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
    private const int STATUS_DOWN_LAYER_SHOW4 = 16;
    private const int STATUS_DOWN_LAYER_HIDE4 = 17;
    private const int STATUS_DONE = 18;
    /// <summary>
    /// showTime is the number of seconds each result panel is held before it fades. showNullTime is
    /// the opening wait. fadeF is the alpha lost per second while the split cards fade.
    /// </summary>
    private const float showTime = 2f;
    private const float showNullTime = 1f;
    private const float speedMove = 100f;
    private const float fadeF = 1f;

    private int status;

    GameObject down_obj_left;
    GameObject down_obj_right;
    GameObject up_Panel;//海底牌层
    GameObject down_Panel;
    GameObject down_Panel1;
    GameObject down_Panel2;
    GameObject down_Panel4;

    /// <summary>
    /// centerDownCard is the left card's starting position in screen space, which statusSplit
    /// measures against. oldCenDownCard is its world position, which Done puts both cards back to.
    /// </summary>
    private Vector3 centerDownCard;
    private Vector3 oldCenDownCard;

    /// <summary>
    /// These countdowns are refilled from their constants each time a wait ends, so the next wait
    /// starts at full length.
    /// </summary>
    float showTimeF = showTime;
    float showNullTimeF = showNullTime;
    /// <summary>
    /// X-scale change per second during the flip. At 4, a half flip from 1 down to 0.01 takes about
    /// 0.25 s.
    /// </summary>
    float speedRotate = 4f;
    float scaleF = 1f;
    private Transform tranDown;
    private Transform tranDownPick;

    /// <summary>
    /// Must run before Init, because Init reads tranDownPick. If either child is missing, Find
    /// returns null and the SetActive call throws.
    /// </summary>
    public void setData()
    {
        tranDown = gameObject.transform.Find("deskxiajingTYSG");
        tranDownPick = gameObject.transform.Find("down_down_pickTYSG");

        tranDown.gameObject.SetActive(false);
        tranDownPick.gameObject.SetActive(true);

    }

    /// <summary>
    /// Events stay disabled and the animation flag stays set until Done. Status is assigned last,
    /// so Update only starts stepping after Init has filled every field.
    /// </summary>
    public void StartEndGameTYSG()
    {
        GlobalVariable.m_bDownPickAnimationStatus = true;//抓海底动画状态
        Global.SetSystemEvent(false);
        setData();
        Init();
        status = NULLTIME_SHOW;
    }

    public void Init()
    {
        // statusUpLayerHide sets this alpha to 0, so it must be reset here or a later run would
        // start with down_pick hidden.
        tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 1f;
        ImageUtils.ChangeImageFromFile(tranDownPick.Find("down_pick").gameObject, GlobalVariable.CardPath + "35"); 
        down_obj_left = gameObject.transform.Find("down_pickTYSG/down_mj_left").gameObject;
        down_obj_right = gameObject.transform.Find("down_pickTYSG/down_mj_right").gameObject;
        ImageUtils.ChangeImageFromFile(down_obj_left, GlobalVariable.CardPath + "35");
        ImageUtils.ChangeImageFromFile(down_obj_right, GlobalVariable.CardPath + "35");

        up_Panel = gameObject.transform.Find("down_pickTYSG/up_Panel").gameObject;
        down_Panel = gameObject.transform.Find("down_pickTYSG/down_Panel").gameObject;
        down_Panel1 = gameObject.transform.Find("down_pickTYSG/down_Panel1").gameObject;
        down_Panel2 = gameObject.transform.Find("down_pickTYSG/down_Panel2").gameObject;
        down_Panel4 = gameObject.transform.Find("down_pickTYSG/down_Panel4").gameObject;

        // Both positions are captured before any movement: the world one for Done and the screen
        // one for the split distance.
        oldCenDownCard = down_obj_left.transform.position;
        centerDownCard = Camera.main.WorldToScreenPoint(down_obj_left.transform.position);

        // i is the child index under each panel (0 to 3). con_i, from
        // PlayerDirection.ConverPlayer, is the key used to read that child's TurnJing data.
        for (int i = 0; i < 4; i++)
        {
            int con_i = PlayerDirection.ConverPlayer(i);

            // When m_PickCard1 is null, no panel receives sprites or text for any player.
            if (MjManager.m_PickCard1 != null)
            {
                gameObject.transform.Find("down_pickTYSG/up_Panel/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
                gameObject.transform.Find("down_pickTYSG/up_Panel/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;

                gameObject.transform.Find("down_pickTYSG/down_Panel/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
                gameObject.transform.Find("down_pickTYSG/down_Panel/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;

                gameObject.transform.Find("down_pickTYSG/down_Panel1/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard3.pImage;
                gameObject.transform.Find("down_pickTYSG/down_Panel1/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard4.pImage;

                gameObject.transform.Find("down_pickTYSG/down_Panel2/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard5.pImage;
                gameObject.transform.Find("down_pickTYSG/down_Panel2/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard6.pImage;

                // The fourth panel is filled only when m_PickDownCard7 exists.
                // statusDownLayerHide3 uses these cards again to decide whether that panel is
                // shown at all.
                if (MjManager.m_PickDownCard7 != null)
                {
                    gameObject.transform.Find("down_pickTYSG/down_Panel4/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard7.pImage;
                    gameObject.transform.Find("down_pickTYSG/down_Panel4/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard8.pImage;
                }               

                // Turn-data entry j is written to panel sPath[j]: entry 0 goes to up_Panel, entry
                // 1 to down_Panel, and so on up to entry 4 for down_Panel4. A list longer than
                // five entries would index past this array.
                string[] sPath = { "down_pickTYSG/up_Panel/", "down_pickTYSG/down_Panel/", "down_pickTYSG/down_Panel1/", "down_pickTYSG/down_Panel2/", "down_pickTYSG/down_Panel4/" };
                System.Collections.Generic.List<TurnJing.TurnData> turnDataList = TurnJing.pTurnDataMap[con_i];
                for (int j = 0; j < turnDataList.Count; ++j)
                {
                    TurnJing.TurnData data = turnDataList[j];
                    gameObject.transform.Find(sPath[j] + i + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + data.iPositivePick;
                    gameObject.transform.Find(sPath[j] + i + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + data.iCopyPick;

                    int iWashedOff = data.iWashedOff;
                    bool bIsOverload = data.bIsOverload;

                    // A count of zero clears the label. For example, iWashedOff 3 gives "冲关 X3".
                    if (iWashedOff == 0)
                    {
                        gameObject.transform.Find(sPath[j] + i + "/bawang").gameObject.GetComponent<Text>().text
                            = string.Empty;
                    }
                    else
                    {
                        gameObject.transform.Find(sPath[j] + i + "/bawang").gameObject.GetComponent<Text>().text
                                    = "冲关 X" + data.iWashedOff;
                    }

                    // The overload label has no count; it is either empty or the fixed text.
                    if (!bIsOverload)
                    {
                        gameObject.transform.Find(sPath[j] + i + "/chongguan").gameObject.GetComponent<Text>().text
                            = string.Empty;
                    }
                    else
                    {
                        gameObject.transform.Find(sPath[j] + i + "/chongguan").gameObject.GetComponent<Text>().text
                                    = "霸王 X2";
                    }
                }
            }
        }

        // Resets both cards to full size, since the flip in a previous run changes the left card's
        // x scale.
        down_obj_left.transform.localScale = new Vector3(scaleF, scaleF, 1f);
        down_obj_right.transform.localScale = new Vector3(scaleF, scaleF, 1f);

        if (Global.pChatView)
        {
            Global.pChatView.SetActive(false);//关闭聊天对话框
        }
    }

    /// <summary>
    /// Setting status to 0 is what stops the machine. Without it, Update would stay on STATUS_DONE
    /// and call Done every frame.
    /// </summary>
    public void Done()
    {
        down_obj_left.transform.position = oldCenDownCard;
        down_obj_right.transform.position = oldCenDownCard;

        up_Panel.GetComponent<CanvasGroup>().alpha = 0f;
        down_Panel.GetComponent<CanvasGroup>().alpha = 0f;
        down_Panel1.GetComponent<CanvasGroup>().alpha = 0f;
        down_Panel2.GetComponent<CanvasGroup>().alpha = 0f;
        down_Panel4.GetComponent<CanvasGroup>().alpha = 0f;
        down_obj_left.GetComponent<CanvasGroup>().alpha = 0f;
        down_obj_right.GetComponent<CanvasGroup>().alpha = 0f;


        GameObject setInPanel = gameObject.transform.Find("deskxiajingTYSG/SetxiajingPai").gameObject;
        setInPanel.GetComponent<CanvasGroup>().alpha = 1f;

        GameObject down_left = gameObject.transform.Find("deskxiajingTYSG/down_left").gameObject;
        down_left.GetComponent<CanvasGroup>().alpha = 0F;

        GameObject down_right = gameObject.transform.Find("deskxiajingTYSG/down_right").gameObject;
        down_right.GetComponent<CanvasGroup>().alpha = 0f;

        // The left card takes the desk card's sprite.
        down_obj_left.GetComponent<Image>().sprite = setInPanel.GetComponent<Image>().sprite;

        status = 0;
        gameObject.transform.Find("down_pickTYSG").gameObject.SetActive(false);
        Global.SetSystemEvent(true);

        tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 0f;
        tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 0f;
        tranDown.gameObject.SetActive(true);
        tranDownPick.gameObject.SetActive(false);
        GlobalVariable.m_bDownPickAnimationStatus = false;

        // The finish callback is skipped when no Global.pGlobal exists. Every other reset above
        // still happens.
        if (Global.pGlobal != null)
        {
            Global.pGlobal.AnimationFinish(2);
        }
    }

    /// <summary>
    /// Subtracts time from the CanvasGroup alpha. Once the result is at or below 0.1, it snaps
    /// alpha to 0 and returns 0; otherwise it stores the result and returns 1. Example: at 0.5 per
    /// second from alpha 1, about 1.8 s pass before it returns 0.
    /// </summary>
    private int setAlphaToZero(GameObject obj, float time)
    {
        float a = obj.GetComponent<CanvasGroup>().alpha;
        a = a - time;
        if (a <= 0.1f)
        {
            a = 0.0f;
            obj.GetComponent<CanvasGroup>().alpha = a;
            return 0;
        }
        else
        {
            obj.GetComponent<CanvasGroup>().alpha = a;
            return 1;
        }
    }

    /// <summary>
    /// The opening one-second wait. When it ends, the up panel is shown and the hold timer takes
    /// over.
    /// </summary>
    private void nullTimeShow()
    {
        showNullTimeF -= 1f * Time.deltaTime;

        if (showNullTimeF <= 0f)
        {
            // Find returns null on a missing child, which the check catches before gameObject.
            Transform ComeAndLeaveLiuJu = Global.pDeskTopView.transform.Find("liuju");//流局来去
            if (ComeAndLeaveLiuJu != null)
            {
                ComeAndLeaveLiuJu.gameObject.SetActive(false);
            }
            showNullTimeF = showNullTime;
            status = STATUS_UP_LAYER_SHOW;
            // The up panel appears at full opacity in one frame. statusUpLayerHide later fades it.
            up_Panel.GetComponent<CanvasGroup>().alpha = 1f;
        }
    }

    private void statusUpLayerShow()
    {
        showTimeF -= 1f * Time.deltaTime;

        if (showTimeF <= 0f)
        {
            showTimeF = showTime;
            status = STATUS_UP_LAYER_HIDE;
        }
    }

    private void statusUpLayerHide()
    {
        // Fades at 0.5 per second, so the up panel takes about 1.8 s to vanish.
        int setFlag = setAlphaToZero(up_Panel, 0.5f * Time.deltaTime);
        if (setFlag == 0)
        {
            up_Panel.GetComponent<CanvasGroup>().alpha = 0f;
            // Once the fade ends, the flip card is shown, the desk card and down_pick are hidden,
            // and down_show is revealed before the flip begins.
            down_obj_left.GetComponent<CanvasGroup>().alpha = 1f;
            GameObject setInPanel = gameObject.transform.Find("deskxiajingTYSG/SetxiajingPai").gameObject;
            setInPanel.GetComponent<CanvasGroup>().alpha = 0f;
            status = STATUS_DOWN_TURN_BACK;
            gameObject.transform.Find("down_pickTYSG/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 1f;
            tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 0f;
        }
    }

    private void statusDownTurnBack()
    {
        // The card narrows to an edge. Its sprite is swapped only at the thinnest point, so the
        // new face appears during the widening half.
        down_obj_left.transform.localScale -= new Vector3(speedRotate * Time.deltaTime, 0f, 0f);
        if (down_obj_left.transform.localScale.x <= 0.01f)
        {
            // If there is no first down card, the flip completes without changing the face.
            if (MjManager.m_PickDownCard1 != null)
            {
                down_obj_left.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
                down_obj_right.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
            }
            status = STATUS_DOWN_TURN_FRONT;
        }
    }

    private void statusDownTrunFront()
    {
        down_obj_left.transform.localScale += new Vector3(speedRotate * Time.deltaTime, 0f, 0f);
        // When the left card is back at full width, the right card is made visible and put on top
        // of it, so the split starts from one spot.
        if (down_obj_left.transform.localScale.x >= scaleF)
        {
            down_obj_right.GetComponent<CanvasGroup>().alpha = 1f;
            down_obj_right.transform.localScale = new Vector3(scaleF, scaleF, 1f);
            down_obj_right.transform.position = down_obj_left.transform.position;
            status = STATUS_SPLIT;
        }
    }

    private void statusSplit()
    {
        // Moves one unit per second along the camera's own left and right axes, so the cards
        // separate sideways on screen.
        down_obj_left.transform.Translate(Vector3.left * Time.deltaTime, Camera.main.transform);
        down_obj_right.transform.Translate(Vector3.right * Time.deltaTime, Camera.main.transform);

        // The split stops once the left card is more than 1/19 of the screen width left of its
        // start. On a 1920-pixel screen that is about 101 pixels.
        if (centerDownCard.x - Camera.main.WorldToScreenPoint(down_obj_left.transform.position).x > Screen.width / 19f)
        {
            status = STATUS_DOWN_UP;
        }
    }

    private void statusDownUp()
    {
        // Both cards fade at the same rate, so the right card's flag stands for both. At fadeF 1,
        // that takes about 0.9 s.
        setAlphaToZero(down_obj_left, fadeF * Time.deltaTime);
        int setFlag = setAlphaToZero(down_obj_right, fadeF * Time.deltaTime);

        if (setFlag == 0)
        {
            gameObject.transform.Find("down_pickTYSG/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 0f;
            up_Panel.GetComponent<CanvasGroup>().alpha = 0f;
            down_obj_left.GetComponent<CanvasGroup>().alpha = 0f;
            down_obj_right.GetComponent<CanvasGroup>().alpha = 0f;

            // After the fade, the two desk-side images and pick1/pick2 become visible and take the
            // first two down-card sprites when those cards exist.
            GameObject down_left = gameObject.transform.Find("deskxiajingTYSG/down_left").gameObject;
            down_left.GetComponent<CanvasGroup>().alpha = 1f;

            GameObject down_right = gameObject.transform.Find("deskxiajingTYSG/down_right").gameObject;
            down_right.GetComponent<CanvasGroup>().alpha = 1f;

            tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 1f;
            tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 1f;
            if (MjManager.m_PickDownCard1 != null)
            {
                tranDownPick.Find("pick1").GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
                tranDownPick.Find("pick2").GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
                down_left.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
                down_right.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
            }
            status = STATUS_DOWN_MOVE_DONE;
        }
    }

    /// <summary>
    /// Alpha is forced to 1 on every frame of the hold, and the two-second countdown runs. Show2
    /// and Show3 repeat this pattern for their own panels.
    /// </summary>
    private void statusDownLayerShow1()
    {
        down_Panel.GetComponent<CanvasGroup>().alpha = 1f;
        showTimeF -= 1f * Time.deltaTime;

        if (showTimeF <= 0f)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE1;
        }
    }

    private void statusDownLayerHide1()
    {
        // A 0.5-per-second fade, matching the up panel. Each hide step leads into the next panel's
        // show step.
        int setFlag = setAlphaToZero(down_Panel, 0.5f * Time.deltaTime);
        if (setFlag == 0)
        {
            down_Panel.GetComponent<CanvasGroup>().alpha = 0f;
            status = STATUS_DOWN_LAYER_SHOW2;
        }
    }

    private void statusDownLayerShow2()
    {
        down_Panel1.GetComponent<CanvasGroup>().alpha = 1f;
        showTimeF -= 1f * Time.deltaTime;

        if (showTimeF <= 0f)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE2;
        }
    }

    private void statusDownLayerHide2()
    {
        int setFlag = setAlphaToZero(down_Panel1, 0.5f * Time.deltaTime);
        if (setFlag == 0)
        {
            down_Panel1.GetComponent<CanvasGroup>().alpha = 0f;
            status = STATUS_DOWN_LAYER_SHOW3;
        }
    }

    private void statusDownLayerShow3()
    {
        down_Panel2.GetComponent<CanvasGroup>().alpha = 1f;
        showTimeF -= 1f * Time.deltaTime;

        if (showTimeF <= 0f)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE3;
        }
    }

    private void statusDownLayerHide3()
    {
        int setFlag = setAlphaToZero(down_Panel2, 0.5f * Time.deltaTime);
        if (setFlag == 0)
        {
            down_Panel2.GetComponent<CanvasGroup>().alpha = 0f;
            // The fourth panel is shown only when both the seventh and eighth down cards exist;
            // otherwise the sequence goes straight to the end.
            if (MjManager.m_PickDownCard7 == null || MjManager.m_PickDownCard8 == null)
            {
                status = STATUS_DONE;
            }
            else
            {
                status = STATUS_DOWN_LAYER_SHOW4;
            }
        }
    }

    private void statusDownLayerShow4()
    {
        // The same hold as the earlier panels, using the shared showTimeF.
        down_Panel4.GetComponent<CanvasGroup>().alpha = 1f;
        showTimeF -= 1f * Time.deltaTime;

        if (showTimeF <= 0f)
        {
            showTimeF = showTime;
            status = STATUS_DOWN_LAYER_HIDE4;
        }
    }

    private void statusDownLayerHide4()
    {
        int setFlag = setAlphaToZero(down_Panel4, 0.5f * Time.deltaTime);
        if (setFlag == 0)
        {
            down_Panel4.GetComponent<CanvasGroup>().alpha = 0f;
            status = STATUS_DONE;
        }
    }

    /// <summary>
    /// Each frame runs at most one step. A step may change status, and the new step then runs on
    /// the next frame.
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
            // A pass-through that lasts one frame before the first down panel is shown.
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
            case STATUS_DOWN_LAYER_SHOW4:
                statusDownLayerShow4();
                break;
            case STATUS_DOWN_LAYER_HIDE4:
                statusDownLayerHide4();
                break;
            // Done sets status back to 0, so it runs only once.
            case STATUS_DONE:
                Done();
                break;
        }
    }
}
