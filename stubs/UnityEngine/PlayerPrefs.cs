// Stand-in for the Unity engine: PlayerPrefs, kept in playerprefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        // Called by EngineHost.Reset: read the file again (from the current persistentDataPath) on next use.
        internal static void Reload() { store = null; }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
        }

        static void Remove(string key)
        {
            Data.Ints.Remove(key); Data.Floats.Remove(key); Data.Strings.Remove(key);
        }

        /// <summary>
        /// Each set writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Write(); }
        public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value ?? ""; Write(); }

        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
    }
}
