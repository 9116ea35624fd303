// Stand-in for the Unity engine's PlayerPrefs: typed key/value settings kept in a JSON file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, string[]> entries;

        static Dictionary<string, string[]> Entries
        {
            get
            {
                if (entries == null) entries = Read();
                return entries;
            }
        }

        static string FilePath { get { return Path.Combine(EngineHost.persistentDataPath, FileName); } }

        static Dictionary<string, string[]> Read()
        {
            try
            {
                if (File.Exists(FilePath))
                    return JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string[]>();
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
            }
            return new Dictionary<string, string[]>();
        }

        internal static void Reload() { entries = null; }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Entries));
        }

        /// <summary>
        /// Each set writes the whole file immediately, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, string type, string value)
        {
            Entries[key] = new[] { type, value };
            Save();
        }

        static string Get(string key, string type)
        {
            string[] entry;
            return Entries.TryGetValue(key, out entry) && entry.Length == 2 && entry[0] == type ? entry[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string s = Get(key, "int");
            return s != null ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string s = Get(key, "float");
            return s != null ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

        public static bool HasKey(string key) { return Entries.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Entries.Remove(key)) Save();
        }
    }
}
