// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// PlayerPrefs kept in a JSON file, so that a second start continues the first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string filePath;
        private static string loadedFrom;
        private static Dictionary<string, int> ints = new Dictionary<string, int>();
        private static Dictionary<string, string> strings = new Dictionary<string, string>();

        /// <summary>The JSON file: $LINES2K_PREFS if set, else ~/.lines2k/PlayerPrefs.json. Setting it makes
        /// the next access reload from the new file (unsaved changes are dropped).</summary>
        public static string FilePath
        {
            get { return filePath ?? DefaultPath(); }
            set { filePath = value; }
        }

        private static string DefaultPath()
        {
            string fromEnv = Environment.GetEnvironmentVariable("LINES2K_PREFS");
            if (!string.IsNullOrEmpty(fromEnv))
            {
                return fromEnv;
            }
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            return Path.Combine(home, ".lines2k", "PlayerPrefs.json");
        }

        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; }
            public Dictionary<string, string> strings { get; set; }
        }

        private static void EnsureLoaded()
        {
            string path = FilePath;
            if (loadedFrom == path)
            {
                return;
            }
            loadedFrom = path;
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                ints = store?.ints ?? ints;
                strings = store?.strings ?? strings;
            }
            catch (Exception e)
            {
                Debug.LogWarning($"PlayerPrefs: cannot read {path}: {e.Message}");
            }
        }

        /// <summary>
        /// This stub writes the file only when Save is called, unlike Unity, which also writes
        /// preferences by itself when the application quits.
        /// </summary>
        public static void Save()
        {
            EnsureLoaded();
            string path = FilePath;
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            var store = new Store { ints = ints, strings = strings };
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temp, path, true);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            EnsureLoaded();
            return ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            EnsureLoaded();
            Remove(key);
            ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            EnsureLoaded();
            return strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            EnsureLoaded();
            Remove(key);
            strings[key] = value ?? "";
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return ints.ContainsKey(key) || strings.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            EnsureLoaded();
            ints.Clear();
            strings.Clear();
        }

        private static void Remove(string key)
        {
            ints.Remove(key);
            strings.Remove(key);
        }
    }
}
