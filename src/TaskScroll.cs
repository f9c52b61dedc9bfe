/*
 * Renders the daily task list. Each TaskData row gets its title, text, icon, a progress label and
 * bar, and either a claimed marker or a claim button. The claim button asks the server for the
 * reward only when the task is complete, and updateOneItemUIByContext later switches a row to its
 * claimed state.
 */
using UnityEngine;
using UnityEngine.UI;

class DayTaskIcon
{
	/// <summary>
	/// Indexed by the DayTaskEnum value cast to int.
	/// </summary>
	public string[] strName = {
		"icon/mathersday",
		"icon/icon-diamond",
		"icon/diamond",
		"icon/gifticon"
	};


}
public class TaskData : IItemData
{
	public DayTaskEnum iType;
	public int iCurCount;
	public int iMaxCount;
	public int iCount;
	public string sTitle;
	public string sText;
	public bool bRead;
}
public class TaskScroll : ScrollObjL
{
	protected override void InitObj()
	{
		InitScroll();
	}
	protected override void addData(IItemData _pData, GameObject pTask)
	{
		TaskData pData = (TaskData)_pData;
		pTask.transform.Find("title").gameObject.GetComponent<Text>().text = pData.sTitle;
		pTask.transform.Find("info").gameObject.GetComponent<Text>().text = pData.sText;
		DayTaskIcon pIcon = new DayTaskIcon();
		GameObject icon = pTask.transform.Find("icon").gameObject;
		ImageUtils.ChangeImageFromFile(icon, pIcon.strName[(int)pData.iType]);
		icon.GetComponent<Image>().SetNativeSize();
		GameObject pProcess = pTask.transform.Find("process").gameObject;
		pProcess.transform.Find("Text").gameObject.GetComponent<Text>().text = pData.iCurCount + "/" + pData.iMaxCount;
		// The bar is scaled by the completed fraction; 3 of 5 gives an x scale of 0.6.
		pProcess.transform.Find("current").localScale = new Vector3(1f * pData.iCurCount / pData.iMaxCount, 1f, 1f);
		if (pData.bRead == true)
		{
			GameObject pGeted = pTask.transform.Find("btngeted").gameObject;
			pGeted.SetActive(true);
		}
		else
		{
			GameObject pGet = pTask.transform.Find("btnGet").gameObject;
			pGet.GetComponent<Button>().onClick.AddListener(() =>
			{
				Global.pSoundManager.PlaySound("Sound/btn-click");
				getGiftCallBack(pData, pTask);
			});
			pGet.SetActive(true);
		}
	}
	void getGiftCallBack(TaskData _pData, GameObject pTask)
	{
		// An unfinished task only gets an error message, and no request is sent.
		if (_pData.iCurCount >= _pData.iMaxCount)
		{
			Global.pGlobal.getNetOpt().GetTaskItem(_pData.iId);
		}
		else
		{
			Global.ShowErrorInfo("任务尚未完成，无法领取奖励，加油噢！");
		}
	}
	protected override void updateOneItemUIByContext(ItemContent pItemContext)
	{
		pItemContext.pItem.transform.Find("btngeted").gameObject.SetActive(true);
		pItemContext.pItem.transform.Find("btnGet").gameObject.SetActive(false);
	}
}
