// Stand-in for the game's server: answers the client's "/app/..." and "/aso/..." routes on
// 127.0.0.1, each reply computed from the request and the state this instance keeps in memory for
// the run. A route it doesn't know answers {"status":"notfound"}. It also hands out the picture
// files of its data that a part registers (files).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    /// <summary>One request: the route, the posted JSON and the caller's headers.</summary>
    public class Request
    {
        public string Path;
        public JsonData Body;
        public string UserId;
        public string Token;
        /// <summary>The host and port the caller reached this server at.</summary>
        public string Host;

        public string Str(string key)
        {
            return Body != null && Body.IsObject && Body.ContainsKey(key) && Body[key] != null ? Body[key].ToString() : "";
        }
    }

    public partial class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Request, JsonData>> routes = new Dictionary<string, Func<Request, JsonData>>();
        /// <summary>Path → a picture file this server hands out as it is (GET).</summary>
        readonly Dictionary<string, string> files = new Dictionary<string, string>();
        readonly object gate = new object();
        readonly string dataDir;
        Thread loop;

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>dataDir holds the JSON data files (puzzles, courses, goods...).</summary>
        public Server(string dataDir)
        {
            this.dataDir = dataDir;
            RegisterRoutes();
        }

        /// <summary>Listens on the port, or on a free one when port is 0.</summary>
        public void Start(int port)
        {
            Port = port != 0 ? port : FreePort();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            loop.Start();
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        void Route(string path, Func<Request, JsonData> handler) { routes[path] = handler; }

        /// <summary>Answers one request; the in-process tests and the HTTP loop both come here.</summary>
        public JsonData Handle(Request req)
        {
            lock (gate)
            {
                if (!routes.TryGetValue(req.Path, out Func<Request, JsonData> handler)) return Status("notfound");
                return handler(req);
            }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                if (files.TryGetValue(ctx.Request.Url.AbsolutePath, out string file))
                {
                    byte[] picture = File.ReadAllBytes(file);
                    ctx.Response.ContentType = "image/png";
                    ctx.Response.OutputStream.Write(picture, 0, picture.Length);
                    ctx.Response.Close();
                    continue;
                }
                JsonData reply;
                try
                {
                    string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    Request req = new Request
                    {
                        Path = ctx.Request.Url.AbsolutePath,
                        Body = string.IsNullOrWhiteSpace(text) ? new JsonData() : JsonMapper.ToObject(text),
                        UserId = ctx.Request.Headers["userId"] ?? "",
                        Token = ctx.Request.Headers["token"] ?? "",
                        Host = ctx.Request.Url.Authority
                    };
                    reply = Handle(req);
                }
                catch (Exception ex)
                {
                    reply = Status("error");
                    reply["msg"] = ex.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJson());
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public static JsonData Status(string status)
        {
            JsonData d = new JsonData();
            d["status"] = status;
            return d;
        }

        /// <summary>{status "success", key: value}.</summary>
        static JsonData Success(string key, JsonData value)
        {
            JsonData reply = Status("success");
            reply[key] = value;
            return reply;
        }

        static JsonData EmptyList()
        {
            JsonData list = new JsonData();
            list.SetJsonType(JsonType.Array);
            return list;
        }

        /// <summary>The request's number under key, or fallback.</summary>
        static int Int(Request req, string key, int fallback)
        {
            return int.TryParse(req.Str(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : fallback;
        }

        /// <summary>A data file beside the server, parsed.</summary>
        JsonData Data(string file)
        {
            return JsonMapper.ToObject(File.ReadAllText(Path.Combine(dataDir, file)));
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        /// <summary>Each part of the stand-in (a file of this partial class) adds its routes here.</summary>
        void RegisterRoutes()
        {
            RegisterAccountRoutes();
            RegisterUserRoutes();
            RegisterHomeRoutes();
            RegisterMineRoutes();
            RegisterGameRoutes();
            RegisterChallengeRoutes();
            RegisterSpecialRoutes();
            RegisterCourseRoutes();
            RegisterShareRoutes();
            RegisterSmallBoardRoutes();
            RegisterTrainingRoutes();
            RegisterStoreRoutes();
            RegisterMapBattleRoutes();
            RegisterPuzzleMapRoutes();
        }

        partial void RegisterUserRoutes();
        partial void RegisterHomeRoutes();
        partial void RegisterMineRoutes();
        partial void RegisterGameRoutes();
        partial void RegisterChallengeRoutes();
        partial void RegisterSpecialRoutes();
        partial void RegisterCourseRoutes();
        partial void RegisterShareRoutes();
        partial void RegisterSmallBoardRoutes();
        partial void RegisterTrainingRoutes();
        partial void RegisterStoreRoutes();
        partial void RegisterMapBattleRoutes();
        partial void RegisterPuzzleMapRoutes();
    }
}
