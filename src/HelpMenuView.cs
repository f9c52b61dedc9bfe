/*
 * Runs a help screen with five tab buttons and five matching content panels, where only one pair
 * is shown as selected at a time. Start collects the panels by name and the buttons as the first
 * five children of the scroll grid, styles every tab as unselected, then marks the tab at
 * iSelectIndex. Button clicks go through selPanel, which restyles the old tab and the new one. The
 * pointer handlers compare the press and release positions to clear isClick when the pointer moved
 * vertically. The close button plays a click sound and destroys this whole object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HelpMenuView : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    private List<GameObject> m_pButtonObj = new List<GameObject>();
    private List<GameObject> m_pPanelObj = new List<GameObject>();
    /// <summary>
    /// Panel names line up by index with the grid's child buttons, so entry i is the panel that
    /// button i opens.
    /// </summary>
    string[] sPanelName = new string[] { "SCBJ", "GZCG", "NCCG", "SCCG", "SCDP" };
    private const int LIST_NUMBER = 5;
    private int iSelectIndex = 0;
    private class ButtonData
    {
        public int iIndex;
    }
    private GameObject m_pGrid = null;
    private Vector2 m_StartDrag;  //用于滑动时候做的判断
    private bool isClick = false;

    void Start ()
    {
        m_pGrid = transform.Find("ScrollRect/Viewport/Grid").gameObject;
	    for (int i = 0; i < LIST_NUMBER; i++)
	    {
	        m_pPanelObj.Add(transform.Find(sPanelName[i]).gameObject);
            
            m_pButtonObj.Add(m_pGrid.transform.GetChild(i).gameObject);
	        // Child 1 of each button holds the label Text and child 0 is the highlight that is
	        // shown only on the selected tab.
	        m_pButtonObj[i].transform.GetChild(1).gameObject.GetComponent<Text>().color = new Color32(234, 83, 0, 255);
            m_pPanelObj[i].SetActive(false);
            m_pButtonObj[i].transform.GetChild(0).gameObject.SetActive(false);

            // A fresh object per iteration gives each listener its own index; the loop variable i
            // is shared by all iterations, so capturing it would leave every listener seeing 5.
            ButtonData pBtnData = new ButtonData();
            pBtnData.iIndex = i;
            m_pButtonObj[i].GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    isClick = true;
                    selPanel(pBtnData);
                });
        }
        m_pPanelObj[iSelectIndex].SetActive(true);
        m_pButtonObj[iSelectIndex].transform.GetChild(0).gameObject.SetActive(true);
        m_pButtonObj[iSelectIndex].transform.GetChild(1).gameObject.GetComponent<Text>().color = Color.white;
      
        GameObject pCloseBtn = transform.Find("btnClose").gameObject;
        pCloseBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Destroy(gameObject);
        });
    }

    private void selPanel(ButtonData pBtnData)
    {
        // Clicking the tab that is already selected returns before the sound plays and changes
        // nothing.
        if (iSelectIndex == pBtnData.iIndex)
        {
            return;
        }

        Global.pSoundManager.PlaySound("Sound/btn-click");

        m_pButtonObj[iSelectIndex].transform.GetChild(1).gameObject.GetComponent<Text>().color = new Color32(234, 83, 0, 255);
        m_pButtonObj[iSelectIndex].transform.GetChild(0).gameObject.SetActive(false);
        m_pPanelObj[iSelectIndex].SetActive(false);

        iSelectIndex = pBtnData.iIndex;
        
        m_pButtonObj[pBtnData.iIndex].transform.GetChild(1).gameObject.GetComponent<Text>().color = Color.white;
        m_pButtonObj[pBtnData.iIndex].transform.GetChild(0).gameObject.SetActive(true);
        m_pButtonObj[pBtnData.iIndex].transform.gameObject.SetActive(true);
        m_pPanelObj[pBtnData.iIndex].SetActive(true);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_StartDrag = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Vector2 endPoint = eventData.position;
        float height = Mathf.Abs(m_StartDrag.y - endPoint.y);
 
        // A vertical travel of 8 units or more, such as a press at y=100 released at y=92, clears
        // isClick.
        if (height >= 8)
        {
            isClick = false;
        }
    }
}
