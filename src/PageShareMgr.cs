/*
 * Turns a serialized share record into a PageShareData and shows it. SetData parses the fields and
 * a nested buffer, choosing a whole-match scores page when no win codes are sent and a single-win
 * page otherwise. Coroutines on the Global component then chain the loading: LoadAndSet fetches
 * the background and slogan sprites from the pageshare_ab bundle, and DownLoadQRcode gets the QR
 * image from a cached file or the network. ShowUI then instantiates the matching window prefab and
 * calls its RefreshUI. isAllResultShare is set in SetData and read later in ShowUI, so it reflects
 * the latest SetData at the time ShowUI runs.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PageShareMgr {

    private const string QRURL = "http://qrcode.example/load/getQrcode?playerNum=";
    private const string PagePrefabName = "PageShareWindow";
    private const string AllResultPrefabName = "AllResultWindow";

    private GameObject go;
    private bool isAllResultShare= false;
     private bool isSave = false;
    /// <summary>
    /// Initialised when the manager is constructed, so a main camera carrying Global must exist by
    /// then.
    /// </summary>
    private Global global = Camera.main.GetComponent<Global>();

    string UIImageDir = Application.persistentDataPath+"/pageshareimage/";     // 下载图片缓存（PageShare）


    private Dictionary<int,string> WinTypes = new Dictionary<int,string>(); 
    private void AddWinType()
    {
        WinTypes.Add(0,"平胡");
        WinTypes.Add(1,"精钓");
        WinTypes.Add(2,"小七对");
        WinTypes.Add(3,"碰碰胡");
        WinTypes.Add(4,"十三烂");
        WinTypes.Add(5,"七字全");
        WinTypes.Add(6,"德国");
        WinTypes.Add(7,"德中德");
        WinTypes.Add(8,"豪华小七对");
        WinTypes.Add(9,"单钓");
        WinTypes.Add(10,"海底捞");
        WinTypes.Add(11,"抢杠");
        WinTypes.Add(12,"接炮");
        WinTypes.Add(13,"自摸");
        WinTypes.Add(30, "豪华七对");
        WinTypes.Add(31, "双豪华");
        WinTypes.Add(32, "三豪华");
        WinTypes.Add(33, "门清");
        WinTypes.Add(34, "清一色");
        WinTypes.Add(35, "全求人");
        WinTypes.Add(36, "杠开");
        WinTypes.Add(37, "抢杠");
        WinTypes.Add(38, "海底捞月");
        WinTypes.Add(39, "死掐");
        WinTypes.Add(40, "幺");
        WinTypes.Add(41, "幺仁");
        WinTypes.Add(42, "一条龙");
        WinTypes.Add(43, "天胡");
        WinTypes.Add(44, "地胡");
        WinTypes.Add(45, "双爆");
        WinTypes.Add(46, "三爆");
        WinTypes.Add(47, "人胡");
        WinTypes.Add(48, "潇洒");
        WinTypes.Add(49, "四宝");
        WinTypes.Add(50, "无宝");
        WinTypes.Add(51, "混一色");
    }

    public void SetData(UnSerialize ar)
    {        
        // Clearing first keeps a second SetData from failing, since Dictionary.Add throws on a key
        // already present.
        WinTypes.Clear();
        AddWinType();

        PageShareData pData = new PageShareData();

        pData.Id = ar.getInt();
        // Read and dropped so the following fields stay aligned with the stream order.
        ar.getString();
        int nCount = ar.getInt();
        pData.ShareText = ar.getString();
        pData.BgImageIndex = ar.getString();
        pData.SloganImageIndex = ar.getString();

        int nwinwaycount = ar.getInt();

        // Any positive count means a single-win page; zero or a negative count means the
        // whole-match scores page.
        if(nwinwaycount > 0)
        {
            isAllResultShare = false;
        }
        else
        {
            isAllResultShare = true;
        }


        for (int i = 0; i < nwinwaycount; i++)
        {
            // Each code is looked up in WinTypes and appended with a trailing space, e.g. codes 3
            // then 34 give their two names separated by spaces. A code outside the table throws
            // KeyNotFoundException.
            pData.WinType.Append(WinTypes[ar.getInt()] + " ");
        }

        // The rest of the record sits in a nested byte string, unpacked into its own reader.
        byte[] pBuffer = ar.getByteString();
        UnSerialize pBufferUnSerialize = new UnSerialize();
        pBufferUnSerialize.unpackage(pBuffer);
        if (isAllResultShare == true)
        {
            for (int i = 0; i < 4; ++i)
            {
                pData.scores[i] = pBufferUnSerialize.getInt();
            }
        }
        else
        {
            pData.CardList = new List<KeyValuePair<SingleWinning.CardTypeEnum, int[]>>();
            pData.Cards = new List<byte>();
            // 读取胡牌者信息
            pData.bSelfTouch = pBufferUnSerialize.getBool();
            pData.bRobbingBar = pBufferUnSerialize.getBool();
            pData.iFireHole = pBufferUnSerialize.getInt();
            // 读取特殊牌
            pData.SpecialCardType = pBufferUnSerialize.getInt();
            pData.SpecialCardCount = pBufferUnSerialize.getInt(); // 特殊牌的数量
            // Each int takes sizeof(int) bytes, so the count cannot exceed the buffer length over
            // four, e.g. 40 bytes allow at most 10. On failure it logs and returns before loading
            // starts, so no window appears.
            if (pData.SpecialCardCount < 0 || pBuffer == null || pData.SpecialCardCount > pBuffer.Length / sizeof(int))
            {
                Debug.LogError("PageShareMgr.SetData: invalid special card count " + pData.SpecialCardCount);
                return;
            }
            pData.SpecialCard = new int[pData.SpecialCardCount];
            for (int i = 0; i < pData.SpecialCardCount;i++ )
            {
                pData.SpecialCard[i] = pBufferUnSerialize.getInt();
            }

            // Self-draw adds the name for code 13, otherwise code 12; a robbed bar also adds the
            // name for code 11.
            if (pData.bSelfTouch)
            {
                pData.WinType.Append(WinTypes[13] + " ");
            }
            else
            {
                pData.WinType.Append(WinTypes[12] + " ");
            }
            if (pData.bRobbingBar)
            {
                pData.WinType.Append(WinTypes[11] + " ");
            }

            // Each hand group's type is read and dropped; its cards go into Cards as single bytes
            // in read order.
            int nHu = pBufferUnSerialize.getInt();
            for (int iHuIndex = 0; iHuIndex < nHu; ++iHuIndex)
            {
                SingleWinning.CardTypeEnum nTeamType = (SingleWinning.CardTypeEnum)pBufferUnSerialize.getInt();

                int iCount = pBufferUnSerialize.getInt();
                for (int iCardCount = 0; iCardCount < iCount; ++iCardCount)
                {
                    pData.Cards.Add(pBufferUnSerialize.getUChar());
                }

            }

            // Four meld groups follow, each a type and a card count; groups with a count of zero
            // are skipped.
            for (int i = 0; i < 4; i++)
            {
                SingleWinning.CardTypeEnum nTeamType = (SingleWinning.CardTypeEnum)pBufferUnSerialize.getInt();
                int iCount = pBufferUnSerialize.getInt();
                if (iCount == 0)
                {
                    continue;
                }
                if (nTeamType == SingleWinning.CardTypeEnum.kCTEmpty || nTeamType == SingleWinning.CardTypeEnum.kCTTouch)
                {

                    // Empty and touch groups are read as triples, e.g. a count of 6 puts two
                    // 3-card entries into CardList.
                    for (int iCard = 0; iCard < iCount; iCard += 3)
                    {
                        int[] pCard = new int[3];
                        for (int iCardIndex = 0; iCardIndex < 3; ++iCardIndex)
                        {
                            pCard[iCardIndex] = pBufferUnSerialize.getUChar();
                        }

                        pData.CardList.Add(new KeyValuePair<SingleWinning.CardTypeEnum, int[]>(nTeamType, pCard));

                    }
                }
                else if (nTeamType == SingleWinning.CardTypeEnum.kCTBar1||nTeamType == SingleWinning.CardTypeEnum.kCTBar2)
                {
                    // Both bar types are read as 4-card entries, e.g. a count of 8 gives two
                    // entries.
                    for (int iCard = 0; iCard < iCount; iCard += 4)
                    {
                        int[] pCard = new int[4];
                        for (int iCardIndex = 0; iCardIndex < 4; ++iCardIndex)
                        {
                            pCard[iCardIndex] = pBufferUnSerialize.getUChar();
                        }
                        pData.CardList.Add(new KeyValuePair<SingleWinning.CardTypeEnum, int[]>(nTeamType, pCard));

                    }
                }
            }
        }


        // The coroutine runs on global because this class is not a MonoBehaviour and cannot start
        // one itself.
        global.StartCoroutine(LoadAndSet(pData.BgImageIndex, pData.SloganImageIndex, pData));
    }
    IEnumerator LoadAndSet(string BgImagename, string SloganImagename, PageShareData data)
    {
        // Both requests are created before either is awaited; a null request ends the chain, so no
        // QR download or window follows.
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync("pageshare_ab", BgImagename, typeof(Sprite));
        if (request == null)
            yield break;
        var sloganRequest = AssetBundles.AssetBundleManager.LoadAssetAsync("pageshare_ab", SloganImagename, typeof(Sprite));
        if (sloganRequest == null)
            yield break;
        yield return global.StartCoroutine(request);
        yield return global.StartCoroutine(sloganRequest);
        data.BgImage = request.GetAsset<Sprite>();
        data.SloganImage = sloganRequest.GetAsset<Sprite>();

        global.StartCoroutine(DownLoadQRcode(data));

    }
    public void ShowUI(PageShareData data)
    {
        // Picks the prefab from the flag as it stands now; either window receives the same data
        // through its RefreshUI.
        if (isAllResultShare == true)
        {
            Camera.main.GetComponent<Global>().LoadViewInCoroutine("pageshare_ab", AllResultPrefabName, new AssetBundles.IsShowfuliDelegate(delegate(GameObject obj)
            {
                // A null prefab leaves go unchanged and shows nothing.
                if (obj != null)
                {
                    go = GameObject.Instantiate(obj);
                    go.GetComponent<AllResultWindow>().RefreshUI(data);
                }
                else
                {
                    return;
                }
            }));
        }
        else
        {
            Camera.main.GetComponent<Global>().LoadViewInCoroutine("pageshare_ab", PagePrefabName, new AssetBundles.IsShowfuliDelegate(delegate(GameObject obj)
            {
                if (obj != null)
                {
                    go = GameObject.Instantiate(obj);
                    go.GetComponent<PageShareWindow>().RefreshUI(data);
                }
                else
                {
                    return;
                }
            }));
        }

    }

    IEnumerator DownLoadQRcode(PageShareData data)
    {
        // A cached file for this player number is read through a file URL; only when that file is
        // missing is the remote address used and isSave set.
        string qrPath = "file:///" + Application.persistentDataPath+"/QRCodeShare"+GlobalVariable.m_iWeixinNumber.ToString()+".jpg";
        if (!File.Exists(Application.persistentDataPath+"/QRCodeShare"+GlobalVariable.m_iWeixinNumber.ToString()+".jpg"))
        {       
            qrPath = QRURL+ GlobalVariable.m_iWeixinNumber.ToString();
            isSave = true;
        }
		WWW www = new WWW(qrPath);
		yield return www;
		// On error the chain still reaches ShowUI with QRCode left null, and
		// AllResultWindow.RefreshUI then keeps the prefab's own QR sprite.
		if (www.error != null)
		{
            Debug.LogError(www.error);
		}
		else
		{
            // Each yield return 1 waits a frame, spreading encoding, writing and sprite creation
            // over successive frames.
            yield return 1;
            Texture2D t = www.texture;
            byte[] pByte = t.EncodeToJPG();
            File.WriteAllBytes(Application.persistentDataPath + "/QRCodeShare" + GlobalVariable.m_iWeixinNumber.ToString() + ".jpg", pByte);

            yield return 1;

            // The sprite covers the whole texture and has a centred pivot.
            Sprite spr = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); 

            yield return 1;

            data.QRCode = spr;
            if (isSave == true)
            {
                SaveImg(t, "QRCodeShare" + GlobalVariable.m_iWeixinNumber.ToString() + ".jpg");
            }
		}

        ShowUI(data);
	}

    /// <summary>
    /// Encodes as JPG and writes the file under persistentDataPath with the given relative name,
    /// replacing any existing file.
    /// </summary>
    void SaveImg(Texture2D tex, string localPath)
    {
        byte[] bytes = tex.EncodeToJPG();//将图片转换为jeg格式  
					     
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + localPath, bytes);//写文件  
    }

       
  
}
