/*
 * Plays the opening tile reveal for one game mode as a frame-driven stage machine in Update,
 * reusing the flip, split, hold and fade steps with an extra lower tile and a per-seat score
 * panel. StartGameNCHTYX caches objects and loads a card image into the tiles, blocks system
 * events, and calls Init, which records positions, fills the panel text for four seats and starts
 * the first stage. After the upper fade, GlobalVariable.iCurCount decides whether the panel is
 * shown and faded before the lower tile's fade. The final stage hides up_pick, restores positions,
 * unblocks events and calls Global.pGlobal.AnimationFinish.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class GameStartNCHTYX : MonoBehaviour 
{
    private const int STATUS_ROTATE_BACK    = 1;
    private const int STATUS_ROTATE_FRONT   = 2;
    private const int STATUS_SPLIT          = 3;
    private const int STATUS_UP_SHOW        = 4;
    private const int STATUS_UP_MOVE        = 5;
    private const int STATUS_UP_MOVE_DONE   = 6;
    private const int STATUS_DOWN_MOVE      = 7;
    private const int STATUS_DONE           = 8;

    /// <summary>
    /// Stages for the score panel, entered from the upper fade and left into STATUS_UP_MOVE_DONE.
    /// </summary>
    private const int STATUS_HTYX_LAYER_SHOW = 13;
    private const int STATUS_HTYX_LAYER_HIDE = 14;
    
    /// <summary>
    /// Stage code dispatched by Update; 0, the start value and the value Done sets, matches no
    /// case, so nothing animates between runs.
    /// </summary>
    private int    status       = 0;

    private GameObject majiangUpL;
    private GameObject majiangUpR;
    private GameObject majingDown;
    /// <summary>
    /// Panel whose children, named 0 to 3, each hold one seat's tile images and counts.
    /// </summary>
    private GameObject HTYX_up_Panel;
    private GameObject up_PanelShow;
    private GameObject show_text;
    private GameObject show_text_down;
    private GameObject m_pPickUp1;
    private GameObject m_pPickUp2;
    private GameObject m_pPickDown;

    private Transform tranDown;

    private const float speedMove = 100;
    private float speedRotate = 4;
    private float posDiffX = 0;

    private float scaleF = 1;
    private float fadeF = 1.5f;

    private Vector3 initUpLeftPos;
    private Vector3 initUpRightPos;
    private Vector3 initDowntPos;

    private float showTime = 1;
    private float showTimeF = 1;
    /// <summary>
    /// showTimeF counts down each hold and is shared by statusUpShow and statusHTYXLayerShow, each
    /// refilling it from showTime when it expires.
    /// </summary>
    private bool isSecond = true;

    /// <summary>
    /// Resolves children by path relative to this object and loads the same card image from
    /// GlobalVariable.CardPath into the three tiles and the lower pick object.
    /// </summary>
    public void setData()
    {
        HTYX_up_Panel = gameObject.transform.Find("up_pick/up_PanelHTYX").gameObject;

        majiangUpL = gameObject.transform.Find("up_pick/up_left").gameObject;
        majiangUpR = gameObject.transform.Find("up_pick/up_right").gameObject;
        majingDown = gameObject.transform.Find("up_pick/down_left").gameObject;

        ImageUtils.ChangeImageFromFile(majiangUpL, GlobalVariable.CardPath + "35");
        ImageUtils.ChangeImageFromFile(majiangUpR, GlobalVariable.CardPath + "35");
        ImageUtils.ChangeImageFromFile(majingDown, GlobalVariable.CardPath + "35");


        show_text = gameObject.transform.Find("up_pick/show_text").gameObject;
        show_text_down = gameObject.transform.Find("up_pick/show_down_text").gameObject;

        m_pPickUp1 = gameObject.transform.Find("pick/pick1").gameObject;
        m_pPickUp2 = gameObject.transform.Find("pick/pick2").gameObject;
        m_pPickDown = gameObject.transform.Find("deskxiajing/SetxiajingPai").gameObject;
        ImageUtils.ChangeImageFromFile(m_pPickDown, GlobalVariable.CardPath + "35");
    }
    /// <summary>
    /// setData must run before Init, which reads the cached objects; input stays blocked until
    /// Done.
    /// </summary>
    public void StartGameNCHTYX()
    {
        setData();
        Global.SetSystemEvent(false);
        Init();
    }

    private void Init()
    {
        status = 0;


        initUpLeftPos = majiangUpL.transform.position;
        initUpRightPos = majiangUpR.transform.position;
        // Saved so Done can put all three tiles back where they started.
        initDowntPos = majingDown.transform.position;

        posDiffX = Camera.main.WorldToScreenPoint( majiangUpL.transform.position).x;

        majiangUpL.transform.localScale = new Vector3(scaleF, scaleF, 1);
        majiangUpR.transform.localScale = new Vector3(scaleF, scaleF, 1);
        majingDown.transform.localScale = new Vector3(scaleF, scaleF, 1);

        // The left tile starts showing the lower tile's sprite, the image loaded in setData.
        majiangUpL.GetComponent<Image>().sprite = majingDown.GetComponent<Image>().sprite;

        majiangUpL.transform.GetComponent<CanvasGroup>().alpha = 1;
        m_pPickUp1.transform.GetComponent<CanvasGroup>().alpha = 0;
        m_pPickUp2.transform.GetComponent<CanvasGroup>().alpha = 0;
        // The three pick objects stay invisible until their reveal stages.
        m_pPickDown.transform.GetComponent<CanvasGroup>().alpha = 0;

        status = STATUS_ROTATE_BACK;

        show_text.SetActive(true);

        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 1;

        // i names the panel child, while PlayerDirection.ConverPlayer turns it into the index into
        // TurnJing.turnJingBack, so the row shown in a panel slot may belong to another seat
        // index.
        for (int i = 0; i < 4; i++)
        {
            int playerID = PlayerDirection.ConverPlayer(i);

            // Only m_BackPick1 is null-checked, but m_BackPick2 and the turnJingBack entries are
            // read as well.
            if (MjManager.m_BackPick1 != null)
            {
                gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/up_up_left").gameObject.GetComponent<Image>().sprite = MjManager.m_BackPick1.pImage;
                gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/up_up_right").gameObject.GetComponent<Image>().sprite = MjManager.m_BackPick2.pImage;

                // Counts are shown as "X " followed by the number, so a count of 3 reads "X 3".
                gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/up_up_left_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJingBack[playerID].up;
                gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/up_up_right_text").gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJingBack[playerID].upVice;

                //霸王X2
                if (!TurnJing.turnJingBack[playerID].upOverload)
                {
                    gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/bawang").gameObject.GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/bawang").gameObject.GetComponent<Text>().text = "霸王 X2";
                }
                //冲关X(N)
                if (TurnJing.turnJingBack[playerID].upBroke == 0)
                {
                    gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/chongguan").gameObject.GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    gameObject.transform.Find("up_pick/up_PanelHTYX/" + i + "/chongguan").gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJingBack[playerID].upBroke;
                }
                
                
            }
        }
    }

    /// <summary>
    /// Reached only through statusDone; resets the tiles, re-enables the pick objects, returns to
    /// the idle stage and reports the finished animation.
    /// </summary>
    private void Done()
    {
        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 0;
        majiangUpR.GetComponentInChildren<CanvasGroup>().alpha = 0;
        majingDown.GetComponentInChildren<CanvasGroup>().alpha = 0;
        show_text.GetComponentInChildren<CanvasGroup>().alpha = 0;
        show_text_down.GetComponentInChildren<CanvasGroup>().alpha = 0;


        majiangUpL.transform.position = initUpLeftPos;
        majiangUpR.transform.position = initUpRightPos;
        majingDown.transform.position = initDowntPos;

        m_pPickUp1.SetActive(true);
        m_pPickUp2.SetActive(true);
        m_pPickDown.SetActive(true);

        status = 0;

        Global.SetSystemEvent(true);

        Global.pGlobal.AnimationFinish(1);
    }

    /// <summary>
    /// Shrinks the x scale at 4 units per second, about 0.25 s to reach 0.01, and swaps in the
    /// picked card sprites while the tile is edge-on.
    /// </summary>
    private void statusRotateBack()
    {
        majiangUpL.transform.localScale -= new Vector3(speedRotate * Time.deltaTime, 0, 0);
        if (majiangUpL.transform.localScale.x <= 0.01f)
        {
            if (MjManager.m_PickCard1 != null)
            {
                majiangUpL.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
                majiangUpR.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
            }


            show_text.GetComponent<CanvasGroup>().alpha = 1;

            majiangUpL.transform.localScale = new Vector3(0.01f, scaleF, 1);

            this.status = STATUS_ROTATE_FRONT;
        }
    }

    /// <summary>
    /// Grows the tile back at the same rate and snaps it to scaleF, then shows the right tile.
    /// </summary>
    private void statusRotateFront()
    {
        majiangUpL.transform.localScale += new Vector3(speedRotate * Time.deltaTime, 0, 0);

        if (majiangUpL.transform.localScale.x >= scaleF)
        {
            majiangUpL.transform.localScale = new Vector3(scaleF, scaleF, 1);

            majiangUpR.GetComponent<CanvasGroup>().alpha = 1;
            show_text.GetComponent<CanvasGroup>().alpha = 0;

            status = STATUS_SPLIT;
        }

    }



    /// <summary>
    /// Separates the tiles at one world unit per second along the camera's axes until the left tile
    /// has moved more than Screen.width/19 pixels from its start, about 101 pixels at 1920 wide.
    /// </summary>
    private void statusSplist()
    {
        majiangUpL.transform.Translate(Vector3.left * Time.deltaTime, Camera.main.transform);
        majiangUpR.transform.Translate(Vector3.right * Time.deltaTime, Camera.main.transform);
        if (posDiffX - Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x > Screen.width/19f)
        {
            status = STATUS_UP_SHOW;
        }

    }
    /// <summary>
    /// Holds for showTime seconds before the fade begins.
    /// </summary>
    private void statusUpShow()
    {
        showTimeF -= (1 * Time.deltaTime);
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_UP_MOVE;
        }

    }

    /// <summary>
    /// Both tiles start at alpha 1 and lose 1.5 per second, so testing the right one covers both;
    /// the fade lasts about 0.6 s.
    /// </summary>
    private void statusUpMove()
    {
        majiangUpL.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;
        majiangUpR.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;

        if (majiangUpR.GetComponent<CanvasGroup>().alpha < 0.1f)
        {
            majiangUpL.GetComponent<CanvasGroup>().alpha = 0;
            majiangUpR.GetComponent<CanvasGroup>().alpha = 0;


            GameObject obj1 = gameObject.transform.Find("pick/pick1").gameObject;
            GameObject obj2 = gameObject.transform.Find("pick/pick2").gameObject;

            obj1.SetActive(true);
            obj2.SetActive(true);
            obj1.GetComponent<CanvasGroup>().alpha = 1;
            obj2.GetComponent<CanvasGroup>().alpha = 1;

            gameObject.transform.Find("pick/pick1/Image").GetComponent<CanvasGroup>().alpha = 1;
            gameObject.transform.Find("pick/pick2/Image").GetComponent<CanvasGroup>().alpha = 1;

            // With iCurCount at 2 or more the score panel is shown first, and its hide stage then
            // continues into STATUS_UP_MOVE_DONE; below 2 the lower tile follows at once.
            if (GlobalVariable.iCurCount >= 2)
            {
                status = STATUS_HTYX_LAYER_SHOW;

                return;
            }

            status = STATUS_UP_MOVE_DONE;
        }

    }
    /// <summary>
    /// One-frame step that swaps the upper label for the lower one and shows the lower tile at full
    /// alpha.
    /// </summary>
    private void statusUpMoveDone()
    {
        show_text.GetComponent<CanvasGroup>().alpha = 0;
        show_text_down.GetComponent<CanvasGroup>().alpha = 1;
        majingDown.GetComponent<CanvasGroup>().alpha = 1;

        status = STATUS_DOWN_MOVE;
    }
    /// <summary>
    /// Fades the lower tile at 1.5 per second, then reveals m_pPickDown and moves on to the final
    /// stage.
    /// </summary>
    private void statusDownMove()
    {
        majingDown.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;
        if (majingDown.GetComponent<CanvasGroup>().alpha < 0.1f)
        {
            majingDown.GetComponent<CanvasGroup>().alpha = 0;
            show_text_down.GetComponent<CanvasGroup>().alpha = 0;

            m_pPickDown.GetComponent<CanvasGroup>().alpha = 1;

            status = STATUS_DONE;
        }
    }

    /// <summary>
    /// Runs for one frame; Done sets status back to 0.
    /// </summary>
    private void statusDone()
    {
        GameObject up_pick = gameObject.transform.Find("up_pick").gameObject;
        up_pick.SetActive(false);

        if (Global.pDeskTopView != null)
        {
            Global.pDeskTopView.transform.Find("CardDeal").gameObject.GetComponent<CanvasGroup>().alpha = 1f;
        }
        
        Done();
    }

    

    /// <summary>
    /// Lowers the object's CanvasGroup alpha by time and returns 0 once it reaches 0.1 or below,
    /// snapping it to 0, otherwise 1; from 1 at 0.1 per call it takes nine calls.
    /// </summary>
    private int setAlphaToZero(GameObject obj, float time)
    {
        float alpha = obj.GetComponent<CanvasGroup>().alpha;
        alpha -= time;
        if (alpha <= 0.1f)
        {
            alpha = 0;
            obj.GetComponent<CanvasGroup>().alpha = alpha;
            return 0;
        }
        obj.GetComponent<CanvasGroup>().alpha = alpha;
        return 1;
    }
    /// <summary>
    /// Sets the panel to full alpha every frame and holds it for showTime seconds.
    /// </summary>
    public void statusHTYXLayerShow()
    {
        HTYX_up_Panel.GetComponent<CanvasGroup>().alpha = 1;
        showTimeF -= (1 * Time.deltaTime);
        if (showTimeF <= 0)
        {
            showTimeF = showTime;
            status = STATUS_HTYX_LAYER_HIDE;
        }

    }
    /// <summary>
    /// Fades the panel at 0.5 per second, so from 1 it takes about 1.8 s to reach 0.1.
    /// </summary>
    private void statusHTYXLayerHide()
    {

        int ret = setAlphaToZero(HTYX_up_Panel, 0.5f * Time.deltaTime);
        if (ret == 0)
        {

            HTYX_up_Panel.GetComponent<CanvasGroup>().alpha = 0;

            status = STATUS_UP_MOVE_DONE;
        }

    }
    // Update is called once per frame
    void Update () 
    {
        // One stage method runs per frame; each sets the next stage itself, so the order is fixed
        // by those assignments rather than by the case order.
        switch (status)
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

            case STATUS_HTYX_LAYER_SHOW:
                statusHTYXLayerShow();
                break;
            case STATUS_HTYX_LAYER_HIDE:
                statusHTYXLayerHide();
                break;
            default:
                break;
        }

    }
}
