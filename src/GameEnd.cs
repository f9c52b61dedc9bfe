/*
 * Plays an end-of-round card reveal as a state machine that advances one step per frame.
 * StartEndGame shows the pick view, turns system events off, and fills the four panels from
 * TurnJing and the MjManager pick cards. It then sets status to 1, and from then on Update calls
 * one handler per frame based on status. Each handler counts down a timer, fades a CanvasGroup, or
 * scales or moves the two card objects, and moves status on when its goal is met. The run goes: a
 * short wait, show then fade the up panel, flip the left card, split the two cards apart, fade
 * them, show then fade the down panel. Done then restores positions and alphas, turns events back
 * on, clears the global animation flag and notifies Global.pGlobal.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEnd : MonoBehaviour
{
	/// <summary>
	/// Status codes read by Update. A status of 0, which is both the initial value and the one Done
	/// sets, matches no case, so the component does nothing until StartEndGame is called.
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
	/// Seconds each layer-show phase holds before its fade starts.
	/// </summary>
	private const float showTime = 2f;

	private const float showNullTime = 1f;

	private const float speedMove = 100f;

	/// <summary>
	/// Change in x scale per second during the flip. With scaleF at 1, each half of the flip (from
	/// 1 down to 0.01, or back up) takes about a quarter of a second.
	/// </summary>
	private float speedRotate = 4f;

	private const float fadeF = 1f;

	/// <summary>
	/// Shared by statusUpLayerShow and statusDownLayerShow. Each resets it to showTime when it
	/// finishes, so the later phase also gets the full 2 seconds.
	/// </summary>
	private float showTimeF = showTime;

	private float showNullTimeF = showNullTime;

	/// <summary>
	/// Scale both cards receive in Init, and the x scale the flip grows back to.
	/// </summary>
	private float scaleF = 1f;

	private int status;

	private GameObject down_obj_left;

	private GameObject down_obj_right;

	private GameObject up_Panel;

	private GameObject down_Panel;

	/// <summary>
	/// Screen-space position of the left card, captured in Init. statusSplit measures the split
	/// distance from here.
	/// </summary>
	private Vector3 centerDownCard;

	/// <summary>
	/// World position of the left card, captured in Init. Done moves both cards back here so the
	/// next run starts at the same spot.
	/// </summary>
	private Vector3 oldCenDownCard;

	private Transform tranDown;

	private Transform tranDownPick;

	public void setData()
	{
		this.tranDown = base.gameObject.transform.Find("deskxiajing");
		this.tranDownPick = base.gameObject.transform.Find("down_down_pick");
		// Hides the desk view and shows the pick view for the animation; Done reverses both.
		this.tranDown.gameObject.SetActive(false);
		this.tranDownPick.gameObject.SetActive(true);
	}

	/// <summary>
	/// setData must run before Init, because Init reads tranDownPick. Status is set last, so Update
	/// starts the animation only after everything is prepared.
	/// </summary>
	public void StartEndGame()
	{
		GlobalVariable.m_bDownPickAnimationStatus = true;
		Global.SetSystemEvent(false);
		this.setData();
		this.Init();
		this.status = NULLTIME_SHOW;
	}

	public void Init()
	{
		// Restores full alpha, because statusUpLayerHide leaves this object at 0 after a previous
		// run.
		this.tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 1f;
		ImageUtils.ChangeImageFromFile(this.tranDownPick.Find("down_pick").gameObject, GlobalVariable.CardPath + 35);
		this.down_obj_left = base.gameObject.transform.Find("down_pick/down_mj_left").gameObject;
		this.down_obj_right = base.gameObject.transform.Find("down_pick/down_mj_right").gameObject;
		ImageUtils.ChangeImageFromFile(this.down_obj_right, GlobalVariable.CardPath + 35);
		ImageUtils.ChangeImageFromFile(this.down_obj_left, GlobalVariable.CardPath + 35);
		this.up_Panel = base.gameObject.transform.Find("down_pick/up_Panel").gameObject;
		this.down_Panel = base.gameObject.transform.Find("down_pick/down_Panel").gameObject;
		// Both positions are captured before anything moves, giving a fixed reference in world
		// space and in screen space.
		this.oldCenDownCard = this.down_obj_left.transform.position;
		this.centerDownCard = Camera.main.WorldToScreenPoint(this.down_obj_left.transform.position);
		for (int i = 0; i < 4; i++)
		{
			// i selects the panel child named "0" to "3", and viewPos picks the TurnJing entry
			// shown in that panel.
			int viewPos = PlayerDirection.ConverPlayer(i);
			// Only m_PickCard1 is checked; the other three pick cards are read as if set whenever
			// this one is.
			if (MjManager.m_PickCard1 != null)
			{
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/up_Panel/",
					i,
					"/up_up_left"
				})).gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard1.pImage;
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/up_Panel/",
					i,
					"/up_up_right"
				})).gameObject.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/down_Panel/",
					i,
					"/up_up_left"
				})).gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/down_Panel/",
					i,
					"/up_up_right"
				})).gameObject.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
				// Counts are shown as "X " followed by the value, so a value of 3 reads "X 3".
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/up_Panel/",
					i,
					"/up_up_left_text"
				})).gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[viewPos].up;
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/up_Panel/",
					i,
					"/up_up_right_text"
				})).gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[viewPos].upVice;
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/down_Panel/",
					i,
					"/up_up_left_text"
				})).gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[viewPos].down;
				base.gameObject.transform.Find(string.Concat(new object[]
				{
					"down_pick/down_Panel/",
					i,
					"/up_up_right_text"
				})).gameObject.GetComponent<Text>().text = "X " + TurnJing.turnJing[viewPos].downVice;
				// The label stays blank unless the flag is set, in which case it shows fixed text
				// ending in X2.
				if (!TurnJing.turnJing[viewPos].upOverload)
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/up_Panel/",
						i,
						"/bawang"
					})).gameObject.GetComponent<Text>().text = string.Empty;
				}
				else
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/up_Panel/",
						i,
						"/bawang"
					})).gameObject.GetComponent<Text>().text = "霸王 X2";
				}
				if (!TurnJing.turnJing[viewPos].downOverload)
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/down_Panel/",
						i,
						"/bawang"
					})).gameObject.GetComponent<Text>().text = string.Empty;
				}
				else
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/down_Panel/",
						i,
						"/bawang"
					})).gameObject.GetComponent<Text>().text = "霸王 X2";
				}
				// Zero leaves the label blank. Any other value n is appended after "X", so 2 gives
				// text ending in "X2".
				if (TurnJing.turnJing[viewPos].upBroke == 0)
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/up_Panel/",
						i,
						"/chongguan"
					})).gameObject.GetComponent<Text>().text = string.Empty;
				}
				else
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/up_Panel/",
						i,
						"/chongguan"
					})).gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[viewPos].upBroke;
				}
				if (TurnJing.turnJing[viewPos].downBroke == 0)
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/down_Panel/",
						i,
						"/chongguan"
					})).gameObject.GetComponent<Text>().text = string.Empty;
				}
				else
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/down_Panel/",
						i,
						"/chongguan"
					})).gameObject.GetComponent<Text>().text = "冲关 X" + TurnJing.turnJing[viewPos].downBroke;
				}
				// For this room type all four labels are blanked again, overriding whatever the
				// branches above wrote.
				if (GlobalVariable.s_iCreateRoomType == 6815897)
				{
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/up_Panel/",
						i,
						"/bawang"
					})).gameObject.GetComponent<Text>().text = string.Empty;
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/down_Panel/",
						i,
						"/bawang"
					})).gameObject.GetComponent<Text>().text = string.Empty;
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/up_Panel/",
						i,
						"/chongguan"
					})).gameObject.GetComponent<Text>().text = string.Empty;
					base.gameObject.transform.Find(string.Concat(new object[]
					{
						"down_pick/down_Panel/",
						i,
						"/chongguan"
					})).gameObject.GetComponent<Text>().text = string.Empty;
				}
			}
		}
		// Both cards start at full scale, so the flip shrinks from scaleF.
		this.down_obj_left.transform.localScale = new Vector3(this.scaleF, this.scaleF, 1f);
		this.down_obj_right.transform.localScale = new Vector3(this.scaleF, this.scaleF, 1f);
		// Unity's bool conversion is false when the object is unassigned or destroyed.
		if (Global.pChatView)
		{
			Global.pChatView.SetActive(false);
		}
	}

	public void Done()
	{
		// Puts both cards back where Init found them, hides every piece of the animation, and
		// shows the desk card again.
		this.down_obj_left.transform.position = this.oldCenDownCard;
		this.down_obj_right.transform.position = this.oldCenDownCard;
		this.up_Panel.GetComponent<CanvasGroup>().alpha = 0f;
		this.down_Panel.GetComponent<CanvasGroup>().alpha = 0f;
		this.down_obj_left.GetComponent<CanvasGroup>().alpha = 0f;
		this.down_obj_right.GetComponent<CanvasGroup>().alpha = 0f;
		GameObject deskPai = base.gameObject.transform.Find("deskxiajing/SetxiajingPai").gameObject;
		deskPai.GetComponent<CanvasGroup>().alpha = 1f;
		GameObject deskLeft = base.gameObject.transform.Find("deskxiajing/down_left").gameObject;
		deskLeft.GetComponent<CanvasGroup>().alpha = 0f;
		GameObject deskRight = base.gameObject.transform.Find("deskxiajing/down_right").gameObject;
		deskRight.GetComponent<CanvasGroup>().alpha = 0f;
		this.down_obj_left.GetComponent<Image>().sprite = deskPai.GetComponent<Image>().sprite;
		// Setting status to 0 stops Update's dispatch, so Done runs only once per StartEndGame.
		this.status = 0;
		base.gameObject.transform.Find("down_pick").gameObject.SetActive(false);
		Global.SetSystemEvent(true);
		this.tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 0f;
		this.tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 0f;
		// Swaps back to the desk view that setData hid.
		this.tranDown.gameObject.SetActive(true);
		this.tranDownPick.gameObject.SetActive(false);
		GlobalVariable.m_bDownPickAnimationStatus = false;
		if (Global.pGlobal != null)
		{
			Global.pGlobal.AnimationFinish(2);
		}
	}

	/// <summary>
	/// Lowers alpha by the given step. At 0.1 or below it snaps alpha to 0 and returns 0; otherwise
	/// it returns 1. For example, alpha 0.3 with step 0.25 becomes 0.05, which snaps to 0 and
	/// returns 0.
	/// </summary>
	private int setAlphaToZero(GameObject obj, float time)
	{
		float alpha = obj.GetComponent<CanvasGroup>().alpha;
		alpha -= time;
		if (alpha <= 0.1f)
		{
			alpha = 0f;
			obj.GetComponent<CanvasGroup>().alpha = alpha;
			return 0;
		}
		obj.GetComponent<CanvasGroup>().alpha = alpha;
		return 1;
	}

	private void nullTimeShow()
	{
		// Counts down showNullTime (1 second) before the up panel appears.
		this.showNullTimeF -= 1f * Time.deltaTime;
		if (this.showNullTimeF <= 0f)
		{
			// Find returns null on a missing child, which is checked before its object is reached.
			Transform liuju = Global.pDeskTopView.transform.Find("liuju");
			if (liuju != null)
			{
				liuju.gameObject.SetActive(false);
			}
			// Reset so the wait lasts a full second again on the next run.
			this.showNullTimeF = showNullTime;
			this.status = STATUS_UP_LAYER_SHOW;
			this.up_Panel.GetComponent<CanvasGroup>().alpha = 1f;
		}
	}

	private void statusUpLayerShow()
	{
		this.showTimeF -= 1f * Time.deltaTime;
		if (this.showTimeF <= 0f)
		{
			this.showTimeF = showTime;
			this.status = STATUS_UP_LAYER_HIDE;
		}
	}

	private void statusUpLayerHide()
	{
		// At 0.5 per second, fading from alpha 1 to the 0.1 snap point takes about 1.8 seconds.
		int result = this.setAlphaToZero(this.up_Panel, 0.5f * Time.deltaTime);
		if (result == 0)
		{
			this.up_Panel.GetComponent<CanvasGroup>().alpha = 0f;
			// Shows the animated left card and hides both the desk card and the pick image, so one
			// card is visible when the flip starts.
			this.down_obj_left.GetComponent<CanvasGroup>().alpha = 1f;
			GameObject deskPai = base.gameObject.transform.Find("deskxiajing/SetxiajingPai").gameObject;
			deskPai.GetComponent<CanvasGroup>().alpha = 0f;
			this.status = STATUS_DOWN_TURN_BACK;
			base.gameObject.transform.Find("down_pick/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 1f;
			this.tranDownPick.Find("down_pick").gameObject.GetComponent<CanvasGroup>().alpha = 0f;
		}
	}

	private void statusDownTurnBack()
	{
		// Only the x scale shrinks, which gives the flip effect. The sprite is swapped once the
		// card is at most 0.01 wide, so the change happens while the card is nearly invisible.
		this.down_obj_left.transform.localScale -= new Vector3(this.speedRotate * Time.deltaTime, 0f, 0f);
		if (this.down_obj_left.transform.localScale.x <= 0.01f)
		{
			// The swap depends only on the first down card being set.
			if (MjManager.m_PickDownCard1 != null)
			{
				this.down_obj_left.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
				this.down_obj_right.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
			}
			this.status = STATUS_DOWN_TURN_FRONT;
		}
	}

	private void statusDownTrunFront()
	{
		this.down_obj_left.transform.localScale += new Vector3(this.speedRotate * Time.deltaTime, 0f, 0f);
		if (this.down_obj_left.transform.localScale.x >= this.scaleF)
		{
			// The right card appears exactly on top of the left one at full scale, so the split
			// starts from what looks like a single card.
			this.down_obj_right.GetComponent<CanvasGroup>().alpha = 1f;
			this.down_obj_right.transform.localScale = new Vector3(this.scaleF, this.scaleF, 1f);
			this.down_obj_right.transform.position = this.down_obj_left.transform.position;
			this.status = STATUS_SPLIT;
		}
	}

	private void statusSplit()
	{
		// Moving relative to the camera transform makes left and right screen directions, at one
		// world unit per second. The right card moves the same distance in the opposite direction.
		this.down_obj_left.transform.Translate(Vector3.left * Time.deltaTime, Camera.main.transform);
		this.down_obj_right.transform.Translate(Vector3.right * Time.deltaTime, Camera.main.transform);
		// The split ends once the left card is more than Screen.width / 19 pixels left of its
		// starting point, for example 100 pixels on a 1900-pixel-wide screen.
		if (this.centerDownCard.x - Camera.main.WorldToScreenPoint(this.down_obj_left.transform.position).x > Screen.width / 19f)
		{
			this.status = STATUS_DOWN_UP;
		}
	}

	private void statusDownUp()
	{
		// Both cards start at alpha 1 and fade at the same rate, so the right card's result stands
		// for both.
		this.setAlphaToZero(this.down_obj_left, fadeF * Time.deltaTime);
		int result = this.setAlphaToZero(this.down_obj_right, fadeF * Time.deltaTime);
		if (result == 0)
		{
			base.gameObject.transform.Find("down_pick/down_show").gameObject.GetComponent<CanvasGroup>().alpha = 0f;
			this.up_Panel.GetComponent<CanvasGroup>().alpha = 0f;
			this.down_obj_left.GetComponent<CanvasGroup>().alpha = 0f;
			this.down_obj_right.GetComponent<CanvasGroup>().alpha = 0f;
			GameObject deskLeft = base.gameObject.transform.Find("deskxiajing/down_left").gameObject;
			deskLeft.GetComponent<CanvasGroup>().alpha = 1f;
			GameObject deskRight = base.gameObject.transform.Find("deskxiajing/down_right").gameObject;
			deskRight.GetComponent<CanvasGroup>().alpha = 1f;
			// The final pair stays visible in pick1 and pick2 and in the desk objects after the
			// animated cards are hidden.
			this.tranDownPick.Find("pick1").GetComponent<CanvasGroup>().alpha = 1f;
			this.tranDownPick.Find("pick2").GetComponent<CanvasGroup>().alpha = 1f;
			if (MjManager.m_PickDownCard1 != null)
			{
				this.tranDownPick.Find("pick1").GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
				this.tranDownPick.Find("pick2").GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
				deskLeft.GetComponent<Image>().sprite = MjManager.m_PickDownCard1.pImage;
				deskRight.GetComponent<Image>().sprite = MjManager.m_PickDownCard2.pImage;
			}
			this.status = STATUS_DOWN_MOVE_DONE;
		}
	}

	private void statusDownLayerShow()
	{
		// The panel becomes fully visible on the first frame of this phase and stays that way
		// until the hide phase fades it.
		this.down_Panel.GetComponent<CanvasGroup>().alpha = 1f;
		this.showTimeF -= 1f * Time.deltaTime;
		if (this.showTimeF <= 0f)
		{
			this.showTimeF = showTime;
			this.status = STATUS_DOWN_LAYER_HIDE;
		}
	}

	private void statusDownLayerHide()
	{
		// Uses the same 0.5-per-second fade as the up panel, about 1.8 seconds from full alpha.
		int result = this.setAlphaToZero(this.down_Panel, 0.5f * Time.deltaTime);
		if (result == 0)
		{
			this.down_Panel.GetComponent<CanvasGroup>().alpha = 0f;
			this.status = STATUS_DONE;
		}
	}

	private void Update()
	{
		switch (this.status)
		{
		case NULLTIME_SHOW:
			this.nullTimeShow();
			break;
		case STATUS_UP_LAYER_SHOW:
			this.statusUpLayerShow();
			break;
		case STATUS_UP_LAYER_HIDE:
			this.statusUpLayerHide();
			break;
		case STATUS_DOWN_TURN_BACK:
			this.statusDownTurnBack();
			break;
		case STATUS_DOWN_TURN_FRONT:
			this.statusDownTrunFront();
			break;
		case STATUS_SPLIT:
			this.statusSplit();
			break;
		case STATUS_DOWN_UP:
			this.statusDownUp();
			break;
		case STATUS_DOWN_MOVE_DONE:
			// This status lasts one frame and only passes control on to the down-layer phase.
			this.status = STATUS_DOWN_LAYER_SHOW;
			break;
		case STATUS_DOWN_LAYER_SHOW:
			this.statusDownLayerShow();
			break;
		case STATUS_DOWN_LAYER_HIDE:
			this.statusDownLayerHide();
			break;
		case STATUS_DONE:
			this.Done();
			break;
		}
	}
}
