// Unity engine stand-in: PlayerPrefs kept in a file (PlayerPrefs.txt) in Application.persistentDataPath, so a save
// survives a restart. Written at the end of each frame that changed it, and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static bool dirty;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Load();
                return values;
            }
        }
        // reads the file again, as a restarted program does
        public static void Load()
        {
            loadedFrom = FilePath;
            values = new Dictionary<string, string>();
            dirty = false;
            if (!File.Exists(loadedFrom)) return;
            foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return sb.ToString();
        }

        static void Set(string key, string value) { Values[key] = value; dirty = true; }
        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + (value ?? "")); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
        public static void Save() { dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!dirty || values == null) return;
            var sb = new StringBuilder();
            foreach (var kv in values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(loadedFrom, sb.ToString(), new UTF8Encoding(false));
            dirty = false;
        }
    }
}
