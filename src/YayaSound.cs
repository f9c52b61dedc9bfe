/*
 * Push-to-talk voice button. Down mutes background music, pauses playback in YayaSoundMgr and
 * starts recording to a fresh .amr path. Update flags cancel when the touch is in the upper half,
 * shows volume and elapsed seconds, and sends automatically at 30 seconds. Up discards or sends;
 * once StopRecordResponse fills s_filePath, Update uploads it and UpSoundFinish posts Base64 of
 * "url,time" through SoundChat. After each release m_disableBtn blocks the button for 1 second
 * from the press, and m_disable blocks it for 1 second after each successful send.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using YunvaIM;
using UnityEngine.UI;

public class YayaSound : YayaFunc
{
    const int iVoiceMaxNumber = 9;

    private bool isRecord = false;

    private string fileId = string.Empty;

    private string filePath = string.Empty;

    private long startTime = 0;

    private bool IsSend = false;

    private bool IsCancel = false;

    private YayaSoundMgr m_pYayaSoundMgr;

    private UnityEngine.GameObject m_pYayaImage4;
    private UnityEngine.GameObject m_pYayaTimeTf;
    private UnityEngine.GameObject m_pYayaCancel;
    private UnityEngine.GameObject m_pYayaBg;
    private UnityEngine.GameObject m_pMicrophone;


    /// <summary>
    /// Tick of the last successful send; 0 means no send cooldown is running.
    /// </summary>
    long upTime = 0;

    bool m_disable = false;

    /// <summary>
    /// Set on press, so the post-release cooldown is measured from the press time.
    /// </summary>
    long btnTime = 0;
    bool m_disableBtn = false;
    /// <summary>
    /// True only between an accepted Down and its Up, so releasing after a rejected press does
    /// nothing.
    /// </summary>
    bool m_isBtn = false;
    float m_fBgVolume = 1f;
    void Start()
    {
        showVoiceVolume(0);
        m_pYayaImage4 = this.gameObject.transform.Find("yayaImage4").gameObject;
        m_pYayaImage4.SetActive(false);

        m_pYayaTimeTf = this.gameObject.transform.Find("yayaTime").gameObject;
        m_pYayaTimeTf.SetActive(false);

        m_pYayaCancel = this.gameObject.transform.Find("yayaCancel").gameObject;
        m_pYayaCancel.SetActive(false);

        m_pYayaBg = this.gameObject.transform.Find("YayaBg").gameObject;
        m_pYayaBg.SetActive(false);

        m_pMicrophone = this.gameObject.transform.Find("VoiceIcon").gameObject;
        m_pMicrophone.SetActive(false);

        m_pYayaSoundMgr = GameObject.FindWithTag("MainCamera").transform.GetComponent<YayaSoundMgr>();

    }

    public void Down(BaseEventData eventData)
    {

        if (m_disableBtn)
        {
            toast();
            return;
        }

        if (m_disable)
        {
            toast();
            return;
        }

        IsCancel = false;
        RecordSound();
        btnTime = System.DateTime.Now.Ticks;
        this.gameObject.transform.Find("YayaBg").gameObject.SetActive(true);

        // filePath comes from RecordSound just above, so that call must come first.
        startRecordSound(filePath);
        startTime = System.DateTime.Now.Ticks;
        isRecord = true;

        // Background music is muted while recording and restored to its volume on release.
        m_fBgVolume = Global.pSoundManager.GlobalBgVolume;
        Global.pSoundManager.GlobalBgVolume = 0;
        m_isBtn = true;
    }

    public void Up(BaseEventData eventData)
    {

        if (!m_isBtn)
        {
            return;
        }
        if (IsCancel)
        {
            stopYayaRecordSound();
        } else
        {
            sendSound();
        }

        m_disableBtn = true;
        Global.pSoundManager.GlobalBgVolume = m_fBgVolume;
        m_isBtn = false;
    }


    private void RecordSound()
    {
        if (m_pYayaSoundMgr != null)
        {
            m_pYayaSoundMgr.Pause(true);
        }

        // Any ongoing recording is stopped and current playback halted before a new file name is
        // made.
        if (isRecord)
        {
            stopYayaRecordSound();
        }

        stopPlaySound();

        m_pYayaTimeTf.gameObject.SetActive(true);


        // ToFileTime counts 100 ns intervals, giving a distinct name for each press.
        fileId = System.DateTime.Now.ToFileTime().ToString();

        filePath = getFilePath(fileId);
    }

    private void stopYayaRecordSound()
    {
        if (m_pYayaSoundMgr != null)
        {
            m_pYayaSoundMgr.Pause(false);
        }

        m_pYayaTimeTf.GetComponent<Text>().text = "0秒";

        m_pYayaTimeTf.gameObject.SetActive(false);
        stopRecordSound();
        isRecord = false;
        showVoiceVolume(0);
        m_pYayaImage4.SetActive(false);
        m_pYayaCancel.SetActive(false);
        m_pYayaBg.SetActive(false);
        m_pMicrophone.SetActive(false);
    }

    private void sendSound()
    {
        stopYayaRecordSound();
        // The upload waits in Update until StopRecordResponse has filled s_filePath.
        IsSend = true;
    }

    void Update()
    {

        if (upTime!=0)
        {
            if (System.DateTime.Now.Ticks-upTime>=1000*10000)
            {
                upTime = 0;
                m_disable = false;
            }
        }

        if (m_disableBtn)
        {
            if (System.DateTime.Now.Ticks-btnTime>1000*1000*10)
            {
                m_disableBtn = false;
            }
        }

        if (isRecord)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch's Moved or Ended phase updates cancel; screen y grows
                // upward, so above half height means the upper half.
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    Vector2 fPosition = Input.GetTouch(0).position;
                    if (fPosition.y > Screen.height / 2)
                    {
                        IsCancel = true;
                    }
                    else
                    {
                        IsCancel = false;
                    }
                }
            }

            if (!IsCancel)
            {
                showVoiceVolume(YayaFunc.s_volume);
                m_pYayaCancel.SetActive(false);
            }
            else
            {
                showVoiceVolume(0);
                m_pYayaImage4.SetActive(false);
                m_pMicrophone.SetActive(false);
                m_pYayaCancel.SetActive(true);

            }
            // Whole seconds elapsed; during the first second the hint text is shown instead.
            long fTemp = (System.DateTime.Now.Ticks - startTime) / 10000000;

            if (fTemp == 0)
            {
                m_pYayaTimeTf.GetComponent<Text>().text = "按住说话 向上滑动取消";
            }
            else
            {
                m_pYayaTimeTf.GetComponent<Text>().text = fTemp.ToString() + "秒";
            }

            // 30*1000*10000 ticks is 30 seconds; sendSound clears isRecord, so this fires once.
            if (System.DateTime.Now.Ticks - startTime >= 30 * 1000 * 10000)
            {
                sendSound();
            }
        }

        // An external stop request drops any pending send and resets the recording UI.
        if (GlobalVariable.m_bStopPlay)
        {
            GlobalVariable.m_bStopPlay = false;
            IsSend = false;
            stopYayaRecordSound();
        }
        if (IsSend && YayaFunc.s_filePath != string.Empty)
        {
            IsSend = false;

            string strId = System.DateTime.Now.ToFileTime().ToString();

            uploadSound(YayaFunc.s_filePath, strId);
        }
    }

    private void showVoiceVolume(int volume)
    {
        // Maps the volume onto images 4 to 9: 0 gives 4, 3 gives 7, and 6 gives 10, which is
        // clamped to 9.
        volume = volume % 7 + 4;

        int iFinish = 4;

        if (volume < 4)
        {
            iFinish = 4;
        }
        else if (volume > 9)
        {
            iFinish = 9;
        } else
        {
            iFinish = volume;
        }

        for (int i = 4; i <= 9; i++)
        {
            this.gameObject.transform.Find("yayaImage" + i).gameObject.SetActive(false);
        }


        this.gameObject.transform.Find("yayaImage" + iFinish).gameObject.SetActive(true);

        this.gameObject.transform.Find("VoiceIcon").gameObject.SetActive(true);

       
    }

    protected override void UpSoundFinish(bool bSuccess, string url)
    {
        if (bSuccess)
        {
             // A successful send starts the one-second m_disable cooldown.
             upTime = System.DateTime.Now.Ticks;
             m_disable = true;
            // The "url,time" text is UTF-8 encoded and then Base64 encoded before it is sent.
            string temp = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(url + YayaFunc.s_time));
            Global.pGlobal.getNetOpt().SoundChat(temp);
                 
        }
        else
        {
            Global.pToastNoticeView.gameObject.SetActive(true);
            Global.pToastNoticeView.gameObject.GetComponent<ToastNoticeView>().setData("发送语音失败", 0.8f);
        }
    }

    void toast()
    {
        Global.pToastNoticeView.gameObject.SetActive(true);
        Global.pToastNoticeView.gameObject.GetComponent<ToastNoticeView>().setData("请长按语音按钮发送语音", 0.8f);
    } 
}
