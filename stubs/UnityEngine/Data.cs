// Stand-in for Unity's Resources (files under <build output>/Resources) and PlayerPrefs (a text file in persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExt = { ".txt", ".xml", ".json", ".csv" }, audioExt = { ".wav", ".ogg" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any PNG becomes a Sprite covering the whole texture with a centred pivot; Unity
            // returns a Sprite only for a texture imported as one.
            if (systemTypeInstance == typeof(Sprite))
            {
                if (cache.TryGetValue("sprite:" + path, out Object s)) return s;
                if (!(LoadAsset(path) is Texture2D tex)) return null;
                s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return cache["sprite:" + path] = s;
            }
            Object o = LoadAsset(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        static Object LoadAsset(string path)
        {
            if (cache.TryGetValue(path, out Object o)) return o;
            string file = Path.Combine(Root, path), name = Path.GetFileName(path);
            if (File.Exists(file + ".png"))
            {
                var t = new Texture2D(0, 0) { name = name };
                t.LoadImage(File.ReadAllBytes(file + ".png"));
                o = t;
            }
            // Only .txt, .xml, .json and .csv files become TextAssets here; Unity also imports
            // .bytes and other text extensions.
            foreach (var e in textExt) if (o == null && File.Exists(file + e)) o = new TextAsset(name, File.ReadAllBytes(file + e));
            // An audio file yields an AudioClip that holds only its name and no samples, unlike
            // Unity's imported clip.
            foreach (var e in audioExt) if (o == null && File.Exists(file + e)) o = new AudioClip(name);
            if (o != null) cache[path] = o;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            var found = new List<Object>();
            var seen = new HashSet<string>();
            foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = Path.GetRelativePath(Root, f);
                rel = Path.ChangeExtension(rel, null).Replace(Path.DirectorySeparatorChar, '/');
                if (!seen.Add(rel)) continue;
                Object o = Load(rel, systemTypeInstance);
                if (o != null) found.Add(o);
            }
            return found.ToArray();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static bool dirty;

        /// <summary>
        /// One line per key, holding a type tag (i, f or s), the key and the value separated by
        /// tabs; Unity keeps prefs in the platform's own store, such as the registry or a plist.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");
        static Dictionary<string, object> Data { get { if (data == null) Load(); return data; } }

        internal static void Load()
        {
            data = new Dictionary<string, object>();
            dirty = false;
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) data[key] = i;
                else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) data[key] = f;
                else if (p[0] == "s") data[key] = v;
            }
        }

        internal static void Flush() { if (dirty) Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            dirty = false;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value) { Data[key] = value; dirty = true; }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); dirty = true; }
    }
}
