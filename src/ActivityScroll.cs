/*
 * Fills and refreshes the rows of the activity task list as a ScrollObjL subclass. addData takes
 * one ActivityData per row, sets its icon and title, then uses iOptType to pick one of three
 * helpers that wire the row's button and choose between its active and finished variants. Later,
 * updateOneItemUIByIndex switches a share or lottery row to its finished button. It uses the same
 * 1–3 ids as TaskTypeId, which ActivityView sets equal to iOptType.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Values run 1, 2, 3 in declaration order and are compared against ActivityData.iId, so they must
/// match the operation type numbers sent for each row.
/// </summary>
enum TaskTypeId
{
	kFriendTask = 1,
	kShardTask,
	kPrizeTask
}

public class ActivityScroll : ScrollObjL
{
	override protected void InitObj()
	{
		InitScroll();
	}

	override protected void addData(IItemData _pData, GameObject pTask)
	{
		ActivityData pData = (ActivityData)_pData;

		GiftIcon pGiftIcon = new GiftIcon();
		// Index 2 is the starting value, and both switch cases below also choose index 2.
		string strIcon = pGiftIcon.strName[2];

		GameObject pIcon = pTask.transform.Find("icon").gameObject;

		switch (pData.iId)
		{
			case (int)TaskTypeId.kFriendTask:
				strIcon = pGiftIcon.strName[2];
				break;
			case (int)TaskTypeId.kShardTask:
				strIcon = pGiftIcon.strName[2];
				break;
		}

		ImageUtils.ChangeImageFromFile(pIcon, strIcon);
		// SetNativeSize resizes the Image to the loaded sprite's pixel size, so the size laid out
		// in the prefab is not kept.
		pIcon.GetComponent<Image>().SetNativeSize();

		GameObject pInfo = pTask.transform.Find("title").gameObject;
		Text pInfoText = pInfo.GetComponent<Text>();
		pInfoText.text = pData.sData;

		// Option type 1 wires the friend button, 2 the share button and 3 the lottery button; any
		// other value leaves every button as the prefab set it.
		switch (pData.iOptType)
		{
			case 1:
				friendCallBack(pTask, pData);
				break;
			case 2:
				shareCallBack(pTask, pData);
				break;
			case 3:
				lotteryCallBack(pTask, pData);
				break;
		}

	}

	void friendCallBack(GameObject pTask, ActivityData pData)
	{
		GameObject pBtn = pTask.transform.Find("btnFriend").gameObject;
		Button pButton = pBtn.GetComponent<Button>();
		// A click opens ShareView with share id 1; this row has no finished variant, so its button
		// is shown whatever bRead holds.
		pButton.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			GameObject pObj = Global.LoadView("ShareView");
			pObj.SetActive(true);
			ShareLayer pLayer = pObj.GetComponent<ShareLayer>();
			pLayer.setShareId(1);
		});

		pBtn.SetActive(true);
	}

	void shareCallBack(GameObject pTask, ActivityData pData)
	{
		GameObject pBtn = pTask.transform.Find("btnShared").gameObject;
		Button pButton = pBtn.GetComponent<Button>();
		pButton.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			// The view is built in a callback because the bundle asset is loaded in a coroutine;
			// when the callback gets a null object, nothing is created.
			AssetBundles.IsShowfuliDelegate del = delegate(GameObject obj)
			{
				if (obj != null)
				{
					GameObject pView = GameObject.Instantiate(obj);

					Activityshare script = pView.AddComponent<Activityshare>();
					script.init(true,true);
				}
			};

			Camera.main.GetComponent<Global>().LoadViewInCoroutine("activeshare_ab", "ActivityShare", del);			
		});

		GameObject pOverBtn = pTask.transform.Find("btnOverShared").gameObject;

		// bRead decides which of the two buttons is visible, so exactly one of them shows once the
		// row is built.
		if (pData.bRead)
		{
			pBtn.SetActive(false);
			pOverBtn.SetActive(true);
		}
		else
		{
			pBtn.SetActive(true);
			pOverBtn.SetActive(false);
		}
	}

	void lotteryCallBack(GameObject pTask, ActivityData pData)
	{
		GameObject pBtn = pTask.transform.Find("btnLottery").gameObject;
		GameObject pBtnOver = pTask.transform.Find("btnOverLottery").gameObject;

		Button pButton = pBtn.GetComponent<Button>();
		// The click only sends SignTask; this method does not switch the row to btnOverLottery,
		// which is left to updateOneItemUIByIndex.
		pButton.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Global.pGlobal.getNetOpt().SignTask();
		});

		pBtn.SetActive(true);

		if (pData.bRead)
		{
			pBtn.SetActive(false);
			pBtnOver.SetActive(true);
		}
		else
		{
			pBtn.SetActive(true);
			pBtnOver.SetActive(false);
		}

	}

	/// <summary>
	/// Marks the row at iIndex in m_listItems as done by hiding its active button and showing the
	/// finished one; iId picks which pair of child buttons to swap, and friend rows are left
	/// unchanged.
	/// </summary>
	override protected void updateOneItemUIByIndex(int iId, int iIndex)
	{
		switch (iId)
		{
			case (int)TaskTypeId.kFriendTask:

				break;
			case (int)TaskTypeId.kShardTask:
				GameObject pTaskShared = m_listItems[iIndex].pItem;
				GameObject pBtnShared = pTaskShared.transform.Find("btnShared").gameObject;
				GameObject pOverBtnShared = pTaskShared.transform.Find("btnOverShared").gameObject;
				pBtnShared.SetActive(false);
				pOverBtnShared.SetActive(true);

				break;
			case (int)TaskTypeId.kPrizeTask:
				GameObject pTaskLottery = m_listItems[iIndex].pItem;
				GameObject pBtnLottery = pTaskLottery.transform.Find("btnLottery").gameObject;
				GameObject pOverBtnLottery = pTaskLottery.transform.Find("btnOverLottery").gameObject;
				pBtnLottery.SetActive(false);
				pOverBtnLottery.SetActive(true);
				break;
		}

	}

}
