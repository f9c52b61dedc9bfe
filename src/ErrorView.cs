/*
 * Queued error-message dialog. setShowText enqueues messages and Update shows them one at a time.
 * The OK button (through Click) or CloseWindow hides the dialog and lets the next message through.
 * A message may begin with a code of up to two characters followed by a dot. The code is stripped
 * from the shown text and, on OK, selects follow-up actions such as leaving the desk or reopening
 * the main room. The Mutex guards enqueue, dequeue and clear.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
/// <summary>
/// Name: ErrorView
/// Des:错误信息提示框
/// </summary>
public class ErrorView
{
    GameObject m_pObj;
    Text m_pText;
    Mutex m_mutex = new Mutex();
    Queue m_pQueue = new Queue();
    /// <summary>
    /// Keeps one message on screen at a time. Update clears it when it shows a message, and Click
    /// and CloseWindow set it again.
    /// </summary>
    bool m_bCanGetData = true;
    /// <summary>
    /// The message currently shown, kept with its code so Click can act on it.
    /// </summary>
    string m_sTextInfo = string.Empty;

    public ErrorView(GameObject obj)
    {
        m_pObj = obj;
        m_pText = obj.transform.Find("text").gameObject.GetComponent<Text>();
        GameObject pbtn = obj.transform.Find("ok").gameObject;
        Button obtn = pbtn.GetComponent<Button>();
        obtn.onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Click();
        });
    }

    private void Click()
    {
		bool bIsClear = false;
		int iIndex = m_sTextInfo.IndexOf('.');
		// The dot must be at index 0 to 2. "3.Kicked" gives code "3", while "Error.x" has its dot
		// at 5 and so has no code. Codes not listed below, including an empty one as in ".x", only
		// close the dialog.
		if(iIndex != -1 && iIndex < 3)
		{
			String sIndex = m_sTextInfo.Substring(0, iIndex);
			if (sIndex == "1")
			{
				bIsClear = true;
				Global.pJiesanRoom.SetActive(false);
				Global.pDeskTopView.SetActive(false);
				Global.pGameMgr.CloseWaitView();
				Global.pGlobal.SetLoginView(false);
			}
			else if (sIndex == "2")
            {
                Global.pJiesanRoom.SetActive(false);
				Global.pDeskTopView.SetActive(false);
				Global.pGameMgr.CloseWaitView();
				Global.pMainRoomView.SetActive(true);
				Global.pMainRoomView.GetComponent<MainRoom>().UpdateCreateButton(true);
			}
			else if (sIndex == "3")
        	{
				bIsClear = true;
				Global.pJiesanRoom.SetActive(false);
				Global.pDeskTopView.SetActive(false);
				Global.pGameMgr.CloseWaitView();
				Global.pGlobal.SetLoginView(false);
			}
            else if (sIndex == "4")
            {
                Application.OpenURL(GlobalVariable.s_sUpdateURL);
                Global.pDeskTopView.SetActive(false);
                Global.pGameMgr.CloseWaitView();
                Global.pGlobal.SetLoginView(false);
                PlayerPrefs.DeleteAll();
            }
            else if (sIndex == "6")
            {
                Global.pGlobal.reCheckGuestLogin();
            }
            else if (sIndex == "5")
            {
                Global.pMainRoomView.GetComponent<MainRoom>().OnClick("mainRoomCreateRoom");
            }
		}

        // Codes 1 and 3 also drop every queued message, so none of them appear afterwards.
        if(bIsClear)
        {
            m_mutex.WaitOne();
            m_pQueue.Clear();
            m_mutex.ReleaseMutex();
        }  
		m_pObj.SetActive(false);
        m_bCanGetData = true;
    }

    public void Update()
    {
        if (!m_bCanGetData)
            return;
        if (m_pQueue.Count > 0)
        {
            m_bCanGetData = false;
            m_mutex.WaitOne();
            m_sTextInfo = (String)m_pQueue.Dequeue();
            m_mutex.ReleaseMutex();
            int iIndex = m_sTextInfo.IndexOf('.');
            if(iIndex != -1 && iIndex < 3)
            {
                // Example: "2.Room closed" shows "Room closed". The code is kept in m_sTextInfo
                // for Click.
                m_pText.text = m_sTextInfo.Substring(iIndex + 1, m_sTextInfo.Length - iIndex - 1);
			    m_pObj.SetActive(true);
			    Global.pLoadingView.SetActive(false);
            }
            else
            {
                m_pText.text = m_sTextInfo;
			    m_pObj.SetActive(true);
				Global.pLoadingView.SetActive(false);
            } 
        }
    }

    public void setShowText(String sText)
    {
		m_mutex.WaitOne();
        m_pQueue.Enqueue(sText);
        m_mutex.ReleaseMutex();
    }

    public void CloseWindow(GameObject obj)
    {
        obj.SetActive(false);
        m_bCanGetData = true;
    }
}
