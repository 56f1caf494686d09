// The start: what Unity's player does when it opens the game's first scene. It builds that scene,
// starts the game server stand-in unless the setting SUDOKU_SERVER_URL names a server, runs the
// frames, and takes the user's commands (show, click, type, drag, key, wait, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Soduko.Const;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public class Session : IDisposable
    {
        /// <summary>Game time that follows every command but wait, so tweens and coroutines settle.</summary>
        public const float Settle = 1f;

        readonly Action<string> output;
        GameServer.Server server;
        Transform canvas;

        public bool Ended { get { return EngineLoop.QuitRequested; } }

        Session(Action<string> output) { this.output = output; }

        /// <summary>Builds the first scene and runs it until the first screen is up.</summary>
        public static Session Boot(Action<string> output)
        {
            Session s = new Session(output);
            Debug.Sink = (type, text) => output((type == LogType.Log ? "log: " : type.ToString().ToLowerInvariant() + ": ") + text);
            string url = Environment.GetEnvironmentVariable("SUDOKU_SERVER_URL");
            if (string.IsNullOrEmpty(url))
            {
                s.server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "gamedata"));
                s.server.Start(0);
                url = s.server.BaseUrl;
            }
            // After the scene: the debug overlay's Awake sets the server it has stored, which the
            // setting or the stand-in replaces.
            s.BuildScene();
            Constant.base_url = url;
            s.Wait(Settle);
            return s;
        }

        void BuildScene()
        {
            GameObject camera = new GameObject("UICamera");
            camera.tag = "UICamera";
            camera.AddComponent<Camera>();

            GameObject root = new GameObject("Canvas");
            root.tag = "Canvas";
            root.AddComponent<Canvas>();
            canvas = root.transform;
            foreach (string layer in new[] { "Normal", "Fixed", "PopUp", "ScriptsMgr" }) Child(canvas, layer);

            Transform loading = Child(canvas, "Loading");
            Transform sprites = Child(Child(loading, "Loading_Ani"), "Sprites");
            for (int i = 0; i < 8; i++) Child(sprites, "Sprite" + i).gameObject.AddComponent<Image>();
            loading.gameObject.SetActive(false);

            Transform tips = Child(canvas, "Error_Tips");
            tips.gameObject.AddComponent<Image>().color = Color.clear;
            Child(tips, "Text").gameObject.AddComponent<Text>().color = Color.clear;

            Transform pay = Child(canvas, "PayLoading");
            Child(pay, "Quan").gameObject.AddComponent<Image>();
            Child(pay, "Text").gameObject.AddComponent<Text>();
            pay.gameObject.SetActive(false);

            // The debug overlay (Log: its panel hidden, its button's graphic set as the scene has
            // it) and, beside it, the update dialog it shows, hidden.
            Transform log = Child(canvas, "Log");
            Child(log, "ALL").gameObject.SetActive(false);
            Transform showButton = Child(log, "showButton");
            showButton.gameObject.AddComponent<Button>().targetGraphic = showButton.gameObject.AddComponent<Image>();
            Child(showButton, "Text").gameObject.AddComponent<Text>();
            Child(canvas, "MustUpdate").gameObject.SetActive(false);
            log.gameObject.AddComponent(typeof(Main).Assembly.GetType("Log", true));

            // The two map grids the map screens paint: five base layers (fill, then left, top,
            // right and bottom borders), four highlight layers and the flag layer.
            foreach (string name in new[] { "Grid", "PuzzleGrid" })
            {
                GameObject grid = new GameObject(name);
                grid.AddComponent<Grid>();
                for (int i = 0; i < 10; i++) Child(grid.transform, "Tilemap" + i).gameObject.AddComponent<UnityEngine.Tilemaps.Tilemap>();
            }

            GameObject music = new GameObject("MusicManager");
            music.AddComponent<AudioSource>();
            music.AddComponent<MusicManager>();

            GameObject main = new GameObject("Main");
            main.AddComponent<Main>();
            main.AddComponent<UIFrameWork.UIManager>();
            main.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        }

        static Transform Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        /// <summary>Runs frames for that much game time, or until the game quits.</summary>
        public void Wait(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / EngineLoop.FrameTime - 0.001f);
            for (int i = 0; i < frames && !Ended; i++) EngineLoop.RunFrame();
        }

        /// <summary>Carries out one command line; what it answers goes to the output.</summary>
        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return;
            string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "show": Show(); return;
                    case "click": Click(rest); break;
                    case "type": Type(rest); break;
                    case "drag": Drag(rest); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                    case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); return;
                    case "quit": EngineLoop.QuitRequested = true; return;
                    default: output("error: unknown command " + parts[0]); return;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is KeyNotFoundException)
            {
                output("error: " + ex.Message);
                return;
            }
            Wait(Settle);
        }

        void Show()
        {
            foreach (KeyValuePair<string, GameObject> item in Listed())
            {
                GameObject go = item.Value;
                foreach (Component c in go.GetComponents<Component>())
                {
                    string state = Describe(c);
                    if (state != null) output(item.Key + " " + state);
                }
            }
        }

        static string Describe(Component c)
        {
            if (c is Button b) return "Button" + (b.interactable ? "" : " (not interactable)");
            if (c is Toggle t) return "Toggle " + (t.isOn ? "on" : "off") + (t.interactable ? "" : " (not interactable)");
            if (c is InputField f) return "InputField \"" + f.text + "\"";
            if (c is Text x && x.text.Length > 0 && x.color.a > 0) return "Text \"" + x.text.Replace("\n", "\\n") + "\"";
            return null;
        }

        /// <summary>The active objects under the canvas by path; a repeated sibling name gets #2, #3...</summary>
        List<KeyValuePair<string, GameObject>> Listed()
        {
            List<KeyValuePair<string, GameObject>> list = new List<KeyValuePair<string, GameObject>>();
            Walk(canvas, "", list);
            return list;
        }

        static void Walk(Transform t, string path, List<KeyValuePair<string, GameObject>> list)
        {
            Dictionary<string, int> seen = new Dictionary<string, int>();
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (!c.gameObject.activeInHierarchy) continue;
                seen.TryGetValue(c.name, out int n);
                seen[c.name] = ++n;
                string p = (path.Length == 0 ? "" : path + "/") + c.name + (n > 1 ? "#" + n : "");
                list.Add(new KeyValuePair<string, GameObject>(p, c.gameObject));
                Walk(c, p, list);
            }
        }

        /// <summary>A tap: pointer down, up and click go to the nearest object on the way up that
        /// handles each, as Unity's event system sends them.</summary>
        void Click(string args)
        {
            GameObject go;
            string rest = Resolve(args, out go);
            string[] xy = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (xy.Length != 0 && xy.Length != 2) throw new ArgumentException("usage: click PATH [X Y]");
            if (xy.Length == 2)
                Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
            PointerEventData data = PointerOn(go);
            bool handled = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            handled |= Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            handled |= Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            if (!handled) output("error: nothing at " + go.name + " takes a tap");
        }

        /// <summary>The pointer, pressed on go at the mouse position.</summary>
        static PointerEventData PointerOn(GameObject go)
        {
            return new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition,
                pressPosition = Input.mousePosition,
                pointerPress = go,
                pointerEnter = go,
                pointerDrag = go,
                rawPointerPress = go
            };
        }

        static bool Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }
                return true;
            }
            return false;
        }

        /// <summary>Drag moves a swipe takes, one a frame.</summary>
        const int DragMoves = 10;

        /// <summary>A swipe by DX DY screen pixels: begin-drag, the drag moves (their deltas summing
        /// to DX DY), end-drag, each to the nearest object on the way up that handles it.</summary>
        void Drag(string args)
        {
            GameObject go;
            string[] d = Resolve(args, out go).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (d.Length != 2) throw new ArgumentException("usage: drag PATH DX DY");
            Vector2 move = new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture)) / DragMoves;
            PointerEventData data = PointerOn(go);
            bool handled = Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            for (int i = 0; i < DragMoves; i++)
            {
                data.delta = move;
                data.position += move;
                Input.mousePosition = data.position;
                handled |= Send<IDragHandler>(go, h => h.OnDrag(data));
                EngineLoop.RunFrame();
            }
            handled |= Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            if (!handled) output("error: nothing at " + go.name + " takes a drag");
        }

        void Type(string args)
        {
            GameObject go;
            string text = Resolve(args, out go);
            if (go.GetComponents<InputField>().Length == 0) throw new ArgumentException("no InputField at " + go.name);
            go.GetComponent<InputField>().TypeText(text);
        }

        /// <summary>The longest leading part of args that is the path of an active object (paths may
        /// hold spaces); returns what follows it.</summary>
        string Resolve(string args, out GameObject go)
        {
            List<KeyValuePair<string, GameObject>> listed = Listed();
            go = null;
            string best = null;
            foreach (KeyValuePair<string, GameObject> item in listed)
                if ((args == item.Key || args.StartsWith(item.Key + " ")) && (best == null || item.Key.Length > best.Length))
                {
                    best = item.Key;
                    go = item.Value;
                }
            if (go == null) throw new ArgumentException("no active object at " + args);
            return args.Substring(best.Length).Trim();
        }

        public void Dispose()
        {
            if (server != null) server.Dispose();
        }
    }
}
