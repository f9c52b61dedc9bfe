// Stand-in game server: one client link, framed as the game's SocketWrapper does ("#", six
// decimal digits of length, uppercase hex text); a lone 0x08 byte is the heartbeat, answered "8".
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public sealed class Link
    {
        private readonly TcpClient m_Client;
        private readonly NetworkStream m_Stream;
        private readonly object m_SendLock = new object();
        private readonly Action<Link, byte[]> m_Handler;
        public readonly int Port;
        public volatile bool Closed;
        /// <summary>The user this link belongs to, once a request names one.</summary>
        public User User;
        /// <summary>When false the link swallows heartbeats without answering (a dead server).</summary>
        public volatile bool AnswerHeartbeat = true;

        public Link(TcpClient client, int port, Action<Link, byte[]> handler)
        {
            m_Client = client;
            m_Stream = client.GetStream();
            Port = port;
            m_Handler = handler;
            new Thread(Read) { IsBackground = true, Name = "link " + port }.Start();
        }

        private void Read()
        {
            var text = new StringBuilder();
            var buffer = new byte[8192];
            try
            {
                while (!Closed)
                {
                    int n = m_Stream.Read(buffer, 0, buffer.Length);
                    if (n <= 0) break;
                    for (int i = 0; i < n; i++)
                    {
                        if (buffer[i] == 0x08) { if (AnswerHeartbeat) SendRaw(Encoding.UTF8.GetBytes("8")); continue; }
                        text.Append((char)buffer[i]);
                    }
                    foreach (byte[] packet in Unframe(text)) if (!Closed) m_Handler(this, packet);
                }
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException) { }
            Close();
        }

        /// <summary>Takes the complete packets off the front of the text.</summary>
        private static List<byte[]> Unframe(StringBuilder text)
        {
            var packets = new List<byte[]>();
            while (text.Length >= 7 && text[0] == '#')
            {
                int length = int.Parse(text.ToString(1, 6));
                if (text.Length < 7 + length) break;
                string hex = text.ToString(7, length);
                text.Remove(0, 7 + length);
                packets.Add(Convert.FromHexString(hex));
            }
            if (text.Length > 0 && text[0] != '#') text.Clear();
            return packets;
        }

        public void Send(byte[] payload)
        {
            string hex = Convert.ToHexString(payload);
            SendRaw(Encoding.UTF8.GetBytes("#" + hex.Length.ToString("D6") + hex));
        }

        public void Send(Serialize packet) { Send(packet.package()); }

        private void SendRaw(byte[] bytes)
        {
            lock (m_SendLock)
            {
                try { m_Stream.Write(bytes, 0, bytes.Length); }
                catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException) { Close(); }
            }
        }

        public void Close()
        {
            if (Closed) return;
            Closed = true;
            try { m_Client.Close(); } catch (ObjectDisposedException) { }
        }
    }
}
