/*
 * Answers an action prompt on its own and supplies the random numbers used for automatic play.
 * HandleTip takes a list of CardOptType options, prefers a win found by TryGetHuFirst and
 * otherwise picks one at random. It then sends the matching request through
 * Global.pGlobal.getNetOpt(). Each option's vec holds candidate tile groups laid end to end, and
 * FetchMahjongData cuts one group out of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TipRobot
{
    private static TipRobot instance;

    private System.Random m_singleRandom;

    private TipRobot()
    {
        // The fixed seed makes the same series of random choices repeat each time a fresh instance
        // is created.
        m_singleRandom = new System.Random(1000000);
    }

    public static TipRobot Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TipRobot();
            }
            return instance;
        }
    }

    /// <summary>
    /// Starts a new game straight away and hides the desktop view.
    /// </summary>
    public void HandleSingleResult()
    {
        Global.pGlobal.getNetOpt().StartGame(true);
        Global.pDeskTopView.SetActive(false);
    }

    public void HandleTip(ArrayList vecData)
    {
        CardOptType optList = TryGetHuFirst(vecData);
        CardOptType subOpt = null;
        if (optList == null)
        {
            int aInt = GetRandomInt(vecData.Count);
            subOpt = (CardOptType)vecData[aInt];
        }
        else
        {
            subOpt = optList;
        }
        int count = subOpt.vec.Count;
        int aIntValue = -1;
        int aIndex = 0;
        switch ((OptTypeEnum)subOpt.iType)
        {
            // Eat and Touch options hold pairs of tiles. With 4 entries there are 2 pairs, and a
            // random group 1 sends the tiles at positions 2 and 3. A count that is not a multiple
            // of the group size sends nothing.
            case OptTypeEnum.kOPT_Eat:
                if(count % 2 == 0)
                {
                    aIntValue = count / 2;
                    aIndex = GetRandomInt(aIntValue);
                    List<MahjongData> outIntList = new List<MahjongData>();
                    FetchMahjongData(outIntList, 2, aIndex, subOpt.vec);

                    Global.pGlobal.getNetOpt().EatCard(outIntList[0].ucIndex, outIntList[1].ucIndex);
                }
                break;
            case OptTypeEnum.kOPT_Touch:
                if (count % 2 == 0)
                {
                    aIntValue = count / 2;
                    aIndex = GetRandomInt(aIntValue);
                    List<MahjongData> outIntList = new List<MahjongData>();
                    FetchMahjongData(outIntList, 2, aIndex, subOpt.vec);

                    Global.pGlobal.getNetOpt().TouchCard(outIntList[0].ucIndex, outIntList[1].ucIndex);
                }
                break;
            // Bar1 groups have three tiles and Bar2 groups four, chosen in the same way.
            case OptTypeEnum.kOPT_Bar1:
                if (count % 3 == 0)
                {
                    aIntValue = count / 3;
                    aIndex = GetRandomInt(aIntValue);
                    List<MahjongData> outIntList = new List<MahjongData>();
                    FetchMahjongData(outIntList, 3, aIndex, subOpt.vec);

                    Global.pGlobal.getNetOpt().OpenBar(outIntList[0].ucIndex, outIntList[1].ucIndex, outIntList[2].ucIndex);
                }
                break;
            case OptTypeEnum.kOPT_Bar2:
                if (count % 4 == 0)
                {
                    aIntValue = count / 4;
                    aIndex = GetRandomInt(aIntValue);
                    List<MahjongData> outIntList = new List<MahjongData>();
                    FetchMahjongData(outIntList, 4, aIndex, subOpt.vec);

                    Global.pGlobal.getNetOpt().SecretBar(outIntList[0].ucIndex, outIntList[1].ucIndex, outIntList[2].ucIndex, outIntList[3].ucIndex);
                }
                break;
            case OptTypeEnum.kOPT_Repair:
                // Repair is sent only when exactly one tile is offered.
                if (count == 1)
                {
                    aIndex = 0;
                    MahjongData mahjongData = (MahjongData)subOpt.vec[aIndex];

                    Global.pGlobal.getNetOpt().RepairBar(mahjongData.ucIndex);
                }
                break;
            // A winning option sends 1 to Winning, and a robbing-bar option below sends 2.
            case OptTypeEnum.kOPT_Winning:
                bool zimo = false;
                Global.pGlobal.getNetOpt().Winning(zimo ? (byte)2 : (byte)1);
                Debug.LogWarningFormat("{0}, kOPT_Winning", Time.fixedTime);
                break;
            case OptTypeEnum.kOPT_RobbingBar:
                bool hu = true;
                Global.pGlobal.getNetOpt().Winning(hu ? (byte)2 : (byte)1);
                Debug.LogWarningFormat("{0}, kOPT_RobbingBar", Time.fixedTime);
                break;
            // Any other option type is answered with Pass.
            default:
                Global.pGlobal.getNetOpt().Pass();
                Debug.LogWarningFormat("{0}, Pass", Time.fixedTime);
                break;
        }
    }

    /// <summary>
    /// Returns the first win or robbing-bar option in list order, or null when there is none.
    /// </summary>
    private CardOptType TryGetHuFirst(ArrayList vecData)
    {
        foreach(CardOptType opt in vecData)
        {
            if(((OptTypeEnum)opt.iType).Equals(OptTypeEnum.kOPT_Winning) || ((OptTypeEnum)opt.iType).Equals(OptTypeEnum.kOPT_RobbingBar))
            {
                return opt;
            }
        }
        return null;
    }

    private void FetchMahjongData(List<MahjongData> resultList, int loopCount, int groupIndex, ArrayList srcList)
    {
        // Group g of size n starts at entry n*g; for example, size 3 and group 2 read entries 6, 7
        // and 8.
        int startIndex = loopCount * groupIndex;
        for (int i = 0; i < loopCount; i++)
        {
            resultList.Add((MahjongData)srcList[startIndex + i]);
        }
    }

    /// <summary>
    /// Returns a value from 0 to count-1; System.Random returns 0 when count is 0.
    /// </summary>
    public int GetRandomInt(int count)
    {
        return m_singleRandom.Next(0, count);
    }
}
