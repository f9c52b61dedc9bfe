/*
 * Keeps per-seat WeixinData for up to NetCmd.kPerDeskMostPlayer players and downloads their avatar
 * images one at a time. While no download runs, Update picks a pending entry. The DownloadFile
 * coroutine then fetches the image, caches it as a PNG named by uid, and stores a sprite on the
 * entry. bDownload acts as the lock between the two.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PlayerWeixinData: MonoBehaviour, IWeixinData
{
    WeixinData[] m_pWeiXinInfo = new WeixinData[NetCmd.kPerDeskMostPlayer];
    bool bDownload = false;

	public PlayerWeixinData()
    {
	}

    /// <summary>
    /// An empty URL marks the entry finished with no icon. A failed fetch leaves iDownloadStatus at
    /// -1, so Update retries it. iDownloadNumber rises with each try and passes 3 on the fourth
    /// try, which ends the retries.
    /// </summary>
    IEnumerator DownloadFile(WeixinData pWeiXinInfo , string sPath)
    {
        bool isDown = true;
        if (pWeiXinInfo.sUrl == string.Empty)
        {
            bDownload = false;
            pWeiXinInfo.iDownloadStatus = 1;
            pWeiXinInfo.bIsFinish = true;
            pWeiXinInfo.bIconIsNull = true;
            isDown = false;
            yield return null;
        }
        if (isDown)
        {
            WWW www = new WWW(pWeiXinInfo.sUrl);
            yield return www;

            if (www != null && www.error == null && www.texture != null)
            {
                byte[] pByte = www.texture.EncodeToPNG();
                File.WriteAllBytes(sPath, pByte);
				pWeiXinInfo.icon = Sprite.Create( www.texture, new Rect(0,0,www.texture.width,www.texture.height), new Vector2(0.5f, 0.5f));
                pWeiXinInfo.iDownloadStatus = 1;
                pWeiXinInfo.bIsFinish = true;
            }
        }
        bDownload = false;
        pWeiXinInfo.iDownloadNumber ++;
        if (pWeiXinInfo.iDownloadNumber > 3)
        {
            pWeiXinInfo.iDownloadStatus = 1;
            pWeiXinInfo.bIsFinish = true;
        }
    }

    void Update()
    {
        if (bDownload)
        {
            return;
        }
        WeixinData pDownload = null;
        // Among entries still at -1, this picks the one with the fewest attempts. On a tie the
        // lowest seat wins, because only a strictly smaller count replaces the current pick. For
        // example, counts 2, 0, 0 pick seat 1.
        for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++)
        {
            WeixinData pWeiXinInfo = m_pWeiXinInfo[i];
            if (pWeiXinInfo == null)
            {
                continue;
            }
            if (pWeiXinInfo.iDownloadStatus != -1)
            {
                continue;
            }

            if (pDownload != null)
            {
                if (pDownload.iDownloadNumber > pWeiXinInfo.iDownloadNumber)
                {
                    pDownload = pWeiXinInfo;
                }
            }
            else
            {
                pDownload = pWeiXinInfo;
            }
            bDownload = true;
        }

        if (bDownload)
        {
            string sFilePath = Application.persistentDataPath + "/" + pDownload.uid + ".png";

            StartCoroutine(DownloadFile(pDownload, sFilePath));
        }
    }

    public void SetData(int iPlayer, WeixinData sData)
    {
        m_pWeiXinInfo[iPlayer] = sData;
    }

    public WeixinData GetData(int iPlayer)
    {
        return m_pWeiXinInfo[iPlayer];
    }

    public void RemoveData(int iPlayer)
    {
        m_pWeiXinInfo[iPlayer] = null;
    }

    public void ClearData()
    {
        for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++)
        {
            // The local player's slot, GlobalVariable.m_iPlayer, is kept here; ClearAllData
            // empties every slot.
            if (i == GlobalVariable.m_iPlayer)
            {
                continue;
            }
            m_pWeiXinInfo[i] = null;
        }
    }

    public void ClearAllData()
    {
        for (int i = 0; i < NetCmd.kPerDeskMostPlayer; i++)
        {
            m_pWeiXinInfo[i] = null;
        }
    }
}
