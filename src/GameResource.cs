/*
 * Maps integer game-type codes to resource path strings for two uses: the image shown when
 * creating a room and the image shown on the single-round result screen. The constructor fills
 * both dictionaries once, and afterwards the two getters only read them by indexing the dictionary
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResource
{
    /// <summary>
    /// Keyed by the int value of a GameType member, and each value is a path string with no file
    /// extension, such as "image/zzmj".
    /// </summary>
    Dictionary<int, string> m_mapGameTypePNG = new Dictionary<int, string>();
    /// <summary>
    /// Has the same keys as m_mapGameTypePNG, and GAME_NINGCHENG_MAHJONGS and GAME_GUIZHOU_MAHJONGS
    /// both resolve to "SingleResult/ncdg" here.
    /// </summary>
    Dictionary<int, string> m_mapGameTypeSingleWinPNG = new Dictionary<int, string>();
    public GameResource()
    {
        m_mapGameTypePNG[(int)GameType.GAME_NINGCHENG_MAHJONG] = "image/nccgmj";
        m_mapGameTypePNG[(int)GameType.GAME_GUIZHOU_MAHJONG] = "image/gzcgmj";
        m_mapGameTypePNG[(int)GameType.GAME_NINGCHENG_MAHJONGS] = "image/ncdgmj";
        m_mapGameTypePNG[(int)GameType.GAME_GUIZHOU_MAHJONGS] = "image/gzdgmj";
        m_mapGameTypePNG[(int)GameType.GAME_MAHJONG_ZHUANZHUAN] = "image/zzmj";
        m_mapGameTypePNG[(int)GameType.GAME_GUIZHOU_HZMAHJONGS] = "image/hzmj";
        m_mapGameTypePNG[(int)GameType.GAME_GUIZHOUHUAIREN_MAHJONG] = "image/tuidaohu";
        m_mapGameTypePNG[(int)GameType.GAME_NINGDU_MAHJONG] = "image/ningdu";
        m_mapGameTypePNG[(int)GameType.GAME_JIANYANG_MAHJONG] = "image/desktop_jian";
        m_mapGameTypePNG[(int)GameType.GAME_XINGREN_MAHJONGS] = "image/desktop_xingan";
        m_mapGameTypePNG[(int)GameType.GAME_CHENGDU_BAIJI] = "image/desktop_scbj";
        m_mapGameTypePNG[(int)GameType.GAME_CHENGDU_DAPAI] = "image/desktop_scdp";
        m_mapGameTypePNG[(int)GameType.GAME_CHENGDU_CAIGUI] = "image/desktop_sccg";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_NINGCHENG_MAHJONG] = "SingleResult/nccg";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_GUIZHOU_MAHJONG] = "SingleResult/gzcg";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_NINGCHENG_MAHJONGS] = "SingleResult/ncdg";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_GUIZHOU_MAHJONGS] = "SingleResult/ncdg";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_MAHJONG_ZHUANZHUAN] = "SingleResult/zz";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_GUIZHOU_HZMAHJONGS] = "SingleResult/zzh";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_GUIZHOUHUAIREN_MAHJONG] = "SingleResult/gdtdh";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_NINGDU_MAHJONG] = "SingleResult/ningdumj";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_JIANYANG_MAHJONG] = "SingleResult/jisuan_jian";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_XINGREN_MAHJONGS] = "SingleResult/jiesuan_xingan";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_CHENGDU_BAIJI] = "SingleResult/jiesuan_scbj";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_CHENGDU_DAPAI] = "SingleResult/jiesuan_scdp";
        m_mapGameTypeSingleWinPNG[(int)GameType.GAME_CHENGDU_CAIGUI] = "SingleResult/jiesuan_sccg";
    }
	/// <summary>
	/// Uses the dictionary indexer, so a code not registered in the constructor throws
	/// KeyNotFoundException rather than returning null, and callers must pass one of the GameType
	/// values set above.
	/// </summary>
	public string GetCreateRoomType(int iGameType)
    {
        return m_mapGameTypePNG[iGameType];
    }
    /// <summary>
    /// Follows the same lookup rule as GetCreateRoomType, so an unmapped code throws
    /// KeyNotFoundException.
    /// </summary>
    public string GetCreateRoomTypeSingleWin(int iGameType)
    {
        return m_mapGameTypeSingleWinPNG[iGameType];
    }
}
