// Stand-in for UnityEngine.PlayerPrefs: keys in one plain text file, prefs.txt in
// Application.persistentDataPath, read on first use (and when the path changes), written on
// every Set/Delete and on Save(). A line: type (i/f/s), key and value, tab-separated, escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> s_dict;
        static string s_strPath;

        /// <summary>
        /// Unity does not keep prefs in a file under persistentDataPath; it uses the registry on
        /// Windows and a plist on macOS.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static Dictionary<string, KeyValuePair<char, string>> Prefs
        {
            get
            {
                if (s_dict != null && s_strPath == FilePath) return s_dict;
                s_strPath = FilePath;
                s_dict = new Dictionary<string, KeyValuePair<char, string>>();
                if (File.Exists(s_strPath))
                {
                    foreach (string strLine in File.ReadAllLines(s_strPath, Encoding.UTF8))
                    {
                        string[] ary = strLine.Split('\t');
                        if (ary.Length == 3 && ary[0].Length == 1) s_dict[Unescape(ary[1])] = new KeyValuePair<char, string>(ary[0][0], Unescape(ary[2]));
                    }
                }
                return s_dict;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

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

        static void Set(string key, char cType, string strValue)
        {
            Prefs[key] = new KeyValuePair<char, string>(cType, strValue);
            // Every Set rewrites the whole file at once, unlike Unity, which keeps changes in
            // memory and writes them to disk only on Save or when the application quits.
            Save();
        }

        static bool TryGet(string key, char cType, out string strValue)
        {
            strValue = null;
            if (!Prefs.TryGetValue(key, out var kv) || kv.Key != cType) return false;
            strValue = kv.Value;
            return true;
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static int GetInt(string key, int defaultValue = 0) { return TryGet(key, 'i', out string s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return TryGet(key, 'f', out string s) ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return TryGet(key, 's', out string s) ? s : defaultValue; }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Prefs) sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(s_strPath, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
