/*
 * Runs the points-shop window, which has an exchange panel and a record panel switched by a pair
 * of buttons. InitStart requests the shop list, sets up the base view, and caches both scroll
 * lists and their panels. Reply handlers fill them: parseShopList updates the items and the point
 * and diamond labels, parseShopRecordList fills the history, and parseItem reports a purchase and
 * stores the new balance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreMallView : BaseObj {
    GameObject m_pExchangeRay;
    GameObject m_pRecordRay;

    GameObject m_pExchange;
    GameObject m_pRecord;

    GameObject m_pExchangeContext;
    GameObject m_pRecordContext;

    ExchangeContextScroll m_pExchangeContextScript;
    ExRecordScroll m_pExRecordScrollScript;

	public void InitStart() 
	{
        // The shop-list request goes out before init runs; parseShopList relies on
        // m_pExchangeContextScript, which init assigns.
        Global.pGlobal.getNetOpt().GetItemList(OperateChildEnum.kGetShopList);
		InitBase(gameObject);
		init();
	}

	private void init()
	{
		SetClose();
		// The returned objects are the buttons themselves, kept so the two views can hide one and
		// show the other.
		m_pExchangeRay = m_pUIFunc.AddBtnCallBack("bg/btnNccg",changeViewOfExchange);
		m_pRecordRay = m_pUIFunc.AddBtnCallBack("bg/btnNccgRay",changeViewOfRecord);

        m_pExchangeContext = gameObject.transform.Find("Exchange").gameObject;
        m_pRecordContext = gameObject.transform.Find("Record").gameObject;


        m_pExchangeContextScript = m_pExchangeContext.transform.Find("ExGiftScroll").GetComponent<ExchangeContextScroll>();
        m_pExRecordScrollScript = m_pRecordContext.transform.Find("ExScroll").GetComponent<ExRecordScroll>();
        // Both lists are initialised once here before any data arrives.
        m_pExchangeContextScript.InitScroll();
        m_pExRecordScrollScript.InitScroll();

        gameObject.transform.Find("bg/0").GetComponent<Text>().text = "玩家ID:" + GlobalVariable.m_iWeixinNumber + "    如兑换遇到问题，请联系微信客服：" + GlobalVariable.sWeixinNumber2;


	}

    void changeViewOfExchange(){
        // The history is fetched from the server every time the record view is opened.
        Global.pGlobal.getNetOpt().GetItemList(OperateChildEnum.kGetShopRecordList);
        
        // This handler, bound to bg/btnNccg, hides its own button, shows bg/btnNccgRay and
        // switches to the Record panel.
        m_pExchangeRay.SetActive(false);
        m_pRecordRay.SetActive(true);

        m_pRecordContext.SetActive(true);
		m_pExchangeContext.SetActive(false);
    }

    
    /// <summary>
    /// Bound to bg/btnNccgRay; the reverse of changeViewOfExchange, returning to the Exchange
    /// panel.
    /// </summary>
    void changeViewOfRecord()
    {
        m_pRecordRay.SetActive(false);
        m_pExchangeRay.SetActive(true);

        m_pExchangeContext.SetActive(true);
        m_pRecordContext.SetActive(false);
    }

    void updateButton(bool bIsShowExchange)
    {
    }

    public void parseShopList(UnSerialize ar)
    {
        UnSerialize pData = new UnSerialize();
	    // The item list arrives as a nested byte string; if it cannot be unpacked, the method
	    // returns before the balance that follows it is read, and nothing changes.
	    if (!pData.unpackage(ar.getByteString())){
			return;	
		}
        // The balance int comes after the nested block in ar, and parseData stores it globally, so
        // the label below shows the new value.
        m_pExchangeContextScript.parseData(pData, ar.getInt());

        // The diamond count is not in this reply; it shows whatever is already in GlobalVariable.
        gameObject.transform.Find("zuan/1").GetComponent<Text>().text = GlobalVariable.m_iDiamondCount.ToString();
        gameObject.transform.Find("jifen/1").GetComponent<Text>().text = GlobalVariable.m_iPlayerIntegral.ToString();
    }
    
    public void parseShopRecordList(UnSerialize ar)
    {
        m_pExRecordScrollScript.parseData(ar);
    }

    public void parseItem(UnSerialize ar)
    {
		// The reply gives the remaining balance first, then the item name.
		int iIntegral = ar.getInt ();
		string sName = ar.getString ();

        Global.ShowErrorInfo("兑换【" + sName + "】成功，剩余" + iIntegral + "积分。\n请联系微信客服:" + GlobalVariable.sWeixinNumber2 + "领取兑换");
        // Storing the balance globally keeps later affordability checks in the exchange list in
        // step; after spending 100 of 600 they compare against 500.
        GlobalVariable.m_iPlayerIntegral = iIntegral;
        gameObject.transform.Find("jifen/1").GetComponent<Text>().text = iIntegral.ToString();
    }
}
