using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sudoku.Tests
{
    /// <summary>
    /// A fresh boot of the game, in process, through the player's own start (Player.Session): the
    /// game's assemblies are loaded anew for each game, so its static state (singletons, scene,
    /// engine loop) starts empty, with its own data folder and its own server stand-in.
    /// </summary>
    public sealed class Game : IDisposable
    {
        static readonly string[] Fresh = { "Player", "Sudoku", "Stubs", "GameServer" };

        readonly List<string> lines = new List<string>();
        readonly object session;
        readonly MethodInfo execute;
        public readonly string DataDir;

        readonly bool ownData;

        /// <summary>serverUrl names the game server, null starts the player's own stand-in; dataDir
        /// is the data folder of an earlier game (a restart), null a new one.</summary>
        public Game(string serverUrl = null, string dataDir = null)
        {
            ownData = dataDir == null;
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "sudoku-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("SUDOKU_PERSISTENT_PATH", DataDir);
            Environment.SetEnvironmentVariable("SUDOKU_SERVER_URL", serverUrl);
            string dir = AppContext.BaseDirectory;
            Context context = new Context(dir);
            Type type = context.LoadFromAssemblyName(new AssemblyName("Player")).GetType("Player.Session");
            Action<string> sink = line => { lock (lines) lines.Add(line); };
            session = type.GetMethod("Boot").Invoke(null, new object[] { sink });
            execute = type.GetMethod("Execute");
        }

        /// <summary>An address on this machine where nothing listens.</summary>
        public static string NoServer()
        {
            System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>Runs one player command and returns what it printed.</summary>
        public List<string> Run(string command)
        {
            int mark = lines.Count;
            execute.Invoke(session, new object[] { command });
            return lines.GetRange(mark, lines.Count - mark);
        }

        /// <summary>Everything printed since the boot.</summary>
        public IReadOnlyList<string> Output { get { return lines; } }

        /// <summary>Loads the game's own assemblies anew; the packages come from the test's own context.</summary>
        sealed class Context : AssemblyLoadContext
        {
            readonly string dir;

            public Context(string dir) : base("game") { this.dir = dir; }

            protected override Assembly Load(AssemblyName name)
            {
                return Fresh.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;
            }
        }

        public void Dispose()
        {
            ((IDisposable)session).Dispose();
            if (ownData) DeleteData(DataDir);
        }

        public static void DeleteData(string dir)
        {
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
