/*
 * Shows the claim buttons a player may use after a discard (chi, peng, gang, hu and pass) and
 * turns the choice into a network call. cardOutTip fills per-option card lists from the option
 * data and reveals the matching buttons. OnClick either sends the single available choice or, when
 * there are several, builds one clickable row per choice under the optTip node through AddEat,
 * AddBar and AddRepair. Those rows send their own request and then call Click, which resets the
 * panel and destroys the rows. Clear empties every list, so it runs only after the rows have
 * copied the card indices they need.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardOptTip
{
    /// <summary>
    /// Pairs a card sprite with its index so the three cards of a chi row can be sorted together.
    /// </summary>
    private struct EatDataSort
    {
        public Sprite sprite;
        public int iIndex;
    }
    private class EatSortComparer : IComparer
    {
        /// <summary>
        /// Orders by iIndex, ascending, so indices 7, 5 and 6 come out as 5, 6, 7.
        /// </summary>
        public int Compare(object x, object y)
        {
            EatDataSort m1 = (EatDataSort)x;
            EatDataSort m2 = (EatDataSort)y;
            int iIndex1 = m1.iIndex;
            int iIndex2 = m2.iIndex;

            if (iIndex1 < iIndex2)
            {
                return -1;
            }
            else if (iIndex1 > iIndex2)
            {
                return 1;
            }
            return 0;
        }
    }

    public GameObject OptChi;
    public GameObject OptPeng;
    public GameObject OptGang;
    public GameObject OptHu;
    public GameObject OptGuo;
    public GameObject m_pObj;
    /// <summary>
    /// The single card offered for a repair bar. It is set only when the option carries exactly one
    /// card, and Clear resets it to null.
    /// </summary>
    MahjongData m_pRepair;

    GameObject m_pEt;
    GameObject m_pBar;
    GameObject m_pOptTip;
    /// <summary>
    /// Cards are stored flat: m_eat and m_touch in pairs, m_bar1 in threes and m_bar2 in fours, so
    /// element k*size starts option k.
    /// </summary>
    List<MahjongData> m_eat = new List<MahjongData>();
    List<MahjongData> m_touch = new List<MahjongData>();
    List<MahjongData> m_bar1 = new List<MahjongData>();
    List<MahjongData> m_bar2 = new List<MahjongData>();
    /// <summary>
    /// Set by a robbing-bar option so that the hu button reports type 2 instead of 1.
    /// </summary>
    bool m_bRobbingBar = false;
    List<GameObject> m_pEatClone = new List<GameObject>();
    List<GameObject> m_pBarClone = new List<GameObject>();

    public CardOptTip(GameObject pObj)
    {
        OptChi = pObj.transform.Find("CardDeal/optChi").gameObject;
        OptPeng = pObj.transform.Find("CardDeal/optPeng").gameObject;
        OptGang = pObj.transform.Find("CardDeal/optGang").gameObject;
        OptHu = pObj.transform.Find("CardDeal/optHu").gameObject;
        OptGuo = pObj.transform.Find("CardDeal/optGuo").gameObject;
        m_pObj = pObj.transform.Find("CardDeal").gameObject;

        m_pEt = pObj.transform.Find("optTip/et").gameObject;
        m_pBar = pObj.transform.Find("optTip/bar").gameObject;
        m_pOptTip = pObj.transform.Find("optTip").gameObject;


        AddClick(OptChi);
        AddClick(OptPeng);
        AddClick(OptGang);
        AddClick(OptHu);
        AddClick(OptGuo);

        // Every button and the panel start hidden until cardOutTip finds an option.
        Clear();
    }
    void AddClick(GameObject obj)
    {
        Button btn = obj.GetComponent<Button>();
        // Each listener closes over its own obj, so OnClick can tell the buttons apart by
        // reference.
        btn.onClick.AddListener(delegate ()
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            OnClick(obj);
        });
    }

    private void OnClick(GameObject sender)
    {
        if (sender == OptChi)
        {
            // More than one pair means several chi choices, e.g. 4 cards give 2 rows. The rows
            // copy their indices before Clear empties m_eat.
            if (m_eat.Count / 2 > 1)
            {
                AddEat(m_eat);
                Clear();
                return;
            }
            Global.pGlobal.getNetOpt().EatCard(m_eat[0].ucIndex, m_eat[1].ucIndex);
        }
        else if (sender == OptPeng)
            Global.pGlobal.getNetOpt().TouchCard(m_touch[0].ucIndex, m_touch[1].ucIndex);
        else if (sender == OptGang)
        {
            bool bRet = false;
            // Counts candidate bars as one per three cards in m_bar1, one per four cards in m_bar2
            // and one for a repair card. For example, 3 + 4 cards with no repair gives 2, so rows
            // are built for every kind and the panel is closed.
            int tipCount = m_bar1.Count / 3 + m_bar2.Count / 4 + ((m_pRepair == null) ? 0 : 1);
            if (tipCount > 1)
            {
                AddBar(m_bar1, 3);
                bRet = true;
            }
            if (tipCount > 1)
            {
                AddBar(m_bar2, 4);
                bRet = true;
            }
            if (tipCount > 1)
            {
                // AddRepair returns at once when there is no repair card, so it adds nothing in
                // that case.
                AddRepair();
                bRet = true;
            }
            if (bRet)
            {
                Clear();
                return;
            }

            // With a single candidate, the request is chosen in this order: open bar, then repair,
            // then secret bar.
            if (m_bar1.Count >= 3)
            {
                Global.pGlobal.getNetOpt().OpenBar(m_bar1[0].ucIndex, m_bar1[1].ucIndex, m_bar1[2].ucIndex);
            }
            else if (m_pRepair != null)
            {
                Global.pGlobal.getNetOpt().RepairBar(m_pRepair.ucIndex);
            }
            else if (m_bar2.Count >= 4)
            {
                Global.pGlobal.getNetOpt().SecretBar(m_bar2[0].ucIndex, m_bar2[1].ucIndex, m_bar2[2].ucIndex, m_bar2[3].ucIndex);
            }
        }
        else if (sender == OptHu)
        {
            // Sends 2 when the options included kOPT_RobbingBar, otherwise 1.
            Global.pGlobal.getNetOpt().Winning(m_bRobbingBar ? (byte)2 : (byte)1);
            m_bRobbingBar = false;
            Clear();
            return;
        }
        else if (sender == OptGuo)
        {
            Global.pGlobal.getNetOpt().Pass();
        }
        else return;
        // Runs after any single-choice request, hiding the panel and emptying the lists for the
        // next discard.
        Clear();
    }


    /// <summary>
    /// Destroys every row tracked in both clone lists.
    /// </summary>
    public void reInit()
    {
        for (int i = 0; i < m_pEatClone.Count; i++)
        {
            GameObject.Destroy(m_pEatClone[i]);
        }
        for (int i = 0; i < m_pBarClone.Count; i++)
        {
            GameObject.Destroy(m_pBarClone[i]);
        }
    }

    public void Clear()
    {
        m_eat.Clear();
        m_touch.Clear();
        m_bar1.Clear();
        m_bar2.Clear();
        m_pRepair = null;

        OptChi.SetActive(false);
        OptPeng.SetActive(false);
        OptGang.SetActive(false);
        OptHu.SetActive(false);
        OptGuo.SetActive(false);

        m_pObj.SetActive(false);
        m_bRobbingBar = false;
    }
    /// <summary>
    /// Called by row buttons: it hides the buttons, then destroys the active rows under optTip and
    /// leaves inactive children in place.
    /// </summary>
    void Click()
    {
        Clear();
        int childNum = m_pOptTip.transform.childCount;
        for (int i = 0; i < childNum; i++)
        {
            GameObject obj = m_pOptTip.transform.GetChild(i).gameObject;
            if (obj.activeSelf)
            {
                GameObject.Destroy(obj);
            }
        }
    }
    public void AddEat(List<MahjongData> vec)
    {
        // Builds one row per pair; integer division ignores an odd trailing card.
        int n = vec.Count / 2;
        for (int i = 0; i < n; i++)
        {
            GameObject clone = GameObject.Instantiate(m_pEt);
            m_pEatClone.Add(clone);
            //进行排序
            ArrayList arrList = new ArrayList();
            for(int j = 0 ; j < 2;++j)
            {
                EatDataSort sort = new EatDataSort();
                sort.iIndex = vec[i * 2 + j].ucIndex;
                sort.sprite = vec[i * 2 + j].pImage;
                arrList.Add(sort);
            }
         
            // The third tile of each chi row is the discarded card, taken from PlayerMgr.
            EatDataSort ssss = new EatDataSort();
            ssss.iIndex = PlayerMgr.m_iOutCardIndex;
            ssss.sprite = PlayerMgr.m_pOutCard;
            arrList.Add(ssss);
            
            // Sorting by index puts the three tiles in order, e.g. hand cards 7 and 5 with discard
            // 6 show as 5, 6, 7.
            arrList.Sort(new EatSortComparer());
            
            for (int j = 0; j < 3; j++)
            {
                Image image = clone.transform.GetChild(j).gameObject.GetComponent<Image>();
                EatDataSort helper = (EatDataSort)arrList[j];
                image.sprite = helper.sprite;
            }
            // Copied into locals so the listener sends this row's pair even after m_eat is
            // cleared.
            byte index1 = vec[i * 2].ucIndex;
            byte index2 = vec[i * 2 + 1].ucIndex;
            clone.transform.SetParent(m_pOptTip.transform);
            clone.transform.localScale = new Vector3(1f, 1f, 1f);
            clone.SetActive(true);
            Button btn = clone.GetComponent<Button>();
            btn.onClick.AddListener(delegate ()
            {
                Global.pGlobal.getNetOpt().EatCard(index1, index2);
                Click();
            });
        }
    }
    public void AddBar(List<MahjongData> vec, int iCount)
    {
        // iCount is 3 for m_bar1 and 4 for m_bar2. Each group shows the sprite of its first card
        // on every face.
        int n = vec.Count / iCount;
        for (int i = 0; i < n; i++)
        {
            GameObject clone = GameObject.Instantiate(m_pBar);
            m_pEatClone.Add(clone);
            MahjongData data = vec[i * iCount];
            for (int j = 0; j < iCount; j++)
            {
                Image image = clone.transform.GetChild(j).gameObject.GetComponent<Image>();
                image.sprite = data.pImage;
            }
            // A three-card group still fills the fourth child, so every bar row shows four faces.
            if (iCount < 4)
            {
                Image image = clone.transform.GetChild(3).gameObject.GetComponent<Image>();
                image.sprite = data.pImage;
            }
            // Indices are boxed as byte, so the listener must unbox them with a byte cast exactly.
            ArrayList vecData = new ArrayList();
            for (int j = 0; j < iCount; j++)
            {
                vecData.Add(vec[i * iCount + j].ucIndex);
            }
            clone.transform.SetParent(m_pOptTip.transform);
            clone.transform.localScale = new Vector3(1f, 1f, 1f);
            clone.SetActive(true);
            Button btn = clone.GetComponent<Button>();
            btn.onClick.AddListener(delegate ()
            {
                if (iCount == 3)
                {
                    Global.pGlobal.getNetOpt().OpenBar((byte)vecData[0], (byte)vecData[1], (byte)vecData[2]);
                }
                else if (iCount == 4)
                {
                    Global.pGlobal.getNetOpt().SecretBar((byte)vecData[0], (byte)vecData[1], (byte)vecData[2], (byte)vecData[3]);
                }
                Click();
            });
        }
    }
    /// <summary>
    /// Single row for the repair bar. Like the other rows, it is added to a clone list, so reInit
    /// destroys it.
    /// </summary>
    public void AddRepair()
    {
        if (m_pRepair == null)
        {
            return;
        }
        // Copied before the listener is created so the request still has the index after Clear
        // sets m_pRepair to null.
        byte index = m_pRepair.ucIndex;

        GameObject clone = GameObject.Instantiate(m_pBar);
        m_pEatClone.Add(clone);
        for (int j = 0; j < 4; j++)
        {
            Image image = clone.transform.GetChild(j).gameObject.GetComponent<Image>();
            image.sprite = m_pRepair.pImage;
        }
        clone.transform.SetParent(m_pOptTip.transform);
        clone.transform.localScale = new Vector3(1f, 1f, 1f);
        clone.SetActive(true);
        Button btn = clone.GetComponent<Button>();
        btn.onClick.AddListener(delegate ()
        {
            Global.pGlobal.getNetOpt().RepairBar(index);
            Click();
        });
    }
    public void cardOutTip(int iPlayer, int iCardIndex, ArrayList vecData)
    {
        bool bPlayerOPt = false;
        //先清空吃和碰、杠
        int childNum = m_pOptTip.transform.childCount;
        for (int i = 0; i < childNum; i++)
        {
            GameObject obj = m_pOptTip.transform.GetChild(i).gameObject;
            if (obj.activeSelf)
            {
                GameObject.Destroy(obj);
            }
        }
        // Each entry is a CardOptType whose vec holds MahjongData. Options add to the lists, which
        // are empty only if Clear has run since they were last used.
        foreach (CardOptType p in vecData)
        {
            int iCount = p.vec.Count;
            switch ((OptTypeEnum)p.iType)
            {
                case OptTypeEnum.kOPT_Eat:
                    #region
                    if (iCount % 2 == 0)
                    {
                        for (int i = 0; i < iCount; i += 2)
                        {
                            m_eat.Add((MahjongData)(p.vec[i]));
                            m_eat.Add((MahjongData)(p.vec[i + 1]));
                        }
                    }
                    OptChi.SetActive(true);
                    bPlayerOPt = true;
                    #endregion
                    break;
                case OptTypeEnum.kOPT_Touch:
                    #region
                    // Peng and both bar kinds show their button only when the card count splits
                    // evenly into groups.
                    if (iCount % 2 == 0)
                    {
                        for (int i = 0; i < iCount; i += 2)
                        {
                            m_touch.Add((MahjongData)(p.vec[i]));
                            m_touch.Add((MahjongData)(p.vec[i + 1]));
                        }
                        OptPeng.SetActive(true);
                        bPlayerOPt = true;
                    }
                    #endregion
                    break;
                case OptTypeEnum.kOPT_Bar1:
                    #region
                    if (iCount % 3 == 0)
                    {
                        for (int i = 0; i < iCount; i += 3)
                        {
                            m_bar1.Add((MahjongData)(p.vec[i]));
                            m_bar1.Add((MahjongData)(p.vec[i + 1]));
                            m_bar1.Add((MahjongData)(p.vec[i + 2]));
                        }
                        OptGang.SetActive(true);
                        bPlayerOPt = true;
                    }
                    #endregion
                    break;
                case OptTypeEnum.kOPT_Bar2:
                    #region
                    if (iCount % 4 == 0)
                    {
                        for (int i = 0; i < iCount; i += 4)
                        {
                            m_bar2.Add((MahjongData)(p.vec[i]));
                            m_bar2.Add((MahjongData)(p.vec[i + 1]));
                            m_bar2.Add((MahjongData)(p.vec[i + 2]));
                            m_bar2.Add((MahjongData)(p.vec[i + 3]));
                        }
                        OptGang.SetActive(true);
                        bPlayerOPt = true;
                    }
                    #endregion
                    break;
                case OptTypeEnum.kOPT_Repair:
                    #region
                    if (iCount == 1)
                    {
                        m_pRepair = (MahjongData)(p.vec[0]);
                    }
                    OptGang.SetActive(true);
                    bPlayerOPt = true;
                    #endregion
                    break;
                case OptTypeEnum.kOPT_Winning:
                    OptHu.SetActive(true);
                    bPlayerOPt = true;
                    break;
                case OptTypeEnum.kOPT_RobbingBar:
                    m_bRobbingBar = true;
                    OptHu.SetActive(true);
                    bPlayerOPt = true;
                    break;
                default:
                    break;
            }
        }
        // Any offered option blocks card dragging and also shows the pass button and the panel.
        if (bPlayerOPt)
        {
            GlobalVariable.bCanDragCard = false;
            OptGuo.SetActive(true);
            m_pObj.SetActive(true);
        }
    }
    /// <summary>
    /// Shows or hides only the button panel; the rows under optTip and the stored lists are left as
    /// they are.
    /// </summary>
    public void setVisible(bool bVisible)
    {
        m_pObj.SetActive(bVisible);
    }
}
