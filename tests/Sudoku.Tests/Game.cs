using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using LitJson;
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
            DataDir = dataDir ?? NewDir();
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

        /// <summary>A new data folder's path (not made yet), for a game restarted on it.</summary>
        public static string NewDir()
        {
            return Path.Combine(Path.GetTempPath(), "sudoku-test-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>A server stand-in on the test's data (gamedata/), not listening.</summary>
        public static GameServer.Server NewServer()
        {
            return new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "gamedata"));
        }

        /// <summary>A server stand-in listening on the port of url.</summary>
        public static GameServer.Server StartServer(string url)
        {
            GameServer.Server s = NewServer();
            s.Start(int.Parse(url.Substring(url.LastIndexOf(':') + 1)));
            return s;
        }

        /// <summary>A request straight to the server stand-in.</summary>
        public static JsonData Call(GameServer.Server server, string token, string path, string body)
        {
            return server.Handle(new GameServer.Request { Path = path, Token = token, Body = JsonMapper.ToObject(body) });
        }

        /// <summary>Logs the guest of a device into the server stand-in; returns its token.</summary>
        public static string Guest(GameServer.Server server, string device)
        {
            return Call(server, null, "/app/login/login", "{\"loginType\":\"yk\",\"loginUnionid\":\"" + device + "\"}")["token"].ToString();
        }

        /// <summary>Runs with a setting of the stand-ins set, and puts it back after.</summary>
        public static void With(string name, string value, Action action)
        {
            string old = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            try { action(); }
            finally { Environment.SetEnvironmentVariable(name, old); }
        }

        /// <summary>A puzzle of the server stand-in's gamedata/file: its givens (with any marks
        /// after them) and answer.</summary>
        public static (string Info, string Answer) Puzzle(string file, string libraryId)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gamedata", file))))
            {
                JsonElement p = doc.RootElement.GetProperty("puzzles").EnumerateArray().First(x => x.GetProperty("libraryId").GetString() == libraryId);
                return (p.GetProperty("sudokuInfo").GetString(), p.GetProperty("sudokuAnswer").GetString());
            }
        }

        /// <summary>The game printed no exception.</summary>
        public static void NoExceptions(Game game)
        {
            Assert.DoesNotContain(game.Output, l => l.StartsWith("exception:"));
        }

        /// <summary>Fills each empty cell of the board's first count cells with the answer's digit
        /// (the cell, then screen's number button) and waits for the board's end.</summary>
        public void Fill(string screen, string cells, string info, string answer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (info[i] != '0') continue;
                Run("click " + cells + i);
                Run("click " + screen + "Number_Button/" + answer[i]);
            }
            Run("wait 3");
        }

        /// <summary>Switches the answer check (填数纠错) off from the board's pause menu and goes back to the board.</summary>
        public void AnswerCheckOff(string screen)
        {
            const string Settings = "Normal/Setting_Panel(Clone)/All_Toggle/Viewport/Content/";
            Run("click " + screen + "Pause_Btn");
            Run("click PopUp/Pause_PopUp(Clone)/Array_Btn/Setting");
            Run("click " + Settings + "6");
            Assert.Contains(Settings + "6 Toggle off", Run("show"));
            Run("click Normal/Setting_Panel(Clone)/Titel/return_Button");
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
