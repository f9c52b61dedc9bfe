/*
 * Drives the left-hand game menu of the create-room panel. Each item receives a CreateRoomData
 * holding the game's name and type, a sequential id, badges from GlobalVariable.pGameTag, and a
 * click handler. Selecting an item highlights it, resets the previously selected item, swaps which
 * CreateRoomView is visible, and saves the index under "diqu", which CreateRoom reads to restore
 * the menu next time. SetListCreateRV must be called before any selection change, because both
 * selection paths index into that list by item id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
/// <summary>
/// Scroll项的数据
/// </summary>
class CreateRoomData : IItemData
{
    /// <summary>Item文字</summary>
    public string sButtonItemText;
    /// <summary>Item类型，用于传递给CreateRoom来创建不同类型的房间</summary>
    public int iType;
}


/// <summary>
/// Button流程独特的Scroll View组件
/// 左边滚动菜单
/// </summary>
public class CreateRoomScroll : ScrollObjL, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Child positions inside each menu item object for the click button, the highlight image, the
    /// label and the two badge images.
    /// </summary>
    private int CHILD_INDEX_BUTTON = 4;
    private int CHILD_INDEX_IMAGE = 2;
    private int CHILD_INDEX_TEXT = 3;
    private int CHILD_INDEX_ISFREE = 6;
    private int CHILD_INDEX_ISTIMEFREE = 7;
    private const int c_iHasIndex = 2;
    /// <summary>
    /// Number of items bound so far, used as the next item's id. It only grows, so ids follow the
    /// order in which addData is called.
    /// </summary>
    private int m_iIndex = 0;
    /// <summary>
    /// Id of the highlighted item. CreateRoom uses it as the index into listGameTypeData and
    /// listCreateRoomView.
    /// </summary>
    private int m_iSelectItemIndex = 0;
    private List<GameObject> m_listCreateRV;
    private Vector2 m_StartDrag;  // 记录拖拽时手指的起始位置  
    private bool isClick;
    protected override void InitObj()
    {
    }
    protected override void InitGameObject()
    {
    }
    /// <summary>
    /// 设置View列表
    /// </summary>
    /// <param name="pList">View列表</param>
    public void SetListCreateRV(List<GameObject> pList)
    {
        m_listCreateRV = pList;
    }
    /// <summary>
    /// 把数据添加到显示对象中
    /// </summary>
    /// <param name="_pData">数据</param>
    /// <param name="pTask">添加到的游戏对象</param>
    protected override void addData(IItemData _pData, GameObject pTask)
    {
        CreateRoomData pData = (CreateRoomData)_pData;
        pTask.transform.GetChild(CHILD_INDEX_TEXT).gameObject.GetComponent<Text>().text = pData.sButtonItemText;
        pTask.transform.GetChild(CHILD_INDEX_TEXT).gameObject.GetComponent<Text>().color = new Color32(234, 83, 0, 255);
        // The first bound item starts highlighted, which matches the initial selected index of 0.
        if (m_iIndex == 0)
        {
            pTask.transform.GetChild(CHILD_INDEX_IMAGE).gameObject.SetActive(true);
            pTask.transform.GetChild(CHILD_INDEX_TEXT).gameObject.GetComponent<Text>().color = Color.white;
        }

        // A tag of type 1 for this game shows the first badge and type 2 shows the second. Tags
        // for other games or of other types change nothing.
        foreach (GameTag gameTag in GlobalVariable.pGameTag)
        {
            if (gameTag.iGame == pData.iType)
            {
                if (gameTag.iType == 1)
                {
                    pTask.transform.GetChild(CHILD_INDEX_ISFREE).gameObject.SetActive(true);
                }
                else if (gameTag.iType == 2)
                {
                    pTask.transform.GetChild(CHILD_INDEX_ISTIMEFREE).gameObject.SetActive(true);
                }
            }
        }
        

        pData.iId = m_iIndex;
        m_iIndex++;
        pTask.transform.GetChild(CHILD_INDEX_BUTTON).gameObject.GetComponent<Button>().onClick.AddListener(
                                delegate(){
                                    isClick = true;


                                    isClick = true;
                                    Global.pSoundManager.PlaySound("Sound/btn-click");
                                    
                                    changeModeCallBack(pData, pTask);
                                }
            );
    }

    /// <summary>
    /// 点击修改模式时回调
    /// </summary>
    /// <param name="_pData">点击时Item对应的数据,会给这个相应的Item赋上相应的值</param>
    /// <param name="pTask">相应的Item对应的游戏对象</param>
    private void changeModeCallBack(CreateRoomData _pData, GameObject pTask)
    {
        // Clicking the item that is already selected does nothing, so the preference and the views
        // are left untouched.
        if (m_iSelectItemIndex != _pData.iId)
        {
            PlayerPrefs.SetInt("diqu", _pData.iId);
            pTask.transform.GetChild(CHILD_INDEX_IMAGE).gameObject.SetActive(true);
            pTask.transform.GetChild(CHILD_INDEX_TEXT).gameObject.GetComponent<Text>().color = Color.white;
            updateItemUIByCreateRoom(m_iSelectItemIndex);
            // The old game's view is hidden before the new one is shown. Both indexes are item
            // ids, which equal positions in the view list.
            m_listCreateRV[m_iSelectItemIndex].SetActive(false);
            m_listCreateRV[_pData.iId].SetActive(true);

            m_iSelectItemIndex = _pData.iId;

        }
    }
    /// <summary>
    /// 修改房间模式时改变当前的选择模式.选择之前的那个Item恢复
    /// </summary>
    public void SetMode(int Index,Transform tra)
    {
        // Performs the same switch as a click but does not save the preference. CreateRoom uses it
        // to restore a saved selection and supplies the item's transform.
        if (m_iSelectItemIndex != Index)
        {
            tra.GetChild(CHILD_INDEX_IMAGE).gameObject.SetActive(true);
            tra.GetChild(CHILD_INDEX_TEXT).gameObject.GetComponent<Text>().color = Color.white;
            updateItemUIByCreateRoom(m_iSelectItemIndex);
            m_listCreateRV[m_iSelectItemIndex].SetActive(false);
            m_listCreateRV[Index].SetActive(true);

            m_iSelectItemIndex = Index;

        }
    }
    /// <summary>
    /// 更新一个Item的界面，隐藏选中图片并恢复文字颜色。
    /// </summary>
    /// <param name="pItemContext">Item的Item游戏对象及对应的数据</param>
    protected override void updateOneItemUIByContext(ItemContent pItemContext)
    {
        // Undoes the highlight applied in addData and changeModeCallBack: the image is hidden and
        // the label returns to the unselected orange colour.
        pItemContext.pItem.transform.GetChild(CHILD_INDEX_IMAGE).gameObject.SetActive(false);
        pItemContext.pItem.transform.GetChild(CHILD_INDEX_TEXT).gameObject.GetComponent<Text>().color = new Color32(234, 83, 0, 255);
    }
    /// <summary>
    /// 更新指定Item的界面
    /// </summary>
    public void updateItemUIByCreateRoom(int iIndex)
    {
        base.updateItemUI(iIndex);
    }
    /// <summary>
    /// 获得当前选择的index，用于读取信息
    /// </summary>
    public int getSelectItemIndex()
    {
        return this.m_iSelectItemIndex;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_StartDrag = eventData.position;
    }
    
  
    public void OnPointerUp(PointerEventData eventData)
    {
        Vector2 endMove = eventData.position;
        // A press and release 8 units or more apart vertically counts as a drag and clears
        // isClick.
        if(Mathf.Abs(m_StartDrag.y-endMove.y)>=8f)
        {
            isClick = false;
        }
    }
}
