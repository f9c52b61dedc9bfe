/*
 * Builds the 136-entry tile table that the other members index by card number, and tracks which
 * tiles the server has marked as picks. initMahjong must run first: it appends the tiles in a
 * fixed order, then gives each one a display name, a sprite and two sound paths. The static
 * InitPick, UpdatePick and UpdateBackPick methods turn card numbers, some read straight from an
 * UnSerialize stream, into references into that table. IsPickCard compares a tile with the first
 * two picks by face, and the current room type decides whether a match counts.
 */
using UnityEngine;
using System.Collections;

public class MjManager
{
    /// <summary>
    /// Indexed by card number 0..135. Each entry's position equals its ucIndex, so each face takes
    /// four consecutive slots, one per copy.
    /// </summary>
    public static ArrayList g_mahjongDatas = new ArrayList();

    /// <summary>
    /// IsPickCard matches against the faces of these two picks; null means no pick is set.
    /// </summary>
    public static MahjongData m_PickCard1 = null;
    public static MahjongData m_PickCard2 = null;

    public static MahjongData m_PickDownCard1 = null;
    public static MahjongData m_PickDownCard2 = null;

    public static MahjongData m_PickLeftCard1 = null;
    public static MahjongData m_PickLeftCard2 = null;
    public static MahjongData m_PickRightCard1 = null;
    public static MahjongData m_PickRightCard2 = null;

    public static MahjongData m_PickDownCard3 = null;
    public static MahjongData m_PickDownCard4 = null;
    public static MahjongData m_PickDownCard5 = null;
    public static MahjongData m_PickDownCard6 = null;
    public static MahjongData m_PickDownCard7 = null;
    public static MahjongData m_PickDownCard8 = null;

    /// <summary>
    /// Set only by play type 1 with a nonzero flag, or by UpdateBackPickCard; otherwise null.
    /// </summary>
    public static MahjongData m_BackPick1 = null;
    public static MahjongData m_BackPick2 = null;

    /// <summary>
    /// bIsGreen only selects the sprite folder; the tile data is the same either way. Entries are
    /// appended, so the list must be empty beforehand for card numbers to line up with positions.
    /// </summary>
    public void initMahjong(bool 	bIsGreen) {
	    // Running counter that becomes ucIndex, keeping it equal to the list position; it ends at
	    // 136.
	    char cNextIndex = '\0';
	    // Three suits (sType 0-2), ranks 1-9, four copies each: 108 tiles with ucIndex 0..107. For
	    // example, sType 1, rank 2, copy 1 gets 36 + 4 + 1 = 41.
	    for (int k = 0; k < 3; k++)
	    {
		    for (int v = 0; v < 9; v++)
		    {
				int index = v + 1;
			    for (int i = 0; i < 4; i++)
			    {
				    MahjongData pData = new MahjongData();
				    pData.cOwn = '\0';
				    pData.sType = (short)k;
				    pData.ucIndex = (byte)cNextIndex++;
				    pData.ucName = (byte)index;
				    pData.cIndex = (char)i;
				    g_mahjongDatas.Add(pData);
			    }
		    }
	    }
	    // sType 3 faces are named 10..13 and get ucIndex 108..123.
	    for (int k = 10; k <= 13; k++)
	    {
		    for (int v = 0; v < 4; v++)
		    {
			    MahjongData pData = new MahjongData();
			    pData.cOwn = '\0';
			    pData.sType = 3;
			    pData.ucIndex = (byte)cNextIndex++;
			    pData.ucName = (byte)k;
			    pData.cIndex = (char)v;
			    g_mahjongDatas.Add(pData);
		    }
	    }
	    // sType 4 faces are named 14..16 and get ucIndex 124..135, making 34 faces in all.
	    for (int k = 14; k <= 16; k++)
	    {
		    for (int v = 0; v < 4; v++)
		    {
			    MahjongData pData = new MahjongData();
			    pData.cOwn = '\0';
			    pData.sType = 4;
			    pData.ucIndex = (byte)cNextIndex++;
			    pData.ucName = (byte)k;
			    pData.cIndex = (char)v;
			    g_mahjongDatas.Add(pData);
		    }
	    }

	    // One name per face, in the same order the faces were appended, so the face number ucIndex
	    // >> 2 indexes it directly.
	    string[] szName = {
		    "1条", "2条", "3条", "4条", "5条", "6条", "7条", "8条", "9条",
		    "1万", "2万", "3万", "4万", "5万", "6万", "7万", "8万", "9万",
		    "1筒", "2筒", "3筒", "4筒", "5筒", "6筒", "7筒", "8筒", "9筒",
		    "东", "南", "西", "北", "中", "发", "白"
	    };

        System.Collections.ArrayList pDataArray = new System.Collections.ArrayList();
        // Asset and sound paths use the face number plus one (1..34). Per-face data is loaded once
        // here and shared by all four copies.
        for (int j = 0; j < 34; j++)
        {
		    int index = j + 1;
		    Data pData = new Data();
            if (bIsGreen)
            {
                pData.pImage = (Sprite)Resources.Load("CardsGreen/" + index.ToString(), typeof(Sprite));
            }
            else
            {
                pData.pImage = (Sprite)Resources.Load("Cards/" + index.ToString(), typeof(Sprite));
            }
            pData.male = "Sound/Male/" + index.ToString();
            pData.Female = "Sound/Female/" + index.ToString();
		    pDataArray.Add(pData);
	    }

        for (int m = 0; m < 136; m++)
        {
            MahjongData mj = (MahjongData)g_mahjongDatas[m];
		    // Shifting right by two drops the copy number. For example, ucIndex 41 gives face 10,
		    // so szName[10] and resource number 11.
		    int iIndex = mj.ucIndex >> 2;
		    mj.sName = szName[iIndex];
            Data pData = (Data)pDataArray[iIndex];
		    mj.pImage = pData.pImage;
		    mj.male = pData.male;
            mj.Female = pData.Female;
	    }
    }
  
