/*
 * Lists the items of the points shop in a horizontal scroll and opens a confirmation panel for the
 * one the player taps. parseData reads the item records, stores the player's point balance
 * globally and passes the list to updateUI, which builds each row through addData. Each row's
 * button checks the global balance against that item's price at click time, then loads ExInfoview
 * and passes it the row's index, name, price text and icon path.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExchangeContextScroll : ScrollObjL {
    /// <summary>
    /// Indexed by an item's ucType, so valid values are 0 to 3.
    /// </summary>
    string[] sGiftIdName = new string[] { "icon/diamond10", "icon/diamond20", "icon/diamond50", "icon/diamond100" };
    /// <summary>
    /// Indexed by ucIconType; entry 0 is empty, which hides the row's logo, and 1 to 4 pick a badge
    /// image.
    /// </summary>
    string[] sGiftTypeName = new string[] { string.Empty, "image/hot", "image/tuijian", "image/new", "image/chaozhi" };

    public class ExchangeContextData : IItemData
    {
        public byte ucIndex = 0;
        public byte ucLevel = 0;
        public string sName;
        public byte ucIconType = 0;
        public byte ucType = 0;
        public string sTimer;
        public int iIntegral = 0;
        public string sDesc;
    }

	protected override void InitObj() {}

	protected override void InitName() 
	{
		// Rows are laid out side by side, so the list scrolls only horizontally.
		m_bIsVertical = false;
		m_bIsHorizontal = true;
	}

    protected override void addData(IItemData _pData, GameObject pTask)
    {
        ExchangeContextData pData = (ExchangeContextData)_pData;
        string sName = pData.sName;
        string sTip = pData.sTimer;
        string sScore = pData.iIntegral.ToString() + "积分";
        // For example ucType 2 picks icon/diamond50, and ucIconType 0 picks the empty entry.
        string sIcon = sGiftIdName[pData.ucType];
        string sLogo = sGiftTypeName[pData.ucIconType];

        (pTask.transform.Find("name").GetComponent<Text>()).text = sName;
        (pTask.transform.Find("tip/0").GetComponent<Text>()).text = sTip;
        (pTask.transform.Find("count").GetComponent<Text>()).text = sScore;
        if (sIcon.CompareTo(string.Empty) != 0)
        {
            GameObject iconImg = pTask.transform.Find("icon").gameObject;
            ImageUtils.ChangeImageFromFile(iconImg, sIcon);
            iconImg.GetComponent<Image>().SetNativeSize();
        }
        else
        {
            pTask.transform.Find("icon").gameObject.SetActive(false);
        }

        // An empty logo path, as for ucIconType 0, hides the logo object instead of loading an
        // image.
        if (sLogo.CompareTo(string.Empty) != 0)
        {
            GameObject logoImg = pTask.transform.Find("logo").gameObject;
            ImageUtils.ChangeImageFromFile(logoImg, sLogo);
            logoImg.GetComponent<Image>().SetNativeSize();
        }
        else
        {
            pTask.transform.Find("logo").gameObject.SetActive(false);
        }

        GameObject btnObj = pTask.transform.Find("button").gameObject;
        Button btn = btnObj.GetComponent<Button>();

        // The listener captures this row's pData, sName, sTip, sScore and sIcon, so each button
        // acts on its own item.
        btn.onClick.AddListener(() => {
            Global.pSoundManager.PlaySound("Sound/btn-click"); 
            // The balance is read when the button is clicked, so updates made by later parseData
            // or purchase replies apply: with 80 points and a price of 100 the error shows and no
            // panel opens.
            if (GlobalVariable.m_iPlayerIntegral < pData.iIntegral)
            {
                Global.ShowErrorInfo("积分不足,玩游戏可获得更多积分,加油哦～");
                return;
            }
            GameObject infoView = Global.LoadView("ScoreMall/ExInfoview");
            infoView.SetActive(true);
            // ucIndex becomes the id that ExInfoview sends back in its buy request.
            infoView.GetComponent<ExInfoview>().InitStart(pData.ucIndex, sName, sTip, sScore, sIcon, pData.sDesc);
        });
    }

    public void parseData(UnSerialize ar, int iIntegral)
    {
        int iLength = ar.getInt();
        List<IItemData> pTempData = new List<IItemData>();
        for (int i = 0; i < iLength; i++)
        {
            ExchangeContextData pData = new ExchangeContextData();
            
            // Field order in the stream: index, level, name, icon type, type, timer text, price,
            // description.
            pData.ucIndex = ar.getUChar();
            pData.ucLevel = ar.getUChar();
            pData.sName = ar.getString();
            pData.ucIconType = ar.getUChar();
            pData.ucType = ar.getUChar();
            pData.sTimer = ar.getString();
            pData.iIntegral = ar.getInt();
            pData.sDesc = ar.getString();
            pTempData.Add(pData);
        }

        // The balance is stored before updateUI builds the rows, so the global value is already
        // updated when a row button is clicked.
        GlobalVariable.m_iPlayerIntegral = iIntegral;
        updateUI(pTempData);
    }
    
}
