/*
 * Plays the bird/horse reveal animation at the end of a round. InitWXData looks up the winning
 * player's profile and binds the UI nodes. parseData then clones one card per drawn card from a
 * template and tints the hit cards yellow. Update drives a state machine in m_iStatus: 0 waits
 * m_Time with the canvas hidden, 1 shrinks every card on X and swaps in its face sprite and
 * colour, 2 grows them back, and 3 stamps a time. In 4 it waits m_TimeSF seconds, then DesObj
 * restores the global input and animation flags, notifies Global and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BirdWinCartoon : MonoBehaviour
{ 
    private class PlayerData
    {
        public GameObject headIcon;
        public GameObject name;
        public bool bInit = false;
    }
	public float m_TimeSF = 5.0f;
	/// <summary>
	/// Measured in DateTime ticks of 100 ns, so 10*1000*1000 ticks is one second.
	/// </summary>
	private const long m_Time = 10*1000*1000;	//收赢动画前的延时时间
	private const float speedMove = 100;
	/// <summary>
	/// Scale units per second on X; at 4 a card goes from scale 1 to 0 in about a quarter of a
	/// second.
	/// </summary>
	private float speedRotate = 4;
	private const float scaleF = 1;

    private Image m_pUserIcon;
    private Text m_pBirdCard;
    private Text m_pHitBird;
    private Text m_pGrabBird;

    bool bInitFinish = false;

    GameObject m_pCard;
    GameObject m_pCards;

    //播放类型：0抓鸟，1摸马
    private string[] s_textInfo = new string[]{"抓鸟", "摸马" };
    private string[] s_textName = new string[] { "11", "00"};
    private string[] s_textCard = new string[] { "鸟牌:" , "马牌:" };
    private string[] s_textHit = new string[] { "中鸟X", "中马X" };
    
    /// <summary>
    /// One entry per cloned card: its object, the face sprite and colour applied at the flip, and
    /// its card index for matching hits.
    /// </summary>
    private class BirdWinCartoonData
    {
        public GameObject pObj;
        public Sprite pSprite;
        public int iCardIndex;
        /// <summary>
        /// Every card keeps this default unless parseData finds its index in the hit list and sets
        /// yellow.
        /// </summary>
        public Color pColor = new Color (255,255,255);
    }

    WeixinData m_pWeixinData;
    private int m_iType;
    private List<BirdWinCartoonData> listBirdWinCartoonData = new List<BirdWinCartoonData> ();

    private long m_startTime = 0;
    private bool bIsStartAnime = false;
    int m_iStatus = 0;
    /// <summary>
    /// pList layout: [1] card count, [2] seat, [3..3+n-1] card indexes, [3+n] hit count, then the
    /// hit indexes. For example {x,2,s,5,9,1,9} gives cards 5 and 9, one hit, and card 9 tinted
    /// yellow. InitStart must run before parseData, which uses the nodes it finds.
    /// </summary>
    public void InitWXData(IWeixinData pIWeixinData, int iType, List<int> pList)
    {
        // System events and the pick-animation flag stay switched until DesObj reverses them.
        Global.SetSystemEvent(false);
        GlobalVariable.m_bDownPickAnimationStatus = true;
        IWeixinData pWeixinData = pIWeixinData;
        // The seat from the server is converted to a local player number before the profile
        // lookup.
        int iPlayer = PlayerDirection.ConverPlayer(pList[2]);
        m_pWeixinData = pWeixinData.GetData(iPlayer);
        InitStart(iType);
		parseData(pList);
    }
    private void InitStart(int iType)
    {
        m_iType = iType;
        m_pUserIcon = gameObject.transform.Find("bg/niao/icon").gameObject.GetComponent<Image>();
        m_pBirdCard = gameObject.transform.Find("bg/niao/2").gameObject.GetComponent<Text>();
        m_pHitBird = gameObject.transform.Find("bg/niao/1").gameObject.GetComponent<Text>();
		m_pGrabBird = gameObject.transform.Find("bg/niao/0").gameObject.GetComponent<Text>();
        m_pCards = gameObject.transform.Find("cards").gameObject;
        m_pCard = gameObject.transform.Find("cards/card").gameObject;
        // Hides whichever text node s_textName names for the current play type.
        gameObject.transform.Find("bg/niao/" + s_textName[m_iType]).gameObject.SetActive(false);
    }
    void Update()
    {
        UpdateUserInfo();
        UpdateAnime();

        if (m_iStatus == 4 && !bIsStartAnime)
        {
            // m_TimeSF seconds are converted to ticks here, so the default of 5 keeps the result
            // on screen for five seconds.
            if(System.DateTime.Now.Ticks - m_startTime >= m_TimeSF*10*1000*1000)
            {
                DesObj();
                // Moving to status 5 stops this branch from matching again before the destroy
                // takes effect.
                m_iStatus = 5;
            }
        }
    }
    void DesObj()
    {
        Global.SetSystemEvent(true);
        GlobalVariable.m_bDownPickAnimationStatus = false;
        Global.pGlobal.AnimationFinish(2);
        Destroy(gameObject);
    }

    void UpdateUserInfo()
    {

        // Retried each frame until the icon sprite is present; the name line is rewritten every
        // frame until then.
        if (m_pWeixinData != null && !bInitFinish)
        {
            if (m_pWeixinData.icon != null)
            {
                m_pUserIcon.GetComponent<Image>().sprite = m_pWeixinData.icon;
                bInitFinish = true;
            }
            m_pGrabBird.text = "玩家"+ m_pWeixinData.sName + s_textInfo[m_iType];
        }
    }
    void UpdateAnime()
    {
        if (!bIsStartAnime)
        {
            return;
        }
        // Status 0 is the hidden pre-delay; parseData set alpha to 0 and stamped m_startTime.
        if (m_iStatus == 0)
        {
            if (System.DateTime.Now.Ticks - m_startTime >= m_Time)
            {
                gameObject.GetComponent<CanvasGroup>().alpha = 1;
                m_iStatus = 1;
            }
            return;
        }

        // All cards advance together each frame, and only the last index (Count - 1) moves the
        // status on.
        for (int i = 0; i < listBirdWinCartoonData.Count; i ++)
        {
            switch (m_iStatus)
            {
                case 1:
                    statusRotateBack(i, listBirdWinCartoonData.Count - 1, listBirdWinCartoonData[i].pObj, listBirdWinCartoonData[i].pSprite, listBirdWinCartoonData[i].pColor);
                break;
                case 2:
                    statusRotateFront(i, listBirdWinCartoonData.Count - 1, listBirdWinCartoonData[i].pObj, listBirdWinCartoonData[i].pSprite, listBirdWinCartoonData[i].pColor);
                break;
            }
        }

        if (m_iStatus == 3)
        {
            m_startTime = System.DateTime.Now.Ticks;
            bIsStartAnime = false;
            m_iStatus = 4;
        }
        return;
    }

    void statusRotateBack(int iIndex, int iMaxNumber, GameObject pObj, Sprite pSprite, Color pColor)
    {
        pObj.transform.localScale -= new Vector3(Time.deltaTime * speedRotate, 0, 0);
        // Near zero width the card is edge-on, so the face sprite and hit colour are swapped in at
        // that moment.
        if (pObj.transform.localScale.x<=0.01f)
        {
            pObj.GetComponent<Image>().sprite = pSprite;
            pObj.GetComponent<Image>().color = pColor;

            if (iIndex == iMaxNumber)
            {
                m_iStatus = 2;
            }
        }
    }

    void statusRotateFront(int iIndex, int iMaxNumber, GameObject pObj, Sprite pSprite, Color pColor)
    {
        pObj.transform.localScale += new Vector3(Time.deltaTime * speedRotate, 0, 0);
        if (pObj.transform.localScale.x >= 1 * scaleF)
        {
            // The overshoot is clamped so every card ends at exactly uniform scaleF.
            pObj.transform.localScale = new Vector3(1 * scaleF, 1 * scaleF, 1 * scaleF);
            if (iIndex == iMaxNumber)
            {
                m_iStatus = 3;
            }
        }
    }

    void parseData(List<int> pListData)
    {
		int iBirdNumber = pListData[1];
		// 0 or -1 cards ends immediately; DesObj still reports AnimationFinish(2).
		if (iBirdNumber == 0 || iBirdNumber == -1)
		{
			//流局了
			DesObj ();
			return;
		}
		for (int i = 0; i < iBirdNumber; i ++)
		{
			int index = pListData[3 +i];
			// Clones are parented under the cards container; the template itself is hidden after
			// the loop.
			GameObject pObj = CreateUtils.Copy(m_pCard, m_pCards.transform);
			// The card index selects the entry in MjManager.g_mahjongDatas whose image becomes the
			// face sprite.
			MahjongData pMah = (MahjongData)MjManager.g_mahjongDatas[index];
			BirdWinCartoonData pBirdWinCartoonData = new BirdWinCartoonData ();
			pBirdWinCartoonData.pObj = pObj;
            pBirdWinCartoonData.pSprite = pMah.pImage;
            pBirdWinCartoonData.iCardIndex = index;
			listBirdWinCartoonData.Add (pBirdWinCartoonData);
		}
        m_pCard.SetActive(false);

		int iHitBirdNumber = pListData [3 + iBirdNumber];
		for (int i = 0; i < iHitBirdNumber; i ++)
		{
			int iHit = pListData[4 + iBirdNumber + i];
			// Every card whose index equals a hit index is tinted, so duplicate cards are all
			// marked.
			foreach (BirdWinCartoonData a in listBirdWinCartoonData)
			{
				if (iHit == a.iCardIndex)
				{
					a.pColor = Color.yellow;
				}
			}
		}
		m_pHitBird.text = s_textHit [m_iType] + iHitBirdNumber;
		m_pBirdCard.text = s_textCard [m_iType] + iBirdNumber;
        // The status 0 delay counts from here.
        m_startTime = System.DateTime.Now.Ticks;
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        bIsStartAnime = true;
    }

}
