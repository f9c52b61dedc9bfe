// Stand-in for the YunVa IM voice SDK's messages: the protocol numbers, the event listeners the
// game registers for notifications, and the response objects handed to its callbacks.
using System.Collections.Generic;

namespace YunvaIM
{
    public enum ProtocolEnum
    {
        IM_RECORD_VOLUME_NOTIFY = 0x19016,
    }

    public delegate void EventListenerDelegate(object data);

    /// <summary>Listeners for the SDK's notifications, called on the frame loop's thread.</summary>
    public static class EventListenerManager
    {
        private static readonly Dictionary<ProtocolEnum, List<EventListenerDelegate>> s_Listeners = new Dictionary<ProtocolEnum, List<EventListenerDelegate>>();

        public static void AddListener(ProtocolEnum protocol, EventListenerDelegate listener)
        {
            if (!s_Listeners.TryGetValue(protocol, out List<EventListenerDelegate> list)) s_Listeners[protocol] = list = new List<EventListenerDelegate>();
            if (!list.Contains(listener)) list.Add(listener);
        }

        internal static void Invoke(ProtocolEnum protocol, object data)
        {
            if (!s_Listeners.TryGetValue(protocol, out List<EventListenerDelegate> list)) return;
            foreach (EventListenerDelegate l in list.ToArray()) l(data);
        }
    }

    public static class YunvaLogPrint
    {
        public static int LogLevel { get; private set; }
        public static void YvLog_setLogLevel(int level) { LogLevel = level; }
    }

    public class ImRecordVolumeNotify
    {
        public int v_volume;
    }

    public class ImThirdLoginResp
    {
        public int result;
        public string msg = string.Empty;
        public string nickName = string.Empty;
        public string userId = string.Empty;
    }

    public class ImRecordStopResp
    {
        public int result;
        public string msg = string.Empty;
        public string strfilepath = string.Empty;
        /// <summary>Length of the recording in milliseconds.</summary>
        public uint time;
    }

    public class ImUploadFileResp
    {
        public int result;
        public string msg = string.Empty;
        public string fileid = string.Empty;
        public string fileurl = string.Empty;
    }

    public class ImRecordFinishPlayResp
    {
        public int result;
        public string describe = string.Empty;
    }
}
