/*
 * Confirmation dialog. Opt receives an object array whose first element is an int code from 1 to
 * 5; it shows the matching prompt and remembers the code. OK runs that code's action: dissolve the
 * room, return to the lobby, quit, leave the room, or start the update plugin. Cancel discards the
 * code. Both buttons hide the dialog and reset the code to -1.
 */
using AssetBundles;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Name: NoticeView
/// Des:大厅内各种按钮的提醒通知界面
/// </summary>
public class NoticeView : MonoBehaviour {
    private Text pTipText;
    /// <summary>
    /// -1 means no pending action. OK with -1 or any unknown code only hides the dialog.
    /// </summary>
    private int m_iOpt = -1;
	// Use this for initialization
	void Start () {
        GameObject pbtn = gameObject.transform.Find("NoticeButtonOk").gameObject;
        Button obtn = pbtn.GetComponent<Button>();
        obtn.onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            OnOk();
        });

        GameObject pbtnCancel = gameObject.transform.Find("NoticeButtonquxiao").gameObject;
        Button obtnCancel = pbtnCancel.GetComponent<Button>();
        obtnCancel.onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            OnCancel();
        });

        init();
	}

    /// <summary>
    /// init is null-guarded and called from both Start and Opt, so Opt works even if it runs before
    /// Start.
    /// </summary>
    void init()
    {
        if (pTipText == null)
        {
            pTipText = gameObject.transform.Find("NoticeCardText").gameObject.GetComponent<Text>();
        }
    }

    void OnOk()
    {
        switch (m_iOpt)
        {
            case 1:
                Global.pMainRoomView.SetActive(false);
                Global.pGlobal.getNetOpt().RemoveRoom();
                break;
            case 2:
                Global.pMainRoomView.SetActive(true);
                Global.pMainRoomView.GetComponent<MainRoom>().UpdateCreateButton(false);
                break;
            case 3:
                Global.pGlobal.getNetOpt().Close();
                Application.Quit();
                break;
            case 4:
                GlobalVariable.bInJoinRoom = false;
                Global.pMainRoomView.GetComponent<MainRoom>().UpdateCreateButton(true);
                Global.pGlobal.getNetOpt().ExitRoom();
			    Global.pMainRoomView.SetActive (true);
                break;
            case 5:
                // Resets the show counter and date that Opt stored for code 5 before calling the
                // plugin.
                PlayerPrefs.SetInt("updateinfo", 0);
                PlayerPrefs.SetString("updatedate", "");
                UpdateLayer.CallPlugin();
                break;
        }
        m_iOpt = -1;
        gameObject.SetActive(false);
    }

    void OnCancel()
    {
        m_iOpt = -1;
        gameObject.SetActive(false);
    }
	
    void Opt(object[] obj)
    {
        init();
        // obj[0] must be a boxed int, or the cast throws. For code 5, obj[1] must also be the
        // string to display.
        m_iOpt = (int)obj[0];
        switch (m_iOpt)
        {
            case 1:
                pTipText.text = "解散房间后房间将被删除，确定要解散房间吗?";
                break;
            case 2:
                pTipText.text = "返回大厅房间将会保留，确定要返回大厅吗?";
                break;
            case 3:
                pTipText.text = "确定要退出游戏吗?";
                break;
            case 4:
                pTipText.text = "退出房间后需重新加入房间，确定要退出房间吗?";
                break;
            case 5:
                // Each showing of code 5 increments the updateinfo count and stores today's date.
                // OK resets both values, while Cancel leaves them as they are.
                int iShowCount = PlayerPrefs.GetInt("updateinfo");
                iShowCount++;
                PlayerPrefs.SetInt("updateinfo", iShowCount);
                PlayerPrefs.SetString("updatedate", DateTime.Now.Date.ToString());
                pTipText.text = (String)obj[1];
                break;
        }
    }
}
