/*
 * Builds the create-room panel. It decodes a cached, serialized game list into GameTypeData
 * entries, clones one settings view per game, fills the left-hand scroll menu, and on confirm
 * sends the chosen game and settings to the network layer. Start either requests the list or
 * decodes the cached copy, depending on whether a copy exists and whether its version matches.
 * Values saved in PlayerPrefs replace the defaults in the list, and CreateRoomView writes the same
 * keys back when the player changes a choice.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;



/// <summary>
/// 创建房间
/// </summary>
public class CreateRoom : BaseObj
{
    /// <summary>
    /// Template that each game's view is cloned from. It is hidden once all the clones exist.
    /// </summary>
    private GameObject pOldCreateRoomView;
    private CreateRoomScroll pCreateRoomScroll;

    /// <summary>
    /// Games are kept in stream order. A game's position here is also its menu item id and the
    /// position of its view in listCreateRoomView, and createRoom relies on that to pair them.
    /// </summary>
    List<GameTypeData> listGameTypeData = new List<GameTypeData>();
    List<GameObject> listCreateRoomView = new List<GameObject>();
    
    void Start()
    {
        Init();

        // When there is no cached list, or the cached list is from another version, a fresh list
        // is requested instead of decoding the stale one.
        if (GlobalVariable.m_sGameList == null || Global.m_iLocalVersion != Global.m_iGameVersion)
        {
            Global.pGlobal.getNetOpt().GetGameList();
        }
        else
        {
            loadData();
        }
    }

    private void Init()
    {
        InitBase(base.gameObject);

        initButton();

        this.pOldCreateRoomView = this.gameObject.transform.Find("crateview/createroomview").gameObject;

        pCreateRoomScroll = this.gameObject.transform.Find("ScrollView").GetComponent<CreateRoomScroll>();
        pCreateRoomScroll.setGameObject(this.gameObject.transform.Find("ScrollView").gameObject);
        pCreateRoomScroll.InitScroll();

        this.gameObject.transform.Find("CeatRoomText").gameObject.SetActive(!GlobalVariable.m_bGuestStatus);

    }

    private void initButton()
    {
        SetClose();

        m_pUIFunc.AddBtnCallBack("CeatRoomBtnCreat", createRoom);
    }

    public void loadData()
    {
        UnSerialize p = new UnSerialize();
        // The read order below defines the stream layout: the game count, then for each game its
        // type, name, round count, default round and round names; the play group count, then for
        // each group its item count, default item and names; the checkbox count, then for each
        // checkbox a default flag and a name; and finally a note. If unpacking fails, nothing is
        // built.
        if (!p.unpackage(GlobalVariable.m_sGameList)) return;
        int iGameNum = p.getUChar();
        for (int iGameIndex = 0; iGameIndex < iGameNum; ++iGameIndex)
        {
            GameTypeData pGameTypeData = new GameTypeData();
            pGameTypeData.iType = p.getInt();
            pGameTypeData.sName = p.getString();
            
            
            int roundNum = p.getUChar();
            int iRoundIndex = p.getUChar();
            for (int i = 0; i < roundNum; i++)
            {
                RadioBox pRadioBox = new RadioBox();
                // A saved round index replaces the default. If the saved index is outside the
                // round list, no round is marked. For example, a saved 1 with three rounds marks
                // only the second round.
                if (PlayerPrefs.HasKey("jushu" + iGameIndex.ToString()))
                {
                    if (PlayerPrefs.GetInt("jushu" + iGameIndex.ToString()) == i)
                    {
                        pRadioBox.bSel = true;
                    }
                }
                else
                {
                    pRadioBox.bSel = iRoundIndex == i ? true : false;
                }
                pRadioBox.sName = p.getString();
                pGameTypeData.pRadioBoxRound.Add(pRadioBox);
            }

            int playGroupCount = p.getUChar();
            for (int i = 0; i < playGroupCount; ++i)
            {
                RadioBoxGroup playGroupData = new RadioBoxGroup();
                int playGroupNum = p.getUChar();
                int iPlayIndex = p.getUChar();
                for (int j = 0; j < playGroupNum; j++)
                {
                    RadioBox playItemData = new RadioBox();
                    // Play keys join the game index and the group index, so game 2, group 1 reads
                    // "wanfa21".
                    if (PlayerPrefs.HasKey("wanfa" + iGameIndex.ToString() + i.ToString()))
                    {
                        if (PlayerPrefs.GetInt("wanfa" + iGameIndex.ToString() + i.ToString()) == j)
                        {
                            playItemData.bSel = true;
                        }
                    }
                    else
                    {
                        playItemData.bSel = iPlayIndex == j ? true : false;
                    }
                    playItemData.sName = p.getString();

                    playGroupData.pRadioBoxItem.Add(playItemData);
                }

                pGameTypeData.pRadioBoxGropPlayer.Add(playGroupData);
            }

            int iCheckboxNum = p.getUChar();
            for (int i = 0; i < iCheckboxNum; ++i)
            {
                CheckBox pCheckBox = new CheckBox();
                // The default comes from the stream. A saved 1 or 0 then overrides it, and any
                // other saved value keeps the default.
                pCheckBox.bSel = p.getUChar() == 1 ? true : false;
                if (PlayerPrefs.HasKey("kexuan" + iGameIndex.ToString() + i.ToString()))
                {
                    if (PlayerPrefs.GetInt("kexuan" + iGameIndex.ToString() + i.ToString()) == 1)
                    {
                        pCheckBox.bSel = true;
                    }
                    if (PlayerPrefs.GetInt("kexuan" + iGameIndex.ToString() + i.ToString()) == 0)
                    {
                        pCheckBox.bSel = false;
                    }
                }
                pCheckBox.sName = p.getString();
                pGameTypeData.pCheckBox.Add(pCheckBox);
            }

            pGameTypeData.sNote = p.getString();
            listGameTypeData.Add(pGameTypeData);
        }

        AddList();
        // Recording the version here makes the next opening decode the cached list instead of
        // requesting it again.
        Global.m_iLocalVersion = Global.m_iGameVersion;
    }


    private void AddList()
    {
        int iCount = listGameTypeData.Count;
        List<IItemData> pItemDataList = new List<IItemData>();

        for (int i = 0; i < iCount; i++)
        {
            GameTypeData pGameTypeData = listGameTypeData[i];

            CreateRoomData pCreateRoomData = new CreateRoomData();
            pCreateRoomData.iType = pGameTypeData.iType;
            pCreateRoomData.sButtonItemText = pGameTypeData.sName;
            pItemDataList.Add(pCreateRoomData);

            createRoomView(i, pGameTypeData);
        }
        pCreateRoomScroll.SetListCreateRV(listCreateRoomView);
        pCreateRoomScroll.updateUI(pItemDataList);
        // GetInt yields 0 when the key is missing. Index 0 is already the scroll's selection, so
        // SetMode changes nothing in that case. A saved value outside the game range is ignored.
        int iMode = PlayerPrefs.GetInt("diqu");
        if (iMode >= 0 && iMode < iCount)
        {
            // The menu item for index iMode is taken as the child one position after it under the
            // object named Content.
            pCreateRoomScroll.SetMode(iMode, GameObject.Find("Content").transform.GetChild(iMode + 1));
        }
        pOldCreateRoomView.SetActive(false);
    }

    private void createRoomView(int iIndex, GameTypeData pGameTypeData)
    {
        // Each clone sits over the template under the same parent, with unit scale. Only the first
        // clone stays visible, which matches the scroll's initial selection.
        GameObject newRoomObj = GameObject.Instantiate(pOldCreateRoomView);
        newRoomObj.name = "CreateRoomView" + iIndex;
        newRoomObj.transform.SetParent(pOldCreateRoomView.transform.parent);
        newRoomObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        newRoomObj.transform.localPosition = pOldCreateRoomView.transform.localPosition;

        newRoomObj.GetComponent<CreateRoomView>().AddData(pGameTypeData);

        listCreateRoomView.Add(newRoomObj);
        newRoomObj.SetActive(0 == iIndex);
    }

     public void createRoom()
     {
        // The game type and the view are looked up by the same selected index, so listGameTypeData
        // and listCreateRoomView must stay in step.
        int iIndex = pCreateRoomScroll.getSelectItemIndex();
        int iType = listGameTypeData[iIndex].iType;
        CreateRoomView pCreateRoomView = listCreateRoomView[iIndex].GetComponent<CreateRoomView>();

        int iRound = pCreateRoomView.GetRound();
        List<int> listGroup = pCreateRoomView.GetPlayArray();
        List<int> listOption = pCreateRoomView.GetOptionArray();
        
        // The round sent is the index of the chosen round entry, narrowed to a byte. The panel is
        // destroyed right after the request is issued.
        Global.pGlobal.getNetOpt().CreateRoom(iType, (byte)iRound, listGroup, listOption);
        GameObject.Destroy(this.gameObject);
    }
}
