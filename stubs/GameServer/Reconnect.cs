// Stand-in game server: a player's lost room link and its return. Drop loses a player's link (the
// server closes it, or goes silent on it); the room and its hand stay as they are: the table goes on
// until it waits on the player (its draw, its discard or an offer made to it). When the player's
// link comes back (kReLink, or joining the started room again) the table is restored: the room, the
// wild tiles, kRReJoinRoom in the layout PlayerMgr.reJoinRoom reads, then the tiles left, the
// discard still lying, the turn and the offer waiting on the player.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>Loses a user's room link: closes it, or (silent) leaves it open, sending nothing more on
        /// it and no answer to its heartbeats, as a dead server would. Console: "drop ID [silent]".</summary>
        public bool Drop(int id, bool silent = false)
        {
            if (!Users.TryGetValue(id, out User u) || u.Game == null) return false;
            Link link = u.Game;
            u.Game = null;
            if (silent) link.AnswerHeartbeat = false;
            else link.Close();
            Room room = RoomWith(u);
            if (room != null) Broadcast(room, StatusPacket(room));
            return true;
        }

        /// <summary>The user's link came back: a user seated at a hand in play gets the table back.</summary>
        private void RestoreTable(Link link, User u)
        {
            Room room = RoomWith(u);
            if (room == null || !room.Started || !Hands.TryGetValue(room, out Hand h) || h.Over) return;
            int seat = room.SeatOf(u);

            // The room as joining it shows it (the client may have come back from the login view).
            SendRoom(link, room, u, seat, true);
            // The wild tiles, as sent before the deal.
            for (int i = 0; i < h.RecordFirst; i++) link.Send(h.Record[i]);

            // The own hand; per seat its sets by kind (four groups of a type and its tiles, a gang
            // named by its first tile of four), its discards lying and how many tiles it holds.
            Serialize s = Packet(ClientType.kRReJoinRoom);
            s.setInt(seat);
            s.setInt(room.Number);
            s.setInt(h.Tiles[seat].Count);
            foreach (int t in h.Tiles[seat]) s.setUChar((byte)t);
            for (int i = 0; i < 4; i++)
            {
                s.setInt(i);
                // The kinds in the order the seat made its first set of each, as they lie.
                List<Meld> melds = h.Melds[i];
                foreach (int[] kind in System.Linq.Enumerable.OrderBy(SetKinds, k => First(melds, k)))
                {
                    var tiles = new List<int>();
                    foreach (Meld m in melds) if (System.Array.IndexOf(kind, m.Type, 1) > 0) tiles.AddRange(m.Tiles);
                    s.setInt(kind[0]);
                    s.setInt(tiles.Count);
                    foreach (int t in tiles) s.setUChar((byte)t);
                }
                s.setInt(h.Discards[i].Count);
                foreach (int t in h.Discards[i]) s.setUChar((byte)t);
                s.setInt(h.Tiles[i].Count);
            }
            link.Send(s);

            Serialize count = Packet(ClientType.kRCardCount);
            count.setInt(room.Type);
            count.setInt(h.Wall.Count);
            link.Send(count);
            // The last discard, while it lies unclaimed: the client takes it as the restored one.
            List<int> pile = h.Discarder >= 0 ? h.Discards[h.Discarder] : null;
            if (pile != null && pile.Count > 0 && pile[pile.Count - 1] == h.LastDiscard)
            {
                Serialize last = Packet(ClientType.kRCardOut);
                last.setInt(h.Discarder);
                last.setInt(h.LastDiscard);
                link.Send(last);
            }
            if (h.Turn >= 0) link.Send(Direction(h.Turn));
            if (h.OfferSeat == seat) Reoffer(link, h, seat);
        }

        /// <summary>The set kinds of kRReJoinRoom (OptTypeSpecialCardDefine) and the claims (OptTypeEnum) whose sets each takes.</summary>
        private static readonly int[][] SetKinds =
        {
            new[] { OptTypeSpecialCardDefine.EPlayerOpt_Eaten, (int)OptTypeEnum.kOPT_Eat },
            new[] { OptTypeSpecialCardDefine.EPlayerOpt_Peng, (int)OptTypeEnum.kOPT_Touch },
            new[] { OptTypeSpecialCardDefine.EPlayerOpt_DarkBar, (int)OptTypeEnum.kOPT_Bar2 },
            new[] { OptTypeSpecialCardDefine.EPlayerOpt_SmallBar, (int)OptTypeEnum.kOPT_Repair, (int)OptTypeEnum.kOPT_Bar1 },
        };

        private static int First(List<Meld> melds, int[] kind)
        {
            int i = melds.FindIndex(m => System.Array.IndexOf(kind, m.Type, 1) > 0);
            return i < 0 ? melds.Count : i;
        }

        /// <summary>The offer waiting on the seat, as it was sent: while it waits, its packets end the record.</summary>
        private void Reoffer(Link link, Hand h, int seat)
        {
            if (h.RobFrom >= 0)
            {
                link.Send(Packet(ClientType.kRRobbingBar));
                return;
            }
            var offer = new List<byte[]>();
            for (int i = h.Record.Count - 1; i >= 0; i--)
            {
                var ar = new UnSerialize();
                ar.unpackage(h.Record[i]);
                var type = (ClientType)ar.getInt();
                if (type != ClientType.kROptTip && type != ClientType.kRRepairTip) break;
                if (ar.getInt() == seat) offer.Insert(0, h.Record[i]);
            }
            foreach (byte[] p in offer) link.Send(p);
        }
    }
}
