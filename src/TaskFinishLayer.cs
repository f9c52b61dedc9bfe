/*
 * Shows a reward popup. Show wires the full-screen panel to close the popup and the Share button
 * to share, then chageIcon picks the icon and caption by using iType as an index into two parallel
 * arrays. The share handler reads the caption at click time and falls back to a default string if
 * the content child is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskFinishLayer : BaseObj
{
	GameObject m_pBtnPanel;
	GameObject m_pShare;
	string[] strPrizes = {
		"20颗钻石",
		"10颗钻石",
		"10元话费",
		"1颗钻石",
		"20元话费",
		"5颗钻石",
		"50元话费",
		"3颗钻石",
		"10元话费",
		"3颗钻石",
		"100元话费",
		"1颗钻石",
		"礼盒"
	};
	/// <summary>
	/// This table has one more entry than strPrizes. Callers here pass 13 only with bUseText true,
	/// so strPrizes is never read at that index.
	/// </summary>
	string[] strPathPrizes = {
		"icon/iPhone",
		"icon/icon-diamond",
		"icon/telfare10",
		"icon/icon-diamond",
		"icon/telfare20",
		"icon/icon-diamond",
		"icon/telfare50",
		"icon/icon-diamond",
		"icon/telfare10",
		"icon/icon-diamond",
		"icon/telfare100",
		"icon/icon-diamond",
		"icon/mathersday",
		"icon/gifticon"
	};

	public void Show(int iType, string strText, bool bUseText)
	{
		SetClose();


		m_pBtnPanel = gameObject.transform.Find("Panel").gameObject;
		Button btn = m_pBtnPanel.GetComponent<Button>();
		btn.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Destroy(this.gameObject);
		});

		m_pShare = gameObject.transform.Find("Share").gameObject;

		Button shareBtn = m_pShare.GetComponent<Button>();
		shareBtn.onClick.AddListener(() =>
		{
			string sPrize = "奖品";
			Transform pContent = gameObject.transform.Find("content");
			if (pContent != null)
			{
				sPrize = pContent.GetComponent<Text>().text;
			}

			Global.pSoundManager.PlaySound("Sound/btn-click");
			Global.pShareContext.shareFromWebServerById(ShareTools.ShareIndex_TaskFriends, sPrize);
		});
		chageIcon(iType, strText, bUseText);
	}

	void chageIcon(int iType, string strText, bool bUseText)
	{
		GameObject pGift = gameObject.transform.Find("gift").gameObject;
		ImageUtils.ChangeImageFromFile(pGift, strPathPrizes[iType]);
		GameObject pText = gameObject.transform.Find("content").gameObject;
		// With bUseText set, the caller's text replaces the table entry, which lets a count be
		// shown in the caption.
		if (bUseText)
		{
			pText.GetComponent<Text>().text = strText;
		}
		else
		{
			pText.GetComponent<Text>().text = strPrizes[iType];
		}
	}
}
