/*
 * Runs the points window, which switches between a history list and a rules list and opens the
 * points shop. init caches both panels and their two pairs of tab buttons and shows the history
 * panel. updateButton keeps each panel and its button pair in step. parseData fills both lists
 * from one reply, history first.
 */
using UnityEngine;

public class ScoreView : BaseObj {
    GameObject m_pScoreRecordView;
    GameObject m_pScoreRuleView;

    ScoreRecordScroll m_pScoreRecordScroll;
    ScoreRuleScroll m_pScoreRuleScroll;

    GameObject m_pBtnScoreRecordEnableIsNo;
    GameObject m_pBtnScoreRecordEnableIsYes;

    GameObject m_pBtnScoreRuleEnableIsNo;
    GameObject m_pBtnScoreRuleEnableIsYes;
	/// <summary>
	/// InitBase runs before init, which registers the buttons through m_pUIFunc.
	/// </summary>
	public void InitStart() 
	{
		InitBase(gameObject);
		init();
		SetClose();
	}

	private void init()
    {
        m_pScoreRecordScroll = gameObject.transform.Find("ScoreRecord/jifenScroll").GetComponent<ScoreRecordScroll>();
        m_pScoreRuleScroll = gameObject.transform.Find("ScoreRule/RuleScroll").GetComponent<ScoreRuleScroll>();

        m_pScoreRecordView = gameObject.transform.Find("ScoreRecord").gameObject;
        m_pScoreRuleView = gameObject.transform.Find("ScoreRule").gameObject;

        m_pBtnScoreRecordEnableIsNo = gameObject.transform.Find("bg/btnAdd").gameObject;
        m_pBtnScoreRuleEnableIsNo = gameObject.transform.Find("bg/btnSub").gameObject;

        // The Ray buttons carry the callbacks; each is shown while its panel is hidden, so it acts
        // as the tab that switches over.
        m_pBtnScoreRecordEnableIsYes = m_pUIFunc.AddBtnCallBack("bg/btnAddRay", changeToRecord);
        m_pBtnScoreRuleEnableIsYes = m_pUIFunc.AddBtnCallBack("bg/btnSubRay", changeToRule);
        m_pUIFunc.AddBtnCallBack("btnExchange", ExChangeCallBack);

        // Only the history panel is switched on here; the rule panel and the buttons stay as the
        // prefab sets them until a tab is clicked.
        m_pScoreRecordView.SetActive(true);
	}

    public void ExChangeCallBack()
    {
        // Each click loads the shop view and calls its InitStart, which sends a fresh shop-list
        // request.
        GameObject pMallView = Global.LoadView("ScoreMall/ScoreMallView");

        pMallView.SetActive(true);
        pMallView.GetComponent<ScoreMallView>().InitStart();
    }

    public void changeToRecord()
    {
        updateButton(true);
    }

    public void changeToRule()
    {
        updateButton(false);
    }

    /// <summary>
    /// With true: the history panel and bg/btnAdd show while bg/btnAddRay hides, and the rule panel
    /// and bg/btnSub hide while bg/btnSubRay shows; false swaps every one of these.
    /// </summary>
    void updateButton(bool bIsShowRecordView)
    {
        m_pScoreRecordView.SetActive(bIsShowRecordView);
        m_pBtnScoreRecordEnableIsYes.SetActive(!bIsShowRecordView);
        m_pBtnScoreRecordEnableIsNo.SetActive(bIsShowRecordView);

        m_pScoreRuleView.SetActive(!bIsShowRecordView);
        m_pBtnScoreRuleEnableIsYes.SetActive(bIsShowRecordView);
        m_pBtnScoreRuleEnableIsNo.SetActive(!bIsShowRecordView);
    }

    /// <summary>
    /// Both lists share one reader, so the history block must come before the rule block in the
    /// reply.
    /// </summary>
    public void parseData(UnSerialize ar)
    {
        m_pScoreRecordScroll.parseData(ar);
        m_pScoreRuleScroll.parseData(ar);
    }
}
