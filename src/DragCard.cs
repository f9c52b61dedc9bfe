/*
 * Lets a hand tile be played by dragging it or by clicking it twice. A drag clones the tile under
 * Global.pDeskTopView as a floating icon that follows the pointer. Releasing in the bottom quarter
 * of the screen drops the icon. Releasing anywhere else reads the card index from the icon's third
 * child and passes it, with the icon's name, to Global.DragEnd. A second click within one second
 * runs the same clone-and-release path at the click point. Every path is gated on
 * GlobalVariable.bCanDragCard.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class DragCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler {
	public GameObject m_DraggingIcon;
	private RectTransform m_DraggingPlane;
	/// <summary>
	/// A static field, so it is shared by all instances. It holds the world position of the last
	/// release, set just before Global.DragEnd is called.
	/// </summary>
	public static Vector3 dragEndPos;
	private int m_iDownNum;
	private long m_lDownTime;
	private void SetDraggedPosition(PointerEventData data){
		if (!GlobalVariable.bCanDragCard) {
			return;
		}
		var rt = m_DraggingIcon.GetComponent<RectTransform>();
		// The drag plane follows whichever RectTransform the pointer is over, and keeps the
		// previous plane otherwise.
		if (data.pointerEnter != null
			&& data.pointerEnter.transform as RectTransform != null){
			m_DraggingPlane = data.pointerEnter.transform as RectTransform;
		}
		Vector3 globalMousePos;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane,data.position,
			data.pressEventCamera,out globalMousePos)){
			Vector3 sp = Camera.main.WorldToScreenPoint(globalMousePos);
			rt.position = Camera.main.ScreenToWorldPoint(sp);
		}
	}
	void touchCard(PointerEventData eventData){
		if (!GlobalVariable.bCanDragCard) {
			return;
		}
		GameObject rootCanvas = Global.pDeskTopView;
		if (m_DraggingIcon != null) {
			GameObject poObj = m_DraggingIcon;
			Destroy (poObj);
			m_DraggingIcon = null;
		}
		m_DraggingIcon = GameObject.Instantiate(gameObject);		
		// The clone's own DragCard is removed so the floating icon does not start drags or count
		// clicks itself.
		Destroy(m_DraggingIcon.GetComponent<DragCard>());
		m_DraggingIcon.transform.SetParent(rootCanvas.transform, false);
		m_DraggingIcon.transform.SetAsLastSibling();
		m_DraggingPlane = m_DraggingIcon.transform as RectTransform;
		SetDraggedPosition(eventData);
	}
	void touchCardUp(PointerEventData eventData){
		int iCardIndex = -1;
		string sCardName = m_DraggingIcon.transform.name;
		// GetChild throws when the index is out of range, so the icon must have at least three
		// children, with the index text in the third.
		Transform pTrans1 = m_DraggingIcon.transform.GetChild (2);
		if (pTrans1 != null) {
			Text text = pTrans1.GetComponent<Text> ();
			iCardIndex = int.Parse (text.text);
		}
		var pRect = m_DraggingIcon.GetComponent<RectTransform> ();
		float iHeight = pRect.rect.height;

		Vector3 globalMousePos;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle (m_DraggingPlane,eventData.position, 
                                                                 eventData.pressEventCamera,out globalMousePos)) {
			Vector3 sp = Camera.main.WorldToScreenPoint (globalMousePos);
			dragEndPos = Camera.main.ScreenToWorldPoint (sp);
		}

		Destroy (m_DraggingIcon);
		m_DraggingIcon = null;
		if (iCardIndex != -1) {
			Global.DragEnd (iCardIndex,sCardName);
		}
	}
	public void OnBeginDrag(PointerEventData eventData){
		touchCard (eventData);
	}
	public void OnDrag(PointerEventData data)
	{
		if (m_DraggingIcon != null)
			SetDraggedPosition(data);
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		if (m_DraggingIcon != null) {
			// Screen y is measured from the bottom, and Screen.height / 4 is integer division. On
			// a 1080-pixel screen, a release below y = 270 cancels the play.
			if (eventData.position.y < Screen.height / 4) {
				Destroy (m_DraggingIcon);
				m_DraggingIcon = null;
			} else {
				touchCardUp (eventData);
			}
		}
	}
	public void OnPointerClick(PointerEventData eventData){
		if (!GlobalVariable.bCanDragCard) {
			// The click counter is cleared so that clicks made while dragging is disabled never
			// pair up into a double click later.
			m_iDownNum = 0;
			if (m_DraggingIcon != null) {
				GameObject poObj = m_DraggingIcon;
				Destroy (poObj);
				m_DraggingIcon = null;
			}
			return;
		}
		if (m_iDownNum > 0) {
			// DateTime ticks are 100 ns, so 10,000,000 ticks is one second between the two clicks.
			if (System.DateTime.Now.Ticks - m_lDownTime < 10000000) {
				m_iDownNum = 0;
				touchCard (eventData);
				if (m_DraggingIcon != null) {
					touchCardUp (eventData);
				}
				return;
			}
		}
		m_lDownTime = System.DateTime.Now.Ticks;
		m_iDownNum = 1;
	}
}
