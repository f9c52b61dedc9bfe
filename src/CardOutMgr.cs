/*
 * Shows one seat's exposed melds (triples and four-tile bars) as cloned UI groups under that
 * seat's cardsOut node. The constructor loads 35 card-face sprites from a folder chosen by seat
 * and colour setting, and finds the template objects. Each Add method clones a template, sets its
 * tiles to the sprite for the card's point (the card index shifted right by two, so four copies
 * share one face), tints pick cards yellow, and parents the clone under cardsOut. Repair swaps a
 * labelled triple for a four-tile bar. ReStart clears the row, and GetSprite exposes the same face
 * lookup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CardOutMgr
{
    private GameObject m_pEat;
    private GameObject m_pTouch;
    private GameObject m_pBar1;
    private GameObject m_pBar2;
    private GameObject m_pTarget;
    /// <summary>
    /// Sprites are loaded from files named 1 to 35. Card indices 0..135 map to slots 0..33 through
    /// index &gt;&gt; 2. Slot 34 is the image AddCard puts on a bar's fourth tile when the bar
    /// belongs to another seat.
    /// </summary>
    private Sprite[] pCards = new Sprite[35];

    public CardOutMgr(GameObject obj, int iPlayer, string sCardKey)
    {
        // Seat 2 reuses seat 0's art folder, so only the p0, p1 and p3 folders are read.
        if (iPlayer == 2)
        {
            iPlayer = 0;
        }
        string sCards = "Player/p" + iPlayer.ToString() + "/";
        // When CardColorIsGreen is 0, the PlayerGreen folder is used instead of the Player folder.
        if (GlobalVariable.CardColorIsGreen == 0)
        {
            sCards = "PlayerGreen/p" + iPlayer.ToString() + "/";
        }
        for (int i = 0; i < 35; i++)
        {
            // File names start at 1, so slot i loads file i+1.
            pCards[i] = (Sprite)Resources.Load(sCards + (i+1).ToString(), typeof(Sprite));
        }
        // Transform.Find returns null for a missing path, so reading .gameObject here throws
        // unless every one of these paths exists under sCardKey.
        m_pTarget = obj.transform.Find(sCardKey + "/cardsOut").gameObject;
        // The eat and touch templates are the same "et" node. Their clones differ only in that
        // AddTouch also writes each card index into the tile's label.
        m_pEat = obj.transform.Find(sCardKey + "/cardsOut/et").gameObject;
        m_pTouch = obj.transform.Find(sCardKey + "/cardsOut/et").gameObject;
        m_pBar1 = obj.transform.Find(sCardKey + "/cardsOut/bar1").gameObject;
        m_pBar2 = obj.transform.Find(sCardKey + "/cardsOut/bar2").gameObject;

        // Every child of the bar2 template gets image "35" once. Since AddCard with a count of 4
        // overwrites only child 3, children 0 to 2 of each bar2 clone keep this image.
        for (int i = 0; i < m_pBar2.transform.childCount; i++)
        {
            ImageUtils.ChangeImageFromFile(m_pBar2.transform.GetChild(i).gameObject, GlobalVariable.CardPath + "35");
        }
    }
    /// <summary>
    /// Reads the first three entries of vec, each of which must be a boxed int. For example, card
    /// 37 gives point 37 &gt;&gt; 2 = 9, so the tile shows pCards[9].
    /// </summary>
    public void AddEat(ArrayList vec)
    {
        GameObject pObj = GameObject.Instantiate(m_pEat);
        for (int j = 0; j < 3; j++)
        {
            int iCard = (int)vec[j];
            int iPoint = iCard >> 2;
            UnityEngine.UI.Image pImage = pObj.transform.GetChild(j).gameObject.GetComponent<UnityEngine.UI.Image>();
            pImage.sprite = pCards[iPoint];
            // The colour is set on both branches, so a clone never keeps a tint carried over from
            // the template.
            if (MjManager.IsPickCard(iCard))
            {
                pObj.transform.GetChild(j).gameObject.GetComponent<Image>().color = new Color32(251, 242, 105, 255);
            }
            else
            {
                pObj.transform.GetChild(j).gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
        // SetParent keeps the world transform, which can change the local scale, so the scale is
        // reset to 1 afterwards.
        pObj.transform.SetParent(m_pTarget.transform);
        pObj.transform.localScale = new Vector3(1, 1, 1);
        pObj.SetActive(true);
    }
    public void AddTouch(ArrayList vec)
    {
        // Any list whose length is not exactly three is ignored, and nothing is added.
        if (vec.Count != 3)
        {
            return;
        }
        GameObject pObj = GameObject.Instantiate(m_pTouch);
        for (int j = 0; j < 3; j++)
        {
            int iCard = (int)vec[j];
            int iPoint = iCard >> 2;
            UnityEngine.UI.Image pImage = pObj.transform.GetChild(j).gameObject.GetComponent<UnityEngine.UI.Image>();
            pImage.sprite = pCards[iPoint];
            (pImage.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>()).text = (iCard).ToString();
            if (MjManager.IsPickCard(iCard))
            {
                pObj.transform.GetChild(j).gameObject.GetComponent<Image>().color = new Color32(251, 242, 105, 255);
            }
            else
            {
                pObj.transform.GetChild(j).gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
        pObj.transform.SetParent(m_pTarget.transform);
        pObj.transform.localScale = new Vector3(1, 1, 1);
        pObj.SetActive(true);
    }
    /// <summary>
    /// iCount picks the layout. With 4, only the fourth tile (child 3) is set, face up for the
    /// local seat and slot 34 for others. With 5, the count becomes 4 and all four tiles show the
    /// face. Any other count sets the first iCount tiles. iPlayer is read only in the count-4 case.
    /// </summary>
    private void AddCard(GameObject optObj, int iCardIndex, int iCount, int iPlayer)
    {
        int iPoint = iCardIndex >> 2;
        GameObject pObj = GameObject.Instantiate(optObj);
        if (iCount == 4)
        {
            if (iPlayer == GlobalVariable.m_iPlayer)
            {
                UnityEngine.UI.Image pImage = pObj.transform.GetChild(3).gameObject.GetComponent<UnityEngine.UI.Image>();
                pImage.sprite = pCards[iPoint];
                if (MjManager.IsPickCard(iCardIndex))
                {
                    pObj.transform.GetChild(3).gameObject.GetComponent<Image>().color = new Color32(251, 242, 105, 255);
                }
                else
                {
                    pObj.transform.GetChild(3).gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
            }
            else
            {
                UnityEngine.UI.Image pImage = pObj.transform.GetChild(3).gameObject.GetComponent<UnityEngine.UI.Image>();
                pImage.sprite = pCards[34];
                // The hidden tile is always white; the pick tint is not applied to another seat's
                // bar.
                pObj.transform.GetChild(3).gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
        }
        else
        {
            if (iCount == 5)
            {
                iCount = 4;
            }
            for (int j = 0; j < iCount; j++)
            {
                UnityEngine.UI.Image pImage = pObj.transform.GetChild(j).gameObject.GetComponent<UnityEngine.UI.Image>();
                pImage.sprite = pCards[iPoint];

                if (MjManager.IsPickCard(iCardIndex))
                {
                    pObj.transform.GetChild(j).gameObject.GetComponent<Image>().color = new Color32(251, 242, 105, 255);
                }
                else
                {
                    pObj.transform.GetChild(j).gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
            }
        }
        pObj.transform.SetParent(m_pTarget.transform);
        pObj.transform.localScale = new Vector3(1, 1, 1);
        pObj.SetActive(true);
    }
    public void AddBar1(int iCardIndex)
    {
        // The -1 seat is never read, because a count of 5 takes the branch that ignores the
        // player.
        AddCard(m_pBar1,iCardIndex, 5, -1);
    }
    public void AddBar2(int iCardIndex, int iPlayer)
    {
        AddCard(m_pBar2, iCardIndex, 4, iPlayer);
    }
    /// <summary>
    /// Scans the clones that have exactly three children. Inside each, it stops at the first tile
    /// without a label child, and otherwise parses each label with int.Parse, which throws on
    /// non-numeric text. The first group containing iTargetIndex is destroyed and the scan ends. A
    /// bar1 for iSrcIndex is then added whether or not a match was found.
    /// </summary>
    public void Repair(int iSrcIndex, int iTargetIndex)
    {
        int len = m_pTarget.transform.childCount;

        for (int i = 0; i < len; i++)
        {
            GameObject pObj = m_pTarget.transform.GetChild(i).gameObject;
            if (pObj.transform.childCount != 3)
            {
                continue;
            }
            bool bFound = false;
            for (int j = 0; j < 3; j++)
            {
                GameObject child = pObj.transform.GetChild(j).gameObject;                
                if (child.transform.childCount <= 0)
                {
                    break;
                }
                Text child1 = child.transform.GetChild(0).gameObject.GetComponent<Text>();
                if (int.Parse(child1.text) == iTargetIndex)
                {
                    bFound = true;
                    break;
                }
            }
            if (bFound)
            {
                // Destroy takes effect later in the frame. The group still counts as a child until
                // then, but the loop breaks right away.
                GameObject.Destroy(pObj);
                break;
            }
        }
        AddCard(m_pBar1, iSrcIndex, 5, -1);
    }
    /// <summary>
    /// Only active children are destroyed. The et, bar1 and bar2 templates live under the same
    /// node, so they survive as long as they stay inactive. Because destruction is deferred,
    /// indexing by the count taken up front still visits every child.
    /// </summary>
    public void ReStart()
    {
        int len = m_pTarget.transform.childCount;
        for(int i = 0;i< len;i++)
        {
            Transform pObj = m_pTarget.transform.GetChild(i);
            if (pObj != null)
            {
                if (pObj.gameObject.activeSelf)
                {
                    Object.Destroy(pObj.gameObject);
                }
            }
        }
    }
    public Sprite GetSprite(int iCardIndex)
    {
        // The valid range 0..135 covers 34 points times four copies; for example 135 >> 2 = 33.
        // Any index outside it gets null.
        if (iCardIndex < 0 || iCardIndex > 135)
            return null;
        int iPoint = iCardIndex >> 2;
        return pCards[iPoint];
    }
}
