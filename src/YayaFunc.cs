/*
 * Base wrapper over the YunvaIM voice SDK singleton. Init registers a volume listener and
 * initialises the SDK, Login signs in, and the methods below record, upload and play. Results flow
 * through static fields that subclasses read, and completion goes through the virtual PlayFinish
 * and UpSoundFinish hooks that YayaSoundMgr and YayaSound override. IsYaya records whether init
 * and login succeeded.
 */
using System;
using UnityEngine;
using YunvaIM;

public class YayaFunc : MonoBehaviour
{

    //录音音量大小
    public static int s_volume = 0;

    public static string s_filePath = string.Empty;

    public static string s_fileUrl = string.Empty;

    public static string s_time = string.Empty;

    public static bool IsYaya = true;

    uint yayaAppid = 0;

    static Action<ImThirdLoginResp> ch; 
    public void Init()
    {
        YunvaIM.EventListenerManager.AddListener(YunvaIM.ProtocolEnum.IM_RECORD_VOLUME_NOTIFY, ImRecordVolume);

        // A return of 0 is treated as success.
        int ret = YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.YunVa_Init(0, yayaAppid, Application.persistentDataPath, false);

        if (ret == 0)
        {
            IsYaya = true;
        } else
        {
            IsYaya = false;
        }

        YunvaIM.YunvaLogPrint.YvLog_setLogLevel(0);
    }


    public void ImRecordVolume(object data)
    {
        YunvaIM.ImRecordVolumeNotify info = data as YunvaIM.ImRecordVolumeNotify;
        s_volume = info.v_volume;
    }

    public void Login(string sUid, string sNickname)
    {
        // The doubled braces are literal braces under string.Format; nickname "a" and uid "7" give
        // {"nickname":"a","uid":"7"}.
        string nickname = "{{\"nickname\":\"{0}\",\"uid\":\"{1}\"}}";
        string strEx = string.Format(nickname, sNickname, sUid);

        string[] friends = new string[] { "0x001", "0x002" };

        MonoSingleton<YunVaImSDK>.instance.YunVaOnLogin(strEx, "1111", friends, 0, delegate (ImThirdLoginResp data)
        {

            if (data.result == 0)
            {
                Console.WriteLine(string.Format("登录成功，昵称:{0},用户ID:{1}", data.nickName, data.userId));

                // After a successful login, recording info is enabled with RecordSetInfoReq(true).
                MonoSingleton<YunVaImSDK>.instance.RecordSetInfoReq(true);
                IsYaya = true;
            }
            else
            {
                Console.WriteLine(string.Format("登录失败，错误消息：{0}", data.msg));
                IsYaya = false;
            }


        });
    }

    public void startRecordSound(string filePath)
    {

        // Clearing the path keeps a stale recording from being uploaded; YayaSound waits for it to
        // become non-empty.
        s_filePath = string.Empty;
        Console.WriteLine("正在录音中。。。。。。" + filePath);
        MonoSingleton<YunVaImSDK>.instance.RecordStartRequest(filePath, string.Empty);
    }

    public void stopRecordSound()
    {
        Console.WriteLine("停止录音.........");
        MonoSingleton<YunVaImSDK>.instance.RecordStopRequest(StopRecordResponse);
    }

    private void StopRecordResponse(YunvaIM.ImRecordStopResp data)
    {
        if (!string.IsNullOrEmpty(data.strfilepath))
        {
            Console.WriteLine("停止录音返回:" + data.strfilepath);
            s_filePath = data.strfilepath;

            // The leading comma makes url + s_time a "url,time" message, the form that
            // YayaSoundMgr.PlaySound splits.
            s_time = "," + data.time.ToString();
        }
    }


    public void startPlaySound(int iTag,string filePath,string url)
    {
		Console.WriteLine ("startPlaySound="+iTag+"file="+filePath+"url"+url);
        // The play code is the player number followed by the current ticks.
        string strCode = GlobalVariable.m_iPlayer.ToString() + System.DateTime.Now.Ticks.ToString();
        int ret = MonoSingleton<YunVaImSDK>.instance.RecordStartPlayRequest(filePath, url, strCode, delegate (ImRecordFinishPlayResp data2)
        {
            Console.WriteLine("filePath==" + data2.result);
            PlayFinish(iTag, data2.result == 0 ? true : false);
        });

        // A nonzero return is reported as a failed play at once through PlayFinish.
        if (ret!=0)
        {
            PlayFinish(iTag, false);
        }
        Console.WriteLine("iRet=" + ret);
    }


    protected virtual void PlayFinish(int iTag, bool bSuccess)
    {
    }
    public void stopPlaySound()
    {
        Console.WriteLine("停止播放");
        MonoSingleton<YunVaImSDK>.instance.RecordStopPlayRequest();
    }

    public void uploadSound(string recordPath, string fileId)
    {
        Console.WriteLine("准备上传：" + recordPath);
        // Failure, whether from the callback result or a nonzero return, clears s_fileUrl and
        // reports an empty url.
        int iRet = MonoSingleton<YunVaImSDK>.instance.UploadFileRequest(recordPath, fileId, delegate (ImUploadFileResp data1)
        {
            if (data1.result == 0)
            {
                s_fileUrl = data1.fileurl;

                UpSoundFinish(true, s_fileUrl);
            }
            else
            {
                s_fileUrl = string.Empty;
                UpSoundFinish(false, string.Empty);
            }
        }
        );

        if (iRet!=0)
        {
            s_fileUrl = string.Empty;
            UpSoundFinish(false, string.Empty);
        }
    }


    protected virtual void UpSoundFinish(bool bSuccess, string url)
    {
    }

    public string getFilePath(string filename)
    {
        // Filename "123" becomes persistentDataPath/123.amr.
        string path = string.Format("{0}/{1}.amr", Application.persistentDataPath, filename);
        return path;
    }
}
