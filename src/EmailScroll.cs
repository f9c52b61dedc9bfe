/*
 * Defines the mail record and shows each mail as a row in a ScrollObjL list. addData picks an icon
 * from the mail type and shows the title and creation time. Depending on the option type, it then
 * wires either a claim button that asks the server for the attachment or a view button that opens
 * the mail text. updateOneItemUIByContext later switches a row to its claimed state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// 下面的数据需要从邮件里面取回来
class EmailData : IItemData
{
	public EmailTypeEnum iType;
	public string sTitle;
	/// <summary>
	/// Both times are raw long values; only the creation time is displayed, after GameTime.GetTime
	/// converts its decimal string form.
	/// </summary>
	public long ullCreateTimer;
	public long ullEndTimer;
	public string sData;
	public int iCount;
	public EmailOptEnum iOptType;
	public bool bRead;
}

public class EmailScroll : ScrollObjL
{
	override protected void addData(IItemData _pData, GameObject pTask)
	{
		EmailData pData = (EmailData)_pData;

		string strIcon = string.Empty;
		GameObject pIcon = pTask.transform.Find("icon").gameObject;
		GiftIcon pGiftIcon = new GiftIcon();
		// Text mails use icon 2 and diamond mails icon 0; no icon name is chosen for any other
		// type.
		switch (pData.iType)
		{
			case EmailTypeEnum.kEmailText:
				strIcon = pGiftIcon.strName[2];
				break;
			case EmailTypeEnum.kDiamond:
				strIcon = pGiftIcon.strName[0];
				break;
		}

		ImageUtils.ChangeImageFromFile(pIcon, strIcon);
		pIcon.GetComponent<Image>().SetNativeSize();

		GameObject pTitleObj = pTask.transform.Find("title").gameObject;
		Text pTitleText = pTitleObj.GetComponent<Text>();
		pTitleText.text = pData.sTitle;

		DateTime kTime = GameTime.GetTime(pData.ullCreateTimer.ToString());
		// HH gives a 24-hour clock, so afternoon times show as 13 to 23.
		string strTime = kTime.ToString("yyyy-MM-dd HH:mm:ss");
		GameObject pCreateTimerObj = pTask.transform.Find("createTimer").gameObject;
		Text pCreateTimer = pCreateTimerObj.GetComponent<Text>();
		pCreateTimer.text = strTime;

		switch (pData.iOptType)
		{
			case EmailOptEnum.kGet:
				if (pData.bRead)
				{
					GameObject pBtnG = pTask.transform.Find("btnGetted").gameObject;
					pBtnG.SetActive(true);
				}
				else
				{
					GameObject pBtn = pTask.transform.Find("btnGet").gameObject;
					Button pButton = pBtn.GetComponent<Button>();
					// The lambda captures pData, so the click sends the id this row was built
					// with.
					pButton.onClick.AddListener(() =>
					{
						Global.pGlobal.getNetOpt().GetEmailItem(pData.iId);
					});

					pBtn.SetActive(true);
				}

				break;
			case EmailOptEnum.kLook:
				GameObject pBtnLook = pTask.transform.Find("btnLook").gameObject;
				Button pButtonLook = pBtnLook.GetComponent<Button>();
				pButtonLook.onClick.AddListener(() =>
				{
					GameObject pMsg = Global.LoadView("MsgDetailsViewPre");
					pMsg.SetActive(true);
					MsgDetailsView pDetail = pMsg.GetComponent<MsgDetailsView>();
					pDetail.show(pData.sData);
				});

				pBtnLook.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Shows the claimed button and hides the claim button, the same pair that addData chooses
	/// between using bRead.
	/// </summary>
	override protected void updateOneItemUIByContext(ItemContent pItemContext)
	{
		GameObject pBtnG = pItemContext.pItem.transform.Find("btnGetted").gameObject;
		pBtnG.SetActive(true);
		GameObject pBtn = pItemContext.pItem.transform.Find("btnGet").gameObject;
		pBtn.SetActive(false);
	}
}
