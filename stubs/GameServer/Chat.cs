// Stand-in game server: chat and props at the table. Quick phrases, text and voice messages a seat
// sends go to every seat of its room (the speaker's own bubble comes back too); a bot answers a
// phrase with the same phrase. A prop thrown at a seat goes to every seat; a bot hit by one
// answers with a face.
namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The face a bot makes when a prop hits it.</summary>
        public int BotFace = (int)ItemDefine.FACEID.FACEID_EMO1;

        partial void ChatHandlers()
        {
            m_Handlers[(int)PackageType.kPlayAudioAction] = PlayAudio;
            m_Handlers[(int)PackageType.kTextChatAction] = (l, ar) => Relay(l, ar, ClientType.kRSendMsg, true);
            m_Handlers[(int)PackageType.kSoundChatAction] = (l, ar) => Relay(l, ar, ClientType.kRSendSound, false);
            m_Handlers[(int)PackageType.kUseItem] = UseItem;
        }

        /// <summary>The room and seat of the user a request names, or null.</summary>
        private Room Seated(UnSerialize ar, out int seat)
        {
            User u = Find(ar.getInt(), ar.getInt());
            Room room = u == null ? null : RoomWith(u);
            seat = room == null ? -1 : room.SeatOf(u);
            return room;
        }

        private static Serialize PhrasePacket(int seat, int phrase)
        {
            Serialize s = Packet(ClientType.kRPlayAudio);
            s.setInt(seat);
            s.setInt(phrase);
            return s;
        }

        private void PlayAudio(Link link, UnSerialize ar)
        {
            Room room = Seated(ar, out int seat);
            if (room == null) return;
            int phrase = ar.getInt();
            Broadcast(room, PhrasePacket(seat, phrase));
            for (int i = 0; i < 4; i++)
            {
                if (room.Seats[i].Bot == null) continue;
                Broadcast(room, PhrasePacket(i, phrase));
                break;
            }
        }

        /// <summary>Text comes as typed and goes out Base64; a voice message comes and goes Base64.</summary>
        private void Relay(Link link, UnSerialize ar, ClientType reply, bool encode)
        {
            Room room = Seated(ar, out int seat);
            if (room == null) return;
            string text = ar.getString();
            Serialize s = Packet(reply);
            s.setInt(seat);
            s.setString(encode ? Base64(text) : text);
            Broadcast(room, s);
        }

        private static Serialize ItemPacket(int user, int kind, int item, int from, int to)
        {
            Serialize s = Packet(ClientType.kRUseItem);
            s.setInt(0);
            s.setInt(1);
            s.setInt(user);
            s.setInt(kind);
            s.setInt(item);
            s.setInt(from);
            s.setInt(to);
            return s;
        }

        /// <summary>Kind 1 a prop thrown from the sender's seat at another; kind 2 a face on the target seat.</summary>
        private void UseItem(Link link, UnSerialize ar)
        {
            Room room = Seated(ar, out int seat);
            if (room == null) return;
            int kind = ar.getInt();
            int item = ar.getInt();
            ar.getInt();
            int to = ar.getInt();
            if (to < 0 || to > 3 || !room.Seats[to].Taken) return;
            Broadcast(room, ItemPacket(room.Seats[seat].Id, kind, item, seat, to));
            if (kind == 1 && room.Seats[to].Bot != null) Broadcast(room, ItemPacket(room.Seats[to].Id, 2, BotFace, to, to));
        }
    }
}
