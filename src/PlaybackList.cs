/*
 * Record screen with two pages that share one script. showUI picks the page by setting indexView;
 * setData clears that page's rows and clones the hidden item0 template once per entry. Page 1 uses
 * recordScroll1 and puts names and scores in each row. Page 2 uses recordScroll2 and puts names in
 * the ColTitle2 header. A row's replay button asks the network layer for playback info on page 1
 * and for playback data on page 2. Init must run first, since it stores the close callback, wires
 * both return buttons and measures the content sizes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlaybackList : MonoBehaviour
{
    public delegate void CloseView();

    // 成绩显示UI大小
    // 成绩显示条件大小
    private Vector2 contentSize1 = new Vector2();
    /// <summary>
    /// Row height is 1.5 times the template's replay button height, e.g. a 40-high button gives 60;
    /// page 2 reuses the same value.
    /// </summary>
    private float itemHeight1 = 0;

    // 游戏记录UI大小
    // 游戏记录条件大小
    private Vector2 contentSize2 = new Vector2();
    private float itemHeight2 = 0;

    private GameObject gContent1;
    private GameObject gContent2;

    /// <summary>
    /// Stays 0 until showUI runs; clearData and OnClickBtn act only on 1 or 2, while updateUI
    /// treats any value other than 1 as page 2.
    /// </summary>
    private int indexView = 0;

    /// <summary>
    /// Rows created by updateUI and destroyed by clearData; the item0 template is never added, so
    /// it survives every clear.
    /// </summary>
    private List<GameObject> items1 = new List<GameObject>();
    private List<GameObject> items2 = new List<GameObject>();

    // 函数委托，用来关闭界面
    public CloseView CloseViewFunc;

    public void Init(CloseView func)
    {
        CloseViewFunc = func;

        //设置事件
        GameObject btReturn1 = gameObject.transform.Find("msgBg/returnBtn1").gameObject;
        // Return button 1 invokes the close callback. Return button 2 resets
        // GlobalVariable.iCurCount to 0 and switches to page 1 without rebuilding its rows.
        btReturn1.GetComponent<Button>().onClick.AddListener
        (
            () =>
            {
                Global.pSoundManager.PlaySound("Sound/btn-click");
                returnBtnOnCall(1);
            }
        );

        GameObject btReturn2 = gameObject.transform.Find("msgBg/returnBtn2").gameObject;
        btReturn2.GetComponent<Button>().onClick.AddListener
        (
            () =>
            {
                GlobalVariable.iCurCount = 0;
                Global.pSoundManager.PlaySound("Sound/btn-click");
                returnBtnOnCall(2);
            }
        );

        gContent1 = gameObject.transform.Find("recordScroll1/Viewport/Content").gameObject;
        contentSize1 = gContent1.GetComponent<RectTransform>().sizeDelta;
        GameObject go1 = gContent1.transform.Find("item0").gameObject;
        itemHeight1 = go1.transform.Find("replaybtn").GetComponent<RectTransform>().rect.height * 1.5f;




        gContent2 = gameObject.transform.Find("recordScroll2/Viewport/Content").gameObject;
        contentSize2 = gContent2.GetComponent<RectTransform>().sizeDelta;
         GameObject go2 = gContent2.transform.Find("item0").gameObject;
        // Page 2 takes page 1's row height instead of measuring its own template.
        itemHeight2 = itemHeight1;
    }

    /// <summary>
    /// 返回按钮回调
    /// </summary>
    /// <param name="id">id = 1 关闭界面，id = 2 返回房间成绩列表</param>
    private void returnBtnOnCall(int id)
    {
        if (id == 1)
        {
            // Throws a NullReferenceException if Init was given a null callback.
            CloseViewFunc.Invoke();
        }
        else if( id == 2 )
        {
            showUI(1);
        }
    }

    /// <summary>
    /// Clears only the current page's rows. DestroyImmediate removes them before updateUI adds new
    /// ones in the same setData call.
    /// </summary>
    private void clearData()
    {
        if (indexView == 1)
        {
            foreach (GameObject go in items1)
            {
                go.SetActive(false);
                GameObject.DestroyImmediate(go);
            }

            items1.Clear();
        }
        else if (indexView == 2)
        {
            foreach (GameObject go in items2)
            {
                go.SetActive(false);
                GameObject.DestroyImmediate(go);
            }

            items2.Clear();
        }
    }

    private void updateUI(System.Collections.ArrayList vec)
    {
        // Defaults to the page 2 objects and switches to page 1's only when indexView is 1.
        GameObject Content = gContent2;
        List<GameObject> items = items2;
        Vector2 contentSize = contentSize2;
        float itemHeight = itemHeight2;
        if (indexView == 1)
        {
            Content = gContent1;
            items = items1;
            contentSize = contentSize1;
            itemHeight = itemHeight1;
        }

        GameObject item0 = Content.transform.Find("item0").gameObject;
        // The template is active only while cloning, so the clones start active, and it is hidden
        // again after the loop.
        item0.SetActive(true);
        int length = vec.Count;
        for (int i = 0; i < length; i++)
        {
            int index = i + 1;
            GameObject go = GameObject.Instantiate(item0);
            // Every entry must be a PlaybackListData with at least four players, or the cast or
            // pPlayer[3] throws.
            PlaybackListData pData = (PlaybackListData)vec[i];
            go.transform.Find("no").gameObject.GetComponent<Text>().text = index.ToString();
            // The date drops its first five characters, e.g. "abcdefghij" becomes "fghij"; a
            // string shorter than five throws ArgumentOutOfRangeException.
            go.transform.Find("date").gameObject.GetComponent<Text>().text = pData.sDate.Remove(0, 5);
            go.transform.Find("roomNo").gameObject.GetComponent<Text>().text = pData.sRoomNumber;

            string[] scores = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
            // Page 1 puts names in the play columns and scores in the score columns. Page 2 writes
            // names into the shared header from every row, so the last row's names remain, and
            // puts scores in the play columns.
            if (indexView == 1)
            {
                scores[0] = pData.pPlayer[0].sName;
                scores[1] = pData.pPlayer[1].sName;
                scores[2] = pData.pPlayer[2].sName;
                scores[3] = pData.pPlayer[3].sName;

                go.transform.Find("score0").gameObject.GetComponent<Text>().text = (pData.pPlayer[0].sIntegral);
                go.transform.Find("score1").gameObject.GetComponent<Text>().text = (pData.pPlayer[1].sIntegral);
                go.transform.Find("score2").gameObject.GetComponent<Text>().text = (pData.pPlayer[2].sIntegral);
                go.transform.Find("score3").gameObject.GetComponent<Text>().text = (pData.pPlayer[3].sIntegral);

            }
            else
            {
                //绘制表头
                gameObject.transform.Find("ColTitle2/play0").gameObject.GetComponent<Text>().text = pData.pPlayer[0].sName;
                gameObject.transform.Find("ColTitle2/play1").gameObject.GetComponent<Text>().text = pData.pPlayer[1].sName;
                gameObject.transform.Find("ColTitle2/play2").gameObject.GetComponent<Text>().text = pData.pPlayer[2].sName;
                gameObject.transform.Find("ColTitle2/play3").gameObject.GetComponent<Text>().text = pData.pPlayer[3].sName;
                scores[0] = pData.pPlayer[0].sIntegral;
                scores[1] = pData.pPlayer[1].sIntegral;
                scores[2] = pData.pPlayer[2].sIntegral;
                scores[3] = pData.pPlayer[3].sIntegral;

            }
            go.transform.Find("play0").gameObject.GetComponent<Text>().text = (scores[0]);
            go.transform.Find("play1").gameObject.GetComponent<Text>().text = (scores[1]);
            go.transform.Find("play2").gameObject.GetComponent<Text>().text = (scores[2]);
            go.transform.Find("play3").gameObject.GetComponent<Text>().text = (scores[3]);

            if (indexView == 1)
            {
                go.transform.Find("count").gameObject.GetComponent<Text>().text = pData.sUseCount.ToString() + "局";
            }

            // pData is declared inside the loop body, so each button's lambda captures its own
            // entry.
            go.transform.Find("replaybtn").gameObject.GetComponent<Button>().onClick.AddListener
            (
                () =>
                {
                    OnClickBtn(pData.sRoomNumberId, pData.sUseCount.ToString(), pData.sRoomNumber, pData.sTableInfo);
                }
            );

            go.transform.SetParent(Content.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            items.Add(go);
        }

        item0.SetActive(false);
        // Content height is rows times row height, e.g. 12 rows of 60 give 720; the width keeps
        // the value measured in Init.
        Content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSize.x, items.Count * itemHeight);
    }

    public void setData(System.Collections.ArrayList vec)
    {
        clearData();
        updateUI(vec);
    }

    public void showUI(int id)
    {
        // Everything is switched on first, then the other page's title, scroll and return button
        // are hidden; any id other than 2 gets the page 1 layout.
        indexView = id;
        gameObject.transform.Find("ColTitle1").gameObject.SetActive(true);
        gameObject.transform.Find("ColTitle2").gameObject.SetActive(true);
        gameObject.transform.Find("recordScroll1").gameObject.SetActive(true);
        gameObject.transform.Find("recordScroll2").gameObject.SetActive(true);
        gameObject.transform.Find("msgBg/returnBtn1").gameObject.SetActive(true);
        gameObject.transform.Find("msgBg/returnBtn2").gameObject.SetActive(true);
        if (indexView == 2)
        {
            gameObject.transform.Find("ColTitle1").gameObject.SetActive(false);
            gameObject.transform.Find("recordScroll1").gameObject.SetActive(false);
            gameObject.transform.Find("msgBg/returnBtn1").gameObject.SetActive(false);
        }
        else
        {
            gameObject.transform.Find("ColTitle2").gameObject.SetActive(false);
            gameObject.transform.Find("recordScroll2").gameObject.SetActive(false);
            gameObject.transform.Find("msgBg/returnBtn2").gameObject.SetActive(false);
        }
       
    }

    void OnClickBtn(string id, string index, string room, string sTableInfo )
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        if (indexView == 1)
        {
            //打印房间内每局积分
            Global.pGlobal.getNetOpt().getPlaybackInfo(id, sTableInfo);
        }
        else if( indexView == 2 )
        {
            // The round count string is parsed and cast to byte, which wraps values above 255,
            // e.g. 300 becomes 44.
            Global.pGlobal.getNetOpt().getPlaybackData(id, (byte)int.Parse(index), sTableInfo);
        }
    }
}
