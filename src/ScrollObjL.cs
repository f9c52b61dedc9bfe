/*
 * Builds a scrolling list by cloning a template child named Item under Viewport/Content. Start
 * runs InitScroll, which calls the hooks InitName, InitGameObject, InitStart and InitSelf in that
 * order. InitStart measures the template, removes old clones and starts a timer. If updateUI has
 * not delivered data about three seconds later, Update shows the global loading view, and updateUI
 * hides it again. Subclasses fill each clone in addData and refresh single items through the
 * updateOneItem hooks, keyed by IItemData.iId.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ScrollObjL :  MonoBehaviour
{
	protected GameObject m_pScroll;
	protected GameObject m_pItem;
	protected GameObject m_pContext;
	protected float m_fItemWidth;
	protected float m_fItemHeight;

	protected Vector2 m_pContentSize = new Vector2();
	public List<ItemContent> m_listItems = new List<ItemContent>();

	protected bool m_bHaveLoad = true;
	private long lScrollStartTime;

	private string m_strContextName = "Viewport/Content";
	private string m_strItemName = "Item";

	protected bool m_bIsVertical = true;
	protected bool m_bIsHorizontal = false;

	//初始化
	protected virtual void InitName ()
	{
		
	}

	void Start ()
	{
		InitObj ();
	}

	protected virtual void InitObj ()
	{
		InitScroll ();
	}

	// Use this for initialization
	public virtual void  InitScroll ()
	{
		InitName ();
		InitGameObject ();
		
		InitStart ();
		
		InitSelf ();
	}

	/// <summary>
	/// The default InitGameObject overwrites m_pScroll with this gameObject, so a value set here
	/// lasts only if a subclass overrides that hook.
	/// </summary>
	public void setGameObject ( GameObject pObj )
	{
		m_pScroll = pObj;
	}
	
	protected virtual void InitGameObject ()
	{
		m_pScroll = gameObject;
	}
	
	protected virtual void InitStart ()
	{
		m_pContext = m_pScroll.transform.Find (m_strContextName).gameObject;
		m_pItem = m_pContext.transform.Find (m_strItemName).gameObject;
		
		m_pContentSize = m_pContext.GetComponent<RectTransform>().sizeDelta;
		
		Transform bgObj = m_pItem.transform.Find ("bg");
		if (bgObj != null) {
			// A bg child, when present, gives the item size instead of the item's own rect.
			m_fItemWidth = m_pItem.transform.Find ("bg").gameObject.GetComponent<RectTransform>().rect.width;
			m_fItemHeight = m_pItem.transform.Find ("bg").gameObject.GetComponent<RectTransform>().rect.height;
		} else {
			m_fItemWidth = m_pItem.GetComponent<RectTransform>().rect.width;
			m_fItemHeight = m_pItem.GetComponent<RectTransform>().rect.height;
		}
		
		clearData ();
		
		lScrollStartTime = System.DateTime.Now.Ticks;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 300 * 100 * 1000 ticks of 100 ns is 3 seconds after InitStart. m_bHaveLoad makes this
		// fire only once, and updateUI clears it so the view does not appear after data has
		// arrived.
		if (System.DateTime.Now.Ticks - lScrollStartTime > 300 * 100 * 1000L && m_bHaveLoad) {
			m_bHaveLoad = false;
			Global.pLoadingView.SetActive (true);
			Global.pLoadingView.GetComponent<LoadingTrun>().setText("数据加载中...");
		}
	}
	
	protected virtual void InitSelf ()
	{
	}

	private void clearData ()
	{
		
		if (m_listItems.Count > 0) {
			for (int i = 0; i < m_listItems.Count; i++) {
				GameObject pObj = m_listItems [i].pItem;
				pObj.SetActive (false);
				m_listItems [i].pItemData = null;
				// DestroyImmediate removes the clones at once, so they are gone before loadData
				// adds new ones in the same frame; the template is not in the list and survives.
				DestroyImmediate (pObj);
			}
		}
		m_listItems.Clear ();
	}
	
	public int getListCount ()
	{
		int iCount = 0;
		if (m_listItems.Count > 0) {
			for (int j = 0; j < m_listItems.Count; j++) {
				GameObject pObjItem = m_listItems [j].pItem;
				// Only active clones are counted, so items a subclass has hidden are left out.
				if (pObjItem.activeSelf) {
					iCount++;
				}
			}
		}
		return iCount;
	}

	protected virtual void preLoadData ()
	{
		
	}
	
	private void loadData ( List<IItemData> listItems )
	{
		if (listItems.Count > 0) {
			for (int i = 0; i < listItems.Count; i++) {
				// The template is deactivated after the first load, so each clone is activated
				// explicitly, and its scale is set back to one after reparenting under Content.
				GameObject pObjItem = Instantiate (m_pItem);
				
				addData (listItems [i], pObjItem);
				
				addDataToList (pObjItem, listItems [i]);
				pObjItem.SetActive (true);
				pObjItem.transform.SetParent (m_pContext.transform);
				pObjItem.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			}
		}
		
		// A measured size of zero falls back to 50 so the content still grows with the item count.
		if (m_fItemWidth == 0f) {
			m_fItemWidth = 50f;
		}
		
		if (m_fItemHeight == 0f) {
			m_fItemHeight = 50f;
		}
		
		// The content grows only along the scroll axis: 4 vertical items of height 80 give a
		// height of 320 and keep the original width. When both flags or neither are set, both
		// dimensions grow.
		if (m_bIsVertical == false && m_bIsHorizontal) {
			m_pContext.GetComponent<RectTransform>().sizeDelta = new Vector2 (m_listItems.Count * m_fItemWidth,m_pContentSize.y);
		} else if (m_bIsVertical && m_bIsHorizontal == false) {
			m_pContext.GetComponent<RectTransform>().sizeDelta = new Vector2 (m_pContentSize.x, m_listItems.Count * m_fItemHeight);
		} else {
			m_pContext.GetComponent<RectTransform>().sizeDelta = new Vector2 (m_listItems.Count * m_fItemWidth, m_listItems.Count * m_fItemHeight);
		}
		
		// The template is hidden so that only the clones show.
		m_pItem.SetActive (false);
	}
	
	protected void addDataToList ( GameObject pTask, IItemData pData )
	{
		ItemContent pItemContent = new ItemContent ();
		pItemContent.pItem = pTask;
		pItemContent.pItemData = pData;
		m_listItems.Add (pItemContent);
	}

	protected virtual void addData ( IItemData _pData, GameObject pTask )
	{
	}

	public void updateUI ( List<IItemData> listItems )
	{
		clearData ();
		
		preLoadData ();
		
		loadData (listItems);
		
		if (Global.pLoadingView.activeSelf) {
			Global.pLoadingView.SetActive (false);
		}
		m_bHaveLoad = false;
	}

	protected virtual void updateOneItemUI ( int iId )
	{
		
	}
	
	protected virtual void updateOneItemUIByIndex ( int iId, int iIndex )
	{
		
	}
	
	protected virtual void updateOneItemUIByContext ( ItemContent pItemContext )
	{
		// By default this forwards the item's id to updateOneItemUI.
		updateOneItemUI (pItemContext.pItemData.iId);
	}
	
	public void updateItemUI ( int iId )
	{
		// Every item with a matching id is refreshed, both by context and by index, so duplicate
		// ids refresh each match.
		for ( int i = 0; i < m_listItems.Count; ++i ) {
			if ( m_listItems[i].pItemData.iId == iId ) {
				updateOneItemUIByContext(m_listItems[i]);
				updateOneItemUIByIndex(iId,i);
			}
		}
	}
}
