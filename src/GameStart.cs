/*
 * Plays the game-start card reveal as a per-frame state machine. StartGame finds the scene
 * objects, loads their images and calls Init, which records start positions and sets status to
 * STATUS_ROTATE_BACK. Update then runs one step per frame: it flips the left up card to show
 * m_PickCard1, shows the right card, splits the two apart, holds them, fades them to reveal pick1
 * and pick2, and then fades the down card to reveal the desk card. The last step hides up_pick,
 * restores positions in Done, re-enables system events and reports finish code 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameStart : MonoBehaviour
{
    /// <summary>
    /// Status codes read by Update. Status 0 means idle, because no case matches it.
    /// </summary>
    private const int STATUS_ROTATE_BACK = 1;
    private const int STATUS_ROTATE_FRONT = 2;
    private const int STATUS_SPLIT = 3;
    private const int STATUS_UP_SHOW = 4;
    private const int STATUS_UP_MOVE = 5;
    private const int STATUS_UP_MOVE_DONE = 6;
    private const int STATUS_DOWN_MOVE = 7;
    private const int STATUS_DONE = 8;
    private const float speedMove = 100f;
    /// <summary>
    /// The alpha lost per second. Going from 1 to below 0.1 takes about 0.6 s.
    /// </summary>
    private const float fadeF = 1.5f;
    private const float showTime = 1f;

    private int status;

    GameObject majiangUpL;
    GameObject majiangUpR;
    GameObject majingDown;
    GameObject show_text;
    GameObject show_text_down;
    GameObject m_pPickUp1;
    GameObject m_pPickUp2;
    GameObject m_pPickDown;

    float speedRotate = 4f;
    float scaleF = 1f;
    float showTimeF = showTime;
    /// <summary>
    /// The left card's starting screen x, used by statusSplist to measure how far the split has
    /// gone.
    /// </summary>
    float posDiffX;

    /// <summary>
    /// Start positions, restored in Done so that the next run begins from the same layout.
    /// </summary>
    Vector3 initUpLeftPos;
    Vector3 initUpRightPos;
    Vector3 initDowntPos;

    /// <summary>
    /// Must run before Init, because Init reads every field assigned here.
    /// </summary>
    public void setData()
    {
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

    public void StartGame()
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
        initDowntPos = majingDown.transform.position;

        // The baseline is taken before any movement. It is compared later against the moving
        // card's screen x.
        posDiffX = Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x;
        majiangUpL.transform.localScale = new Vector3(scaleF, scaleF, 1f);
        majiangUpR.transform.localScale = new Vector3(scaleF, scaleF, 1f);
        majingDown.transform.localScale = new Vector3(scaleF, scaleF, 1f);

        // The left card starts with the same image as the down card. The flip replaces it with the
        // first pick card.
        majiangUpL.GetComponent<Image>().sprite = majingDown.GetComponent<Image>().sprite;

        // Hides the final pick and desk cards. The fade steps make them visible at the end.
        m_pPickUp1.transform.GetComponent<CanvasGroup>().alpha = 0f;
        m_pPickUp2.transform.GetComponent<CanvasGroup>().alpha = 0f;
        m_pPickDown.transform.GetComponent<CanvasGroup>().alpha = 0f;

        status = STATUS_ROTATE_BACK;                         
        show_text.SetActive(true);   
        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Setting status to 0 here stops Update from calling statusDone again on the next frame.
    /// </summary>
    private void Done()
    {
        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 0f;
        majiangUpR.GetComponentInChildren<CanvasGroup>().alpha = 0f;
        majingDown.GetComponentInChildren<CanvasGroup>().alpha = 0f;
        show_text.GetComponentInChildren<CanvasGroup>().alpha = 0f;
        show_text_down.GetComponentInChildren<CanvasGroup>().alpha = 0f;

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

    private void statusRotateBack()
    {
        // Narrows the left card at speedRotate (4) per second, so the half flip lasts about 0.25
        // s. Snapping to 0.01 below makes the widening half start from a fixed width.
        majiangUpL.transform.localScale -= new Vector3(speedRotate * Time.deltaTime, 0f, 0f);
        if (majiangUpL.transform.localScale.x <= 0.01f)
        {
            if (MjManager.m_PickCard1 != null)
            {
                majiangUpL.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
                majiangUpR.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
            }

            // The text stays visible only while the card widens, and statusRotateFront hides it
            // again.
            show_text.GetComponent<CanvasGroup>().alpha = 1f;
            majiangUpL.transform.localScale = new Vector3(0.01f, scaleF, 1f);
            status = STATUS_ROTATE_FRONT;
        }
    }

    private void statusRotateFront()
    {
        // When the card reaches full width, the scale is set exactly to scaleF and the right card
        // is revealed beside it.
        majiangUpL.transform.localScale += new Vector3(speedRotate * Time.deltaTime, 0f, 0f);
        if (majiangUpL.transform.localScale.x >= scaleF)
        {
            majiangUpL.transform.localScale = new Vector3(scaleF, scaleF, 1f);
            majiangUpR.GetComponent<CanvasGroup>().alpha = 1f;
            show_text.GetComponent<CanvasGroup>().alpha = 0f;
            status = STATUS_SPLIT;
        }
    }

    private void statusSplist()
    {
        // Moves one unit per second along the camera's left and right axes, separating the cards
        // on screen.
        majiangUpL.transform.Translate(Vector3.left * Time.deltaTime, Camera.main.transform);
        majiangUpR.transform.Translate(Vector3.right * Time.deltaTime, Camera.main.transform);

        // The split ends once the left card is more than 1/19 of the screen width left of its
        // start, for example about 101 pixels on a 1920-pixel screen.
        if (posDiffX - Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x > Screen.width / 19f)
        {
            status = STATUS_UP_SHOW;
        }
    }

    private void statusUpShow()
    {
        // Holds the split cards for one second before they fade.
        showTimeF -= 1f * Time.deltaTime;

        if (showTimeF <= 0f)
        {
            showTimeF = showTime;
            status = STATUS_UP_MOVE;
        }
    }

    private void statusUpMove()
    {
        // Both cards fade together, and only the right card's alpha is checked. After the fade,
        // pick1 and pick2, which are the objects held in m_pPickUp1 and m_pPickUp2, are made
        // visible.
        majiangUpL.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;
        majiangUpR.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;

        if (majiangUpR.GetComponent<CanvasGroup>().alpha < 0.1f)
        {
            majiangUpL.GetComponent<CanvasGroup>().alpha = 0f;
            majiangUpR.GetComponent<CanvasGroup>().alpha = 0f;

            GameObject setPick1 = gameObject.transform.Find("pick/pick1").gameObject;
            GameObject setPick2 = gameObject.transform.Find("pick/pick2").gameObject;
            setPick1.SetActive(true);
            setPick2.SetActive(true);
            setPick1.GetComponent<CanvasGroup>().alpha = 1f;
            setPick2.GetComponent<CanvasGroup>().alpha = 1f;
            gameObject.transform.Find("pick/pick1/Image").GetComponent<CanvasGroup>().alpha = 1f;
            gameObject.transform.Find("pick/pick2/Image").GetComponent<CanvasGroup>().alpha = 1f;
            status = STATUS_UP_MOVE_DONE;
        }
    }

    /// <summary>
    /// A one-frame step that switches the text to the down label and shows the down card before it
    /// fades.
    /// </summary>
    private void statusUpMoveDone()
    {
        show_text.GetComponent<CanvasGroup>().alpha = 0f;
        show_text_down.GetComponent<CanvasGroup>().alpha = 1f;

        majingDown.GetComponent<CanvasGroup>().alpha = 1f;
        status = STATUS_DOWN_MOVE;
   }

    private void statusDownMove()
    {
        // Same fade rate as the up cards. When it ends, the desk card held in m_pPickDown is
        // revealed.
        majingDown.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;

        if (majingDown.GetComponent<CanvasGroup>().alpha < 0.1f)
        {
            majingDown.GetComponent<CanvasGroup>().alpha = 0f;
            show_text_down.GetComponent<CanvasGroup>().alpha = 0f;
            m_pPickDown.GetComponent<CanvasGroup>().alpha = 1f;
            status = STATUS_DONE;
        }
    }

    /// <summary>
    /// CardDeal is shown only when a desktop view exists. Done runs in either case.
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
