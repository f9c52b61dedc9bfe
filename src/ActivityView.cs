/*
 * Opens the activity panel, asks the server for the free task list and turns the reply into
 * ActivityData rows for ActivityScroll. GetItem handles the result of a task action by showing any
 * reward, updating the diamond count and refreshing the matching row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ActivityView : MonoBehaviour
{
	private ActivityScroll m_pScrollView;

	void Start()
	{
		// The scroll is looked up before the list request is sent, so AddList has a target when
		// the reply is handled.
		GameObject pScrollObj = gameObject.transform.Find("ScrollActive").gameObject;
		m_pScrollView = pScrollObj.GetComponent<ActivityScroll>();
		Global.pGlobal.getNetOpt().GetItemList(OperateChildEnum.kGetFreeTaskList);

		GameObject pBackObj = gameObject.transform.Find("btnClose").gameObject;
		pBackObj.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Destroy(gameObject);
		});
	}

	public void AddList(UnSerialize ar)
	{
		int iSize = ar.getInt();
		List<IItemData> pData = new List<IItemData>();
		// Each record is read in a fixed order: type, text, option type, read flag; reading in any
		// other order would misalign this record and every later one.
		for (int i = 0; i < iSize; ++i)
		{
			ActivityData pInfo = new ActivityData();
			pInfo.iType = ar.getInt();
			pInfo.sData = ar.getString();
			pInfo.iOptType = ar.getInt();
			pInfo.bRead = ar.getBool();
			// iId is set to the option type, so rows are keyed 1–3, and GetItem's
			// updateItemUI(iId) refers to them by that value.
			pInfo.iId = pInfo.iOptType;
			pData.Add(pInfo);
		}

		m_pScrollView.updateUI(pData);
	}

	public void GetItem(UnSerialize ar, INetCmd pINetCmd)
	{
		// All five ints are read before the switch, whatever the flag, so the reply layout is the
		// same for every task kind.
		DayTaskEnum kFlag = (DayTaskEnum)ar.getInt();
		int iFirstId = ar.getInt();
		int iScoreCount = ar.getInt();
		int iGoldCount = ar.getInt();
		int iId = ar.getInt();
		switch (kFlag)
		{
			case DayTaskEnum.kPrizeTask:
				Global.ShowErrorInfo("签到成功,恭喜获得" + iScoreCount.ToString() + "个抽奖机会");
				m_pScrollView.updateItemUI(iId);
				break;
			case DayTaskEnum.kDiamondTask:
                    GameObject pRewarObj = Global.LoadView("Rewar");
                    pRewarObj.SetActive(true);
                    pRewarObj.GetComponent<TaskFinishLayer>().Show(3, "1颗钻石", true);
                    pINetCmd.updateDiamondCount(iGoldCount);
                    m_pScrollView.updateItemUI(iId);
				break;
			case DayTaskEnum.kSharedTask:
				pINetCmd.updateDiamondCount(iGoldCount);
				m_pScrollView.updateItemUI(iId);
				break;
			case DayTaskEnum.kIngetral:

				break;
		}
	}

}
