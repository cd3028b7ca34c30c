// Stand-in for the Unity engine (UnityEngine.Application, PlayerPrefs): the running player, its data folder and preferences on a real file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public static class Application
    {
        static string persistentDataPathValue;
        static RuntimePlatform? platformValue;

        /// <summary>Where saves and preferences go: settable by the host; default $SKYLESS_DATA or ~/.skyless.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentDataPathValue == null)
                {
                    var env = Environment.GetEnvironmentVariable("SKYLESS_DATA");
                    persistentDataPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".skyless");
                }
                return persistentDataPathValue;
            }
            set
            {
                persistentDataPathValue = Path.GetFullPath(value);
                Directory.CreateDirectory(persistentDataPathValue);
                PlayerPrefs.Forget();
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>False for a player; the host sets it for a run that plays the editor's part (a scene opened on its own).</summary>
        public static bool isEditor { get; set; }
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0";

        /// <summary>The platform the player runs on (from the OS); the host or a test may set another.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (platformValue.HasValue) return platformValue.Value;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
            set { platformValue = value; }
        }

        /// <summary>Raised when the game asks to quit; the host listens and ends the program.</summary>
        public static event Action QuitRequested;
        public static bool quitRequested { get; private set; }

        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode)
        {
            quitRequested = true;
            Debug.Log("Application.Quit(" + exitCode + ")");
            QuitRequested?.Invoke();
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        static Store store;

        /// <summary>The preferences file: PlayerPrefs.json in Application.persistentDataPath.</summary>
        public static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store != null) return store;
                var path = FilePath; // first use of the data folder may Forget(): read it before making the store
                store = new Store();
                if (File.Exists(path))
                {
                    try { JsonConvert.PopulateObject(File.ReadAllText(path), store); }
                    catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message); }
                }
                return store;
            }
        }

        /// <summary>Drops what is in memory, so the next call reads the file of the (new) data folder.</summary>
        internal static void Forget() { store = null; }

        public static bool HasKey(string key)
        {
            var d = Data;
            return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key);
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data.Floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.Strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value ?? ""; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }

        static void Remove(string key)
        {
            var d = Data;
            d.Ints.Remove(key); d.Floats.Remove(key); d.Strings.Remove(key);
        }
    }
}