    //获取和某张牌相同的牌
    private bool getSameCard(byte ucIndex, ArrayList ret)
    {
	    // Cards above 135 return false and add nothing to ret.
	    if (ucIndex < 0 || ucIndex > 135) {
		    return false;
	    }

	    MahjongData data = (MahjongData)g_mahjongDatas[ucIndex];
	    // Subtracting the copy number gives the first copy of the face. For example, card 41 with
	    // cIndex 1 starts at 40, so 40..43 are added.
	    int start = ucIndex - data.cIndex;
	    for (int i = start; i < start + 4; i++) {
		    ret.Add(g_mahjongDatas[i]);
	    }
	    return true;
    }

    /// <summary>
    /// Assumes initMahjong has filled the table. Each branch reads its fields from ar in a fixed
    /// order, so those reads must match the stream layout for that play type.
    /// </summary>
    public static void InitPickDownCards(int iGamePlayType, UnSerialize ar, int  iPickCard1, int iPickCard2, int iPickCard3, int iPickCard4)
    {
	    m_PickCard1 = (MahjongData)g_mahjongDatas[iPickCard1];
	    m_PickCard2 = (MahjongData)g_mahjongDatas[iPickCard2];
        // A third card above 135 means there are no down picks. Only the first two picks are set,
        // the play type is not stored, and nothing is read from ar.
        if (iPickCard3 > 135)
        {
            return;
        }
        m_PickDownCard1 = (MahjongData)g_mahjongDatas[iPickCard3];
        m_PickDownCard2 = (MahjongData)g_mahjongDatas[iPickCard4];

	    GlobalVariable.s_iGamePlayType = iGamePlayType;
	    switch (iGamePlayType)
	    { 
	    // Reads an int flag. Only when it is nonzero are two byte-sized card numbers read for the
	    // back picks; otherwise both stay null.
	    case 1:
			int iHaveBack = ar.getInt();
			m_BackPick1 = null;
			m_BackPick2 = null;
			if (iHaveBack != 0)
			{
				int iPickBack1 = ar.getUChar();
				int iPickBack2 = ar.getUChar(); 
				m_BackPick1 = (MahjongData)g_mahjongDatas[iPickBack1];
				m_BackPick2 = (MahjongData)g_mahjongDatas[iPickBack2];
			}
		    break;
	    // Reads a count and four card numbers. Two more are read only when the count is 6;
	    // otherwise picks 7 and 8 are cleared.
	    case 2:
		    {
				int iAllCount = ar.getInt();
				int pick3count1 = ar.getUChar();
				int pick3count2 = ar.getUChar();
 				m_PickDownCard3 = (MahjongData)g_mahjongDatas[pick3count1];
				m_PickDownCard4 = (MahjongData)g_mahjongDatas[pick3count2];
				int pick5count1 = ar.getUChar();
				int pick5count2 = ar.getUChar();
				m_PickDownCard5 = (MahjongData)g_mahjongDatas[pick5count1];
				m_PickDownCard6 = (MahjongData)g_mahjongDatas[pick5count2];
				m_PickDownCard7 = null;
				m_PickDownCard8 = null;
				if (6 == iAllCount)
				{
					int pick7count1 = ar.getUChar();
					int pick7count2 = ar.getUChar();
					m_PickDownCard7 = (MahjongData)g_mahjongDatas[pick7count1];
					m_PickDownCard8 = (MahjongData)g_mahjongDatas[pick7count2];
				}
		    }
		    break;
	    // Reads four card numbers: the left pair, then the right pair. Other play types read
	    // nothing more.
	    case 4:
		    {
			    int iLeftPick1 = ar.getUChar();
			    int iLeftPick2 = ar.getUChar();
			    m_PickLeftCard1 = (MahjongData)g_mahjongDatas[iLeftPick1];
			    m_PickLeftCard2 = (MahjongData)g_mahjongDatas[iLeftPick2];
			    int iRightPick1 = ar.getUChar();
			    int iRightPick2 = ar.getUChar();
			    m_PickRightCard1 = (MahjongData)g_mahjongDatas[iRightPick1];
			    m_PickRightCard2 = (MahjongData)g_mahjongDatas[iRightPick2];
		    }
		    break;
	    default:
		    break;
	    }
    }

