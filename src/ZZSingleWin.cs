using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Round result of the SingleWinManager path, on View/SingleResult1. WinningResult reads, in this
/// order: winner (-1 for a draw), banker, discarder (-1 for none), the hand types, the four players'
/// scores, the winner's sets, the winner's hand (only when someone won) and the birds.
/// </summary>
public class ZZSingleWin : ZZWinningBase
{
    /// <summary>
    /// Total score of each seat after the round, in server seat order.
    /// </summary>
    private List<int> m_listScore = new List<int>();

    protected override HeadIcon InitHeadIcon()
    {
        HeadIcon pHeadIcon = new HeadIcon();
        for (int i = 0; i < 4; i++)
        {
            string s = "Player" + i;
            pHeadIcon.m_pPlayerData[i] = new HeadIcon.PlayerData();
            pHeadIcon.m_pPlayerData[i].pHeadIcon = m_pObj.transform.Find(s + "/head").gameObject;
            pHeadIcon.m_pPlayerData[i].pPlayerName = m_pObj.transform.Find(s + "/head/name").gameObject;
            pHeadIcon.m_pPlayerData[i].iPlayerId = i;
        }
        return pHeadIcon;
    }

    /// <summary>
    /// The buttons do what SingleWinning's do: restart goes to the wait view, game over hands on to
    /// the close callback, return ends a replay.
    /// </summary>
    protected override void initGame()
    {
        m_pObj.transform.Find("reStartGame").GetComponent<Button>().onClick.AddListener(delegate
        {
            Global.pGameMgr.OpenWaitView();
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Global.pGlobal.getNetOpt().StartGame(true);
            Global.pDeskTopView.SetActive(false);
            Clear();
        });
        m_pObj.transform.Find("gameOver").GetComponent<Button>().onClick.AddListener(delegate
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Global.pDeskTopView.SetActive(false);
            Clear();
            m_pSingleCloseFunc();
        });
        m_pObj.transform.Find("returnBtn").GetComponent<Button>().onClick.AddListener(delegate
        {
            Global.pDeskTopView.SetActive(false);
            Clear();
            GlobalVariable.iCurCount = 0;
            Global.ClearPlayback();
        });
    }

    public override int GetPlayerScore(int iId)
    {
        if (iId < 0 || iId >= m_listScore.Count)
        {
            return 0;
        }
        return m_listScore[iId];
    }

    /// <summary>
    /// Returns [winner, bird count, bird seat, bird tiles..., hit count, hit tiles...]; the bird
    /// seat is the winner.
    /// </summary>
    public override List<int> WinningResult(int type, UnSerialize ar, bool bPlayback, SingleClose pSingleCloseFunc)
    {
        m_pSingleCloseFunc = pSingleCloseFunc;
        m_listScore = new List<int>();

        bool bLastRound = GlobalVariable.iCurCount == GlobalVariable.iMaxCount;
        m_pObj.transform.Find("reStartGame").gameObject.SetActive(!bPlayback && !bLastRound);
        m_pObj.transform.Find("gameOver").gameObject.SetActive(!bPlayback && bLastRound);
        m_pObj.transform.Find("returnBtn").gameObject.SetActive(bPlayback);

        int iPlayer = ar.getInt();
        int iBanker = ar.getInt();
        int iDianpao = ar.getInt();

        bool bWin = iPlayer != -1 && iPlayer == GlobalVariable.m_iPlayer;
        m_pObj.transform.Find("bg0/shengli").gameObject.SetActive(bWin);
        m_pObj.transform.Find("bg0/liuju").gameObject.SetActive(!bWin);

        // Hand types turn on the marker of the same number.
        Transform pWinningType = m_pObj.transform.Find("WinningType");
        for (int i = 0; i < pWinningType.childCount; i++)
        {
            pWinningType.GetChild(i).gameObject.SetActive(false);
        }
        int iTypeCount = ar.getInt();
        for (int i = 0; i < iTypeCount; i++)
        {
            pWinningType.Find(ar.getInt().ToString()).gameObject.SetActive(true);
        }

        // Each player: total, round win, birds, bars.
        int iPlayerCount = ar.getInt();
        for (int i = 0; i < iPlayerCount; i++)
        {
            string s = "Player" + i;
            int iScore = ar.getInt();
            m_listScore.Add(iScore);
            m_pObj.transform.Find(s + "/all/result").GetComponent<Text>().text = iScore.ToString();
            m_pObj.transform.Find(s + "/winning/result").GetComponent<Text>().text = ar.getInt().ToString();
            m_pObj.transform.Find(s + "/bird/result").GetComponent<Text>().text = ar.getInt().ToString();
            m_pObj.transform.Find(s + "/bar/result").GetComponent<Text>().text = ar.getInt().ToString();
            m_pObj.transform.Find(s + "/head/result").gameObject.SetActive(i == iPlayer);
            m_pObj.transform.Find(s + "/head/dianpao").gameObject.SetActive(i == iDianpao);
            m_pObj.transform.Find(s + "/head/Banker").gameObject.SetActive(i == iBanker);
        }

        GameObject pCards = m_pObj.transform.Find("cards").gameObject;
        GameObject pEat = m_pObj.transform.Find("cards/et").gameObject;
        GameObject pBar1 = m_pObj.transform.Find("cards/bar1").gameObject;
        GameObject pBar2 = m_pObj.transform.Find("cards/bar2").gameObject;
        int iSetCount = ar.getInt();
        for (int i = 0; i < iSetCount; i++)
        {
            int iSetType = ar.getInt();
            int iCount = ar.getInt();
            ArrayList vec = new ArrayList();
            for (int j = 0; j < iCount; j++)
            {
                vec.Add((int)ar.getUChar());
            }
            // Bars are four tiles each; only the first of each four names the bar.
            switch ((SingleWinning.CardTypeEnum)iSetType)
            {
                case SingleWinning.CardTypeEnum.kCTEat:
                case SingleWinning.CardTypeEnum.kCTTouch:
                    AddOptEat(vec, pEat, pCards);
                    break;
                case SingleWinning.CardTypeEnum.kCTBar1:
                    for (int j = 0; j + 3 < vec.Count; j += 4)
                    {
                        AddOptCard(pBar1, pCards, (int)vec[j], 4);
                    }
                    break;
                case SingleWinning.CardTypeEnum.kCTBar2:
                    for (int j = 0; j + 3 < vec.Count; j += 4)
                    {
                        AddOptCard(pBar2, pCards, (int)vec[j], 5);
                    }
                    break;
            }
        }
        pEat.SetActive(false);
        pBar1.SetActive(false);
        pBar2.SetActive(false);

        // The winning tile, then the winner's hand; the winning tile is tinted in it.
        GameObject pHand = m_pObj.transform.Find("cards/card1").gameObject;
        GameObject pHandCard = m_pObj.transform.Find("cards/card1/card").gameObject;
        if (iPlayer != -1)
        {
            int iWinCard = ar.getUChar();
            int iHandCount = ar.getInt();
            for (int i = 0; i < iHandCount; i++)
            {
                addCard(iWinCard, ar.getUChar(), pHandCard, pHand, false);
            }
        }
        pHandCard.SetActive(false);

        m_pObj.transform.Find("bg/10").GetComponent<Text>().text = GlobalVariable.s_sCreateRoomInfoText + "底分" + GlobalVariable.iBaseScore + "分";

        m_pHeadIcon.bInitFinish = false;

        List<int> listResult = new List<int>();
        listResult.Add(iPlayer);
        int iBirdCount = ar.getInt();
        listResult.Add(iBirdCount);
        listResult.Add(iPlayer);
        for (int i = 0; i < iBirdCount; i++)
        {
            listResult.Add(ar.getUChar());
        }
        int iHitCount = ar.getInt();
        listResult.Add(iHitCount);
        for (int i = 0; i < iHitCount; i++)
        {
            listResult.Add(ar.getUChar());
        }
        return listResult;
    }
}
