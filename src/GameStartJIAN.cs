/*
 * Plays a one-shot tile reveal on UI objects, driven frame by frame from Update through an integer
 * stage held in status. StartGameJIAN caches child objects, blocks system events and calls Init,
 * which records start positions and sets the first stage. Each stage method advances animation by
 * Time.deltaTime and sets the next stage once its threshold is reached: flip the left tile, split
 * the pair apart, hold, fade out, then reveal the pick objects. The last stage hides up_pick,
 * restores positions, unblocks events and reports completion through Global.pGlobal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameStartJIAN : MonoBehaviour
{
    private const int STATUS_ROTATE_BACK = 1;
    private const int STATUS_ROTATE_FRONT = 2;
    private const int STATUS_SPLIT = 3;
    private const int STATUS_UP_SHOW = 4;
    private const int STATUS_UP_MOVE = 5;
    private const int STATUS_UP_MOVE_DONE = 6;
    private const int STATUS_DOWN_MOVE = 7;
    private const int STATUS_DONE = 8;

    /// <summary>
    /// Stage code read by Update's switch; 0, the start value and the value Done sets, matches no
    /// case, so Update idles between runs.
    /// </summary>
    private int status = 0;

    private GameObject majiangUpL;
    private GameObject majiangUpR;
    private GameObject majingDown;
    private GameObject show_text;
    private GameObject show_text_down;
    private GameObject m_pPickUp1;
    private GameObject m_pPickUp2;
    private GameObject m_pPickDown;
    private GameObject m_deskDownPick;

    private const float speedMove = 100;
    private float speedRotate = 4;
    /// <summary>
    /// Screen-space x of the left tile as captured in Init; the split stage measures how far the
    /// tile has travelled from it.
    /// </summary>
    private float posDiffX = 0;

    /// <summary>
    /// scaleF is the tiles' full scale; fadeF is alpha removed per second during the fade stage.
    /// </summary>
    private float scaleF = 1;
    private float fadeF = 1.5f;

    private Vector3 initUpLeftPos;
    private Vector3 initUpRightPos;
    private Vector3 initDowntPos;

    /// <summary>
    /// showTime is the hold length in seconds and showTimeF is its countdown, refilled when the
    /// hold ends so the next run waits just as long.
    /// </summary>
    private float showTime = 1;
    private float showTimeF = 1;

    /// <summary>
    /// Paths are resolved relative to this object, so the child hierarchy must match these names.
    /// </summary>
    public void setData()
    {
        majiangUpL = gameObject.transform.Find("up_pick/up_left").gameObject;
        majiangUpR = gameObject.transform.Find("up_pick/up_right").gameObject;

        show_text = gameObject.transform.Find("up_pick/show_text").gameObject;

        m_pPickUp1 = gameObject.transform.Find("pick/pick1").gameObject;
        m_pPickUp2 = gameObject.transform.Find("pick/pick2").gameObject;


    }
    /// <summary>
    /// setData must run before Init, which reads the cached objects; input stays blocked through
    /// Global.SetSystemEvent until Done unblocks it.
    /// </summary>
    public void StartGameJIAN()
    {
        setData();
        Global.SetSystemEvent(false);
        Init();
    }

    private void Init()
    {
        status = 0;

        // Saved so Done can put the tiles back after the split stage has moved them.
        initUpLeftPos = majiangUpL.transform.position;
        initUpRightPos = majiangUpR.transform.position;

        posDiffX = Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x;

        majiangUpL.transform.localScale = new Vector3(scaleF, scaleF, 1);
        majiangUpR.transform.localScale = new Vector3(scaleF, scaleF, 1);

        // Pick objects stay invisible until the fade stage ends.
        m_pPickUp1.transform.GetComponent<CanvasGroup>().alpha = 0;
        m_pPickUp2.transform.GetComponent<CanvasGroup>().alpha = 0;

        status = STATUS_ROTATE_BACK;

        show_text.SetActive(true);

        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 1;
    }

    private void Done()
    {
        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 0;
        majiangUpR.GetComponentInChildren<CanvasGroup>().alpha = 0;
        show_text.GetComponentInChildren<CanvasGroup>().alpha = 0;

        majiangUpL.transform.position = initUpLeftPos;
        majiangUpR.transform.position = initUpRightPos;

        m_pPickUp1.SetActive(true);
        m_pPickUp2.SetActive(true);


        status = 0;

        Global.SetSystemEvent(true);

        if (Global.pGlobal != null)
        {
            Global.pGlobal.AnimationFinish(1);
        }
    }

    /// <summary>
    /// Shrinks the x scale at speedRotate units per second to fake a flip; from 1 to 0.01 at 4 per
    /// second takes about 0.25 s.
    /// </summary>
    private void statusRotateBack()
    {
        majiangUpL.transform.localScale -= new Vector3(speedRotate * Time.deltaTime, 0, 0);

        if (majiangUpL.transform.localScale.x <= 0.01f)
        {
            // The sprites are swapped while the tile is edge-on, so the face change hides inside
            // the flip; with no picked card the old sprite stays.
            if (MjManager.m_PickCard1 != null)
            {
                majiangUpL.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
                majiangUpR.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
            }

            show_text.GetComponent<CanvasGroup>().alpha = 1;

            // Clamping to 0.01 gives the grow stage a fixed start whatever the last frame
            // overshot.
            majiangUpL.transform.localScale = new Vector3(0.01f, scaleF, 1);

            this.status = STATUS_ROTATE_FRONT;
        }
    }

    private void statusRotateFront()
    {
        // Grows the tile back at the same rate, about another 0.25 s, and snaps it to scaleF once
        // reached.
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
    /// Moves the tiles apart along the camera's left and right axes at one world unit per second,
    /// stopping once the left tile is more than Screen.width/19 pixels left of its start; at 1920
    /// wide that is about 101 pixels.
    /// </summary>
    private void statusSplist()
    {
        majiangUpL.transform.Translate(Vector3.left * Time.deltaTime, Camera.main.transform);
        majiangUpR.transform.Translate(Vector3.right * Time.deltaTime, Camera.main.transform);
        if (posDiffX - Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x > Screen.width / 19f)
        {
            status = STATUS_UP_SHOW;
        }

    }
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
    /// Both tiles start this stage at alpha 1 and fade together, so only the right one is tested;
    /// at 1.5 per second the fade from 1 to below 0.1 takes about 0.6 s.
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

            status = STATUS_DONE;
        }

    }

    /// <summary>
    /// Runs for one frame only, because Done sets status back to 0.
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

    // Update is called once per frame
    void Update()
    {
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
            case STATUS_DONE:
                statusDone();
                break;
            default:
                break;
        }

    }
}
