using System;
using GameServer;

/// <summary>The stand-in game server in the test's process, stopped at the end of the test.</summary>
public sealed class Stand : IDisposable
{
    public readonly Server Server = new Server();

    public Stand(bool guestMode = true)
    {
        Server.GuestMode = guestMode;
        Server.Start();
    }

    public bool Received(int command) { return Server.HasReceived(command); }
    internal bool Received(PackageType command) { return Server.HasReceived((int)command); }

    public void Dispose() { Server.Stop(); }
}
