// Stand-in game server: the end of a hand and of a room. A hand ends on a win or an empty wall
// (HandEnded): the scores, the hands shown (kRShowPlayerCards), the jing counts (kRTurnPick) and
// the round result in the layout of the room's variant (kRSingleResult for the older SingleWinning
// path, kRSingleResultEx for SingleWinManager), the winning hand's share page; the next hand starts
// once every seat is ready again. After the last round, or a dissolve vote all agree to, the final
// result (kRCalculResult / kRCalculResultEx) and the scores' share page; then the room is gone.
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    /// <summary>A room's round scores per seat, the wins each seat's discard gave away, and a running dissolve vote.</summary>
    public sealed class Tally
    {
        public readonly List<int>[] Rounds = { new List<int>(), new List<int>(), new List<int>(), new List<int>() };
        public readonly int[] Fed = new int[4];
        /// <summary>The seat that asked to dissolve (-1 no vote) and each seat's answer: 1 agree, 0 refuse, -1 none yet.</summary>
        public int Asker = -1;
        public readonly int[] Votes = { -1, -1, -1, -1 };
        public DateTime VoteStart;
        internal Timer VoteTimer;
    }

    public sealed partial class Server
    {
        /// <summary>Settings: what a win scores (times the base score) from the discarder, or from each
        /// other seat when self-drawn; how long bots take to answer a dissolve vote, and the time after
        /// which the seats that have not answered count as agreeing (as the vote dialog says).</summary>
        public int DiscardWinScore = 3;
        public int SelfDrawnWinScore = 2;
        public int BotVoteMs = 400;
        public int VoteMs = 120000;
        /// <summary>Setting: the diamonds a shared result page earns.</summary>
        public int ResultShareReward = 1;
        /// <summary>Setting: JABJ's layout flag in the round result (1 or 2 its own view, 0 the plain one).</summary>
        public int JabjLayout = 1;
        public readonly Dictionary<Room, Tally> Tallies = new Dictionary<Room, Tally>();
        private int m_NextShare = 1;

        partial void RoundHandlers()
        {
            // A ready after a hand's result starts the next hand once every seat is ready again.
            Action<Link, UnSerialize> ready = m_Handlers[(int)PackageType.kStartGameAction];
            m_Handlers[(int)PackageType.kStartGameAction] = (link, ar) =>
            {
                ready(link, ar);
                NextHand(link.User == null ? null : RoomWith(link.User));
            };
            m_Handlers[(int)PackageType.kResponseRemoveRoomAction] = Vote;
            m_Handlers[(int)PackageType.kShareSuccess] = ShareSuccess;
        }

        public Tally TallyOf(Room room)
        {
            if (!Tallies.TryGetValue(room, out Tally t)) Tallies[room] = t = new Tally();
            return t;
        }

        /// <summary>The older path (SingleWinning, GlobalVariable.TYPE_*): the jing games.</summary>
        private static bool OlderPath(Room room)
        {
            int t = room.Type;
            return t == GlobalVariable.TYPE_HN || t == GlobalVariable.TYPE_GD_QD || t == GlobalVariable.TYPE_GD_SK
                || t == GlobalVariable.TYPE_GD_CZ || t == GlobalVariable.TYPE_YZHZ || t == GlobalVariable.TYPE_YZHM;
        }

        private void NextHand(Room room)
        {
            if (room == null || !room.Started || !Hands.TryGetValue(room, out Hand h) || !h.Over) return;
            if (TallyOf(room).Asker >= 0 || room.CurCount >= room.MaxCount || !room.AllSeatsReady()) return;
            StartHand(room);
        }

        partial void HandEnded(Room room, int winner, int discarder, int winTile)
        {
            Hand h = Hands[room];
            Tally tally = TallyOf(room);
            List<int> birds = winner >= 0 ? Birds(h) : new List<int>();
            List<int> hits = birds.FindAll(t => t / 4 < 27 && t / 4 % 9 % 4 == 0);
            // The winner takes from the discarder, or from each other seat when self-drawn; each bird hit adds a base score per payer.
            var win = new int[4];
            var bird = new int[4];
            for (int i = 0; i < 4 && winner >= 0; i++)
            {
                if (i == winner || (discarder >= 0 && i != discarder)) continue;
                int pay = (discarder >= 0 ? DiscardWinScore : SelfDrawnWinScore) * room.BaseScore;
                win[i] -= pay;
                win[winner] += pay;
                bird[i] -= hits.Count * room.BaseScore;
                bird[winner] += hits.Count * room.BaseScore;
            }
            for (int i = 0; i < 4; i++)
            {
                room.Seats[i].Score += win[i] + bird[i];
                tally.Rounds[i].Add(win[i] + bird[i]);
                if (room.Seats[i].User == null) continue;
                room.Seats[i].Ready = false;
                Advance(room.Seats[i].User, DayTaskEnum.kIngetral);
            }
            if (winner >= 0 && discarder >= 0) tally.Fed[discarder]++;

            Serialize cards = Packet(ClientType.kRShowPlayerCards);
            for (int i = 0; i < 4; i++)
            {
                cards.setInt(h.Tiles[i].Count);
                foreach (int t in h.Tiles[i]) cards.setUChar((byte)t);
            }
            ToAll(h, cards);
            if (OlderPath(room))
            {
                ToAll(h, TurnPick(h));
                ToAll(h, SingleResult(h, winner, discarder, winTile, win));
            }
            else ToAll(h, SingleResultEx(h, winner, discarder, winTile, win, bird, birds, hits));
            if (winner >= 0)
            {
                room.Banker = winner;
                if (room.Seats[winner].User != null) Send(room, winner, WinSharePage(h, winner, discarder, winTile));
            }
            if (room.CurCount >= room.MaxCount) EndRoom(room, false);
        }

        /// <summary>The birds (ZZ: 2, 4 or 6 by the play choice) or horses (GD: 2) caught from the wall
        /// after a win; a bird of rank 1, 5 or 9 hits.</summary>
        private static List<int> Birds(Hand h)
        {
            int n = h.Room.Type == (int)GameType.kZZGame ? 2 * (h.Room.PlayType + 1) : h.Room.Type == (int)GameType.kGDGame ? 2 : 0;
            return h.Wall.GetRange(0, Math.Min(n, h.Wall.Count));
        }

        private static int Count(Hand h, int seat, int face)
        {
            int n = h.Tiles[seat].FindAll(t => t / 4 == face).Count;
            foreach (Meld m in h.Melds[seat]) n += m.Tiles.FindAll(t => t / 4 == face).Count;
            return n;
        }

        /// <summary>How many of each wild pair's tiles every seat holds, in the play type's layout
        /// (TurnJing.parsePick): the up pair, the down pair (not for 7 and 8), the left and right pairs (4);
        /// for 2 the extra down pairs after a block of their own.</summary>
        private static Serialize TurnPick(Hand h)
        {
            int type = h.Room.PlayType;
            List<int> p = h.Picks;
            Serialize s = Packet(ClientType.kRTurnPick);
            s.setInt(type);
            bool down = type != 7 && type != 8;
            for (int i = 0; i < 4; i++)
            {
                s.setInt(i);
                s.setInt(Count(h, i, p[0] / 4));
                s.setInt(Count(h, i, p[1] / 4));
                if (down) { s.setInt(Count(h, i, p[2] / 4)); s.setInt(Count(h, i, p[3] / 4)); }
                s.setBool(false);
                if (down) s.setBool(false);
                s.setInt(0);
                if (down) s.setInt(0);
                if (type == GlobalVariable.PLAY_TYPE_GUANZHONGBUKAIWEI)
                {
                    for (int k = 4; k < 8; k++) s.setInt(Count(h, i, p[k] / 4));
                    s.setBool(false);
                    s.setBool(false);
                    s.setInt(0);
                    s.setInt(0);
                }
            }
            if (type == GlobalVariable.PLAY_TYPE_TAIYUAN)
            {
                var block = new Serialize();
                int pairs = (p.Count - 4) / 2;
                block.setInt(pairs);
                for (int k = 0; k < pairs; k++)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        block.setInt(Count(h, i, p[4 + 2 * k] / 4));
                        block.setInt(Count(h, i, p[5 + 2 * k] / 4));
                        block.setInt(0);
                        block.setBool(false);
                    }
                }
                s.setBytes(block.package());
            }
            return s;
        }

        /// <summary>The hand types of a win (SingleWinning.CardWinningEnum, PageShareMgr's table): a
        /// plain win (0), all triplets (3).</summary>
        private static List<int> Patterns(Hand h, int winner)
        {
            var patterns = new List<int>();
            if (winner < 0) return patterns;
            patterns.Add(0);
            var n = new int[34];
            foreach (int t in h.Tiles[winner]) n[t / 4]++;
            bool triplets = !h.Melds[winner].Exists(m => m.Type == (int)OptTypeEnum.kOPT_Eat) && Array.FindAll(n, c => c == 2).Length == 1
                && Array.TrueForAll(n, c => c == 0 || c == 2 || c == 3);
            if (triplets) patterns.Add(3);
            return patterns;
        }

        /// <summary>A set as SingleWinning.CardTypeEnum: chi 0, peng 1, exposed or added gang 2, concealed gang 3.</summary>
        private static int SetType(Meld m)
        {
            switch ((OptTypeEnum)m.Type)
            {
                case OptTypeEnum.kOPT_Eat: return (int)SingleWinning.CardTypeEnum.kCTEat;
                case OptTypeEnum.kOPT_Touch: return (int)SingleWinning.CardTypeEnum.kCTTouch;
                case OptTypeEnum.kOPT_Bar2: return (int)SingleWinning.CardTypeEnum.kCTBar2;
                default: return (int)SingleWinning.CardTypeEnum.kCTBar1;
            }
        }

        /// <summary>The winner's sets: count, then per set its type, tile count and tiles.</summary>
        private static void Sets(Serialize s, Hand h, int winner)
        {
            List<Meld> melds = winner >= 0 ? h.Melds[winner] : new List<Meld>();
            s.setInt(melds.Count);
            foreach (Meld m in melds)
            {
                s.setInt(SetType(m));
                s.setInt(m.Tiles.Count);
                foreach (int t in m.Tiles) s.setUChar((byte)t);
            }
        }

        /// <summary>kRSingleResult: the play type, then the layout its result class reads (SingleWinning
        /// for 0/3, HTYX 1, TYSG 2, GZ 4, JABJ 6-9).</summary>
        private Serialize SingleResult(Hand h, int winner, int discarder, int winTile, int[] win)
        {
            Room room = h.Room;
            int type = room.PlayType;
            List<int> patterns = Patterns(h, winner);
            bool triplets = patterns.Contains(3);
            Serialize s = Packet(ClientType.kRSingleResult);
            s.setInt(type);
            bool jabj = type >= GlobalVariable.PLAY_TYPE_JINAN_ZHAZHADA;
            // JABJ's layout flag: 1 takes its own view with the multiplier and cap per player.
            if (jabj) s.setInt(JabjLayout);
            s.setInt(winner);
            switch (type)
            {
                case GlobalVariable.PLAY_TYPE_HUATAN:
                case GlobalVariable.PLAY_TYPE_GUANZHONGBUKAIWEI:
                    // King win, banker, discarder, self-drawn, alone, kaihua, capped.
                    s.setBool(false);
                    s.setInt(room.Banker);
                    s.setInt(discarder);
                    s.setBool(winner >= 0 && discarder < 0);
                    s.setBool(false);
                    s.setBool(false);
                    s.setBool(false);
                    break;
                case GlobalVariable.PLAY_TYPE_WZQ:
                case GlobalVariable.PLAY_TYPE_JINANPAIJU:
                    // Two red, banker, discarder, all triplets, seven pairs, the two xi flags.
                    s.setBool(false);
                    s.setInt(room.Banker);
                    s.setInt(discarder);
                    s.setBool(triplets);
                    s.setBool(false);
                    s.setBool(false);
                    s.setBool(false);
                    break;
                default:
                    // TYSG and JABJ: red chaowei, banker, discarder, four flags.
                    s.setBool(false);
                    s.setInt(room.Banker);
                    s.setInt(discarder);
                    for (int k = 0; k < 4; k++) s.setBool(false);
                    break;
            }
            s.setInt(patterns.Count);
            foreach (int p in patterns) s.setInt(p);
            s.setInt(4);
            for (int i = 0; i < 4; i++)
            {
                int up = Count(h, i, h.Picks[0] / 4) + Count(h, i, h.Picks[1] / 4);
                int down = Count(h, i, h.Picks[2] / 4) + Count(h, i, h.Picks[3] / 4);
                // The seat's id (the name's placeholder), total, jing points, up and down jing.
                s.setInt(room.Seats[i].Id);
                s.setInt(room.Seats[i].Score);
                s.setInt(up + down);
                s.setInt(up);
                bool pick2 = type != GlobalVariable.PLAY_TYPE_TAIYUAN && (!jabj || type == 6 || type == 9);
                if (pick2 || type == GlobalVariable.PLAY_TYPE_TAIYUAN) s.setInt(pick2 ? down : 0);
                if (type == GlobalVariable.PLAY_TYPE_GUANZHONGBUKAIWEI)
                {
                    s.setInt(Count(h, i, h.Picks[4] / 4) + Count(h, i, h.Picks[5] / 4));
                    s.setInt(Count(h, i, h.Picks[6] / 4) + Count(h, i, h.Picks[7] / 4));
                }
                // Round win, reward, exposed and concealed gangs, jing gang, chao gang.
                s.setInt(win[i]);
                for (int k = 0; k < 5; k++) s.setInt(0);
                if (type == GlobalVariable.PLAY_TYPE_HUATAN) s.setInt(0);
                if (type == GlobalVariable.PLAY_TYPE_TAIYUAN) s.setInt(down);
                if (jabj && JabjLayout != 0)
                {
                    s.setInt(1);
                    s.setBool(false);
                }
            }
            Sets(s, h, winner);
            if (winner >= 0)
            {
                s.setUChar((byte)winTile);
                s.setInt(1);
                s.setInt(winner);
                s.setInt(h.Tiles[winner].Count);
                foreach (int t in h.Tiles[winner]) s.setUChar((byte)t);
            }
            return s;
        }

        /// <summary>kRSingleResultEx: the room type, then ZZSingleWin's layout: winner, banker, discarder,
        /// hand types, per seat total, win, birds and gangs, the winner's sets, the winning tile and hand,
        /// the birds and those that hit.</summary>
        private Serialize SingleResultEx(Hand h, int winner, int discarder, int winTile, int[] win, int[] bird, List<int> birds, List<int> hits)
        {
            Room room = h.Room;
            Serialize s = Packet(ClientType.kRSingleResultEx);
            s.setInt(room.Type);
            s.setInt(winner);
            s.setInt(room.Banker);
            s.setInt(discarder);
            List<int> patterns = Patterns(h, winner);
            s.setInt(patterns.Count);
            foreach (int p in patterns) s.setInt(p);
            s.setInt(4);
            for (int i = 0; i < 4; i++)
            {
                s.setInt(room.Seats[i].Score);
                s.setInt(win[i]);
                s.setInt(bird[i]);
                s.setInt(0);
            }
            Sets(s, h, winner);
            if (winner >= 0)
            {
                s.setUChar((byte)winTile);
                s.setInt(h.Tiles[winner].Count);
                foreach (int t in h.Tiles[winner]) s.setUChar((byte)t);
            }
            s.setInt(birds.Count);
            foreach (int t in birds) s.setUChar((byte)t);
            s.setInt(hits.Count);
            foreach (int t in hits) s.setUChar((byte)t);
            return s;
        }

        /// <summary>kRShareScore in PageShareMgr's order: id, a string, a count, the text, the background
        /// and slogan images of the pageshare_ab bundle, the win types (none for the scores page), then
        /// a block with the page's data.</summary>
        private Serialize SharePage(string text, List<int> winTypes, Serialize block)
        {
            Serialize s = Packet(ClientType.kRShareScore);
            s.setInt(m_NextShare++);
            s.setString(string.Empty);
            s.setInt(1);
            s.setString(text);
            s.setString("bg1");
            s.setString("slogan1");
            s.setInt(winTypes.Count);
            foreach (int w in winTypes) s.setInt(w);
            s.setBytes(block.package());
            return s;
        }

        /// <summary>The winning hand's page: self-drawn, robbed gang, discarder, the wild tiles (jing 1,
        /// gui 3), the hand as one group, then four set groups.</summary>
        private Serialize WinSharePage(Hand h, int winner, int discarder, int winTile)
        {
            var b = new Serialize();
            b.setBool(discarder < 0);
            b.setBool(false);
            b.setInt(discarder);
            int special = OlderPath(h.Room) ? 1 : h.Room.Type == (int)GameType.kGDGame && h.Picks.Count > 0 ? 3 : 0;
            List<int> wild = special == 0 ? new List<int>() : h.Picks.GetRange(0, Math.Min(2, h.Picks.Count));
            b.setInt(special);
            b.setInt(wild.Count);
            foreach (int t in wild) b.setInt(t);
            b.setInt(1);
            b.setInt((int)SingleWinning.CardTypeEnum.kCTEmpty);
            b.setInt(h.Tiles[winner].Count);
            foreach (int t in h.Tiles[winner]) b.setUChar((byte)t);
            for (int k = 0; k < 4; k++)
            {
                Meld m = k < h.Melds[winner].Count ? h.Melds[winner][k] : null;
                b.setInt(m == null ? (int)SingleWinning.CardTypeEnum.kCTEmpty : SetType(m));
                b.setInt(m == null ? 0 : m.Tiles.Count);
                if (m != null) foreach (int t in m.Tiles) b.setUChar((byte)t);
            }
            return SharePage("我在欢乐麻将胡牌啦，快来一起玩！", Patterns(h, winner), b);
        }

        /// <summary>The room is over: the final result (the older path's kRCalculResult, else
        /// kRCalculResultEx after the room type) in ResultCountView's order: dissolved, rounds, per seat
        /// the total and round scores, the big winners, the seats that gave most wins away; the scores'
        /// share page; then the room is gone.</summary>
        private void EndRoom(Room room, bool dissolved)
        {
            Tally tally = TallyOf(room);
            Serialize s = Packet(OlderPath(room) ? ClientType.kRCalculResult : ClientType.kRCalculResultEx);
            if (!OlderPath(room)) s.setInt(room.Type);
            s.setBool(dissolved);
            s.setInt(tally.Rounds[0].Count);
            int best = int.MinValue, fed = 0;
            for (int i = 0; i < 4; i++)
            {
                s.setInt(room.Seats[i].Score);
                s.setInt(tally.Rounds[i].Count);
                foreach (int r in tally.Rounds[i]) s.setInt(r);
                best = Math.Max(best, room.Seats[i].Score);
                fed = Math.Max(fed, tally.Fed[i]);
            }
            var winners = new List<int>();
            var feeders = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                if (best > 0 && room.Seats[i].Score == best) winners.Add(i);
                if (fed > 0 && tally.Fed[i] == fed) feeders.Add(i);
            }
            s.setInt(winners.Count);
            foreach (int i in winners) s.setInt(i);
            s.setInt(feeders.Count);
            foreach (int i in feeders) s.setInt(i);
            Broadcast(room, s);

            var scores = new Serialize();
            foreach (Seat t in room.Seats) scores.setInt(t.Score);
            Broadcast(room, SharePage("房间" + room.Number + "的战绩", new List<int>(), scores));

            if (Hands.TryGetValue(room, out Hand h) && !h.Over)
            {
                h.Over = true;
                if (h.Timer != null) h.Timer.Dispose();
            }
            if (tally.VoteTimer != null) tally.VoteTimer.Dispose();
            if (room.BotTimer != null) room.BotTimer.Dispose();
            Rooms.Remove(room.Number);
            Tallies.Remove(room);
        }

        partial void RemoveDuringPlay(Link link, User u, Room room)
        {
            AskToDissolve(room, room.SeatOf(u));
        }

        /// <summary>A seat asks to dissolve a started room: the others vote (bots agree), all agreeing
        /// ends the room, a refusal goes on playing.</summary>
        public void AskToDissolve(Room room, int seat)
        {
            Tally tally = TallyOf(room);
            if (tally.Asker >= 0 || !Rooms.ContainsKey(room.Number)) return;
            tally.Asker = seat;
            tally.VoteStart = DateTime.Now;
            for (int i = 0; i < 4; i++) tally.Votes[i] = i == seat ? 1 : -1;
            Serialize tip = Packet(ClientType.kRRemoveRoomTip);
            tip.setInt(seat);
            Broadcast(room, tip);
            VoteStatus(room);
            tally.VoteTimer = new Timer(_ =>
            {
                lock (Lock)
                {
                    try { VoteTimeUp(room); }
                    catch (Exception e) { Console.Error.WriteLine("server: vote in room " + room.Number + ": " + e); }
                }
            }, null, Math.Max(1, BotVoteMs), Math.Max(1, BotVoteMs));
        }

        /// <summary>The bots answer at the first tick; the seats still silent when the time is up agree.</summary>
        private void VoteTimeUp(Room room)
        {
            if (!Tallies.TryGetValue(room, out Tally tally) || tally.Asker < 0) return;
            bool late = DateTime.Now - TimeSpan.FromMilliseconds(VoteMs) > tally.VoteStart;
            for (int i = 0; i < 4; i++)
                if (tally.Votes[i] < 0 && (room.Seats[i].Bot != null || late)) tally.Votes[i] = 1;
            VoteStatus(room);
            Counted(room);
        }

        private void Vote(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            Room room = u == null ? null : RoomWith(u);
            if (room == null || TallyOf(room).Asker < 0) return;
            TallyOf(room).Votes[room.SeatOf(u)] = ar.getBool() ? 1 : 0;
            VoteStatus(room);
            Counted(room);
        }

        /// <summary>kRRemoveRoomStatus: for the three seats after the asker, the seat and its answer.</summary>
        private void VoteStatus(Room room)
        {
            Tally tally = TallyOf(room);
            Serialize s = Packet(ClientType.kRRemoveRoomStatus);
            for (int k = 1; k < 4; k++)
            {
                int i = (tally.Asker + k) % 4;
                s.setInt(i);
                s.setInt(tally.Votes[i]);
            }
            Broadcast(room, s);
        }

        /// <summary>A refusal ends the vote and play goes on; all agreeing dissolves the room.</summary>
        private void Counted(Room room)
        {
            Tally tally = TallyOf(room);
            bool refused = Array.IndexOf(tally.Votes, 0) >= 0;
            if (!refused && Array.IndexOf(tally.Votes, -1) >= 0) return;
            tally.VoteTimer.Dispose();
            tally.VoteTimer = null;
            tally.Asker = -1;
            Serialize s = Packet(ClientType.kRRemoveRoomResult);
            s.setBool(true);
            if (refused)
            {
                s.setInt(SpecialCardDefine.ERemoveRoomOpt_Remove);
                s.setString(string.Empty);
                Broadcast(room, s);
                NextHand(room);
                return;
            }
            var names = new List<string>();
            foreach (Seat t in room.Seats) names.Add(Base64(t.Name));
            s.setInt(SpecialCardDefine.ERemoveRoomOpt_Agree);
            s.setString(string.Join(",", names));
            Broadcast(room, s);
            EndRoom(room, true);
        }

        /// <summary>A result page shared (1 a winning hand, 2 the scores): the reward in diamonds.</summary>
        private void ShareSuccess(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null) { Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE); return; }
            u.Diamonds += ResultShareReward;
            Serialize s = Packet(ClientType.kRDiamondCount);
            s.setInt(u.Diamonds);
            link.Send(s);
        }
    }
}
