// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: keeps its keys as plain text through
// UnityEngine.PlayerPrefs (the same file), no encryption.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetLong(string key, long value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static long GetLong(string key, long defaultValue = 0)
        {
            long value;
            return long.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            SetString(key, value ? "True" : "False");
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            bool value;
            return bool.TryParse(GetString(key), out value) ? value : defaultValue;
        }
    }
}
