// Stand-in game server: the recorded rounds for playback. Each hand that ends is kept with its room
// (seats, room info, the packets of the hand as the table recorded them); the lobby asks for the
// rooms a user played (kRPlaybackRoom), a room's rounds (kRPlaybackRoomInfo) and one round's data
// (kRPlaybackData) in the layout Playback.LoadPlaybackData reads.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>A room as played: its key for the lobby's requests, the seats as they sat, the totals
    /// so far and the rounds recorded.</summary>
    public sealed class PlayedRoom
    {
        public Room Room;
        public string Key;
        public int[] Ids = new int[4];
        public string[] Names = new string[4];
        public int[] Sex = new int[4];
        public int[] Totals = new int[4];
        public string Date;
        public readonly List<PlayedRound> Rounds = new List<PlayedRound>();
    }

    /// <summary>One hand: its round number, the totals before it and its scores, its date and record.</summary>
    public sealed class PlayedRound
    {
        public int Count;
        public int[] Before = new int[4];
        public int[] Scores = new int[4];
        public string Date;
        public Hand Hand;
    }

    public sealed partial class Server
    {
        /// <summary>The rooms played, oldest first.</summary>
        public readonly List<PlayedRoom> Played = new List<PlayedRoom>();

        /// <summary>A hand is over and its result sent (the table's End calls it).</summary>
        partial void HandRecorded(Hand h);

        partial void PlaybackHandlers()
        {
            m_Handlers[(int)PackageType.kPlaybackRoom] = PlaybackList;
            m_Handlers[(int)PackageType.kPlaybackRoomInfo] = PlaybackInfo;
            m_Handlers[(int)PackageType.kPlaybackData] = PlaybackData;
        }

        private static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm"); }

        partial void HandRecorded(Hand h)
        {
            Room room = h.Room;
            PlayedRoom p = Played.Find(r => r.Room == room);
            if (p == null)
            {
                p = new PlayedRoom { Room = room, Key = "p" + (Played.Count + 1), Date = Now() };
                for (int i = 0; i < 4; i++)
                {
                    p.Ids[i] = room.Seats[i].Id;
                    p.Names[i] = room.Seats[i].Name;
                    p.Sex[i] = room.Seats[i].Sex;
                }
                Played.Add(p);
            }
            var round = new PlayedRound { Count = room.CurCount, Date = Now(), Hand = h };
            for (int i = 0; i < 4; i++)
            {
                round.Before[i] = p.Totals[i];
                round.Scores[i] = room.Seats[i].Score - p.Totals[i];
                p.Totals[i] = room.Seats[i].Score;
            }
            p.Rounds.Add(round);
        }

        /// <summary>The rooms the user sat in, newest first.</summary>
        private List<PlayedRoom> PlayedBy(User u)
        {
            List<PlayedRoom> rooms = Played.FindAll(p => Array.IndexOf(p.Ids, u.Id) >= 0);
            rooms.Reverse();
            return rooms;
        }

        /// <summary>One row of the lists: key, room number, per seat id, name and score, the round
        /// count (the rounds played, or the round's number), the room's rounds, a string the client
        /// skips, the date, the table info (the game's name) sent back with the next request.</summary>
        private static void Row(Serialize s, PlayedRoom p, int[] scores, int count, string date)
        {
            s.setString(p.Key);
            s.setInt(p.Room.Number);
            for (int i = 0; i < 4; i++)
            {
                s.setInt(p.Ids[i]);
                s.setString(Base64(p.Names[i]));
                s.setInt(scores[i]);
            }
            s.setInt(count);
            s.setInt(p.Room.MaxCount);
            s.setString(string.Empty);
            s.setString(date);
            s.setString(p.Room.Game.Name);
        }

        private void PlaybackList(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null) { Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE); return; }
            List<PlayedRoom> rooms = PlayedBy(u);
            Serialize s = Packet(ClientType.kRPlaybackRoom);
            s.setInt(rooms.Count);
            foreach (PlayedRoom p in rooms) Row(s, p, p.Totals, p.Rounds.Count, p.Date);
            link.Send(s);
        }

        private void PlaybackInfo(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null) { Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE); return; }
            string key = ar.getString();
            PlayedRoom p = PlayedBy(u).Find(r => r.Key == key);
            if (p == null) { Error(link, GlobalVariable.ERRORCODE_PLAYBACK_NULL); return; }
            Serialize s = Packet(ClientType.kRPlaybackRoomInfo);
            s.setInt(p.Rounds.Count);
            foreach (PlayedRound r in p.Rounds) Row(s, p, r.Scores, r.Count, r.Date);
            link.Send(s);
        }

        /// <summary>The round: per seat its seat, id, name, sex, icon URL, score before the round and
        /// IP; the room number and info; whether a first packet (the wild tiles) comes before the four
        /// hands; the round and the room's rounds; then the packets: the first wild-tile packet, the
        /// four kRCards in seat order, the other wild-tile packets, the rest in play order.</summary>
        private void PlaybackData(Link link, UnSerialize ar)
        {
            User u = Find(ar.getInt(), ar.getInt());
            if (u == null) { Error(link, GlobalVariable.ERRORCODE_HALLAPPCODE); return; }
            string key = ar.getString();
            int count = ar.getUChar();
            PlayedRoom p = PlayedBy(u).Find(r => r.Key == key);
            PlayedRound round = p == null ? null : p.Rounds.Find(r => r.Count == count);
            if (round == null) { Error(link, GlobalVariable.ERRORCODE_PLAYBACK_NULL); return; }
            Hand h = round.Hand;
            var b = new Serialize();
            for (int i = 0; i < 4; i++)
            {
                b.setInt(i);
                b.setInt(p.Ids[i]);
                b.setString(Base64(p.Names[i]));
                b.setInt(p.Sex[i]);
                b.setString(string.Empty);
                b.setInt(round.Before[i]);
                b.setString("127.0.0.1");
            }
            b.setInt(p.Room.Number);
            b.setBytes(RoomInfo(p.Room).package());
            b.setBool(h.RecordFirst > 0);
            b.setInt(round.Count);
            b.setInt(p.Room.MaxCount);
            var packets = new List<byte[]>();
            int first = Math.Min(h.RecordFirst, 1);
            packets.AddRange(h.Record.GetRange(0, first));
            packets.AddRange(h.Record.GetRange(h.RecordFirst, 4));
            packets.AddRange(h.Record.GetRange(first, h.RecordFirst - first));
            packets.AddRange(h.Record.GetRange(h.RecordFirst + 4, h.Record.Count - h.RecordFirst - 4));
            b.setInt(packets.Count);
            foreach (byte[] packet in packets) b.setBytes(packet);
            Serialize s = Packet(ClientType.kRPlaybackData);
            s.setBytes(b.package());
            link.Send(s);
        }
    }
}
