// Stand-in for the YunVa IM voice SDK's service object (YunVaImSDK reached through
// MonoSingleton<T>.instance). No microphone or voice server here: init and login succeed,
// a recording writes a small real AMR file of silence (one 20 ms frame per 20 ms recorded) to the
// path asked for, an upload hands back that file's file:// URL, and playing a file lasts as long
// as its frames and then reports its end. Callbacks come on the frame loop's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using EngineHost;
using UnityEngine;

namespace YunvaIM
{
    /// <summary>A component created on first use on its own scene object, kept across scenes.</summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T s_Instance;

        public static T instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<T>();
                }
                return s_Instance;
            }
        }
    }

    public class YunVaImSDK : MonoSingleton<YunVaImSDK>
    {
        private static readonly byte[] s_AmrHeader = System.Text.Encoding.ASCII.GetBytes("#!AMR\n");
        private const byte c_AmrNoDataFrame = 0x7C;     // frame type 15 (no data): one byte, 20 ms
        private const float c_VolumeInterval = 0.1f;

        /// <summary>Addresses handed out by UploadFileRequest, in order.</summary>
        public static readonly List<string> Uploads = new List<string>();
        /// <summary>Files or URLs played by RecordStartPlayRequest, in order.</summary>
        public static readonly List<string> Played = new List<string>();

        private bool m_Inited, m_LoggedIn, m_VolumeNotify;
        private string m_DataPath;
        private string m_RecordPath;
        private float m_RecordStart, m_NextVolume;
        private bool m_Recording;
        private Action<ImRecordFinishPlayResp> m_PlayDone;
        private float m_PlayEnd;

        public bool IsInited { get { return m_Inited; } }
        public bool IsLoggedIn { get { return m_LoggedIn; } }
        public bool IsRecording { get { return m_Recording; } }
        public bool IsPlaying { get { return m_PlayDone != null; } }

        public int YunVa_Init(int context, uint appId, string path, bool isTest)
        {
            m_DataPath = string.IsNullOrEmpty(path) ? Application.persistentDataPath : path;
            Directory.CreateDirectory(m_DataPath);
            m_Inited = true;
            return 0;
        }

        /// <summary>tt is the third-party login JSON: {"nickname":"..","uid":".."}.</summary>
        public void YunVaOnLogin(string tt, string gameServerId, string[] wildCard, int readStatus, Action<ImThirdLoginResp> response)
        {
            var resp = new ImThirdLoginResp();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(tt))
                {
                    JsonElement root = doc.RootElement;
                    if (root.TryGetProperty("nickname", out JsonElement n)) resp.nickName = n.GetString();
                    if (root.TryGetProperty("uid", out JsonElement u)) resp.userId = u.GetString();
                }
                if (!m_Inited) { resp.result = 1; resp.msg = "not initialised"; }
            }
            catch (JsonException e) { resp.result = 2; resp.msg = "bad login data: " + e.Message; }
            m_LoggedIn = resp.result == 0;
            if (response != null) Loop.Post(() => response(resp));
        }

        /// <summary>Whether volume notifications are sent while recording.</summary>
        public void RecordSetInfoReq(bool isGetVolume) { m_VolumeNotify = isGetVolume; }

        public int RecordStartRequest(string filePath, string ext)
        {
            m_RecordPath = string.IsNullOrEmpty(filePath)
                ? Path.Combine(m_DataPath ?? Application.persistentDataPath, DateTime.Now.Ticks + ".amr")
                : filePath;
            m_RecordStart = Time.realtimeSinceStartup;
            m_NextVolume = m_RecordStart;
            m_Recording = true;
            return 0;
        }

        public void RecordStopRequest(Action<ImRecordStopResp> response)
        {
            var resp = new ImRecordStopResp();
            if (!m_Recording) { resp.result = 1; resp.msg = "not recording"; }
            else
            {
                m_Recording = false;
                uint ms = (uint)Math.Max(20, (Time.realtimeSinceStartup - m_RecordStart) * 1000f);
                var data = new byte[s_AmrHeader.Length + ms / 20];
                s_AmrHeader.CopyTo(data, 0);
                for (int i = s_AmrHeader.Length; i < data.Length; i++) data[i] = c_AmrNoDataFrame;
                string dir = Path.GetDirectoryName(Path.GetFullPath(m_RecordPath));
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(m_RecordPath, data);
                resp.strfilepath = m_RecordPath;
                resp.time = ms;
            }
            if (response != null) Loop.Post(() => response(resp));
        }

        /// <summary>Non-zero when the file is missing (no callback then).</summary>
        public int UploadFileRequest(string filePath, string fileId, Action<ImUploadFileResp> response)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return 1;
            var resp = new ImUploadFileResp { fileid = fileId, fileurl = new Uri(Path.GetFullPath(filePath)).AbsoluteUri };
            Uploads.Add(resp.fileurl);
            if (response != null) Loop.Post(() => response(resp));
            return 0;
        }

        /// <summary>Plays the local file, else the URL's file; non-zero when there is nothing playable.</summary>
        public int RecordStartPlayRequest(string filePath, string url, string ext, Action<ImRecordFinishPlayResp> response)
        {
            string path = !string.IsNullOrEmpty(filePath) ? filePath : LocalPath(url);
            if (path == null || !File.Exists(path)) return 1;
            byte[] data = File.ReadAllBytes(path);
            if (data.Length < s_AmrHeader.Length || System.Text.Encoding.ASCII.GetString(data, 0, s_AmrHeader.Length) != "#!AMR\n") return 2;
            Played.Add(string.IsNullOrEmpty(filePath) ? url : filePath);
            m_PlayDone = response ?? (r => { });
            m_PlayEnd = Time.realtimeSinceStartup + (data.Length - s_AmrHeader.Length) * 0.02f;
            return 0;
        }

        /// <summary>Stops playing without reporting an end, as a new play request replaces the old.</summary>
        public void RecordStopPlayRequest() { m_PlayDone = null; }

        private static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return new Uri(url).LocalPath;
            return url.Contains("://") ? null : url;
        }

        private void Update()
        {
            float now = Time.realtimeSinceStartup;
            if (m_Recording && m_VolumeNotify && now >= m_NextVolume)
            {
                m_NextVolume = now + c_VolumeInterval;
                EventListenerManager.Invoke(ProtocolEnum.IM_RECORD_VOLUME_NOTIFY, new ImRecordVolumeNotify { v_volume = 0 });
            }
            if (m_PlayDone != null && now >= m_PlayEnd)
            {
                Action<ImRecordFinishPlayResp> done = m_PlayDone;
                m_PlayDone = null;
                done(new ImRecordFinishPlayResp { result = 0 });
            }
        }
    }
}
