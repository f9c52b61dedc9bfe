/*
 * Bundles a socket with a 40960-byte buffer, a StringBuilder and a lock object, to serve as one
 * operation's state.
 */
using UnityEngine;
using System.Text;
using System.Net.Sockets;


class StateObject
{
    public const int BufferSize = 40960;
    public Socket workSocket;
    public byte[] buffer = new byte[BufferSize];
    public StringBuilder sb = new StringBuilder();
    public object m_sbMutex = new object();
}
