/*
 * Opens the mail panel, requests the mail list and decodes the reply into EmailData rows for
 * EmailScroll. UpdateDataItem handles the reply to a claim by crediting diamonds and refreshing
 * the row. After either update, updateInfo shows the empty placeholder when the list has no rows.
 */
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EmailView : MonoBehaviour
{
	private EmailScroll m_pEmailScroll;
	private GameObject m_pNoEmail = null;

	void Start()
	{
		GameObject pBackObj = gameObject.transform.Find("btnClose").gameObject;
		pBackObj.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Destroy(gameObject);
		});

		GameObject pObj = gameObject.transform.Find("ScrollMsg").gameObject;
		m_pEmailScroll = pObj.GetComponent<EmailScroll>();
		m_pNoEmail = gameObject.transform.Find("noMsg").gameObject;

		Global.pGlobal.getNetOpt().GetEmailList();
	}

	public void UpdateData(UnSerialize ar)
	{
		int iSize = ar.getInt();
		List<IItemData> pData = new List<IItemData>();
		// Field order must match the reply layout: type, title, two longs, body, count, option
		// type, id, read flag.
		for (int i = 0; i < iSize; ++i)
		{
			EmailData pInfo = new EmailData();
			pInfo.iType = (EmailTypeEnum)ar.getInt();
			pInfo.sTitle = ar.getString();
			pInfo.ullCreateTimer = ar.getLong64();
			pInfo.ullEndTimer = ar.getLong64();
			pInfo.sData = ar.getString();
			pInfo.iCount = ar.getInt();
			pInfo.iOptType = (EmailOptEnum)ar.getInt();
			pInfo.iId = ar.getInt();
			pInfo.bRead = ar.getBool();
			pData.Add(pInfo);
		}

		m_pEmailScroll.updateUI(pData);
		updateInfo();
	}

	public void UpdateDataItem(UnSerialize ar, INetCmd pINetCmd)
	{
		// Here the id comes before the type, unlike in list records; diamond replies carry two
		// more ints, while text replies carry none.
		int iId = ar.getInt();
		EmailTypeEnum kFlag = (EmailTypeEnum)ar.getInt();
		switch (kFlag)
		{
			case EmailTypeEnum.kEmailText:

				break;
			case EmailTypeEnum.kDiamond:
				int iDiamond = ar.getInt();
				int iGold = ar.getInt();
				pINetCmd.updateDiamondCount(iGold);
				GameObject pRewarObj = Global.LoadView("Rewar");
                pRewarObj.SetActive(true);
                pRewarObj.GetComponent<TaskFinishLayer>().Show(1, iDiamond.ToString() + "颗钻石", true);
				break;
		}
		// This runs for every type, so the row is refreshed for text mails as well as diamond
		// mails.
		m_pEmailScroll.updateItemUI(iId);
		updateInfo();
	}

	private void updateInfo()
	{
		int iSize = m_pEmailScroll.getListCount();
		// A count of zero or less shows noMsg; any row hides it.
		if (iSize <= 0)
		{
			m_pNoEmail.SetActive(true);
		}
		else
		{
			m_pNoEmail.SetActive(false);
		}
	}
}
