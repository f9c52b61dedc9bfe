/*
 * Plays a short tile-pick animation on UI objects as a frame-driven state machine, then hands
 * control back to the game. StartGame must be called first: it looks up the child and desktop
 * objects, turns system events off, resets the pieces and sets the first state. Each Update runs
 * the handler for the current status. Every handler moves status on when its scale, position,
 * timer or fade reaches a limit: rotate, split, hold, fade the upper tiles, fade the lower tile,
 * finish. The finishing step turns system events back on, reports AnimationFinish(1), restores
 * positions and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpPickAnime : MonoBehaviour {

    const int STATUS_ROTATE_BACK = 1;
    const int STATUS_ROTATE_FRONT = 2;
    const int STATUS_SPLIT = 3;
    const int STATUS_UP_SHOW = 4;
    const int STATUS_UP_MOVE = 5;
    const int STATUS_UP_MOVE_DONE = 6;
    const int STATUS_DOWN_MOVE = 7;
    const int STATUS_DONE = 8;


    const float speedMove = 100.0f;
    const float fadeF = 1.5f;
    const float showTime = 1.0f;



    /// <summary>
    /// 0 means idle, and Update does nothing until StartGame or SetSatus sets a state.
    /// </summary>
    int status = 0;

    float speedRotate = 4.0f;
    float scaleF = 1.0f;

    float showTimeF = showTime;

    GameObject majiangUpL;
    GameObject majiangUpR;
    GameObject majingDown;

    GameObject show_text;
    GameObject show_text_down;

    GameObject m_pPickUp1;
    GameObject m_pPickUp2;
    GameObject m_pPickDown;
    GameObject m_pCardDeal;



    /// <summary>
    /// Screen x of up_left at start, used as the reference for how far the split has moved.
    /// </summary>
    float posDiffX;
    Vector3 initUpLeftPos;
    Vector3 initUpRightPos;
    Vector3 initDowntPos;
    GameObject m_pDesktop;

    /// <summary>
    /// Sets any state directly; STATUS_DONE makes the next Update finish at once.
    /// </summary>
    public void SetSatus(int iSatus) {
        status = iSatus;
    }

    /// <summary>
    /// Every path must exist under this object or under the desktop, since each Find result is used
    /// without a check.
    /// </summary>
    void setData( GameObject pDesktop ) {
        m_pDesktop = pDesktop;
        majiangUpL = gameObject.transform.Find("up_left").gameObject;
        majiangUpR = gameObject.transform.Find("up_right").gameObject;
        majingDown = gameObject.transform.Find("down_left").gameObject;

        show_text = gameObject.transform.Find("show_text").gameObject;
        show_text_down = gameObject.transform.Find("show_down_text").gameObject;

        m_pPickUp1 = m_pDesktop.transform.Find("pick/pick1").gameObject;
        m_pPickUp2 = m_pDesktop.transform.Find("pick/pick2").gameObject;
        m_pPickDown = m_pDesktop.transform.Find("deskxiajing/SetxiajingPai").gameObject;
        m_pCardDeal = m_pDesktop.transform.Find("CardDeal").gameObject;
    }

	public void StartGame(GameObject pDesktop) {
        setData(pDesktop);
        Global.SetSystemEvent(false);
        Init();
        // A status already set to STATUS_DONE is kept, so the next Update finishes, even though
        // Init has still run.
        if (status == STATUS_DONE) {
            return;
        }
		status = STATUS_ROTATE_BACK;
	}

    /// <summary>
    /// Stores the start positions so Done can put the tiles back, and gives up_left the sprite of
    /// down_left. The pick markers are activated fully transparent, so each appears only when its
    /// step sets alpha to 1.
    /// </summary>
    void Init() {
        initUpLeftPos = majiangUpL.transform.position;
        initUpRightPos = majiangUpR.transform.position;
        initDowntPos = majingDown.transform.position;

        posDiffX = Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x;

        majiangUpL.transform.localScale = new Vector3(scaleF, scaleF, 1);
        majiangUpR.transform.localScale = new Vector3(scaleF, scaleF, 1);
        majingDown.transform.localScale = new Vector3(scaleF, scaleF, 1);

        majiangUpL.GetComponent<Image>().sprite = majingDown.GetComponent<Image>().sprite;

        m_pPickUp1.SetActive(true);
        m_pPickUp2.SetActive(true);
        m_pPickDown.SetActive(true);
        m_pPickUp1.transform.GetComponent<CanvasGroup>().alpha = 0.0f;
        m_pPickUp2.transform.GetComponent<CanvasGroup>().alpha = 0.0f;
        m_pPickDown.transform.GetComponent<CanvasGroup>().alpha = 0.0f;
        show_text.SetActive(true);

        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 1.0f;
    }

    void Done() {
        majiangUpL.GetComponentInChildren<CanvasGroup>().alpha = 0.0f;
        majiangUpR.GetComponentInChildren<CanvasGroup>().alpha = 0.0f;
        majingDown.GetComponentInChildren<CanvasGroup>().alpha = 0.0f;

        show_text.GetComponentInChildren<CanvasGroup>().alpha = 0.0f;
        show_text_down.GetComponentInChildren<CanvasGroup>().alpha = 0.0f;

        majiangUpL.transform.position = initUpLeftPos;
        majiangUpR.transform.position = initUpRightPos;
        majingDown.transform.position = initDowntPos;

        m_pPickUp1.SetActive(true);
        m_pPickUp2.SetActive(true);
        m_pPickDown.SetActive(true);

        status = 0;
    }

    /// <summary>
    /// Shrinks up_left's x scale at speedRotate per second, about 0.25 s from 1 to 0.01. It then
    /// swaps in the picked tiles' sprites when MjManager.m_PickCard1 is set, and both sprites are
    /// read in that case.
    /// </summary>
    void statusRotateBack() {
        majiangUpL.transform.localScale -= new Vector3(speedRotate * Time.deltaTime, 0, 0);
        if (majiangUpL.transform.localScale.x <= 0.01f) {
            if (MjManager.m_PickCard1 != null)
            {
                majiangUpL.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
                majiangUpR.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
            }
            show_text.GetComponent<CanvasGroup>().alpha = 1.0f;

            majiangUpL.transform.localScale = new Vector3(0.01f, scaleF, 1);
            status = STATUS_ROTATE_FRONT;
        }
    }

    /// <summary>
    /// Grows the x scale back to scaleF, then shows up_right and hides the text.
    /// </summary>
    void statusRotateFront() {
        majiangUpL.transform.localScale += new Vector3(speedRotate * Time.deltaTime, 0, 0);
        if (majiangUpL.transform.localScale.x >= scaleF) {
            majiangUpL.transform.localScale = new Vector3(scaleF, scaleF, 1);

            majiangUpR.GetComponent<CanvasGroup>().alpha = 1;
            show_text.GetComponent<CanvasGroup>().alpha = 0;

            status = STATUS_SPLIT;
        }
    }

    /// <summary>
    /// Moves the two tiles apart at one unit per second in camera space. This goes on until up_left
    /// is more than a nineteenth of the screen width left of posDiffX in screen pixels, about 101
    /// pixels on a 1920-pixel-wide screen.
    /// </summary>
    void statusSplist() {
        majiangUpL.transform.Translate(Vector3.left * Time.deltaTime, Camera.main.transform);
        majiangUpR.transform.Translate(Vector3.right * Time.deltaTime, Camera.main.transform);

        if (posDiffX - Camera.main.WorldToScreenPoint(majiangUpL.transform.position).x > Screen.width / 19.0f) {
            status = STATUS_UP_SHOW;
        }
    }

    /// <summary>
    /// Holds for showTime seconds, then refills the timer for a later run.
    /// </summary>
    void statusUpShow() {
        showTimeF -= 1.0f * Time.deltaTime;
        if (showTimeF <= 0.0f) {
            showTimeF = showTime;
            status = STATUS_UP_MOVE;
        }
    }

    /// <summary>
    /// Fades both upper tiles at fadeF per second, so from alpha 1 the test below 0.1 passes after
    /// about 0.6 s. Only up_right is tested; both are then forced to 0 and the pick1 and pick2
    /// markers appear.
    /// </summary>
    void statusUpMove() {
        majiangUpL.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;
        majiangUpR.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;

        if (majiangUpR.GetComponent<CanvasGroup>().alpha < 0.1f) {
            majiangUpL.GetComponent<CanvasGroup>().alpha = 0;
            majiangUpR.GetComponent<CanvasGroup>().alpha = 0;

            m_pPickUp1.GetComponent<CanvasGroup>().alpha = 1;
            m_pPickUp2.GetComponent<CanvasGroup>().alpha = 1;

            status = STATUS_UP_MOVE_DONE;
        }
    }

    /// <summary>
    /// Runs for a single frame: it switches to the lower text and shows down_left before that tile
    /// fades.
    /// </summary>
    void statusUpMoveDone() {
        show_text.GetComponent<CanvasGroup>().alpha = 0;
        show_text_down.GetComponent<CanvasGroup>().alpha = 1;
        majingDown.GetComponent<CanvasGroup>().alpha = 1;

        status = STATUS_DOWN_MOVE;
    }

    /// <summary>
    /// Same fade as the upper tiles, ending with the lower pick marker visible.
    /// </summary>
    void statusDownMove() {
        majingDown.GetComponent<CanvasGroup>().alpha -= fadeF * Time.deltaTime;

        if (majingDown.GetComponent<CanvasGroup>().alpha < 0.1f) {
            majingDown.GetComponent<CanvasGroup>().alpha = 0;
            show_text_down.GetComponent<CanvasGroup>().alpha = 0;

            m_pPickDown.GetComponent<CanvasGroup>().alpha = 1;

            status = STATUS_DONE;
        }
    }

    /// <summary>
    /// Done resets status to 0, so this step cannot repeat before Destroy removes the object.
    /// </summary>
    void statusDone() {
        m_pCardDeal.GetComponent<CanvasGroup>().alpha = 1;
        Global.SetSystemEvent(true);
        Global.pGlobal.AnimationFinish(1);
        Done();
        Destroy(gameObject);                   
    }

    // Update is called once per frame
    void Update () {
        switch (status) {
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
