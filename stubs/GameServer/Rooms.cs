// Stand-in game server: the game list, rooms (create, join by number, the waiting room with bots
// taking the free seats, ready, leave, dissolve before the game starts). The hand itself is the
// table's part, which starts from AllReady.
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    /// <summary>A seated player without a link: it is ready at once and plays by the table's rules.</summary>
    public sealed class Bot
    {
        public int Id;
        public string Name;
        public int Sex = 1;
    }

    /// <summary>One seat of a room: a user or a bot (or neither), its ready flag and its score.</summary>
    public sealed class Seat
    {
        public User User;
        public Bot Bot;
        public bool Ready;
        public int Score;

        public bool Taken { get { return User != null || Bot != null; } }
        public int Id { get { return User != null ? User.Id : Bot != null ? Bot.Id : 0; } }
        public string Name { get { return User != null ? User.Name : Bot != null ? Bot.Name : string.Empty; } }
        public int Sex { get { return User != null ? User.Sex : Bot != null ? Bot.Sex : 1; } }
        /// <summary>Where packets for this seat go: the user's game link (bots have none).</summary>
        public Link Link { get { return User != null ? User.Game : null; } }
        public bool Online { get { return Bot != null || (User != null && User.Game != null && !User.Game.Closed); } }
    }

    /// <summary>A game of the create-room list: rounds with their diamond cost, play groups, options.</summary>
    public sealed class GameDef
    {
        public int Type;
        public string Name;
        public int[] Rounds;
        public int[] Cost;
        public int Round;
        /// <summary>The play groups: the names of the choices; the default is choice 0.</summary>
        public string[][] Groups;
        /// <summary>The play type (PLAY_TYPE_* for the SingleWinning types) of each choice of group 0.</summary>
        public int[] PlayTypes;
        public string[] Options;
        public bool[] OptionsOn;
        public string Note;

        public string RoundName(int i) { return Rounds[i] + "局(钻石x" + Cost[i] + ")"; }
    }

    /// <summary>A room: its number, game and rules, owner, four seats, rounds and base score.</summary>
    public sealed class Room
    {
        public int Number;
        public GameDef Game;
        public int Type;
        /// <summary>The round choice, the chosen item of each play group, the options on or off.</summary>
        public int Round;
        public List<int> Play = new List<int>();
        public List<bool> Options = new List<bool>();
        /// <summary>The play type of the chosen group-0 item (see GameDef.PlayTypes).</summary>
        public int PlayType;
        /// <summary>The owner sits in seat 0: a user, or a bot for a room made by someone else.</summary>
        public User Owner;
        public readonly Seat[] Seats = { new Seat(), new Seat(), new Seat(), new Seat() };
        public int MaxCount;
        public int CurCount;
        public int BaseScore = 1;
        public int Banker;
        /// <summary>Set by the table when the first hand is dealt; leaving and dissolving change then.</summary>
        public bool Started;
        internal Timer BotTimer;

        public int SeatOf(User u)
        {
            for (int i = 0; i < 4; i++) if (Seats[i].User == u) return i;
            return -1;
        }
        public int Bots()
        {
            int n = 0;
            foreach (Seat s in Seats) if (s.Bot != null) n++;
            return n;
        }
        public int FreeSeat()
        {
            for (int i = 0; i < 4; i++) if (!Seats[i].Taken) return i;
            return -1;
        }
        public bool AllSeatsReady()
        {
            foreach (Seat s in Seats) if (!s.Taken || !s.Ready) return false;
            return true;
        }
        /// <summary>The rules text of the waiting room: game, rounds and play choices; the options on.</summary>
        public List<string> Rules()
        {
            var rules = new List<string> { Game.Name, Game.Rounds[Round] + "局" };
            for (int g = 0; g < Play.Count && g < Game.Groups.Length; g++) rules.Add(Game.Groups[g][Play[g]]);
            return rules;
        }
        public List<string> ChosenOptions()
        {
            var chosen = new List<string>();
            for (int i = 0; i < Options.Count && i < Game.Options.Length; i++) if (Options[i]) chosen.Add(Game.Options[i]);
            return chosen;
        }
    }

    public sealed partial class Server
    {
        /// <summary>The games offered when creating a room. The first three take the older
        /// SingleWinning path (GlobalVariable.TYPE_*) with their play types; the others SingleWinManager.</summary>
        public readonly List<GameDef> Games = new List<GameDef>
        {
            new GameDef { Type = (int)GameType.kJXNCGame, Name = "南昌麻将", Rounds = new[] { 4, 8, 16 }, Cost = new[] { 1, 2, 3 }, Round = 1,
                Groups = new[] { new[] { "原上漂", "混天霸王调", "天元神鬼" } },
                PlayTypes = new[] { GlobalVariable.PLAY_TYPE_WZQ, GlobalVariable.PLAY_TYPE_HUATAN, GlobalVariable.PLAY_TYPE_TAIYUAN },
                Options = new[] { "可吃牌", "杠上开花加倍" }, OptionsOn = new[] { true, false }, Note = "精牌可代替任意牌" },
            new GameDef { Type = (int)GameType.kJXGZGame, Name = "赣州麻将", Rounds = new[] { 4, 8, 16 }, Cost = new[] { 1, 2, 3 }, Round = 1,
                Groups = new[] { new[] { "济安拍桌", "关中不开尾" } },
                PlayTypes = new[] { GlobalVariable.PLAY_TYPE_JINANPAIJU, GlobalVariable.PLAY_TYPE_GUANZHONGBUKAIWEI },
                Options = new[] { "可吃牌" }, OptionsOn = new[] { true }, Note = string.Empty },
            new GameDef { Type = (int)GameType.kJAGame, Name = "吉安麻将", Rounds = new[] { 4, 8, 16 }, Cost = new[] { 1, 2, 3 }, Round = 1,
                Groups = new[] { new[] { "成都麻将", "广元麻将", "双流麻将", "绵阳郑州麻将" } },
                PlayTypes = new[] { GlobalVariable.PLAY_TYPE_JINAN_ZHAZHADA, GlobalVariable.PLAY_TYPE_JINAN_JIABEI, GlobalVariable.PLAY_TYPE_JINAN_DONGDANDA, GlobalVariable.PLAY_TYPE_JINAN_49DA },
                Options = new[] { "可抢杠胡", "七对可胡" }, OptionsOn = new[] { true, true }, Note = string.Empty },
            new GameDef { Type = (int)GameType.kZZGame, Name = "郑州麻将", Rounds = new[] { 4, 8, 16 }, Cost = new[] { 1, 2, 3 }, Round = 1,
                Groups = new[] { new[] { "抓2鸟", "抓4鸟", "抓6鸟" } }, PlayTypes = new[] { 0, 1, 2 },
                Options = new[] { "可抢杠胡", "七对可胡" }, OptionsOn = new[] { true, false }, Note = "中鸟的玩家加倍" },
            new GameDef { Type = (int)GameType.kZZHGame, Name = "周口晃晃", Rounds = new[] { 4, 8, 16 }, Cost = new[] { 1, 2, 3 }, Round = 1,
                Groups = new[] { new[] { "翻癞子", "不翻癞子" } }, PlayTypes = new[] { 0, 1 },
                Options = new[] { "可吃牌" }, OptionsOn = new[] { false }, Note = string.Empty },
            new GameDef { Type = (int)GameType.kGDGame, Name = "广东麻将", Rounds = new[] { 4, 8, 16 }, Cost = new[] { 1, 2, 3 }, Round = 1,
                Groups = new[] { new[] { "无鬼", "翻鬼", "白板做鬼" } }, PlayTypes = new[] { 0, 1, 2 },
                Options = new[] { "可抢杠胡", "七对可胡" }, OptionsOn = new[] { true, true }, Note = string.Empty },
        };

        public readonly Dictionary<int, Room> Rooms = new Dictionary<int, Room>();
        /// <summary>Settings: the time between two bots taking seats; how many bots a room takes (a bot
        /// owner counts), fewer than three keeping it waiting for players. Room numbers come from Seed.</summary>
        public int BotDelayMs = 400;
        public int BotsPerRoom = 3;
        private Random m_RoomNumbers;
        private int m_NextBot = 900001;

        /// <summary>The hand starts here once all four seats are ready (the table's part).</summary>
        partial void AllReady(Room room);

        /// <summary>A dissolve request in a started room (the table's part: the vote).</summary>
        partial void RemoveDuringPlay(Link link, User u, Room room);

        partial void RoomHandlers()
        {
            m_Handlers[(int)PackageType.kGameList] = GameList;
            m_Handlers[(int)PackageType.kCreateRoom] = CreateRoom;
            m_Handlers[(int)PackageType.kJoinRoomAddr] = JoinRoomAddr;
            m_Handlers[(int)PackageType.kJoinRoom] = JoinRoom;
            m_Handlers[(int)PackageType.kStartGameAction] = Ready;
            m_Handlers[(int)PackageType.kExitRoom] = ExitRoom;
            m_Handlers[(int)PackageType.kRemoveRoom] = RemoveRoom;
        }

        /// <summary>The room number sent in the login reply (the client then rejoins it), 0 for none.</summary>
        private int RoomOf(User u)
        {
            Room room = RoomWith(u);
            return room == null ? 0 : room.Number;
        }

        /// <summary>A user's gateway link came back.</summary>
        private void Rejoined(Link link, User u)
        {
            RestoreTable(link, u);
        }

        public Room RoomWith(User u)
        {
            foreach (Room r in Rooms.Values) if (r.SeatOf(u) >= 0) return r;
            return null;
        }

        private int NewRoomNumber()
        {
            if (m_RoomNumbers == null) m_RoomNumbers = new Random(Seed);
            int n;
            do n = m_RoomNumbers.Next(100000, 1000000); while (Rooms.ContainsKey(n));
            return n;
        }

        private Bot NewBot()
        {
            int id = m_NextBot++;
            return new Bot { Id = id, Name = "机器人" + (id % 1000), Sex = id % 2 == 0 ? 2 : 1 };
        }

        /// <summary>A room with the given choices; the owner (a user, else a bot) takes seat 0.</summary>
        public Room NewRoom(User owner, GameDef game, int round, List<int> play, List<bool> options)
        {
            var room = new Room { Number = NewRoomNumber(), Game = game, Type = game.Type, Round = round, Play = play, Options = options, Owner = owner };
            room.MaxCount = game.Rounds[round];
            room.PlayType = play.Count > 0 && play[0] < game.PlayTypes.Length ? game.PlayTypes[play[0]] : game.PlayTypes[0];
            if (owner != null) room.Seats[0].User = owner;
            else room.Seats[0] = new Seat { Bot = NewBot(), Ready = true };
            Rooms[room.Number] = room;
            return room;
        }

        /// <summary>A room made by someone else (a bot owner in seat 0) of one game of the list and
        /// one choice of its first play group, the rest by default; joining it by number seats the
        /// player elsewhere. Console: "botroom [game [play]]".</summary>
        public Room BotRoom(int game = 0, int play = 0)
        {
            GameDef g = Games[game];
            var choices = new List<int>(new int[g.Groups.Length]);
            if (choices.Count > 0) choices[0] = play;
            return NewRoom(null, g, g.Round, choices, new List<bool>(g.OptionsOn));
        }

        private void GameList(Link link, UnSerialize ar)
        {
            Serialize s = Packet(ClientType.kRGameList);
            s.setUChar((byte)Games.Count);
            foreach (GameDef g in Games)
            {
                s.setInt(g.Type);
                s.setString(g.Name);
                s.setUChar((byte)g.Rounds.Length);
                s.setUChar((byte)g.Round);
                for (int i = 0; i < g.Rounds.Length; i++) s.setString(g.RoundName(i));
                s.setUChar((byte)g.Groups.Length);
                foreach (string[] group in g.Groups)
                {
                    s.setUChar((byte)group.Length);
                    s.setUChar(0);
                    foreach (string item in group) s.setString(item);
                }
                s.setUChar((byte)g.Options.Length);
                for (int i = 0; i < g.Options.Length; i++)
                {
                    s.setUChar((byte)(g.OptionsOn[i] ? 1 : 0));
                    s.setString(g.Options[i]);
                }
                s.setString(g.Note);
            }
            link.Send(s);
        }

        private void CreateRoom(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null) { Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE); return; }
            int type = ar.getInt();
            int round = ar.getUChar();
            var play = new List<int>();
            for (int n = ar.getUChar(); n > 0; n--) play.Add(ar.getInt());
            var options = new List<bool>();
            for (int n = ar.getUChar(); n > 0; n--) options.Add(ar.getBool());

            GameDef game = Games.Find(g => g.Type == type);
            if (game == null || round >= game.Rounds.Length) { Error(link, GlobalVariable.ERRORCODE_KIND_NULL); return; }
            if (RoomWith(u) != null) { Error(link, GlobalVariable.ERRORCODE_ROOM_CREATE_ISIN); return; }
            // The owner pays by the rounds chosen.
            if (u.Diamonds < game.Cost[round]) { Error(link, GlobalVariable.ERRORCODE_ROOM_CREATE_CARDNUMLACK); return; }
            u.Diamonds -= game.Cost[round];
            Room room = NewRoom(u, game, round, play, options);
            Advance(u, DayTaskEnum.kPrizeTask);

            Serialize diamonds = Packet(ClientType.kRDiamondCount);
            diamonds.setInt(u.Diamonds);
            link.Send(diamonds);
            Serialize s = Packet(ClientType.kRCreateRoom);
            s.setInt(room.Number);
            link.Send(s);
            SendRoomAddr(link, room);
        }

        /// <summary>The room's address: the client leaves this link for a new one to the room.</summary>
        private void SendRoomAddr(Link link, Room room)
        {
            Serialize s = Packet(ClientType.kRJoinRoomAddr);
            s.setString("127.0.0.1:" + GamePort);
            s.setInt(room.Number);
            link.Send(s);
        }

        private void JoinRoomAddr(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null) { Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE); return; }
            if (!Rooms.TryGetValue(ar.getInt(), out Room room)) { Error(link, GlobalVariable.ERRORCODE_ROOM_JOIN_NULL); return; }
            if (room.SeatOf(u) < 0 && room.FreeSeat() < 0) { Error(link, GlobalVariable.ERRORCODE_ROOM_JOIN_OVERLOAD); return; }
            SendRoomAddr(link, room);
        }

        /// <summary>On the room link: a seat for the user, the room state, then bots for the free seats.</summary>
        private void JoinRoom(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null) { Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE); return; }
            if (!Rooms.TryGetValue(ar.getInt(), out Room room)) { Error(link, GlobalVariable.ERRORCODE_ROOM_JOIN_NULL); return; }
            link.User = u;
            u.Game = link;
            int seat = room.SeatOf(u);
            if (seat >= 0 && room.Started) { Rejoined(link, u); return; }
            if (seat < 0)
            {
                if (RoomWith(u) != null) { Error(link, GlobalVariable.ERRORCODE_ROOM_JOIN_ISIN); return; }
                seat = room.FreeSeat();
                if (seat < 0) { Error(link, GlobalVariable.ERRORCODE_ROOM_JOIN_OVERLOAD); return; }
                room.Seats[seat].User = u;
            }

            SendRoom(link, room, u, seat, false);

            if (room.FreeSeat() >= 0 && room.Bots() < BotsPerRoom && room.BotTimer == null)
            {
                room.BotTimer = new Timer(_ =>
                {
                    lock (Lock)
                    {
                        try { SeatBot(room); }
                        catch (Exception e) { Console.Error.WriteLine("server: bot in room " + room.Number + ": " + e); }
                    }
                }, null, Math.Max(1, BotDelayMs), Math.Max(1, BotDelayMs));
            }
        }

        /// <summary>The room as joining it shows it: its rules (kRReStartGame), the seats taken
        /// (kRJoinRoom; a rejoin sets its flag), the newcomer to the others, the ready status, the
        /// banker and rounds, the scores.</summary>
        private void SendRoom(Link link, Room room, User u, int seat, bool rejoin)
        {
            Serialize restart = Packet(ClientType.kRReStartGame);
            restart.setBytes(RoomInfo(room).package());
            link.Send(restart);

            Serialize s = Packet(ClientType.kRJoinRoom);
            s.setInt(seat);
            s.setInt(u.Rand);
            s.setInt(room.Number);
            s.setBool(rejoin);
            var taken = new List<int>();
            for (int i = 0; i < 4; i++) if (room.Seats[i].Taken) taken.Add(i);
            s.setInt(taken.Count);
            foreach (int i in taken)
            {
                Seat t = room.Seats[i];
                s.setInt(i);
                s.setInt(t.Id);
                s.setString(Base64(t.Name));
                s.setInt(t.Sex);
                s.setString(string.Empty);
                s.setString("127.0.0.1");
            }
            link.Send(s);
            if (!rejoin)
            {
                // The others see the newcomer take the seat.
                Serialize joined = JoinedPacket(room, seat);
                for (int i = 0; i < 4; i++) if (i != seat) Send(room, i, joined);
            }
            Broadcast(room, StatusPacket(room));

            Serialize banker = Packet(ClientType.kRBankerInfo);
            banker.setInt(room.Banker);
            banker.setInt(room.CurCount);
            banker.setInt(room.MaxCount);
            banker.setInt(room.BaseScore);
            link.Send(banker);
            Serialize scores = Packet(ClientType.kRPlayerIntegral);
            foreach (Seat t in room.Seats) scores.setInt(t.Score);
            link.Send(scores);
        }

        /// <summary>The room's info as kRReStartGame carries it: type, rules, chosen options.</summary>
        private static Serialize RoomInfo(Room room)
        {
            var info = new Serialize();
            info.setInt(room.Type);
            List<string> rules = room.Rules();
            info.setInt(rules.Count);
            foreach (string r in rules) info.setString(r);
            List<string> chosen = room.ChosenOptions();
            info.setInt(chosen.Count);
            foreach (string o in chosen) info.setString(o);
            return info;
        }

        /// <summary>One bot takes the next free seat (ready at once); the timer stops when the room is full or gone.</summary>
        private void SeatBot(Room room)
        {
            int seat = room.FreeSeat();
            if (seat < 0 || room.Bots() >= BotsPerRoom || !Rooms.ContainsKey(room.Number) || room.Started)
            {
                if (room.BotTimer != null) room.BotTimer.Dispose();
                room.BotTimer = null;
                return;
            }
            room.Seats[seat] = new Seat { Bot = NewBot(), Ready = true };
            Broadcast(room, JoinedPacket(room, seat));
            Broadcast(room, StatusPacket(room));
            CheckAllReady(room);
        }

        private Serialize JoinedPacket(Room room, int seat)
        {
            Seat t = room.Seats[seat];
            Serialize s = Packet(ClientType.kRJoinToRoom);
            s.setInt(seat);
            s.setInt(t.Score);
            s.setInt(t.Id);
            s.setString(Base64(t.Name));
            s.setInt(t.Sex);
            s.setString(string.Empty);
            s.setString("127.0.0.1");
            return s;
        }

        /// <summary>Online and ready, for the four seats.</summary>
        private Serialize StatusPacket(Room room)
        {
            Serialize s = Packet(ClientType.kRPlayerStatus);
            foreach (Seat t in room.Seats)
            {
                s.setBool(t.Online);
                s.setBool(t.Ready);
            }
            return s;
        }

        /// <summary>Sends to a seat's user (bots and empty seats get nothing).</summary>
        public void Send(Room room, int seat, Serialize s)
        {
            Link l = room.Seats[seat].Link;
            if (l != null) l.Send(s);
        }

        public void Broadcast(Room room, Serialize s)
        {
            for (int i = 0; i < 4; i++) Send(room, i, s);
        }

        private void CheckAllReady(Room room)
        {
            if (!room.Started && room.AllSeatsReady()) AllReady(room);
        }

        private void Ready(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            Room room = u == null ? null : RoomWith(u);
            if (room == null) return;
            room.Seats[room.SeatOf(u)].Ready = ar.getBool();
            Broadcast(room, StatusPacket(room));
            CheckAllReady(room);
        }

        private void ExitRoom(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            Room room = u == null ? null : RoomWith(u);
            if (room == null || room.Started) return;
            int seat = room.SeatOf(u);
            Serialize s = Packet(ClientType.kRExitRoom);
            s.setInt(seat);
            Broadcast(room, s);
            room.Seats[seat] = new Seat();
        }

        private void RemoveRoom(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            Room room = u == null ? null : RoomWith(u);
            if (room == null) return;
            if (room.Started) { RemoveDuringPlay(link, u, room); return; }
            if (room.Owner != u) return;
            Serialize s = Packet(ClientType.kRRemoveRoomResult);
            s.setBool(false);
            s.setInt(SpecialCardDefine.ERemoveRoomOpt_Creater);
            s.setString(Base64(u.Name));
            Broadcast(room, s);
            Rooms.Remove(room.Number);
        }
    }
}
