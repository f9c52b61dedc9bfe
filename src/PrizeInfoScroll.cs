/*
 * Shows the prize history as a scroll list, wrapping each received string in a PrizeInfoData row
 * and handing the rows to updateUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PrizeInfoScroll : ScrollObjL
{
	GameObject m_pGameText;

	protected override void InitObj()
	{
		InitScroll();
	}

	protected override void InitSelf()
	{
		m_pGameText = this.gameObject.transform.Find("0").gameObject;
	}


	protected override void addData(IItemData _pData, GameObject pTask)
	{
		PrizeInfoData pData = (PrizeInfoData)_pData;
		pTask.transform.Find("time").gameObject.GetComponent<Text>().text = pData.strTime;
		pTask.transform.Find("gift").gameObject.GetComponent<Text>().text = "";
	}

	public void addArrayToData(ArrayList vec)
	{
		// The first call can come before the scroll is set up, so it runs the setup itself and
		// takes the row height from the item's font size.
		if (m_pScroll == null)
		{
			InitGameObject();
			InitStart();
			InitSelf();
			m_fItemHeight = m_pItem.GetComponent<Text>().fontSize;
		}
		List<IItemData> listItems = new List<IItemData>();
		for (int i = 0; i < vec.Count; i++)
		{
			PrizeInfoData pData = new PrizeInfoData();
			pData.strTime = vec[i].ToString();
			listItems.Add(pData);
		}
		// The child named 0 is shown as the empty-list message when no rows arrive.
		if (vec.Count <= 0)
		{
			m_pGameText.SetActive(true);
		}
		else
		{
			m_pGameText.SetActive(false);
		}
		updateUI(listItems);
	}
}
