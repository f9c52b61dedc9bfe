// Stand-in game server: one hand of a room. The wall (shuffled from the seed, or in the order a
// test gives), the deal, the wild tiles of the variant, turns (bots discard what they draw after a
// short delay), the player's discards, and the claims offered to the player on a discard or on its
// own draw. The end of the hand is the round's part: HandEnded.
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    /// <summary>A set beside a hand: the claim that made it (OptTypeEnum; a gang added onto a peng is
    /// kOPT_Repair), its tiles, the seat whose discard it took (-1 none).</summary>
    public sealed class Meld
    {
        public int Type;
        public List<int> Tiles = new List<int>();
        public int From = -1;
    }

    /// <summary>The table state of one hand; tiles are the client's indices 0-135 (index/4 is the face).</summary>
    public sealed class Hand
    {
        public Room Room;
        /// <summary>The tiles not drawn yet, the next draw first (replacement draws after a gang too).</summary>
        public List<int> Wall = new List<int>();
        /// <summary>Per seat: the concealed tiles, the sets beside them, the discards still lying on the table.</summary>
        public readonly List<int>[] Tiles = { new List<int>(), new List<int>(), new List<int>(), new List<int>() };
        public readonly List<Meld>[] Melds = { new List<Meld>(), new List<Meld>(), new List<Meld>(), new List<Meld>() };
        public readonly List<int>[] Discards = { new List<int>(), new List<int>(), new List<int>(), new List<int>() };
        /// <summary>The wild tiles sent before the deal: jing games the up pair, the down pair and the
        /// extras of play types 2 and 4; the lai tile; the gui tile (twice for 白板做鬼); empty for none.</summary>
        public readonly List<int> Picks = new List<int>();
        /// <summary>The seat to discard (-1 while a discard waits for claims or the next draw) and the tile it drew (-1 after a claim).</summary>
        public int Turn = -1;
        public int Drawn = -1;
        public int Discarder = -1;
        public int LastDiscard = -1;
        /// <summary>The offer waiting for an answer: the seat (-1 none), the options (OptTypeEnum bits), the tile,
        /// whether it is on the seat's own draw, and for a discard the place after the discarder it was asked at.</summary>
        public int OfferSeat = -1;
        public int Offer;
        public int OfferTile = -1;
        public bool OfferOnDraw;
        public int OfferStep;
        /// <summary>The seat whose added gang waits on a robbing offer (-1 none).</summary>
        public int RobFrom = -1;
        public bool Over;
        /// <summary>The hand for playback: the packets sent before the deal (RecordFirst of them: the wild
        /// tiles), the four kRCards in seat order, then every other packet of the hand in play order, a
        /// draw recorded as kRCardIn with its tile whoever drew.</summary>
        public readonly List<byte[]> Record = new List<byte[]>();
        public int RecordFirst;
        internal Timer Timer;
    }

    public sealed partial class Server
    {
        /// <summary>A test's wall: these tiles are drawn first in this order (13 for each seat from
        /// seat 0, then the draws), the tiles not listed follow in ascending order. Null: shuffled from Seed.</summary>
        public List<int> WallOrder;
        /// <summary>Setting: how long a bot takes to discard what it drew.</summary>
        public int BotPlayMs = 400;
        public readonly Dictionary<Room, Hand> Hands = new Dictionary<Room, Hand>();

        /// <summary>The hand is over: a win (discarder -1 when self-drawn; the winning tile joins the
        /// winner's Tiles) or an empty wall (winner -1). The round's part.</summary>
        partial void HandEnded(Room room, int winner, int discarder, int winTile);

        partial void TableHandlers()
        {
            m_Handlers[(int)PackageType.kCardOutAction] = CardOut;
            m_Handlers[(int)PackageType.kEatCardAction] = (l, ar) => Claim(l, ar, OptTypeEnum.kOPT_Eat, 2);
            m_Handlers[(int)PackageType.kTouchCardAction] = (l, ar) => Claim(l, ar, OptTypeEnum.kOPT_Touch, 2);
            m_Handlers[(int)PackageType.kOpenBarCardAction] = (l, ar) => Claim(l, ar, OptTypeEnum.kOPT_Bar1, 3);
            m_Handlers[(int)PackageType.kSecretBarCardAction] = (l, ar) => Claim(l, ar, OptTypeEnum.kOPT_Bar2, 4);
            m_Handlers[(int)PackageType.kRepairBarCardAction] = RepairBar;
            m_Handlers[(int)PackageType.kGiveupPrivateAction] = Pass;
            m_Handlers[(int)PackageType.kWinningAction] = Winning;
        }

        partial void AllReady(Room room)
        {
            StartHand(room);
        }

        /// <summary>Deals a new hand of the room: wild tiles, the four hands, banker and tiles left, the banker's draw.</summary>
        public Hand StartHand(Room room)
        {
            room.Started = true;
            room.CurCount++;
            Hands.TryGetValue(room, out Hand last);
            var h = new Hand { Room = room, Wall = NewWall(room) };
            Hands[room] = h;
            for (int i = 0; i < 4; i++)
            {
                h.Tiles[i].AddRange(h.Wall.GetRange(0, 13));
                h.Wall.RemoveRange(0, 13);
            }
            // The wild tiles come first: they choose the start animation and mark the dealt hand.
            foreach (Serialize s in PickPackets(h, last))
            {
                Broadcast(room, s);
                h.Record.Add(s.package());
                h.RecordFirst++;
            }
            for (int i = 0; i < 4; i++)
            {
                Serialize s = Packet(ClientType.kRCards);
                foreach (int t in h.Tiles[i]) s.setUChar((byte)t);
                Send(room, i, s);
                h.Record.Add(s.package());
            }
            Serialize banker = Packet(ClientType.kRBankerInfo);
            banker.setInt(room.Banker);
            banker.setInt(room.CurCount);
            banker.setInt(room.MaxCount);
            banker.setInt(room.BaseScore);
            ToAll(h, banker);
            Draw(h, room.Banker);
            return h;
        }

        private List<int> NewWall(Room room)
        {
            var wall = new List<int>();
            if (WallOrder != null) foreach (int t in WallOrder) if (t >= 0 && t < 136 && !wall.Contains(t)) wall.Add(t);
            for (int t = 0; t < 136; t++) if (!wall.Contains(t)) wall.Add(t);
            if (WallOrder == null)
            {
                var random = new Random(Seed * 1000 + room.CurCount);
                for (int i = wall.Count - 1; i > 0; i--)
                {
                    int j = random.Next(i + 1);
                    (wall[i], wall[j]) = (wall[j], wall[i]);
                }
            }
            return wall;
        }

        /// <summary>The face after a face in its suit, winds and dragons each round in a ring.</summary>
        private static int NextFace(int face)
        {
            if (face < 27) return face / 9 * 9 + (face % 9 + 1) % 9;
            if (face < 31) return 27 + (face - 26) % 4;
            return 31 + (face - 30) % 3;
        }

        /// <summary>The wild pair turned up by the tile k places from the wall's end: the next face and the one after.</summary>
        private static int[] PickPair(Hand h, int k)
        {
            int face = NextFace(h.Wall[h.Wall.Count - 1 - k] / 4);
            return new[] { face * 4, NextFace(face) * 4 };
        }

        /// <summary>The variant's wild tiles in the layouts ParseData reads: kRPick (play type, up and down
        /// pairs, extras of types 1, 2 and 4) with kRTopPick (desk tiles and icon) for the jing games,
        /// kRTopPickEx for the lai and gui games. 混天霸王调 from its second hand on also shows the last
        /// hand's up pair (kRBackPick: the pair, then per seat how many of each it held).</summary>
        private List<Serialize> PickPackets(Hand h, Hand last)
        {
            Room room = h.Room;
            var packets = new List<Serialize>();
            switch ((GameType)room.Type)
            {
                case GameType.kJXNCGame:
                case GameType.kJXGZGame:
                case GameType.kJAGame:
                {
                    int type = room.PlayType;
                    h.Picks.AddRange(PickPair(h, 0));
                    h.Picks.AddRange(PickPair(h, 1));
                    if (type == GlobalVariable.PLAY_TYPE_TAIYUAN || type == GlobalVariable.PLAY_TYPE_GUANZHONGBUKAIWEI)
                    {
                        h.Picks.AddRange(PickPair(h, 2));
                        h.Picks.AddRange(PickPair(h, 3));
                    }
                    Serialize pick = Packet(ClientType.kRPick);
                    pick.setInt(type);
                    for (int i = 0; i < 4; i++) pick.setUChar((byte)h.Picks[i]);
                    bool back = type == GlobalVariable.PLAY_TYPE_HUATAN && last != null && last.Picks.Count >= 2;
                    if (type == GlobalVariable.PLAY_TYPE_HUATAN) pick.setInt(back ? 1 : 0);
                    if (back)
                    {
                        pick.setUChar((byte)last.Picks[0]);
                        pick.setUChar((byte)last.Picks[1]);
                    }
                    if (type == GlobalVariable.PLAY_TYPE_TAIYUAN) pick.setInt(4);
                    for (int i = 4; i < h.Picks.Count; i++) pick.setUChar((byte)h.Picks[i]);
                    packets.Add(pick);
                    if (back)
                    {
                        Serialize b = Packet(ClientType.kRBackPick);
                        b.setUChar((byte)last.Picks[0]);
                        b.setUChar((byte)last.Picks[1]);
                        for (int i = 0; i < 4; i++)
                        {
                            b.setInt(Held(last, i, last.Picks[0]));
                            b.setInt(Held(last, i, last.Picks[1]));
                            b.setInt(0);
                            b.setBool(false);
                        }
                        packets.Add(b);
                    }
                    Serialize top = Packet(ClientType.kRTopPick);
                    top.setInt(type);
                    top.setUChar((byte)h.Picks[0]);
                    top.setUChar((byte)h.Picks[1]);
                    packets.Add(top);
                }
                    break;
                case GameType.kZZHGame:
                    // Play 0 turns up the lai tile; play 1 has none.
                    if (room.PlayType == 0)
                    {
                        h.Picks.Add(PickPair(h, 0)[0]);
                        Serialize s = Packet(ClientType.kRTopPickEx);
                        s.setInt(room.Type);
                        s.setUChar((byte)h.Picks[0]);
                        packets.Add(s);
                    }
                    break;
                case GameType.kGDGame:
                {
                    // Play 0 none, 1 a turned-up gui tile, 2 the white dragon as gui.
                    Serialize s = Packet(ClientType.kRTopPickEx);
                    s.setInt(room.Type);
                    s.setInt(room.PlayType);
                    if (room.PlayType == 1) h.Picks.Add(PickPair(h, 0)[0]);
                    if (room.PlayType == 2) h.Picks.AddRange(new[] { 132, 132 });
                    foreach (int t in h.Picks) s.setUChar((byte)t);
                    packets.Add(s);
                }
                    break;
            }
            return packets;
        }

        /// <summary>How many tiles of a tile's face a seat held at the end of a hand, in its hand and sets.</summary>
        private static int Held(Hand h, int seat, int tile)
        {
            int n = h.Tiles[seat].FindAll(t => t / 4 == tile / 4).Count;
            foreach (Meld m in h.Melds[seat]) n += m.Tiles.FindAll(t => t / 4 == tile / 4).Count;
            return n;
        }

        /// <summary>To every seat, and into the record.</summary>
        private void ToAll(Hand h, Serialize s)
        {
            Broadcast(h.Room, s);
            h.Record.Add(s.package());
        }

        private void ToSeat(Hand h, int seat, Serialize s)
        {
            Send(h.Room, seat, s);
            h.Record.Add(s.package());
        }

        private static Serialize Direction(int seat)
        {
            Serialize s = Packet(ClientType.kRDirection);
            s.setInt(seat);
            return s;
        }

        /// <summary>A seat draws (the next tile; an empty wall ends the hand): the tile to it, the
        /// others see a draw; tiles left, the turn; then the player's options or the bot's discard.</summary>
        private void Draw(Hand h, int seat)
        {
            if (h.Wall.Count == 0)
            {
                End(h, -1, -1, -1);
                return;
            }
            int tile = h.Wall[0];
            h.Wall.RemoveAt(0);
            h.Tiles[seat].Add(tile);
            h.Turn = seat;
            h.Drawn = tile;
            Serialize drawn = Packet(ClientType.kRCardIn);
            drawn.setInt(seat);
            drawn.setUChar((byte)tile);
            Send(h.Room, seat, drawn);
            h.Record.Add(drawn.package());
            Serialize other = Packet(ClientType.kRCardInOpt);
            other.setInt(seat);
            for (int i = 0; i < 4; i++) if (i != seat) Send(h.Room, i, other);
            Serialize count = Packet(ClientType.kRCardCount);
            count.setInt(h.Room.Type);
            count.setInt(h.Wall.Count);
            ToAll(h, count);
            ToAll(h, Direction(seat));
            if (h.Room.Seats[seat].User != null) OfferOnDraw(h, seat, tile);
            else BotLater(h, seat);
        }

        private void BotLater(Hand h, int seat)
        {
            if (h.Timer != null) h.Timer.Dispose();
            h.Timer = new Timer(_ =>
            {
                lock (Lock)
                {
                    if (h.Over || h.Turn != seat || Hands.GetValueOrDefault(h.Room) != h) return;
                    Discard(h, seat, h.Drawn >= 0 ? h.Drawn : h.Tiles[seat][h.Tiles[seat].Count - 1]);
                }
            }, null, BotPlayMs, Timeout.Infinite);
        }

        private void Discard(Hand h, int seat, int tile)
        {
            h.Tiles[seat].Remove(tile);
            h.Discards[seat].Add(tile);
            h.Turn = -1;
            h.Drawn = -1;
            h.Discarder = seat;
            h.LastDiscard = tile;
            Serialize s = Packet(ClientType.kRCardOut);
            s.setInt(seat);
            s.setInt(tile);
            ToAll(h, s);
            Claims(h, 1);
        }

        /// <summary>Asks the players after the discarder, from the given place on, what they can
        /// claim; when none can, the next seat draws.</summary>
        private void Claims(Hand h, int step)
        {
            for (; step < 4; step++)
            {
                int seat = (h.Discarder + step) % 4;
                if (h.Room.Seats[seat].User == null) continue;
                var options = new List<KeyValuePair<OptTypeEnum, List<int>>>();
                int tile = h.LastDiscard;
                List<int> tiles = h.Tiles[seat];
                List<int> same = tiles.FindAll(t => t / 4 == tile / 4);
                if (Complete(tiles, tile)) options.Add(Option(OptTypeEnum.kOPT_Winning));
                if (same.Count >= 2) options.Add(Option(OptTypeEnum.kOPT_Touch, same.GetRange(0, 2)));
                if (same.Count >= 3) options.Add(Option(OptTypeEnum.kOPT_Bar1, same.GetRange(0, 3)));
                if (step == 1 && h.Room.ChosenOptions().Contains("可吃牌"))
                {
                    List<int> runs = Runs(tiles, tile);
                    if (runs.Count > 0) options.Add(Option(OptTypeEnum.kOPT_Eat, runs));
                }
                if (options.Count == 0) continue;
                h.OfferStep = step;
                SendOffer(h, seat, tile, false, options);
                return;
            }
            Draw(h, (h.Discarder + 1) % 4);
        }

        /// <summary>On the player's own draw: concealed gangs, an added gang (kRRepairTip), self-drawn hu.</summary>
        private void OfferOnDraw(Hand h, int seat, int tile)
        {
            var options = new List<KeyValuePair<OptTypeEnum, List<int>>>();
            List<int> tiles = h.Tiles[seat];
            var fours = new List<int>();
            foreach (int t in tiles)
            {
                List<int> same = tiles.FindAll(o => o / 4 == t / 4);
                if (same.Count == 4 && !fours.Contains(same[0])) fours.AddRange(same);
            }
            if (fours.Count > 0) options.Add(Option(OptTypeEnum.kOPT_Bar2, fours));
            if (Complete(tiles, -1)) options.Add(Option(OptTypeEnum.kOPT_Winning));
            int repair = tiles.FindIndex(t => h.Melds[seat].Exists(m => m.Type == (int)OptTypeEnum.kOPT_Touch && m.Tiles[0] / 4 == t / 4));
            if (options.Count == 0 && repair < 0) return;
            if (options.Count > 0) SendOffer(h, seat, tile, true, options);
            else SetOffer(h, seat, tile, true, 0);
            if (repair >= 0)
            {
                h.Offer |= (int)OptTypeEnum.kOPT_Repair;
                Serialize s = Packet(ClientType.kRRepairTip);
                s.setInt(seat);
                s.setInt(tiles[repair]);
                ToSeat(h, seat, s);
            }
        }

        private static KeyValuePair<OptTypeEnum, List<int>> Option(OptTypeEnum type, List<int> tiles = null)
        {
            return new KeyValuePair<OptTypeEnum, List<int>>(type, tiles ?? new List<int>());
        }

        private static void SetOffer(Hand h, int seat, int tile, bool onDraw, int options)
        {
            h.OfferSeat = seat;
            h.OfferTile = tile;
            h.OfferOnDraw = onDraw;
            h.Offer = options;
        }

        /// <summary>kROptTip in CardOptTip's layout: seat, tile, then per option its type and tiles.</summary>
        private void SendOffer(Hand h, int seat, int tile, bool onDraw, List<KeyValuePair<OptTypeEnum, List<int>>> options)
        {
            Serialize s = Packet(ClientType.kROptTip);
            s.setInt(seat);
            s.setInt(tile);
            s.setInt(options.Count);
            int bits = 0;
            foreach (var o in options)
            {
                bits |= (int)o.Key;
                s.setInt((int)o.Key);
                s.setInt(o.Value.Count);
                foreach (int t in o.Value) s.setUChar((byte)t);
            }
            SetOffer(h, seat, tile, onDraw, bits);
            ToSeat(h, seat, s);
        }

        /// <summary>The hand's own pairs that make a run with the tile (suits only), two tiles each.</summary>
        private static List<int> Runs(List<int> tiles, int tile)
        {
            var runs = new List<int>();
            int face = tile / 4;
            if (face >= 27) return runs;
            foreach (int[] pair in new[] { new[] { -2, -1 }, new[] { -1, 1 }, new[] { 1, 2 } })
            {
                int a = face + pair[0], b = face + pair[1];
                if (a / 9 != face / 9 || b / 9 != face / 9 || a < 0) continue;
                int ta = tiles.Find(t => t / 4 == a), tb = tiles.Find(t => t / 4 == b);
                if (tiles.Exists(t => t / 4 == a) && tiles.Exists(t => t / 4 == b)) runs.AddRange(new[] { ta, tb });
            }
            return runs;
        }

        /// <summary>Four sets and a pair among the concealed tiles (with the extra tile, -1 none).</summary>
        public static bool Complete(List<int> tiles, int extra)
        {
            var n = new int[34];
            foreach (int t in tiles) n[t / 4]++;
            if (extra >= 0) n[extra / 4]++;
            int count = tiles.Count + (extra >= 0 ? 1 : 0);
            if (count % 3 != 2) return false;
            for (int f = 0; f < 34; f++)
            {
                if (n[f] < 2) continue;
                n[f] -= 2;
                bool ok = Sets(n, 0);
                n[f] += 2;
                if (ok) return true;
            }
            return false;
        }

        private static bool Sets(int[] n, int f)
        {
            while (f < 34 && n[f] == 0) f++;
            if (f == 34) return true;
            if (n[f] >= 3)
            {
                n[f] -= 3;
                bool ok = Sets(n, f);
                n[f] += 3;
                if (ok) return true;
            }
            if (f < 27 && f % 9 <= 6 && n[f + 1] > 0 && n[f + 2] > 0)
            {
                n[f]--; n[f + 1]--; n[f + 2]--;
                bool ok = Sets(n, f);
                n[f]++; n[f + 1]++; n[f + 2]++;
                if (ok) return true;
            }
            return false;
        }

        /// <summary>The hand and seat of the requesting player, or null.</summary>
        private Hand HandOf(UnSerialize ar, out int seat)
        {
            seat = -1;
            User u = Find(ar.getInt(), ar.getInt());
            Room room = u == null ? null : RoomWith(u);
            if (room == null || !Hands.TryGetValue(room, out Hand h) || h.Over) return null;
            seat = room.SeatOf(u);
            return h;
        }

        /// <summary>The player's discard: its turn, the tile in its hand (an offer on its own draw lapses).</summary>
        private void CardOut(Link link, UnSerialize ar)
        {
            Hand h = HandOf(ar, out int seat);
            if (h == null) return;
            int tile = ar.getUChar();
            if (h.Turn != seat || (h.OfferSeat >= 0 && h.OfferSeat != seat) || !h.Tiles[seat].Contains(tile)) return;
            h.OfferSeat = -1;
            Discard(h, seat, tile);
        }

        /// <summary>Chi, peng, open gang on the offered discard; concealed gang on the player's own draw.</summary>
        private void Claim(Link link, UnSerialize ar, OptTypeEnum type, int n)
        {
            Hand h = HandOf(ar, out int seat);
            if (h == null) return;
            var tiles = new List<int>();
            for (int i = 0; i < n; i++) tiles.Add(ar.getUChar());
            if (h.OfferSeat != seat || (h.Offer & (int)type) == 0) return;
            List<int> hand = h.Tiles[seat];
            var left = new List<int>(hand);
            foreach (int t in tiles) if (!left.Remove(t)) return;
            bool onDraw = type == OptTypeEnum.kOPT_Bar2;
            if (onDraw != h.OfferOnDraw) return;
            int tile = onDraw ? tiles[0] : h.LastDiscard;
            if (type == OptTypeEnum.kOPT_Eat)
            {
                var faces = new List<int> { tiles[0] / 4, tiles[1] / 4, tile / 4 };
                faces.Sort();
                if (faces[2] >= 27 || faces[0] / 9 != faces[2] / 9 || faces[1] != faces[0] + 1 || faces[2] != faces[1] + 1) return;
            }
            else if (tiles.Exists(t => t / 4 != tile / 4)) return;

            h.OfferSeat = -1;
            h.Tiles[seat] = left;
            var meld = new Meld { Type = (int)type, From = onDraw ? -1 : h.Discarder };
            meld.Tiles.AddRange(tiles);
            if (!onDraw)
            {
                meld.Tiles.Add(tile);
                h.Discards[h.Discarder].RemoveAt(h.Discards[h.Discarder].Count - 1);
            }
            h.Melds[seat].Add(meld);
            Serialize s = Packet(ClientType.kROptResult);
            s.setInt(seat);
            s.setInt((int)type);
            s.setInt(tiles.Count);
            foreach (int t in tiles) s.setUChar((byte)t);
            ToAll(h, s);
            // A gang draws a replacement; chi and peng discard next.
            if (type == OptTypeEnum.kOPT_Bar1 || type == OptTypeEnum.kOPT_Bar2)
            {
                Draw(h, seat);
                return;
            }
            h.Turn = seat;
            h.Drawn = -1;
            ToAll(h, Direction(seat));
        }

        /// <summary>The added gang: a tile of the hand onto its peng; another player may rob it, else a replacement draw.</summary>
        private void RepairBar(Link link, UnSerialize ar)
        {
            Hand h = HandOf(ar, out int seat);
            if (h == null) return;
            int tile = ar.getUChar();
            if (h.OfferSeat != seat || (h.Offer & (int)OptTypeEnum.kOPT_Repair) == 0 || !h.Tiles[seat].Contains(tile)) return;
            Meld peng = h.Melds[seat].Find(m => m.Type == (int)OptTypeEnum.kOPT_Touch && m.Tiles[0] / 4 == tile / 4);
            if (peng == null) return;
            h.OfferSeat = -1;
            h.Tiles[seat].Remove(tile);
            peng.Type = (int)OptTypeEnum.kOPT_Repair;
            peng.Tiles.Add(tile);
            Serialize s = Packet(ClientType.kRRepairResult);
            s.setInt(seat);
            s.setInt(tile);
            s.setInt(peng.Tiles[0]);
            ToAll(h, s);
            for (int step = 1; step < 4; step++)
            {
                int other = (seat + step) % 4;
                if (h.Room.Seats[other].User == null || !Complete(h.Tiles[other], tile)) continue;
                h.RobFrom = seat;
                SetOffer(h, other, tile, false, (int)OptTypeEnum.kOPT_RobbingBar);
                ToSeat(h, other, Packet(ClientType.kRRobbingBar));
                return;
            }
            Draw(h, seat);
        }

        private void Pass(Link link, UnSerialize ar)
        {
            Hand h = HandOf(ar, out int seat);
            if (h == null || h.OfferSeat != seat) return;
            h.OfferSeat = -1;
            if (h.RobFrom >= 0)
            {
                int gang = h.RobFrom;
                h.RobFrom = -1;
                Draw(h, gang);
            }
            // Passing on its own draw: the player discards (the offer took the drag away).
            else if (h.OfferOnDraw) ToAll(h, Direction(seat));
            else Claims(h, h.OfferStep + 1);
        }

        private void Winning(Link link, UnSerialize ar)
        {
            Hand h = HandOf(ar, out int seat);
            if (h == null) return;
            bool robbing = ar.getUChar() == 2;
            OptTypeEnum type = robbing ? OptTypeEnum.kOPT_RobbingBar : OptTypeEnum.kOPT_Winning;
            if (h.OfferSeat != seat || (h.Offer & (int)type) == 0) return;
            int discarder = h.OfferOnDraw ? -1 : robbing ? h.RobFrom : h.Discarder;
            int tile = h.OfferTile;
            if (robbing)
            {
                Meld gang = h.Melds[discarder].Find(m => m.Type == (int)OptTypeEnum.kOPT_Repair && m.Tiles.Contains(tile));
                gang.Tiles.Remove(tile);
                gang.Type = (int)OptTypeEnum.kOPT_Touch;
            }
            else if (!h.OfferOnDraw) h.Discards[discarder].RemoveAt(h.Discards[discarder].Count - 1);
            if (!h.OfferOnDraw) h.Tiles[seat].Add(tile);
            Serialize s = Packet(ClientType.kROptResult);
            s.setInt(seat);
            s.setInt((int)type);
            s.setInt(0);
            ToAll(h, s);
            End(h, seat, discarder, tile);
        }

        private void End(Hand h, int winner, int discarder, int tile)
        {
            h.Over = true;
            h.Turn = -1;
            h.OfferSeat = -1;
            h.RobFrom = -1;
            if (h.Timer != null) h.Timer.Dispose();
            HandEnded(h.Room, winner, discarder, tile);
            HandRecorded(h);
        }
    }
}
