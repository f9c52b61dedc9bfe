/*
 * Shows the rules for earning points as a scroll list of action and points rows. parseData reads a
 * count followed by two strings per entry and passes the list to updateUI, which fills each row
 * through addData.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

class ScoreRuleData : IItemData {
    public string sRecord = string.Empty;
    public string sScore = string.Empty;
}

public class ScoreRuleScroll : ScrollObjL {

    protected override void addData(IItemData _pData, GameObject pTask)
    {
        ScoreRuleData pData = (ScoreRuleData)_pData;
        pTask.transform.Find("operate").gameObject.GetComponent<Text>().text = pData.sRecord;
        pTask.transform.Find("count").gameObject.GetComponent<Text>().text = pData.sScore;
    }

    /// <summary>
    /// A count of 0 passes an empty list to updateUI.
    /// </summary>
    public void parseData(UnSerialize ar)
    {
        int iLength = ar.getInt();
        List<IItemData> pTempData = new List<IItemData>();
        for (int i = 0; i < iLength; i++)
        {
            ScoreRuleData pData = new ScoreRuleData();
            pData.sRecord = ar.getString();
            pData.sScore = ar.getString();

            pTempData.Add(pData);
        }
        updateUI(pTempData);
    }
}
