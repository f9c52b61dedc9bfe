/*
 * Builds one game's settings panel at runtime from GameTypeData and tracks what the player picks.
 * AddData copies the data into a GameModeData model. ReSetLayout then sets the column counts, row
 * counts, row height and column widths. After that, initUI creates radio toggles for the rounds
 * and for each play group, checkbox toggles for the options, and section titles, all at positions
 * from countPos. The order matters, because countPos reads iAllNumber and m_fH, which exist only
 * after ReSetLayout. Clicks update m_iSelectRoundIndex, m_listPlay and m_listOption, which
 * CreateRoom reads when it sends the request. Each change is saved to PlayerPrefs under the keys
 * CreateRoom reads on load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using com.msui;

public class CreateRoomView : MonoBehaviour
{
    //文本公布
    Text m_pTextNotice = null;
    //文本框高度
    float m_fTextHeight = 0f;
    //界面的尺寸
    float m_fSizeW = 0.0f;
    /// <summary>
    /// Panel height. ReSetLayout subtracts the notice height from it when a notice is shown.
    /// </summary>
    float m_fSizeH = 0.0f;
    //条目高度
    float m_fH = 100;
    /// <summary>
    /// Model filled by AddData and read by every layout and toggle builder.
    /// </summary>
    GameModeData m_pGameModeData = null;
    //列表内容布局
    GameObject m_pLayout = null;
    //选项组
    MsToggleGroup m_pRoundTouggleGroup = null;
    /// <summary>
    /// Reassigned for each play group, so once building is done it refers to the last group only.
    /// </summary>
    MsToggleGroup m_pPlayTouggleGroup = null;
    //字体
    Font m_pFont = null;
    //列表
    List<MsToggleGroup> m_pOptionTGroups = new List<MsToggleGroup>();
    //列表
    List<MsToggleGroup> m_pHaveToTGroups = new List<MsToggleGroup>();

    /// <summary>
    /// Index into the round list, not a round count. GetRound returns it unchanged.
    /// </summary>
    int m_iSelectRoundIndex = 0;
    List<int> m_listPlay = new List<int>(10);
    /// <summary>
    /// Holds one 1/0 flag per checkbox, in stream order.
    /// </summary>
    List<int> m_listOption = new List<int>(10);

    /// <summary>
    /// Total grid rows across all shown sections. The row height is the panel height divided by
    /// this value.
    /// </summary>
    int iAllNumber = 0;
    int iRoundColumnNumber = 0;
    int iPlayColumnNumber = 0;
    int iOptionColumnNumber = 0;
    int iHaveToColumnNumber = 0;
    float m_fRoundW = 0f;
    float m_fPlayW = 0f;
    float m_fOptionW = 0f;
    float m_fHaveToW = 0f;
    /// <summary>
    /// Rows used by each section. Together they give the starting row of each later section.
    /// </summary>
    int m_iRoundNumber = 0;
    int m_iPlayNumber = 0;
    int m_iOptionNumber = 0;
    int m_iHaveToNumber = 0;
    /// <summary>
    /// Game type set by AddData. countColumn chooses the column count from it.
    /// </summary>
    int m_iGameType = 0;
//初始化
    public void Init()
    {
        // Sizes come from the Panel child's sizeDelta. The notice text's font is reused for every
        // label created later.
        m_fSizeW = transform.Find("Panel").GetComponent<RectTransform>().sizeDelta.x;
        m_fSizeH = transform.Find("Panel").GetComponent<RectTransform>().sizeDelta.y;
        GameObject obj = transform.Find("notice").gameObject;
        m_pTextNotice = obj.GetComponent<Text>();
        m_fTextHeight = m_pTextNotice.GetComponent<RectTransform>().rect.height;
    
        m_pGameModeData = new GameModeData();
        // All toggles and titles are created under this new Layout object, so resizing or moving
        // it affects them all together.
        m_pLayout = new MsUIBase("Layout", transform).GetObject();
        m_pFont = obj.GetComponent<Text>().font;
    }
//点击回调函数
    public void OnClickCallBack(ArrayList listData, bool bIsOn)
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        // Toggles in the required section are built with null data, so clicking them only plays
        // the sound.
        if (listData == null)
        {
            return;
        }

        // listData holds the section type, the group index and the item index, in that order, as
        // built in the Init*Toggle methods.
        int iType = (int)listData[0];
        switch (iType)
        {
            case 0:
                    // Switch-off events for rounds and play items are ignored, so a stored index
                    // changes only when an item is turned on.
                    if (!bIsOn)
                    {
                        return;
                    }

                    m_iSelectRoundIndex = (int)listData[2];
                break;
            case 1:
                    if (!bIsOn)
                    {
                        return;
                    }

                    int iIndex = (int)listData[1];
                    // m_listPlay holds one entry per play group, the chosen item index in that
                    // group. AddData adds exactly one entry per group, so the group index lines up
                    // with the list position.
                    m_listPlay[iIndex] = (int)listData[2];
                break;
            case 2:
                    // The item index is used directly as a position in m_listOption. This works
                    // because AddData puts every checkbox into a single option group.
                    int iOptionIndex = (int)listData[2];
                    m_listOption[iOptionIndex] = bIsOn ? 1 : 0;
                break;
        }

        // Every accepted change saves the whole selection for this game, not just the clicked
        // value.
        SetPlayerPrefs();
    }
//记录选项，保存起来
    void SetPlayerPrefs()
    {
        // The game index comes from the scroll's selection, which equals the position
        // CreateRoom.loadData uses for this view's keys. For example, game 1, option 3 is stored
        // as "kexuan13".
        int index = GameObject.Find("ScrollView").GetComponent<CreateRoomScroll>().getSelectItemIndex();
        PlayerPrefs.SetInt(string.Format("jushu{0}", index.ToString()), m_iSelectRoundIndex);

        for (int i = 0; i < m_listPlay.Count; i++)
        {
            PlayerPrefs.SetInt(string.Format("wanfa{0}{1}", index.ToString(), i.ToString()), m_listPlay[i]);
        }

        for (int i = 0; i < m_listOption.Count; i++)
        {
            PlayerPrefs.SetInt(string.Format("kexuan{0}{1}", index.ToString(), i.ToString()), m_listOption[i]);
        }
    }
//用代码画选项        
    void createToggle(MsToggleGroup pMsToggleGroup,bool bAddGroup,string sToggleName, string sFilenameBg, string sFilenameMark, ArrayList listData, string sText, string sText2,float x, float y, float w, float h, bool bIsOn)
    {
        // Builds a toggle with a background image and a checkmark child, then a label to its
        // right. The toggle is joined to the group object only when bAddGroup is true, so
        // multi-select option toggles are created without it.
        MsToggle pMsToggle = new MsToggle(sToggleName, pMsToggleGroup.GetObject().transform);
        if(bAddGroup)
        pMsToggle.SetToggleGroup(pMsToggleGroup.GetObject());
        pMsToggle.SetPivot(0f, 0.5f);
        pMsToggle.SetIsOn(bIsOn);

        MsImage pImageBg = new MsImage("Background", pMsToggle.GetObject().transform);
        pImageBg.addSpriteFromFile(sFilenameBg);

        MsImage pImageMark = new MsImage("Checkmark", pImageBg.GetObject().transform);
        pImageMark.addSpriteFromFile(sFilenameMark);

        pMsToggle.SetGraphic(pImageBg, pImageMark);
        pMsToggleGroup.AddToggle(pMsToggle);

        float fW = pMsToggle.GetObject().GetComponent<RectTransform>().sizeDelta.x;
        int color = 0;
        if (countColumn(0) == 2)
        {
            color = 1;
        }
       
        MsText pMsText = new MsText("text", pMsToggle.GetObject().transform);
        // Label width is 30 units per character, matching the font size of 30.
        pMsText.CreateText(new Vector3(90f, 30f, 30f), sText, m_pFont, 30);
        pMsText.SetPivot(0f, 0.5f);
        // The label's x is half the box width minus 20.
        pMsText.SetPosX(fW / 2 - 20);
        pMsText.ChangSize(sText.Length*30,h);

        pMsToggle.SetPos(x, y);
        // The toggle's width is the cell width less half the box width. For example, a 280-wide
        // cell with a 60-wide box gives 250.
        pMsToggle.ChangSize(w - fW / 2, h);
        pMsToggle.AddCallBack(OnClickCallBack, listData);
    }
//初始化列表
    void initUI()
    {
        // Rounds, play groups, options and the required section are built in the same row order
        // that ReSetLayout counted. The titles are added last.
        InitRoundToggleGroup();
        InitPlayToggleGroup();
        InitOptionToggleGroup();
        InitHaveToToggleGroup();
        InitText();
    }
//初始化局数选项
    public void InitRoundToggleGroup()
    {
        m_pRoundTouggleGroup = new MsToggleGroup("RoundTouggleGroup", m_pLayout.transform);
        m_pRoundTouggleGroup.SetAllowOff(false);
        for (int i = 0; i < m_pGameModeData.iRoundAllNumber; i++)
        {

            ArrayList list = new ArrayList();
            list.Add(0);
            list.Add(0);
            list.Add(i);

            // Items fill rows from left to right. With 2 columns, round 4 lands in column 0 of row
            // 2.
            int iIndexX = i % iRoundColumnNumber;
            int iIndexY = Mathf.FloorToInt(i / (float)iRoundColumnNumber);

            Vector2 pos = countPos(iIndexX, iIndexY, iRoundColumnNumber, m_fRoundW);
            GameModeRound gameModeRound = m_pGameModeData.listRound[i];
            createToggle(m_pRoundTouggleGroup, true,"toggle", ToggleFilename.sFilenameBgSingle, ToggleFilename.sFilenameMarkSingle, list, gameModeRound.sName, string.Empty, pos.x, pos.y, m_fRoundW, m_fH, gameModeRound.bSel);
        }
    }
    
    void InitPlayToggleGroup()
    {
        // Each play group starts on a new row. iAllIndex counts the rows used by earlier groups,
        // which is ceil(items / columns) in integer form, so a group of 3 items in 2 columns
        // advances it by 2.
        int iAllIndex = 0;
        for (int i = 0; i < m_pGameModeData.iPlayGroupAllNumber; i++)
        {
            GameModePlayGroup pGameModePlayGroup = m_pGameModeData.listPlayGroup[i];
            InitPlayToggle(i, pGameModePlayGroup, iAllIndex);
            iAllIndex += (int)((pGameModePlayGroup.iItemNumber - 1) / (float)iPlayColumnNumber) + 1;
        }
    }

    void InitPlayToggle(int iGroupIndex, GameModePlayGroup pGameModePlayGroup, int iStartIndex)
    {
        m_pPlayTouggleGroup = new MsToggleGroup("PlayTouggleGroup", m_pLayout.transform);
        m_pPlayTouggleGroup.SetAllowOff(false);
        for (int i = 0; i < pGameModePlayGroup.iItemNumber; i++)
        {
            ArrayList list = new ArrayList();
            list.Add(1);
            list.Add(iGroupIndex);
            list.Add(i);


            int iIndexX = i % iPlayColumnNumber;
            // Play rows come after all round rows, so m_iRoundNumber is added to the row index.
            int iIndexY = m_iRoundNumber + iStartIndex + Mathf.FloorToInt(i / (float)iPlayColumnNumber);

            Vector2 pos = countPos(iIndexX, iIndexY, iPlayColumnNumber, m_fPlayW);
            GameModePlay gameModePlay = pGameModePlayGroup.listOption[i];

            createToggle(m_pPlayTouggleGroup, true,"toggle", ToggleFilename.sFilenameBgSingle, ToggleFilename.sFilenameMarkSingle, list, gameModePlay.sModePlayName, string.Empty, pos.x, pos.y, m_fPlayW, m_fH, gameModePlay.bIsOn);
        }
    }
    
    void InitOptionToggleGroup()
    {
        // Unlike play groups, option groups do not start new rows. iAllIndex advances by item
        // count, and positions continue from it.
        int iAllIndex = 0;

        for (int i = 0; i < m_pGameModeData.iOptionGroupAllNumber; i++)
        {
            GameModeOptionGroup pGameModeOptionGroup = m_pGameModeData.listOptionGroup[i];
            InitOptionToggle(i, pGameModeOptionGroup, iAllIndex);
            iAllIndex += pGameModeOptionGroup.iItemNumber;
        }
    }

    void InitOptionToggle(int iGroupIndex, GameModeOptionGroup pGameModeOptionGroup, int iStartIndex)
    {
        MsToggleGroup pMsToggleGroup = new MsToggleGroup("OptionTouggleGroup", m_pLayout.transform);
        pMsToggleGroup.SetAllowOff(true);
        for (int i = 0; i < pGameModeOptionGroup.iItemNumber; i++)
        {
            ArrayList list = new ArrayList();
            list.Add(2);
            list.Add(iGroupIndex);
            list.Add(i);

            // With 2 columns, overall option index 4 sits in column 0 of the third option row.
            int iIndexX = (iStartIndex + i) % iOptionColumnNumber;

            int iIndexY = m_iRoundNumber + m_iPlayNumber +  Mathf.FloorToInt(( iStartIndex + i) / (float)iOptionColumnNumber);

          
            Vector2 pos = countPos(iIndexX, iIndexY, iOptionColumnNumber, m_fOptionW);
            GameModeOption gameModeOption = pGameModeOptionGroup.listOption[i];
        
            // Single-select groups are joined to the group and use the single-select sprites.
            // Multi-select groups stay ungrouped and use the multi-select sprites.
            createToggle(pMsToggleGroup,pGameModeOptionGroup.bIsSingleSel, "toggle", pGameModeOptionGroup.bIsSingleSel ? ToggleFilename.sFilenameBgSingle : ToggleFilename.sFilenameBgMulti,
                pGameModeOptionGroup.bIsSingleSel ? ToggleFilename.sFilenameMarkSingle : ToggleFilename.sFilenameMarkMulti,
                list, gameModeOption.sModeOptionName,string.Empty, pos.x, pos.y, m_fOptionW, m_fH, gameModeOption.bIsOn);
            m_pOptionTGroups.Add(pMsToggleGroup);
        }
    }
    
    void InitHaveToToggleGroup()
    {
        MsToggleGroup pMsToggleGroup = new MsToggleGroup("HaveToTouggleGroup", m_pLayout.transform);
        pMsToggleGroup.SetAllowOff(false);
        // AddData sets iHaveToAllNumber to 0, so on that path this loop creates no toggles.
        for (int i = 0; i < m_pGameModeData.iHaveToAllNumber; i++)
        {
            int iIndexX = i % iHaveToColumnNumber;
            // Required rows follow the round, play and option rows.
            int iIndexY = m_iRoundNumber + m_iPlayNumber + m_iOptionNumber + Mathf.FloorToInt(i / (float)iHaveToColumnNumber);
            
            Vector2 pos = countPos(iIndexX, iIndexY, iHaveToColumnNumber, m_fHaveToW);
            GameModeHaveTo gameModeHaveTo = m_pGameModeData.listHaveTo[i];

            createToggle(pMsToggleGroup, true, "toggle", ToggleFilename.sFilenameBgMulti, ToggleFilename.sFilenameMarkMulti, null, gameModeHaveTo.sModeHaveTonName,string.Empty, pos.x, pos.y, m_fHaveToW, m_fH, true);
            m_pHaveToTGroups.Add(pMsToggleGroup);
        }
    }

    void InitText()
    {
        
        Vector2 roundPos = countPos(0, 0, iRoundColumnNumber, m_fRoundW);
        Vector2 playPos = countPos(0, m_iRoundNumber, iPlayColumnNumber, m_fPlayW);

        // Titles sit 60 units in from the panel's left edge, on the first row of their section.
        float fTitleX = 60 - m_fSizeW / 2;

        MsText pMsText = new MsText("TextRound", m_pLayout.transform);
        pMsText.CreateText(new Vector3(90f, 30f, 30f), "局数", m_pFont, 30);
        pMsText.SetPos(fTitleX, roundPos.y);
        pMsText.SetIsBestFit(false, 30);

        MsText pMsText2 = new MsText("TextPlay", m_pLayout.transform);
        pMsText2.CreateText(new Vector3(90f, 30f, 30f), "玩法", m_pFont, 30);
        pMsText2.SetPos(fTitleX, playPos.y);
        pMsText2.SetIsBestFit(false, 30);
    }

    /// <summary>
    /// number is the section's first row, for example m_iRoundNumber + m_iPlayNumber for the
    /// options.
    /// </summary>
    void initTextOption(int number)
    {
        float fTitleX = 60f - m_fSizeW / 2;
        Vector2 option = countPos(0, number, iOptionColumnNumber, m_fOptionW);
        MsText pMsText1 = new MsText("TextOption", m_pLayout.transform);
        pMsText1.CreateText(new Vector3(90f, 30f, 30f), "可选", m_pFont, 30);
        pMsText1.SetPos(fTitleX, option.y);
        pMsText1.SetIsBestFit(false, 30);
    }

    void initTextHaveTo(int number)
    {
        float fTitleX = 60 - m_fSizeW / 2;
        Vector2 haveTo = countPos(0, number, iHaveToColumnNumber, m_fHaveToW);
        MsText pMsText2 = new MsText("TextHaveTo", m_pLayout.transform);
        pMsText2.CreateText(new Vector3(90f, 30f, 30f), "必选", m_pFont, 30);
        pMsText2.SetPos(fTitleX, haveTo.y);
        pMsText2.SetIsBestFit(false, 30);
    }

    public void ReSetLayout()
    {
        // Column counts are set first, because the row counts computed by the chosen layout method
        // divide by them.
        countAllColumn();

        if (m_pTextNotice.text == string.Empty)
        {
            m_pLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fSizeW, m_fSizeH);
        }
        else
        {
            // A notice shrinks the grid by the notice height and raises it by half that height.
            // For example, a 600-high panel with a 100-high notice gives a 500-high grid moved up
            // by 50.
            m_fSizeH = m_fSizeH - m_fTextHeight;
            m_pLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fSizeW, m_fSizeH);
            m_pLayout.transform.localPosition = new Vector3(m_pLayout.transform.localPosition.x, m_pLayout.transform.localPosition.y + m_fTextHeight / 2, m_pLayout.transform.localPosition.z);
        }

        // The layout variant depends on which of the option and required sections have items. On
        // the AddData path the required section is empty, so only the two-section variant or the
        // option variant runs.
        if (m_pGameModeData.iAllOptionAllNumber == 0 &&
            m_pGameModeData.iHaveToAllNumber == 0)
        {
            reSetLayoutWithTwoItem();
        }
        else if (m_pGameModeData.iAllOptionAllNumber != 0 &&
           m_pGameModeData.iHaveToAllNumber != 0)
        {
            reSetLayoutWithFourItem();
        }
        else if (m_pGameModeData.iAllOptionAllNumber == 0)
        {
            reSetLayoutWithThreeItemOfHaveTo();
        }
        else if (m_pGameModeData.iHaveToAllNumber == 0)
        {
            reSetLayoutWithThreeItemOfOption();
        }
    }
    
    int countColumn(int c)
    {
        // The three listed game types get 3 columns and every other type gets 2. The argument does
        // not affect the result.
        if (m_iGameType == 6815872 || m_iGameType == 6815896 || m_iGameType == 6816012)
        {
            return 3;
        }
        else
        {
            return 2;
        }
    }

    void countAllColumn()
    {
        iRoundColumnNumber = countColumn(m_pGameModeData.iRoundAllNumber);
        iPlayColumnNumber = countColumn(m_pGameModeData.iAllPlayAllNumber);
        iOptionColumnNumber = countColumn(m_pGameModeData.iAllOptionAllNumber);
        iHaveToColumnNumber = countColumn(m_pGameModeData.iHaveToAllNumber);
    }

    void countWH()
    {
        // The 60-unit margin is taken off the width only in 3-column layouts. With a width of 900,
        // 3 columns give (900-60)/3 = 280 each, and 2 columns give 450 each.
        int iUseMargin = 1;
        if (countColumn(0) == 2)
        {
            iUseMargin = 0;
        }
        // The panel height is split evenly over all rows, so 600 over 4 rows gives 150.
        m_fH = m_fSizeH / iAllNumber;
        m_fRoundW = (m_fSizeW-60* iUseMargin) / iRoundColumnNumber;
        m_fPlayW = (m_fSizeW-60*iUseMargin) / iPlayColumnNumber;
        m_fOptionW = (m_fSizeW - 60*iUseMargin) / iOptionColumnNumber;
        m_fHaveToW = (m_fSizeW - 60 * iUseMargin) / iHaveToColumnNumber;
    }

    Vector2 countPos(int iIndexX, int iIndexY, int iColumnNumber, float fColumnW)
    {
        int iX = iIndexX;
        // Row indexes are flipped so that row 0 is the top row, because y grows upward from the
        // panel centre.
        int iY = iAllNumber - 1 - iIndexY;
        // Column spacing always subtracts 60, regardless of the margin used in countWH.
        float fX = iX * ((m_fSizeW-60) / iColumnNumber);
        float fY = iY * m_fH;
        int iLayoutShift = 0;
        if (countColumn(0) == 2)
        {
            iLayoutShift = -60;
        }
        int iColumnShift = 0;
        if (iX == 1 && countColumn(0) == 2)
        {
            iColumnShift = -40;
        }
        // Returns the cell's left x and centre y. Example: width 900, height 600, 4 rows of 150, 2
        // columns, cell at column 1, row 0. Then iY is 3, x = 420 - 450 + 60 - 60 - 40 = -70, and
        // y = 450 - 300 + 75 = 225.
        return new Vector2(fX - m_fSizeW / 2 + 60 + iLayoutShift + iColumnShift, fY - m_fSizeH / 2 + m_fH / 2);
    }

    /// <summary>
    /// Rows per section are ceil(items / columns). Play rows are summed per group because each
    /// group starts a new row, while options are counted as one run. Example: 5 rounds, play groups
    /// of 3 and 2, and 4 options in 2 columns give 3 + 3 + 2 rows.
    /// </summary>
    void reSetLayoutWithFourItem()
    {
        m_iRoundNumber = Mathf.CeilToInt(m_pGameModeData.iRoundAllNumber / (float)iRoundColumnNumber);
        m_iPlayNumber = 0;
        for (int i = 0; i < m_pGameModeData.iPlayGroupAllNumber; i++)
        {
            m_iPlayNumber += Mathf.CeilToInt(m_pGameModeData.listPlayGroup[i].iItemNumber / (float)iPlayColumnNumber);
        }
        m_iOptionNumber = Mathf.CeilToInt(m_pGameModeData.iAllOptionAllNumber / (float)iOptionColumnNumber);
        m_iHaveToNumber = Mathf.CeilToInt(m_pGameModeData.iHaveToAllNumber / (float)iHaveToColumnNumber);

        iAllNumber = m_iRoundNumber + m_iPlayNumber + m_iOptionNumber + m_iHaveToNumber;

        countWH();

        // Titles for the later sections are placed after countWH, because their positions need the
        // row height.
        initTextOption(m_iRoundNumber + m_iPlayNumber);
        initTextHaveTo(m_iRoundNumber + m_iPlayNumber + m_iOptionNumber);
    }

    /// <summary>
    /// Uses the same counts as the four-section layout, but without the required rows.
    /// </summary>
    void reSetLayoutWithThreeItemOfOption()
    {
        m_iRoundNumber = Mathf.CeilToInt(m_pGameModeData.iRoundAllNumber / (float)iRoundColumnNumber);
        m_iPlayNumber = 0;
        for (int i = 0; i < m_pGameModeData.iPlayGroupAllNumber; i++)
        {
            m_iPlayNumber += Mathf.CeilToInt(m_pGameModeData.listPlayGroup[i].iItemNumber / (float)iPlayColumnNumber);
        }
        m_iOptionNumber = Mathf.CeilToInt(m_pGameModeData.iAllOptionAllNumber / (float)iOptionColumnNumber);

        iAllNumber = m_iRoundNumber + m_iPlayNumber + m_iOptionNumber;

        countWH();

        initTextOption(m_iRoundNumber + m_iPlayNumber);
    }

    /// <summary>
    /// Counts rows for the rounds, play groups and required items, and places the required title
    /// right after the play rows.
    /// </summary>
    void reSetLayoutWithThreeItemOfHaveTo()
    {
        m_iRoundNumber = Mathf.CeilToInt(m_pGameModeData.iRoundAllNumber / (float)iRoundColumnNumber);
        m_iPlayNumber = 0;
        for (int i = 0; i < m_pGameModeData.iPlayGroupAllNumber; i++)
        {
            m_iPlayNumber += Mathf.CeilToInt(m_pGameModeData.listPlayGroup[i].iItemNumber / (float)iPlayColumnNumber);
        }

        m_iHaveToNumber = Mathf.CeilToInt(m_pGameModeData.iHaveToAllNumber / (float)iHaveToColumnNumber);

        iAllNumber = m_iRoundNumber + m_iPlayNumber + m_iOptionNumber;

        countWH();

        initTextHaveTo(m_iRoundNumber + m_iPlayNumber);
    }

    /// <summary>
    /// Only rounds and play groups are counted. No extra titles are added, because InitText already
    /// covers these two sections.
    /// </summary>
    void reSetLayoutWithTwoItem()
    {
        m_iRoundNumber = Mathf.CeilToInt(m_pGameModeData.iRoundAllNumber / (float)iRoundColumnNumber);
        m_iPlayNumber = 0;
        for (int i = 0; i < m_pGameModeData.iPlayGroupAllNumber; i++)
        {
            m_iPlayNumber += Mathf.CeilToInt(m_pGameModeData.listPlayGroup[i].iItemNumber / (float)iPlayColumnNumber);
        }

        iAllNumber = m_iRoundNumber + m_iPlayNumber;

        countWH();

    }

    /// <summary>
    /// Init runs first because it reads the panel size and creates the Layout object that
    /// everything below uses.
    /// </summary>
    public void AddData(GameTypeData pGameTypeData)
    {
        m_iGameType = pGameTypeData.iType;
        Init();
        m_pTextNotice.text = pGameTypeData.sNote;

        m_pGameModeData.iRoundAllNumber = pGameTypeData.pRadioBoxRound.Count;
        for (int i = 0; i < m_pGameModeData.iRoundAllNumber; i++)
        {
            GameModeRound pGameModeRound = new GameModeRound();
            pGameModeRound.sName = pGameTypeData.pRadioBoxRound[i].sName;
            pGameModeRound.bSel = pGameTypeData.pRadioBoxRound[i].bSel;
            m_pGameModeData.listRound.Add(pGameModeRound);

            // If several rounds are flagged, the last one wins. If none is flagged, the index
            // stays 0.
            if (pGameModeRound.bSel)
            {
                m_iSelectRoundIndex = i;
            }
        }

        int iLastGroupNumber = 0;
        m_pGameModeData.iPlayGroupAllNumber = pGameTypeData.pRadioBoxGropPlayer.Count;
        for (int i = 0; i < m_pGameModeData.iPlayGroupAllNumber; i++)
        {
            GameModePlayGroup gameModePlayGroup = new GameModePlayGroup();
            gameModePlayGroup.iItemNumber = pGameTypeData.pRadioBoxGropPlayer[i].pRadioBoxItem.Count;
            gameModePlayGroup.bIsSingleSel = true;

            // iLastGroupNumber is a running total of the items in all earlier groups, and it
            // continues into the option group. For example, play groups of 3 and 2 get offsets 0
            // and 3, and the option group gets 5.
            gameModePlayGroup.iLastGroupAllNumber = iLastGroupNumber;
            iLastGroupNumber += gameModePlayGroup.iItemNumber;

            // One entry per play group, item 0 until a selected item is found, so m_listPlay
            // keeps matching the group indexes used in OnClickCallBack.
            m_listPlay.Add(0);
            for (int t = 0; t < gameModePlayGroup.iItemNumber; t++)
            {
                GameModePlay gameModePlay = new GameModePlay();
                gameModePlay.sModePlayName = pGameTypeData.pRadioBoxGropPlayer[i].pRadioBoxItem[t].sName;
                gameModePlay.bIsOn = pGameTypeData.pRadioBoxGropPlayer[i].pRadioBoxItem[t].bSel;
                gameModePlayGroup.listOption.Add(gameModePlay);

                if (pGameTypeData.pRadioBoxGropPlayer[i].pRadioBoxItem[t].bSel)
                {
                    // If several items are flagged as selected, the last one wins.
                    m_listPlay[i] = t;
                }
            }

            m_pGameModeData.listPlayGroup.Add(gameModePlayGroup);
            m_pGameModeData.iAllPlayAllNumber += gameModePlayGroup.iItemNumber;
        }

        // All checkboxes go into one multi-select option group, so option item indexes are also
        // positions in m_listOption.
        m_pGameModeData.iOptionGroupAllNumber = 1;
        for (int i = 0; i < m_pGameModeData.iOptionGroupAllNumber; i++)
        {
            GameModeOptionGroup gameModeOptionGroup = new GameModeOptionGroup();
            gameModeOptionGroup.iItemNumber = pGameTypeData.pCheckBox.Count;
            gameModeOptionGroup.bIsSingleSel = false;

            gameModeOptionGroup.iLastGroupAllNumber = iLastGroupNumber;
            iLastGroupNumber += gameModeOptionGroup.iItemNumber;

            for (int t = 0; t < gameModeOptionGroup.iItemNumber; t++)
            {
                // Flags are appended in checkbox order, giving m_listOption exactly one entry per
                // checkbox.
                m_listOption.Add(pGameTypeData.pCheckBox[t].bSel ? 1 : 0);
                GameModeOption gameModeOption = new GameModeOption();
                gameModeOption.sModeOptionName = pGameTypeData.pCheckBox[t].sName;
                gameModeOption.bIsOn = pGameTypeData.pCheckBox[t].bSel;
                gameModeOptionGroup.listOption.Add(gameModeOption);
            }

            m_pGameModeData.listOptionGroup.Add(gameModeOptionGroup);
            m_pGameModeData.iAllOptionAllNumber += gameModeOptionGroup.iItemNumber;
        }

        m_pGameModeData.iHaveToAllNumber = 0;

        // ReSetLayout must run before initUI, because it fixes the row counts and sizes that the
        // toggle positions depend on.
        ReSetLayout();
        initUI();
    }

    public int GetRound()
    {
        return m_iSelectRoundIndex;
    }

    public List<int> GetPlayArray()
    {
        // Returns the list itself, so later clicks still change what a caller holds.
        return m_listPlay;
    }

    public List<int> GetOptionArray()
    {
        return m_listOption;
    }
}
