// Stand-in for the com.msnow WeChat sign-in plug-in component (MsWeChat on the main camera). It is
// the same WeChat component as com.solrevan.MsWeChat (shares), under the name the login view uses.
// A WeChat client is present; SendCode starts an authorisation that WeChat grants on the next
// frame: the status becomes 1 (code ready, GetSCode hands out a fresh code "code-N"); 2 would be a
// refusal; 0 is idle or waiting. InitStatus resets to 0.
using EngineHost;

namespace com.msnow
{
    public class MsWeChat : com.solrevan.MsWeChat
    {
        public const int StatusIdle = 0;
        public const int StatusCodeReady = 1;
        public const int StatusDenied = 2;

        /// <summary>Whether a WeChat client is installed; tests may clear it.</summary>
        public static bool ClientInstalled = true;
        /// <summary>Whether the user grants the authorisation; tests may clear it.</summary>
        public static bool UserGrants = true;
        /// <summary>The last authorisation code handed out.</summary>
        public static string LastCode = string.Empty;
        private static int s_Codes;

        private int m_Status = StatusIdle;
        private string m_Code = string.Empty;

        public bool IsOK() { return ClientInstalled; }

        public void SendCode()
        {
            m_Status = StatusIdle;
            m_Code = string.Empty;
            Loop.Post(() =>
            {
                if (!UserGrants) { m_Status = StatusDenied; return; }
                m_Code = LastCode = "code-" + (++s_Codes);
                m_Status = StatusCodeReady;
            });
        }

        public int GetStatus() { return m_Status; }
        public string GetSCode() { return m_Code; }

        public void InitStatus()
        {
            m_Status = StatusIdle;
            m_Code = string.Empty;
        }
    }
}
