// Stand-in for the Unity engine's prefabs, which were never part of this code. A prefab loads as a
// blank object whose children are made as the code looks them up by path or index. Where a screen
// lists what its prefab holds before anything made it, or reads which of its objects the prefab
// holds hidden, the game ships that content as a text file in its Resources folder
// (src/Resources/<path>.txt, copied beside the program): one line per object, its path (it may
// hold spaces), then the components it holds and optionally size=W,H, active=false (the prefab
// holds the object hidden) and the fields its inspector sets on the component before them
// (name.name=value); '#' starts a comment.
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
                // A path may hold spaces: its words run up to the first component name, size= or field.
                int n = 1;
                while (n < parts.Length && !parts[n].Contains("=") && FindComponentType(parts[n]) == null) n++;
                Transform t = prefab.transform.Find(string.Join(" ", parts, 0, n));
                object component = null;
                for (int i = n; i < parts.Length; i++)
                {
                    if (parts[i].StartsWith("size="))
                    {
                        string[] wh = parts[i].Substring(5).Split(',');
                        ((RectTransform)t).sizeDelta = new Vector2(float.Parse(wh[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(wh[1], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else if (parts[i] == "active=false") t.gameObject.SetActive(false);
                    else if (parts[i].Contains("=")) SetField(component, parts[i]);
                    else component = t.gameObject.AddComponent(ComponentType(parts[i]));
                }
            }
            return prefab;
        }

        /// <summary>Sets a string field, "prefabSource.prefabName=value" following the fields' path.</summary>
        static void SetField(object target, string assignment)
        {
            int eq = assignment.IndexOf('=');
            string[] names = assignment.Substring(0, eq).Split('.');
            for (int i = 0; i < names.Length - 1; i++) target = target.GetType().GetField(names[i]).GetValue(target);
            target.GetType().GetField(names[names.Length - 1]).SetValue(target, assignment.Substring(eq + 1));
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
