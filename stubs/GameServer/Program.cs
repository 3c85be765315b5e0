// Stands in for the game server: runs it on 127.0.0.1 at the port given on the command line (then "new" for a new player).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new Server(int.Parse(args[0]), Path.Combine(AppContext.BaseDirectory, "player.json"));
            if (args.Length > 1 && args[1] == "new")
            {
                // A new player: one who has not begun the guide.
                server.ShopGuide.GuideId = 0;
            }
            server.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
