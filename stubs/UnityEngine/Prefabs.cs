// Stand-in for the Unity engine's prefabs, which were never part of this code. A prefab loads as a
// blank object whose children are made as the code looks them up by path or index. Where a screen
// lists what its prefab holds before anything made it, the game ships that content as a text file
// in its Resources folder (src/Resources/<path>.txt, copied beside the program): one line per
// object, its path (it may hold spaces), then the components it holds and optionally size=W,H; '#' starts a comment.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace UnityEngine
{
    static class Prefabs
    {
        /// <summary>Where the Resources folder is: the setting SUDOKU_RESOURCES_PATH, else beside the program.</summary>
        static string Root
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("SUDOKU_RESOURCES_PATH");
                return string.IsNullOrEmpty(v) ? Path.Combine(AppContext.BaseDirectory, "Resources") : v;
            }
        }

        /// <summary>Gives the loaded prefab the content its file lists, if it has one.</summary>
        internal static GameObject Fill(string path, GameObject prefab)
        {
            string file = Path.Combine(Root, path + ".txt");
            if (!File.Exists(file)) return prefab;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(' ');
                // A path may hold spaces: its words run up to the first component name or size=.
                int n = 1;
                while (n < parts.Length && !parts[n].StartsWith("size=") && FindComponentType(parts[n]) == null) n++;
                Transform t = prefab.transform.Find(string.Join(" ", parts, 0, n));
                for (int i = n; i < parts.Length; i++)
                {
                    if (parts[i].StartsWith("size="))
                    {
                        string[] wh = parts[i].Substring(5).Split(',');
                        ((RectTransform)t).sizeDelta = new Vector2(float.Parse(wh[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(wh[1], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else t.gameObject.AddComponent(ComponentType(parts[i]));
                }
            }
            return prefab;
        }

        static Type ComponentType(string name)
        {
            Type t = FindComponentType(name);
            if (t == null) throw new ArgumentException("no component type " + name);
            return t;
        }

        static Type FindComponentType(string name)
        {
            foreach (Assembly a in AssemblyLoadContext.GetLoadContext(typeof(Component).Assembly).Assemblies)
                foreach (Type t in a.GetTypes())
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            return null;
        }
    }
}
