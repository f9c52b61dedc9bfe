/*
 * Picks which tile to discard from a mahjong hand and returns that tile's index as a string. The
 * two-argument CardOut_robot first tests whether the freshly drawn tile could join the hand as a
 * pair or a sequence. If it cannot, that tile is discarded at once; otherwise it is appended to
 * the hand list and the one-argument overload decides. That overload copies each tile into a
 * Majiangrobot, marks tiles in triplets, pairs or sequences through the ues counter, and returns
 * the last tile left unmarked, else a paired tile, else an empty string.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 麻将机器人
/// </summary>
public class Majiangrobot
{
    /// <summary>
    /// 麻将名称 1-9   . 
    /// </summary>
    public byte ucName;
    /// <summary>
    ///  1.筒 2.条  3.万  4.红中  5.发财  6.白板 7.东风  8.南风  9.西风  10.北风  
    /// </summary>
    public short sType;
    /// <summary>
    /// The scorer treats two entries with equal ucIndex as the same physical tile and skips them
    /// when looking for partners.
    /// </summary>
    public byte ucIndex;
    public char cOwn;
    public char cIndex;
    public string sName;
    /// <summary>
    /// 麻将数量
    /// </summary>
    public int ues = 1;

    /// <summary>
    /// Copies name, type, index, owner and display name from the source tile and resets ues to 1,
    /// the value the scorer reads as not yet grouped.
    /// </summary>
    public static Majiangrobot Majiangrobottrans(MahjongData mjdata)
    {
        return new Majiangrobot()
        {
            ucName = mjdata.ucName,
            sType = mjdata.sType,
            ucIndex = mjdata.ucIndex,
            cOwn = mjdata.cOwn,
            sName = mjdata.sName,
            ues = 1,
        };
           
    }
}
/// <summary>
///  机器人出牌
/// </summary>
public class CardOutRobot
{
    private string zhuapai = string.Empty;
    public static bool bIsRobot = false;
        private static List<MahjongData> shoupais = new List<MahjongData>();
        /// <summary>
        /// Decides whether the drawn tile zhupai, a key into MjManager.g_mahjongDatas, is worth
        /// keeping. A hand tile with the same name and type makes a pair; otherwise a sequence is
        /// tested. If neither holds, zhupai itself is returned as the discard; if the tile is kept,
        /// it is first appended to the caller's shoupais list.
        /// </summary>
        public static string CardOut_robot(List<MahjongData> shoupais, int zhupai)
        {
            MahjongData zhupais = (MahjongData)MjManager.g_mahjongDatas[zhupai];
            bool isRemoveMahjongData = false;
            bool isPong = false;
            foreach (MahjongData mahjongData in shoupais)
            {
                // Returns on a matching index even when an equal-name tile appeared earlier,
                // because the loop goes on past a name match.
                if (mahjongData.ucIndex == zhupais.ucIndex)
                {
                    // The drawn tile is already in the hand, so the hand is scored as it is
                    // without adding the tile again.
                    return CardOut_robot(shoupais);
                }

                if (mahjongData.ucName == zhupais.ucName && mahjongData.sType == zhupais.sType)
                {
                    isRemoveMahjongData = true;
                }
            }
            // The sequence test runs only when no pair was found.
            if (!isRemoveMahjongData)
            {
                bool isEat1 = false;
                bool isEat2 = false;

                //判断是否能够吃
                if (int.Parse(zhupais.ucName.ToString()) < 10)
                {
                    // Names below 10 are numbered suit tiles: a 1 needs a 2 and a 3, a 9 needs a 7
                    // and an 8, and any other n needs n-1 (isEat1) and n+1 (isEat2) of the same
                    // type. Example: a drawn 5 with a 4 and a 6 of its type sets both flags, while
                    // a 4 and a 3 set only isEat1.
                    foreach (MahjongData mahjongData in shoupais)
                    {
                        if (mahjongData.sType == zhupais.sType)
                        {
                            switch (zhupais.ucName.ToString())
                            {
                                case "1":
                                    if (mahjongData.ucName.ToString().Equals("2"))
                                        isEat1 = true;
                                    if (mahjongData.ucName.ToString().Equals("3"))
                                        isEat2 = true;
                                    break;
                                case "9":
                                    if (mahjongData.ucName.ToString().Equals("7"))
                                        isEat1 = true;
                                    if (mahjongData.ucName.ToString().Equals("8"))
                                        isEat2 = true;
                                    break;
                                default:
                                    if (int.Parse(mahjongData.ucName.ToString()) == (int.Parse(zhupais.ucName.ToString()) - 1))
                                        isEat1 = true;
                                    if (int.Parse(zhupais.ucName.ToString()) == (int.Parse(mahjongData.ucName.ToString()) - 1))
                                        isEat2 = true;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Names of 10 and above: two hand tiles of the drawn tile's type, with names
                    // different from it and from each other, set both flags. The first such tile
                    // is kept in mahjongData1 so that a second copy of it is not counted as the
                    // other partner.
                    MahjongData mahjongData1 = new MahjongData();
                    foreach (MahjongData mahjongData in shoupais)
                    {
                        if (zhupais.sType == mahjongData.sType && zhupais.ucName != mahjongData.ucName && mahjongData.ucName != mahjongData1.ucName)
                        {
                            if (!isEat1)
                            {
                                isEat1 = true;
                                mahjongData1 = mahjongData;
                            }
                            else
                            {
                                isEat2 = true;
                            }
                        }
                    }
                }

                // Both partners are needed; one neighbour alone does not keep the tile.
                if (isEat1 && isEat2)
                    isPong = true;
            }

            // Neither a pair nor a sequence: the drawn tile is the discard and the hand is not
            // scored.
            if (!isRemoveMahjongData && !isPong)
                return zhupai.ToString();

            zhupais = (MahjongData)MjManager.g_mahjongDatas[zhupai];
            // This changes the caller's list, so the drawn tile stays in it after the call
            // returns.
            shoupais.Add(zhupais);
            return CardOut_robot(shoupais);
        }

        /// <summary>
        /// Scores the hand and picks the discard. In the copies, ues ends at 2 for a pair and at 3
        /// or more for a tile in a triplet or sequence; untouched tiles keep 1. An empty hand, or
        /// one where every tile has ues 3 or more, yields an empty string, which callers must
        /// handle.
        /// </summary>
        public static string CardOut_robot(List<MahjongData> shoupais)
        {
            #region  机器人卡牌转换
            List<Majiangrobot> shoupaisData = new List<Majiangrobot>();

            foreach (MahjongData mahjongData in shoupais)
            {
                Majiangrobot majiangrobot = Majiangrobot.Majiangrobottrans(mahjongData);

                 shoupaisData.Add(majiangrobot);
            }
            #endregion
            // 筛选出  碰
            for (int i = 0; i < shoupaisData.Count; i++)
            {
                // Triplet and pair pass. Each later tile with the same name and type but another
                // ucIndex raises both counters, and a third match after it raises them again and
                // marks itself 3. Example with three equal tiles A, B, C: j=B takes A and B to 2,
                // k=C makes A 3, B 3 and C 3, then j=C takes A and C to 4. A lone pair ends at 2
                // and 2.
                Majiangrobot mj = shoupaisData[i];
                // A tile already counted in a triplet does not start another search.
                if (mj.ues >= 3)
                {
                    continue;
                }
                for (int j = i + 1; j < shoupaisData.Count; j++)
                {
                    if (mj.ucIndex.Equals(shoupaisData[j].ucIndex))
                        continue;
                    if (mj.ucName == shoupaisData[j].ucName && mj.sType == shoupaisData[j].sType)
                    {
                        mj.ues++;
                        shoupaisData[j].ues++;
                        for (int k = j + 1; k < shoupaisData.Count;k++ )
                        {
                            if (mj.ucIndex.Equals(shoupaisData[k].ucIndex) || shoupaisData[k].ucIndex.Equals(shoupaisData[j].ucIndex))
                                continue;
                            if (shoupaisData[k].ucName == mj.ucName && shoupaisData[k].sType == mj.sType)
                            {
                                mj.ues++;
                                shoupaisData[j].ues++;
                                shoupaisData[k].ues = 3;
                            }
                        }
                    }
                }
            }
            // 筛选出可以吃的牌
            //筛选出  吃
            for (int i = 0; i < shoupaisData.Count; i++)
            {
                // Sequence pass. Only tiles with ues above 2 are left out, so a paired tile may
                // still be taken into a sequence but a triplet tile may not. A sequence that is
                // found marks all three of its tiles 3.
                if (shoupaisData[i].ues > 2)
                    continue;
                if (int.Parse(shoupaisData[i].ucName.ToString()) < 10)
                {
                    switch (shoupaisData[i].ucName.ToString())
                    {
                        case "1":
                            // A 1 forms a sequence only with a 2 and then a 3 of the same type.
                            // Only the first eligible 2 is tried, because the break after the
                            // inner search leaves the j loop whether or not a 3 was found.
                            for (int j = 0; j < shoupaisData.Count; j++)
                            {
                                if (shoupaisData[j].ues > 2)
                                    continue;
                                if (shoupaisData[j].ucIndex == shoupaisData[i].ucIndex || shoupaisData[j].sType != shoupaisData[i].sType)
                                    continue;
                                if (shoupaisData[j].ucName.ToString().Equals("2"))
                                {
                                    for (int k = 0; k < shoupaisData.Count; k++)
                                    {
                                        if (shoupaisData[k].ues > 2)
                                            continue;
                                        if (shoupaisData[k].ucIndex == shoupaisData[i].ucIndex || shoupaisData[k].ucIndex == shoupaisData[j].ucIndex || shoupaisData[k].sType != shoupaisData[i].sType)
                                            continue;
                                        if (shoupaisData[k].ucName.ToString().Equals("3"))
                                        {
                                            shoupaisData[i].ues = 3;
                                            shoupaisData[j].ues = 3;
                                            shoupaisData[k].ues = 3;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                            break;
                        case "9":
                            // Mirror of the 1 case: a 9 needs an 8 and then a 7.
                            for (int j = 0; j < shoupaisData.Count; j++)
                            {
                                if (shoupaisData[j].ues > 2)
                                    continue;
                                if (shoupaisData[j].ucIndex == shoupaisData[i].ucIndex || shoupaisData[j].sType != shoupaisData[i].sType)
                                    continue;
                                if (shoupaisData[j].ucName.ToString().Equals("8"))
                                {
                                    for (int k = 0; k < shoupaisData.Count; k++)
                                    {
                                        if (shoupaisData[k].ues > 2)
                                            continue;
                                        if (shoupaisData[k].ucIndex == shoupaisData[i].ucIndex || shoupaisData[k].ucIndex == shoupaisData[j].ucIndex || shoupaisData[k].sType != shoupaisData[i].sType)
                                            continue;
                                        if (shoupaisData[k].ucName.ToString().Equals("7"))
                                        {
                                            shoupaisData[i].ues = 3;
                                            shoupaisData[j].ues = 3;
                                            shoupaisData[k].ues = 3;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                            break;
                        default:
                            // Any other suit tile is taken as the middle of a sequence: j must be
                            // one lower and k one higher, for example i=5, j=4, k=6. End tiles
                            // such as the 3 in 3-4-5 are marked when the middle tile comes up as
                            // i. Only the first one-lower tile is tried.
                            for (int j = 0; j < shoupaisData.Count; j++)
                            {
                                if (shoupaisData[j].ues > 2)
                                    continue;
                                if (shoupaisData[j].ucIndex == shoupaisData[i].ucIndex || shoupaisData[j].sType != shoupaisData[i].sType)
                                    continue;
                                if ((int.Parse(shoupaisData[i].ucName.ToString()) - int.Parse(shoupaisData[j].ucName.ToString())) == 1)
                                {
                                    for (int k = 0; k < shoupaisData.Count; k++)
                                    {
                                        if (shoupaisData[k].ues > 2)
                                            continue;
                                        if (shoupaisData[k].ucIndex == shoupaisData[i].ucIndex || shoupaisData[k].ucIndex == shoupaisData[j].ucIndex || shoupaisData[k].sType != shoupaisData[i].sType)
                                            continue;
                                        if ((int.Parse(shoupaisData[k].ucName.ToString()) - int.Parse(shoupaisData[i].ucName.ToString())) == 1)
                                        {
                                            shoupaisData[i].ues = 3;
                                            shoupaisData[j].ues = 3;
                                            shoupaisData[k].ues = 3;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // Names of 10 and above: three tiles of one type with three different names
                    // form a group. j and k are told apart from i by name rather than by ucIndex,
                    // and only the first matching j is tried.
                    for (int j = 0; j < shoupaisData.Count; j++)
                    {
                        if (shoupaisData[j].ues > 2)
                            continue;
                        if (shoupaisData[j].sType == shoupaisData[i].sType && shoupaisData[j].ucName != shoupaisData[i].ucName)
                        {
                            for (int k = 0; k < shoupaisData.Count; k++)
                            {
                                if (shoupaisData[k].ues > 2)
                                    continue;
                                if (shoupaisData[k].sType == shoupaisData[j].sType && shoupaisData[k].ucName != shoupaisData[j].ucName && shoupaisData[k].ucName != shoupaisData[i].ucName)
                                {
                                    shoupaisData[i].ues = 3;
                                    shoupaisData[j].ues = 3;
                                    shoupaisData[k].ues = 3;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // Takes the last tile in list order whose ues is still 1, that is, the last one in no
            // group; the list position decides, not the size of the index.
            string strIndex = string.Empty;
            for (int i = 0; i < shoupaisData.Count; i++)
            {
                if (shoupaisData[i].ues == 1)
                {
                    strIndex = shoupaisData[i].ucIndex.ToString();
                }
            }
            // With no single tile left, the fallback is the last tile that is only in a pair. If
            // there is none either, the empty string is returned.
            if (string.IsNullOrEmpty(strIndex))
            {
                for (int i = 0; i < shoupaisData.Count; i++)
                {
                    if (shoupaisData[i].ues == 2)
                    {
                        strIndex = shoupaisData[i].ucIndex.ToString();
                    }
                }
            }
            return strIndex;
        }
}
