/*
 * Holds one share page's content: the text, image names and loaded sprites, plus either the four
 * match scores or the winner's cards and win names, all filled by PageShareMgr.SetData.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class PageShareData
{
    public enum SpecialCardTypeEnum
    {
        None = 0,   // 没有
        Jing = 1,   // 精
        Bao = 2,    // 爆
        Gui = 3,    // 鬼
    };
    public int Id;                  // 编号
    public int SpecialCardCount = 1; // 特殊牌的数量
    public string SloganImageIndex; // 口号图片的编号
    public string BgImageIndex;     // 背景图片的编号
    public string ShareText;        // 分享的本文内容
    public List<KeyValuePair<SingleWinning.CardTypeEnum, int[]>> CardList;    // 牌型
    public List<byte> Cards;
    public int SpecialCardType;     // 特殊牌类型：SpecialCardTypeEnum
    public int[] SpecialCard;   // 特殊牌的值
    public StringBuilder WinType = new StringBuilder();  // 胡牌的方式（字符串表达）
    /// <summary>
    /// Filled only for whole-match shares, with four entries in the order they are read from the
    /// buffer.
    /// </summary>
    public int[] scores = new int[4];

    // 胡牌者信息
    public bool bSelfTouch;             // 是否自摸
    public bool bRobbingBar;            // 是否抢杠
    public int iFireHole;               // 炮胡来源玩家

    public Sprite SloganImage;	        // 口号图片数据
    public Sprite BgImage;		        // 背景图片数据
    public Sprite QRCode;               // 二维码数据
}
