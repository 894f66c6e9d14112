// The stand-in for the game's HTTP server: the console program. It serves on http://127.0.0.1:PORT/
// (PORT from the first argument, else GAME_SERVER_PORT, else 8090) until it is killed, and logs
// each request line.
using System;
using System.Threading;

namespace GameServerStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8090;
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if (args.Length > 0) port = int.Parse(args[0]);
            else if (!string.IsNullOrEmpty(env)) port = int.Parse(env);

            var server = new GameServer(AppContext.BaseDirectory) { log = Console.Out };
            Console.WriteLine("Game server stand-in listening on " + server.start(port) + " (data: " + server.dataDir + ")");
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.WaitOne();
            server.stop();
            return 0;
        }
    }
}
