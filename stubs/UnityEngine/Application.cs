// Stands in for the engine (Unity 4): Application, Debug, PlayerPrefs (a plain text file) and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public sealed class Application
    {
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// Always Android here, whatever the machine the code runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static void LoadLevel(int index) { EngineHost.LoadScene(index); }
        /// <summary>
        /// The level is built at once, or at the end of the frame when called during one, so the
        /// returned operation has nothing left to do; Unity loads the level in the background and
        /// completes it over later frames.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index) { EngineHost.LoadScene(index); return new AsyncOperation(); }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in EngineHost.Behaviours()) if (mb.go.activeInHierarchy) EngineHost.Send(mb, "OnApplicationQuit", null);
            PlayerPrefs.Save();
            EngineHost.quit = true;
        }
    }

    public sealed class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public sealed class PlayerPrefs
    {
        static SortedDictionary<string, object> prefs;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("GAME_PREFS_PATH") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayerPrefs.txt"); }
        }

        // One "key=kind:value" a line (kind i, f or s); backslash, newline and '=' written as \\, \n and \e.
        internal static void Load()
        {
            prefs = new SortedDictionary<string, object>(StringComparer.Ordinal);
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int i = line.IndexOf('=');
                if (i <= 0 || line.Length < i + 3) continue;
                string v = Unescape(line.Substring(i + 3));
                char kind = line[i + 1];
                prefs[Unescape(line.Substring(0, i))] = kind == 'i' ? (object)int.Parse(v) : kind == 'f' ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        static string Unescape(string s)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
                b.Append(s[i] != '\\' || i + 1 == s.Length ? s[i] : s[++i] == 'n' ? '\n' : s[i] == 'e' ? '=' : s[i]);
            return b.ToString();
        }

        static SortedDictionary<string, object> All { get { if (prefs == null) Load(); return prefs; } }
        internal static IEnumerable<KeyValuePair<string, object>> Entries() { return new List<KeyValuePair<string, object>>(All); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in All)
                lines.Add(Escape(kv.Key) + "=" + (kv.Value is int ? "i:" : kv.Value is float ? "f:" : "s:") + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines.ToArray());
        }

        static object Get(string key) { object v; return All.TryGetValue(key, out v) ? v : null; }
        public static int GetInt(string key, int defaultValue) { object v = Get(key); return v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { object v = Get(key); return v is float ? (float)v : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Get(key) as string ?? defaultValue; }
        public static void SetInt(string key, int value) { All[key] = value; }
        public static void SetString(string key, string value) { All[key] = value ?? ""; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            string full = Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar));
            if (Directory.Exists(Path.GetDirectoryName(full)) && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)))
                foreach (string f in Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*"))
                {
                    return new TextAsset { objName = path, text = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(f)) };
                }
            if (systemTypeInstance == typeof(Object)) return null;
            // A path with no file behind it still gives a new, empty object of the asked type here
            // (an empty prefab GameObject named after the path's last part), where Unity's
            // Resources.Load returns null.
            if (systemTypeInstance == typeof(GameObject)) return EngineHost.MakePrefab(new GameObject(Path.GetFileName(path)));
            Object o = (Object)Activator.CreateInstance(systemTypeInstance, true);
            o.objName = Path.GetFileName(path);
            return o;
        }

        /// <summary>
        /// Does nothing here; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