    /// <summary>
    /// Records the room type and play type that IsPickCard later checks. A negative card number
    /// sets the matching pick to null.
    /// </summary>
    public static void InitPickUpDownCardsEx(int iGameType, int iPlayType, int iUpPick1, int iUpPick2, int iDownPick1, int iDownPick2)
    {
	    GlobalVariable.s_iCreateRoomType = iGameType;
	    GlobalVariable.s_iCreateRoomPlayType = iPlayType;
	    m_PickCard1 = iUpPick1 < 0 ? null : (MahjongData)g_mahjongDatas[iUpPick1];
	    m_PickCard2 = iUpPick2 < 0 ? null : (MahjongData)g_mahjongDatas[iUpPick2];
	    m_PickDownCard1 = iDownPick1 < 0 ? null : (MahjongData)g_mahjongDatas[iDownPick1];
	    m_PickDownCard2 = iDownPick2 < 0 ? null : (MahjongData)g_mahjongDatas[iDownPick2];
    }

    public static void UpdatePickCard(int iPick1, int iPick2) {
		m_PickCard1 = (MahjongData)g_mahjongDatas[iPick1];
		m_PickCard2 = (MahjongData)g_mahjongDatas[iPick2];
	}

    /// <summary>
    /// Sets the back picks, then passes the rest of ar to TurnJing.parseBackPick, which continues
    /// reading from the caller's stream.
    /// </summary>
    public static void UpdateBackPickCard(int iPickCard1, int iPickCard2, UnSerialize ar)
    {
	    m_BackPick1 = (MahjongData)g_mahjongDatas[iPickCard1];
	    m_BackPick2 = (MahjongData)g_mahjongDatas[iPickCard2];

	    TurnJing.parseBackPick(ar);
    }

    public static bool IsPickCard(int iCardIndex)
    { 
	    // If either pick is unset, no card counts as a pick.
	    if(null == m_PickCard1 || null == m_PickCard2)
	    {
		    return false;
	    }
	    MahjongData data = (MahjongData)g_mahjongDatas[iCardIndex];
	    // Only ucName and sType are compared, so any of the four copies of a picked face matches.
	    if ((data.ucName == m_PickCard1.ucName && data.sType == m_PickCard1.sType)
		    || (data.ucName == m_PickCard2.ucName && data.sType == m_PickCard2.sType))
        {
		    // Uses the room type set by InitPickUpDownCardsEx, not the play type stored by
		    // InitPickDownCards.
		    switch (GlobalVariable.s_iCreateRoomType)
		    {
		    case (int)GameType.kJXNCGame:
		    case (int)GameType.kJXGZGame:
                return true;
		    case (int)GameType.kJXNCDGGame:
		    case (int)GameType.kJXGZDGGame:
            case (int)GameType.kSCDPGame:
            case (int)GameType.kZZGame:
			    {
				    return false;
			    }
            // For this room type only the second pick counts, and only under play type 1 or 2. A
            // match on the first pick alone returns false.
            case (int)GameType.kGDGame:
                if (GlobalVariable.s_iCreateRoomPlayType == 1 || GlobalVariable.s_iCreateRoomPlayType == 2)
                {
				    if (data.ucName == m_PickCard2.ucName && data.sType == m_PickCard2.sType)
				    {
					    return true;
				    }
			    }
                return false;
		    // Room types not listed treat a match on either pick as a pick.
		    default:
                return true;
		    }
	    }
	    return false;
    }
}
