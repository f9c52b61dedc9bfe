/*
 * Shows the player's exchange history as a numbered scroll list. parseData reads a count and then
 * one timestamp, item name and point cost per entry. It turns them into display strings and hands
 * the list to updateUI, which fills each row through addData.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExRecordScroll : ScrollObjL {
    /// <summary>
    /// Row counter: parseData resets it to 0 and each addData call increments it before writing, so
    /// rows read 1, 2, 3 in the order addData fills them.
    /// </summary>
    int iIndex = 0;
    public class ExRecordData : IItemData
    {
        public string sTime;
        public string sShopItem;
        public string sScore;
    }

	protected override void InitObj() {
		
	}

    protected override void addData(IItemData _pData, GameObject pTask)
    {
        ExRecordData pData = (ExRecordData)_pData;
        // Incremented before use, so the first row shows 1, not 0.
        iIndex++;
        
        (pTask.transform.Find("no").GetComponent<Text>()).text = iIndex.ToString();
        (pTask.transform.Find("date").GetComponent<Text>()).text = pData.sTime;
        (pTask.transform.Find("operate").GetComponent<Text>()).text = pData.sShopItem;
        (pTask.transform.Find("count").GetComponent<Text>()).text = pData.sScore;
    }

    public void parseData(UnSerialize ar)
    {
        iIndex = 0;
        int iLength = ar.getInt();
        List<IItemData> pTempData = new List<IItemData>();
        for (int i = 0; i < iLength; i++)
        {
            ExRecordData pData = new ExRecordData();
            // The reads must keep the stream order long, string, int; any other order would
            // misread this and every later entry.
            long iTime = ar.getLong64();
            string sShopItem = ar.getString();
            int iIntegralCount = ar.getInt();
            // The timestamp is handed to GameTime.GetTime as its decimal text and shown in the
            // yyyy-MM-dd HH:mm:ss pattern.
            System.DateTime dt = GameTime.GetTime(iTime.ToString());
            pData.sTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
            pData.sShopItem = "兑换" + sShopItem;
            // A cost of 50 becomes the label 消耗50积分.
            pData.sScore = "消耗" + iIntegralCount + "积分";
            pTempData.Add(pData);
        }

        updateUI(pTempData);
    }
}
