// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not rebuilt): kept in memory, written as JSON to
// <Application.persistentDataPath>/playerprefs.json on Save() (and at quit), read back at first use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// All values live in one Store, loaded lazily on first use behind a single lock. Each Set
    /// first removes the key from all three maps, so a key holds one type at a time. Save writes a
    /// temporary file and then moves it over the real one.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object s_Lock = new object();
        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
        {
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
        };
        static Store s_Store;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Store Data
        {
            get
            {
                if (s_Store != null) return s_Store;
                Store st = null;
                try
                {
                    if (File.Exists(FilePath)) st = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_Json);
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
                st = st ?? new Store();
                st.ints = st.ints ?? new Dictionary<string, int>();
                st.floats = st.floats ?? new Dictionary<string, float>();
                st.strings = st.strings ?? new Dictionary<string, string>();
                s_Store = st;
                return st;
            }
        }

        static void Remove(Store d, string key) { d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key); }

        public static void SetInt(string key, int value) { lock (s_Lock) { Store d = Data; Remove(d, key); d.ints[key] = value; } }
        public static void SetFloat(string key, float value) { lock (s_Lock) { Store d = Data; Remove(d, key); d.floats[key] = value; } }
        public static void SetString(string key, string value) { lock (s_Lock) { Store d = Data; Remove(d, key); d.strings[key] = value ?? ""; } }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (s_Lock) return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { lock (s_Lock) return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (s_Lock) return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            lock (s_Lock) { Store d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); }
        }

        public static void DeleteKey(string key) { lock (s_Lock) Remove(Data, key); }

        public static void DeleteAll()
        {
            lock (s_Lock) { Store d = Data; d.ints.Clear(); d.floats.Clear(); d.strings.Clear(); }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                string path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                string tmp = path + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(Data, s_Json));
                File.Move(tmp, path, true);
            }
        }

        // Forgets the values held in memory; the next use reads the file again (as a restart would).
        internal static void ResetMemory() { lock (s_Lock) s_Store = null; }
    }
}
