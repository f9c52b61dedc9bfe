/*
 * Runs the daily task window. Start requests the task list and wires the close button, and AddList
 * turns the reply into rows for TaskScroll. GetItem handles a claimed reward by opening the reward
 * popup, updating the player's totals and marking that row as claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TaskView : MonoBehaviour
{
	TaskScroll m_pTaskScroll;
	GameObject m_pNoTask;

	void Start()
	{
		GameObject pScroll = gameObject.transform.Find("ScrollTask").gameObject;
		m_pTaskScroll = pScroll.GetComponent<TaskScroll>();
		Global.pGlobal.getNetOpt().GetItemList(OperateChildEnum.kGetDayTaskList);



		GameObject pClose = gameObject.transform.Find("btnClose").gameObject;


		pClose.GetComponent<Button>().onClick.AddListener(() =>
		{

			Global.pSoundManager.PlaySound("Sound/btn-click");
			Destroy(this.gameObject);
		});
		m_pNoTask = gameObject.transform.Find("noMsg").gameObject;
	}
	public void AddList(UnSerialize ar)
	{
		// Each task is read as type, count, current, maximum, title, text, read flag and id, in
		// the order the server writes them.
		List<IItemData> pData = new List<IItemData>();
		int count = ar.getInt();
		for (int i = 0; i < count; i++)
		{
			TaskData pTask = new TaskData();
			pTask.iType = (DayTaskEnum)ar.getInt();
			pTask.iCount = ar.getInt();
			pTask.iCurCount = ar.getInt();
			pTask.iMaxCount = ar.getInt();
			pTask.sTitle = ar.getString();
			pTask.sText = ar.getString();
			pTask.bRead = ar.getBool();
			pTask.iId = ar.getInt();
			// Progress above the maximum is clamped, so 7 of 5 shows as 5/5 and the bar never goes
			// past full.
			if (pTask.iCurCount > pTask.iMaxCount)
			{
				pTask.iCurCount = pTask.iMaxCount;
			}
			pData.Add(pTask);
		}
		m_pTaskScroll.updateUI(pData);
		if (count > 0)
		{
			m_pNoTask.SetActive(false);
		}
		else
		{
			m_pNoTask.SetActive(true);
		}
	}
	public void GetItem(UnSerialize ar, INetCmd pINetCmd)
	{
		DayTaskEnum iType = (DayTaskEnum)ar.getInt();
		int iTaskId = ar.getInt();
		int iPrizeCount = ar.getInt();
		int iAllCount = ar.getInt();
		GameObject pRewarObj = Global.LoadView("Rewar");
		pRewarObj.SetActive(true);
		// The popup icon index is 12 for kPrizeTask, 1 for kDiamondTask and 13 for kIngetral.
		// Diamond and shared rewards pass the new total to updateDiamondCount.
		switch (iType)
		{
			case DayTaskEnum.kPrizeTask:
				pRewarObj.GetComponent<TaskFinishLayer>().Show(12, iPrizeCount + "次抽奖机会", true);
				break;
			case DayTaskEnum.kDiamondTask:
				pRewarObj.GetComponent<TaskFinishLayer>().Show(1, iPrizeCount + "颗钻石", true);
				pINetCmd.updateDiamondCount(iAllCount);
				break;
			// Shared-task rewards show no popup, so the loaded view is dropped again.
			case DayTaskEnum.kSharedTask:
				pINetCmd.updateDiamondCount(iAllCount);
				Destroy(pRewarObj);
				break;
			case DayTaskEnum.kIngetral:
				pRewarObj.GetComponent<TaskFinishLayer>().Show(13, "获得" + iPrizeCount + "积分", true);
				GlobalVariable.m_iPlayerIntegral = iAllCount;
				break;
			default:
				Destroy(pRewarObj);
				break;
		}
		m_pTaskScroll.updateItemUI(iTaskId);
	}
}
