/*
 * Shows the player's points history in a scroll list, each row with a time, an action and a points
 * value. parseData reads a count, then three strings per entry, and passes the list to updateUI,
 * which fills each row through addData.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

class ScoreRecordData : IItemData {
    public string sTime = string.Empty;
    public string sRecord = string.Empty;
    public string sScore = string.Empty;
}

public class ScoreRecordScroll : ScrollObjL {

    protected override void addData(IItemData _pData, GameObject pTask)
    {
        ScoreRecordData pData = (ScoreRecordData)_pData;
        pTask.transform.Find("date").gameObject.GetComponent<Text>().text = pData.sTime;
        pTask.transform.Find("operate").gameObject.GetComponent<Text>().text = pData.sRecord;
        pTask.transform.Find("count").gameObject.GetComponent<Text>().text = pData.sScore;
    }

    /// <summary>
    /// Reads exactly its own entries from ar and leaves the reader just past them, which ScoreView
    /// relies on to read the rules next.
    /// </summary>
    public void parseData(UnSerialize ar)
    {
        int iLength = ar.getInt();
        List<IItemData> pTempData = new List<IItemData>();
        for (int i = 0; i < iLength; i++)
        {
            ScoreRecordData pData = new ScoreRecordData();
            // The strings arrive already formatted; only their order, time then action then
            // points, matters here.
            pData.sTime = ar.getString();
            pData.sRecord = ar.getString();
            pData.sScore = ar.getString();

            pTempData.Add(pData);
        }
        updateUI(pTempData);
    }
}
