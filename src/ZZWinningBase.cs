/*
 * Base for the win screen. Init fills the player id, room number, version and time labels, then
 * calls the InitHeadIcon and initGame hooks that subclasses override, and Update keeps any head
 * icon refreshed. The helpers copy card templates under a parent to draw melds, grouped cards and
 * the final hand, turning a card index into a face value with index / 4 + 1. UpdateButton,
 * GetPlayerScore and WinningResult are hooks whose defaults do nothing or return 0 or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//胡牌界面！
public class ZZWinningBase : BaseObj
{
    public delegate void SingleClose();
    protected IWeixinData m_pIWeixinData;
    protected HeadIcon m_pHeadIcon;

    protected int m_iIndexOfWinPick;
    protected int m_iSingleResult = 2;
    protected Text id;
    protected Text roomnum;
    protected Text time;
    protected Text version;
    protected SingleClose m_pSingleCloseFunc = null;
	//存储玩家信息
    public void Init(IWeixinData pIWeixinData)
    {
        m_pIWeixinData = pIWeixinData;
        // m_pObj belongs to BaseObj. Init points it at this object before the label lookups and
        // before handing it to the head icon.
        m_pObj = this.gameObject;
		//玩家id，房间号和时间版本
        id = m_pObj.transform.Find("id").GetComponent<Text>();
        roomnum = m_pObj.transform.Find("fanghao").GetComponent<Text>();
        version = m_pObj.transform.Find("banbenhao").GetComponent<Text>();
        time = m_pObj.transform.Find("shijian").GetComponent<Text>();
        id.text = "玩家ID:" + GlobalVariable.m_iWeixinNumber;
        roomnum.text = "房号:" + GlobalVariable.m_iRoomNumber;
        version.text = "版本号:" + GlobalVariable.version;
        time.text = string.Format("{0:MM-dd HH:mm:ss}", System.DateTime.Now);

        // The default InitHeadIcon returns null, so the head icon is set up and updated only in
        // subclasses that supply one.
        m_pHeadIcon = InitHeadIcon();
        if (m_pHeadIcon != null)
        {
            m_pHeadIcon.m_pObj = m_pObj;
            m_pHeadIcon.m_pIWeixinData = m_pIWeixinData;
        }
        initGame();
    }

    protected virtual HeadIcon InitHeadIcon()
    {
        return null;
    }

    protected virtual void initGame()
    {

    }
//不断拿到玩家头像更新
    void Update()
    {
        if (m_pHeadIcon != null)
        {
            m_pHeadIcon.update();
        }
    }

	//显示玩家吃的牌
    protected void AddOptEat(ArrayList vec,GameObject copyCard, GameObject pCards,string sCardKey="Player/p0/")
    {
        // The sCardKey argument is replaced by GlobalVariable.CardPath, so sprites always load
        // from that path.
        sCardKey = GlobalVariable.CardPath;
        // vec holds card indices in groups of three, and a count not divisible by 3 draws nothing.
        // Example: indices 8, 12 and 16 give values 3, 4 and 5 and load CardPath+"3", "4" and "5".
        if (vec.Count % 3 == 0)
        {
            int iAllMeld = vec.Count / 3;

            for (int i = 0; i < iAllMeld; i++)
            {
                GameObject CopyCard = Instantiate(copyCard);
                int iIndexCard = i * 3;

                for (int j = 0; j < 3; j++)
                {
                    Image pImage = CopyCard.transform.GetChild(j).gameObject.GetComponent<Image>();
                    if (pImage != null)
                    {
                        int iValue = (int)vec[j + iIndexCard] / 4 + 1;
                        pImage.sprite = (Sprite)Resources.Load(sCardKey + iValue, typeof(Sprite));
                    }
                }

                CopyCard.transform.SetParent(pCards.transform);
                CopyCard.transform.localScale = new Vector3(1, 1, 1);
                CopyCard.SetActive(true);
            }
        }
    }
//显示玩家手牌
    protected void AddOptCard(GameObject copyCard, GameObject pCards,int iCardIndex,int iCount, string sCardKey = "Player/p0/")
    {
        sCardKey = GlobalVariable.CardPath;
        // Four indices share one face value, so indices 0 to 3 give 1 and index 13 gives 4.
        int iValue = iCardIndex / 4 + 1;
        GameObject card = Instantiate(copyCard);
        string st = sCardKey;
        Sprite pCardSprite = (Sprite)Resources.Load(st + iValue, typeof(Sprite));
        // A count of 5 sets every child to image "35", then only child 3 to the card face. Other
        // counts put the face on the first iCount children, so the template needs at least that
        // many children, or 4 when the count is 5.
        if (iCount == 5)
        {
            int i = 0;
            for (i = 0; i < card.transform.childCount; i++)
            {
                ImageUtils.ChangeImageFromFile(card.transform.GetChild(i).gameObject, GlobalVariable.CardPath + "35");
            }
			//一张正面的牌
            Image  b = card.transform.GetChild(3).gameObject.GetComponent<Image>();
            b.sprite = pCardSprite;
        }
        else
        {
            for (int i = 0; i < iCount; i++)
            {
                Image  b = card.transform.GetChild(i).gameObject.GetComponent<Image>();
                b.sprite = pCardSprite;
            }
        }


        card.transform.SetParent(pCards.transform);
        card.transform.localScale = new Vector3(1, 1, 1);
        card.SetActive(true);
    }
//显示玩家胜利手牌
    protected void addCard(int iWinCard,  int iCardIndex, GameObject copyObj, GameObject pCards,bool bIsPick)
    {
        var card = Instantiate(copyObj);
        card.transform.SetParent(pCards.transform);
        card.transform.localScale = new Vector3(1, 1, 1);
        // -1 marks an empty slot, and the copy keeps the template's own image.
        if (iCardIndex != -1)
        {
            MahjongData mahjongData = (MahjongData)MjManager.g_mahjongDatas[iCardIndex];
            Image  image = card.GetComponent<Image>();
            image.sprite = mahjongData.pImage;
            // The card equal to iWinCard is tinted yellow to mark it.
            if (iWinCard == iCardIndex)
            {
                image.color = Color.yellow;
            }
        }
        card.SetActive(true);
    }

    public virtual void UpdateButton(int iType)
    {

    }

    public virtual int GetPlayerScore(int iId)
    {
        return 0;
    }

    /// <summary>
    /// Returns null by default. Subclasses read the result from ar and may keep pSingleCloseFunc in
    /// m_pSingleCloseFunc.
    /// </summary>
    public virtual List<int> WinningResult(int type, UnSerialize ar, bool bPlayback, SingleClose pSingleCloseFunc)
    {
        return null;
    }
}
