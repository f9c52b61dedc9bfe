// Stand-in game server: the lobby's own requests (the player's attributes for the profile view).
namespace GameServer
{
    public sealed partial class Server
    {
        partial void LobbyHandlers()
        {
            m_Handlers[(int)PackageType.kPlayerInfo] = PlayerInfo;
        }

        /// <summary>Points, level, the level shown (a byte) and the money paid, in UserMoreInfoView's order.</summary>
        private void PlayerInfo(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null)
            {
                Error(link, GlobalVariable.ERRORCODE_USERINFO_NULL);
                return;
            }
            Serialize s = Packet(ClientType.kRPlayerInfo);
            s.setInt(u.Points);
            s.setInt(u.Level);
            s.setUChar((byte)u.Level);
            s.setInt(0);
            link.Send(s);
        }
    }
}
