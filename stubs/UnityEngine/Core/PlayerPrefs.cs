// Stands in for UnityEngine.PlayerPrefs: a key table kept in playerprefs.json (folder: UNITY_PREFS_DIR or the working folder).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Table { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, float> floats { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
        static Table t;
        static string FilePath => Path.Combine(Application.PrefsDir, "playerprefs.json");
        static Table T => t ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Table>(File.ReadAllText(FilePath)) : new Table();

        static void Remove(string key) { T.ints.Remove(key); T.floats.Remove(key); T.strings.Remove(key); }
        public static void SetInt(string key, int value) { Remove(key); T.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); T.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); T.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) => T.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => T.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => T.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => T.ints.ContainsKey(key) || T.floats.ContainsKey(key) || T.strings.ContainsKey(key);
        public static void DeleteKey(string key) => Remove(key);
        public static void DeleteAll() => t = new Table();
        public static void Save() { Directory.CreateDirectory(Application.PrefsDir); File.WriteAllText(FilePath, JsonSerializer.Serialize(T)); }
    }
}
