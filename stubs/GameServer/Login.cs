// Stand-in game server: the guest probe and guest login (guest port), WeChat and token login
// (login port), and the gateway's session start (kReLink, LoginGame).
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The lowest client version let in; older ones get the update notice.</summary>
        public int MinVersion = GlobalVariable.Version;
        /// <summary>The newest client version; an older one still let in gets the update notice.</summary>
        public int LatestVersion = GlobalVariable.Version;
        public string UpdateUrl = "http://127.0.0.1/update/";
        public readonly List<string> Notes = new List<string> { "欢迎来到欢乐麻将", "文明游戏，禁止赌博", "祝您在欢乐麻将玩的愉快!!!" };

        private readonly Dictionary<int, System.Action<Link, UnSerialize>> m_Handlers = new Dictionary<int, System.Action<Link, UnSerialize>>();

        public Server()
        {
            m_Handlers[(int)PackageLoginType.kTouristStatus] = GuestStatus;
            m_Handlers[(int)PackageLoginType.kTouristLogin] = GuestLogin;
            m_Handlers[(int)PackageLoginType.kWeixinLogin] = WeixinLogin;
            m_Handlers[(int)PackageLoginType.kTokenLogin] = TokenLogin;
            m_Handlers[(int)PackageType.kReLink] = ReLink;
            m_Handlers[(int)PackageType.kLoginGame] = LoginGame;
            LobbyHandlers();
            ListHandlers();
            RoomHandlers();
            TableHandlers();
            RoundHandlers();
            ChatHandlers();
            PlaybackHandlers();
        }

        // Each part of the server registers its own handlers in a file of its own.
        partial void LobbyHandlers();
        partial void ListHandlers();
        partial void RoomHandlers();
        partial void TableHandlers();
        partial void RoundHandlers();
        partial void ChatHandlers();
        partial void PlaybackHandlers();

        private void Dispatch(Link link, int command, UnSerialize ar)
        {
            if (m_Handlers.TryGetValue(command, out var handler)) handler(link, ar);
            else System.Console.Error.WriteLine("server: no handler for 0x" + command.ToString("X8"));
        }

        /// <summary>Console commands of the server program.</summary>
        public void Command(string line)
        {
            lock (Lock)
            {
                if (line == "guest on" || line == "guest off") GuestMode = line == "guest on";
                string[] w = line.Split(' ');
                if (w[0] == "drop" && w.Length > 1) System.Console.WriteLine(Drop(int.Parse(w[1]), w.Length > 2 && w[2] == "silent") ? "dropped" : "no link");
                if (w[0] == "botroom") System.Console.WriteLine("room " + BotRoom(w.Length > 1 ? int.Parse(w[1]) : 0, w.Length > 2 ? int.Parse(w[2]) : 0).Number);
            }
        }

        private void GuestStatus(Link link, UnSerialize ar)
        {
            Serialize s = Packet(ClientLoginType.kRTouristStatus);
            s.setBool(GuestMode);
            link.Send(s);
        }

        /// <summary>An old client gets the update notice with its URL; true when let in.</summary>
        private bool VersionOk(Link link, int version)
        {
            if (version >= MinVersion)
            {
                if (version < LatestVersion)
                {
                    Serialize notice = Packet(ClientLoginType.kRUpdateInfo);
                    notice.setInt((int)GameLoginCode.k8003);
                    notice.setString("有新版本可以更新");
                    notice.setString(UpdateUrl);
                    link.Send(notice);
                }
                return true;
            }
            Serialize s = Packet(ClientLoginType.kRGatewayError);
            s.setInt((int)GameLoginCode.k8003);
            s.setString("发现新版本，请更新后再进入游戏");
            s.setString(UpdateUrl);
            link.Send(s);
            return false;
        }

        private void Refuse(Link link)
        {
            Serialize s = Packet(ClientLoginType.kRGatewayError);
            s.setInt((int)GameLoginCode.k8001);
            link.Send(s);
        }

        private void GuestLogin(Link link, UnSerialize ar)
        {
            if (!VersionOk(link, ar.getInt())) return;
            if (!GuestMode) { Refuse(link); return; }
            User u = NewUser("游客", true);
            u.Name = "游客" + u.Id;
            SendLogin(link, u, ClientLoginType.kRTouristLogin);
        }

        private void WeixinLogin(Link link, UnSerialize ar)
        {
            string code = System.Text.Encoding.UTF8.GetString(ar.getByteString());
            if (!VersionOk(link, ar.getInt())) return;
            if (code.Length == 0) { Refuse(link); return; }
            User u = NewUser("微信玩家", false);
            SendLogin(link, u, ClientLoginType.kRWeixinLogin);
        }

        private void TokenLogin(Link link, UnSerialize ar)
        {
            string token = ar.getString();
            int id = ar.getInt();
            if (!VersionOk(link, ar.getInt())) return;
            Serialize s = Packet(ClientLoginType.kRTokenLogin);
            bool known = Users.TryGetValue(id, out User u) && !u.Guest && u.Token == token;
            s.setBool(known);
            if (known)
            {
                s.setInt(u.Id);
                s.setString(u.Token);
            }
            link.Send(s);
            if (known) SendLogin(link, u, ClientLoginType.kRWeixinLogin);
        }

        /// <summary>The login info, the token for a WeChat user, then the user and the gateway.</summary>
        private void SendLogin(Link link, User u, ClientLoginType kind)
        {
            Serialize info = Packet(ClientLoginType.kRLoginInfo);
            info.setInt(u.Diamonds);
            info.setString(GlobalVariable.sWeixinNumber);
            info.setString(GlobalVariable.sWeixinNumber2);
            info.setInt(u.Inviter);
            info.setBool(false);
            info.setString(string.Empty);
            info.setBool(true);
            info.setBool(false);
            var notes = new Serialize();
            notes.setInt(Notes.Count);
            foreach (string n in Notes) notes.setString(n);
            var block = new Serialize();
            block.setBytes(notes.package());
            block.setString(GlobalVariable.sInfo1);
            block.setString("活动进行中");
            block.setBool(false);
            block.setString(GlobalVariable.NewPlayerInfo);
            block.setString(GlobalVariable.OldPlayerInfo);
            info.setBytes(block.package());
            info.setInt(GlobalVariable.Version);
            info.setBool(false);
            link.Send(info);

            if (kind == ClientLoginType.kRWeixinLogin)
            {
                Serialize token = Packet(ClientLoginType.kRTokenInfo);
                token.setInt(u.Id);
                token.setString(u.Token);
                link.Send(token);
            }

            Serialize s = Packet(kind);
            s.setInt(u.Id);
            s.setInt(u.Rand);
            s.setString(Base64(u.Name));
            s.setInt(u.Sex);
            s.setString(string.Empty);
            s.setString("127.0.0.1");
            s.setInt(RoomOf(u));
            s.setInt(1);
            s.setString("127.0.0.1:" + GamePort);
            link.Send(s);
        }

        /// <summary>The gateway link's first packet: id, rand number and token name the session.</summary>
        private void ReLink(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null)
            {
                Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE);
                return;
            }
            link.User = u;
            u.Game = link;
            link.Send(Packet(ClientType.kRRelink));
            Rejoined(link, u);
        }

        private void LoginGame(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null)
            {
                Error(link, GlobalVariable.ERRORCODE_HALLCONNECT);
                return;
            }
            Serialize s = Packet(ClientType.kRDiamondCount);
            s.setInt(u.Diamonds);
            link.Send(s);
        }
    }
}
