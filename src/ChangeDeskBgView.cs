/*
 * Lets the player pick one of three desktop backgrounds and remembers the choice. Start wires the
 * close button and the three child items named "0" to "2", then applies the index saved under the
 * "DesktopBg" preference. updateUI handles every change: it toggles each item's marks and buttons,
 * swaps the background image, saves the index and raises pEveUpdateDesktop so the owner can
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChangeDeskBgView : MonoBehaviour
{
    GameObject pBg;

    public delegate void EventUpdateDesktopCallBack();
    List<ChangeItem> pListView = new List<ChangeItem>();

    public EventUpdateDesktopCallBack pEveUpdateDesktop;
    private int iDesktopBgIndex ;

    /// <summary>
    /// Holds the child objects of one choice so updateUI can switch them together.
    /// </summary>
    class ChangeItem
    {
        public int iIndex;

        public GameObject pObj;

        public GameObject pCheckedMark;
        public GameObject pOnuseBtn;
        public GameObject pClickUseBtn;

    }
	// Use this for initialization
	void Start () {
        pBg = gameObject.transform.Find("bg").gameObject;
        GameObject pCloseBtn = gameObject.transform.Find("closeBtn").gameObject;
        Button pCloseButtonObj = pCloseBtn.GetComponent<Button>();
        pCloseButtonObj.onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Destroy(gameObject);
        });

        GameObject pItemList = gameObject.transform.Find("changeDeskBgItem").gameObject;
        for (int i = 0; i <3; i++)
        {
            // Each pass creates its own ChangeItem, so each click handler captures its own item
            // and index.
            ChangeItem pChangeItem = new ChangeItem();
            pChangeItem.iIndex = i;
            pChangeItem.pObj = pItemList.transform.Find(i.ToString()).gameObject;

            pChangeItem.pCheckedMark = pChangeItem.pObj.transform.Find("checkedMark").gameObject;
            pChangeItem.pOnuseBtn = pChangeItem.pObj.transform.Find("OnuseBtn").gameObject;
            pChangeItem.pClickUseBtn = pChangeItem.pObj.transform.Find("clickUseBtn").gameObject;

            pListView.Add(pChangeItem);

            Button pClickUseButtonObj = pChangeItem.pClickUseBtn.GetComponent<Button>();
            pClickUseButtonObj.onClick.AddListener(() =>
            {
                Global.pSoundManager.PlaySound("Sound/btn-click");
                updateUI( pChangeItem.iIndex );
            });

        }

        // The field starts at 0, so a saved index of 0 makes updateUI return at once. The items
        // and background then stay as laid out in the scene.
        iDesktopBgIndex = 0;
        int iDesktopBgIndex_New = PlayerPrefs.GetInt("DesktopBg",0);
        updateUI(iDesktopBgIndex_New);
	}

    void updateUI(int iIndex)
    {
        // Skips a repeated selection, so the preference is not rewritten and listeners are not
        // raised when nothing changed.
        if (iDesktopBgIndex == iIndex)
        {
            return;
        }
        for (int i = 0; i < pListView.Count; i++)
        {
            ChangeItem pChangeItem = pListView[i];
            pChangeItem.pCheckedMark.SetActive(iIndex == pChangeItem.iIndex);
            pChangeItem.pOnuseBtn.SetActive(iIndex == pChangeItem.iIndex);
            pChangeItem.pClickUseBtn.SetActive(!(iIndex == pChangeItem.iIndex));
        }

        ImageUtils.ChangeImageFromFile(pBg, string.Format("setMenu/bg{0}", iIndex.ToString()));

        iDesktopBgIndex = iIndex;
        PlayerPrefs.SetInt("DesktopBg", iIndex);
        PlayerPrefs.Save();

        if (pEveUpdateDesktop != null)
        {
            pEveUpdateDesktop();
        }
    }
}
