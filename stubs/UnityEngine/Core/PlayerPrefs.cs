// Stand-in for UnityEngine's PlayerPrefs: int, float and string settings kept in playerprefs.json in the
// folder named by PLAYERPREFS_DIR (default: <temp>/brickbreaker-playerprefs), written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        static Store store;   // null until first use
        static string folder; // set by the host; null: the environment's or the default

        internal static string Folder
        {
            get
            {
                if (!string.IsNullOrEmpty(folder)) return folder;
                string env = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                return string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "brickbreaker-playerprefs") : env;
            }
            set { folder = value; store = null; }
        }

        static string FilePath { get { return Path.Combine(Folder, "playerprefs.json"); } }

        static Store Data
        {
            get
            {
                if (store != null) return store;
                try { store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : null; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + FilePath + " unreadable (" + e.Message + "), starting empty"); }
                return store ?? (store = new Store());
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Data.strings.TryGetValue(key ?? "", out v) ? v : defaultValue; } // a null key reads as "", as in Unity

        /// <summary>
        /// Each setter, DeleteKey and DeleteAll write the whole file straight away in this stub,
        /// unlike Unity, which keeps changes in memory until Save is called or the application
        /// quits.
        /// </summary>
        public static void SetInt(string key, int value) { DeleteKey(key, false); Data.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { DeleteKey(key, false); Data.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { DeleteKey(key, false); Data.strings[key] = value ?? ""; Save(); }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key) { DeleteKey(key, true); }

        static void DeleteKey(string key, bool save)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
            if (save) Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
        }
    }
}
