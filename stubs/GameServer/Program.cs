// Stand-in game server: the console program. Settings: --guest on|off (guest mode offered),
// --port N (the gateway/room port), --seed N (the wall's shuffle), --bots N (0-3 bots a room takes),
// --min-version N and --latest-version N (the client versions let in and notified of an update),
// --points N (the points a new user starts with). Console: quit.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = new Server();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--guest": server.GuestMode = args[i + 1] == "on"; break;
                    case "--port": server.GamePort = int.Parse(args[i + 1]); break;
                    case "--seed": server.Seed = int.Parse(args[i + 1]); break;
                    case "--bots": server.BotsPerRoom = int.Parse(args[i + 1]); break;
                    case "--min-version": server.MinVersion = int.Parse(args[i + 1]); break;
                    case "--latest-version": server.LatestVersion = int.Parse(args[i + 1]); break;
                    case "--points": server.NewUserPoints = int.Parse(args[i + 1]); break;
                }
            }
            server.Start();
            Console.WriteLine("stand-in game server on 127.0.0.1: guest " + Server.GuestPort + ", login " + Server.LoginPort + ", game " + server.GamePort);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit") server.Command(line.Trim());
            server.Stop();
            return 0;
        }
    }
}
