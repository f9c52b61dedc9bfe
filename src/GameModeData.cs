/*
 * Plain data holders for the settings panel: sprite paths for toggles, plus the round, play,
 * option and required models that CreateRoomView fills from GameTypeData and lays out.
 * GameModeData groups these models together with their counts. The counts are set separately from
 * the lists, and the builders loop over the counts, so any code that changes a list must keep its
 * count in step. Single-select and multi-select toggles use the same sprite paths, so the two
 * kinds look alike.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.Events;

/// <summary>切换Togel上的显示信息</summary>
internal class ToggleFilename
{
    /// <summary>单选背景 </summary>
    public static string sFilenameBgSingle = "common/chk";
    /// <summary>单选标志文件名称 </summary>
    public static string sFilenameMarkSingle = "common/chkgou";
    /// <summary>多选背景 </summary>
    public static string sFilenameBgMulti = "common/chk";
    /// <summary>多选标志文件名称 </summary>
    public static string sFilenameMarkMulti = "common/chkgou";
}

/// <summary>界面上的局数</summary>
internal class GameModeRound
{
    /// <summary>是否选中</summary>
    public bool bSel = false;
    /// <summary>文字</summary>
    public string sName = "局数";
}

/// <summary>玩法组的数据</summary>
internal class GameModePlayGroup
{
    /// <summary>最后一组的所有数量</summary>
    public int iLastGroupAllNumber;
    /// <summary>组内选项数</summary>
    public int iItemNumber;
    /// <summary>是否单选</summary>
    public bool bIsSingleSel = true;
    /// <summary>
    /// Items of the group in display order. CreateRoomView gives iItemNumber the same count.
    /// </summary>
    public List<GameModePlay> listOption = new List<GameModePlay>();
}

/// <summary>玩法选项数据</summary>
internal class GameModePlay
{
    /// <summary>
    /// Initial state of the toggle, taken from the decoded or saved selection.
    /// </summary>
    public bool bIsOn;
    /// <summary>文字</summary>
    public string sModePlayName = "玩法";
}

/// <summary>可选选项组的数据</summary>
internal class GameModeOptionGroup
{
    /// <summary>最后一组的所有数量</summary>
    public int iLastGroupAllNumber;
    /// <summary>组内选项数</summary>
    public int iItemNumber;
    /// <summary>是否单选</summary>
    public bool bIsSingleSel;
    /// <summary>
    /// Options in display order. CreateRoomView appends one per checkbox and sets iItemNumber to
    /// the same count, while iLastGroupAllNumber holds the number of items in all groups before
    /// this one.
    /// </summary>
    public List<GameModeOption> listOption = new List<GameModeOption>();
}

/// <summary>可选选项</summary>
internal class GameModeOption
{
    /// <summary>是否选中</summary>
    public bool bIsOn;
    /// <summary>选项名称</summary>
    public string sModeOptionName = "可选";
}

/// <summary>必选选项的数据</summary>
internal class GameModeHaveTo
{
    /// <summary>文字</summary>
    public string sModeHaveTonName = "必选";
    /// <summary>是否必选,默认为true</summary>
    public bool bIsOn = true;
}


/// <summary>游戏模式的所有数据</summary>
internal class GameModeData
{
    /// <summary>局数所有数量</summary>
    public int iRoundAllNumber = 0;
    /// <summary>玩法组所有数量</summary>
    public int iPlayGroupAllNumber = 0;
    /// <summary>可选组所有数量</summary>
    public int iOptionGroupAllNumber = 0;
    /// <summary>必选组所有数量</summary>
    public int iHaveToAllNumber = 0;
    /// <summary>玩法所有数量</summary>
    public int iAllPlayAllNumber = 0;
    /// <summary>可选组所有数量</summary>
    public int iAllOptionAllNumber = 0;

    /// <summary>局数数据</summary>
    public List<GameModeRound> listRound = new List<GameModeRound>();
    /// <summary>玩法组数据列表</summary>
    public List<GameModePlayGroup> listPlayGroup = new List<GameModePlayGroup>();
    /// <summary>可选组数据列表</summary>
    public List<GameModeOptionGroup> listOptionGroup = new List<GameModeOptionGroup>();
    /// <summary>必选数据列表</summary>
    public List<GameModeHaveTo> listHaveTo = new List<GameModeHaveTo>();
}
