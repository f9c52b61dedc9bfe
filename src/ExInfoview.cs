/*
 * Fills an exchange-confirmation panel with one shop item's name, required points and icon, and
 * sends a buy request for that item when its button is pressed. InitStart stores the item id, sets
 * up the base view and close button, writes the labels and registers exCallBack, which later sends
 * the stored id through the network operator.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExInfoview : BaseObj {
    byte m_iId = 0;

	public void InitStart(byte id, string sName, string sTipInfo, string sNeedScore, string sGiftIdName, string sText)
    {
        // Kept so that exCallBack, which runs later on a click, knows which item to request.
        m_iId = id;
		InitBase(gameObject);
		SetClose();
        gameObject.transform.Find("0").gameObject.GetComponent<Text>().text = "兑换商品:" + sName;
        gameObject.transform.Find("1").gameObject.GetComponent<Text>().text = "所需积分:" + sNeedScore;
        

        GameObject pItem = gameObject.transform.Find("item").gameObject;
        pItem.transform.Find("name").gameObject.GetComponent<Text>().text = sName;
        pItem.transform.Find("count").gameObject.GetComponent<Text>().text = sNeedScore;

        GameObject iconImg = pItem.transform.Find("icon").gameObject;
        // The icon path comes from the caller; SetNativeSize then sizes the Image to the loaded
        // picture.
        ImageUtils.ChangeImageFromFile(iconImg, sGiftIdName);
        iconImg.GetComponent<Image>().SetNativeSize();

        // The info line is cleared rather than filled from the item description.
        pItem.transform.Find("info").gameObject.GetComponent<Text>().text = string.Empty;

		gameObject.transform.Find("bg/0").gameObject.GetComponent<Text>().text = "如兑换遇到问题，请联系微信客服：" + GlobalVariable.sWeixinNumber2;

        m_pUIFunc.AddBtnCallBack("btnEx", exCallBack);
    }

    private void exCallBack()
    {
        Global.pGlobal.getNetOpt().GetShopItem(m_iId);
	}
}
