// Stand-in for the game's server, run on its own: `dotnet run --project stubs/GameServer -- PORT`.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string data = Path.Combine(AppContext.BaseDirectory, "gamedata");
            using (Server server = new Server(data))
            {
                server.Start(port);
                Console.WriteLine("game server stand-in on " + server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
