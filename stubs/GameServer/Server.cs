// Stand-in game server: listens on 127.0.0.1 (the guest port, the login port and one gateway/room
// port it hands out in its replies), keeps plain state in memory and answers each request from it.
// It is not the real server rebuilt; it speaks through the game's own Serialize/UnSerialize.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public sealed class User
    {
        public int Id;
        public int Rand;
        public string Name;
        public int Sex = 1;
        public string Token;
        public bool Guest;
        public int Diamonds = 20;
        public int Points;
        public int Level = 1;
        public int Inviter;
        public Link Game;
    }

    public sealed partial class Server
    {
        public const int GuestPort = 10007;
        public const int LoginPort = 19001;

        /// <summary>Settings: whether guest mode is offered, the gateway/room port, the wall seed, the
        /// points a new user starts with.</summary>
        public bool GuestMode = true;
        public int GamePort = 19002;
        public int Seed = 1;
        public int NewUserPoints;

        public readonly object Lock = new object();
        public readonly Dictionary<int, User> Users = new Dictionary<int, User>();
        /// <summary>Every request received, as (port, command), in order; tests read it.</summary>
        public readonly List<KeyValuePair<int, int>> Received = new List<KeyValuePair<int, int>>();
        private readonly List<TcpListener> m_Listeners = new List<TcpListener>();
        private readonly List<Link> m_Links = new List<Link>();
        private int m_NextUser = 100001;

        public void Start()
        {
            foreach (int port in new[] { GuestPort, LoginPort, GamePort })
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                // SO_REUSEADDR alone (Linux): a restart binds again at once, while a second server on the
                // same port still fails, as .NET's ReuseAddress (which adds SO_REUSEPORT) would not.
                listener.Server.SetRawSocketOption(1, 2, System.BitConverter.GetBytes(1));
                listener.Start();
                m_Listeners.Add(listener);
                new Thread(() => Accept(listener, port)) { IsBackground = true, Name = "accept " + port }.Start();
            }
        }

        public void Stop()
        {
            foreach (TcpListener l in m_Listeners) l.Stop();
            lock (Lock) foreach (Link l in m_Links) l.Close();
        }

        private void Accept(TcpListener listener, int port)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (Lock) m_Links.Add(new Link(client, port, Handle));
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        public bool HasReceived(int command) { lock (Lock) return Received.Exists(r => r.Value == command); }

        private void Handle(Link link, byte[] packet)
        {
            var ar = new UnSerialize();
            if (!ar.unpackage(packet)) return;
            int command = ar.getInt();
            lock (Lock)
            {
                Received.Add(new KeyValuePair<int, int>(link.Port, command));
                try { Dispatch(link, command, ar); }
                catch (Exception e) { Console.Error.WriteLine("server: command 0x" + command.ToString("X8") + ": " + e); }
            }
        }

        /// <summary>A new user with a fresh id and rand number.</summary>
        public User NewUser(string name, bool guest)
        {
            var u = new User { Id = m_NextUser++, Name = name, Guest = guest, Points = NewUserPoints, Rand = new Random(Seed + m_NextUser).Next(1, 1 << 30) };
            u.Token = "t" + u.Id + "-" + u.Rand;
            Users[u.Id] = u;
            return u;
        }

        /// <summary>The user a request names by id and rand number, or null.</summary>
        public User Find(int id, int rand)
        {
            return Users.TryGetValue(id, out User u) && u.Rand == rand ? u : null;
        }

        public static string Base64(string s) { return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s)); }

        public static Serialize Packet(int command)
        {
            var s = new Serialize();
            s.setInt(command);
            return s;
        }
        internal static Serialize Packet(ClientType type) { return Packet((int)type); }
        internal static Serialize Packet(ClientLoginType type) { return Packet((int)type); }

        public void Error(Link link, int code)
        {
            Serialize s = Packet(ClientType.kRError);
            s.setInt(code);
            link.Send(s);
        }
    }
}
