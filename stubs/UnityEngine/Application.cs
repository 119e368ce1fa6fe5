// Stand-in for Unity's Application, Screen, Debug and PlayerPrefs, not the engine: paths (saved data in
// env GAME_DATA_DIR), level loading and quitting through EngineHost, a fixed 720x1280 portrait screen,
// log lines on standard output, and PlayerPrefs kept in persistentDataPath/playerprefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName { get; internal set; } = "";

        public static SystemLanguage systemLanguage
        {
            // Always English in this stub; Unity reports the device's language.
            get { return SystemLanguage.English; }
        }

        /// <summary>Env GAME_DATA_DIR, default ~/.local/share/game-data; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The Data folder next to the built assembly.</summary>
        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        /// <summary>Loads the level at the end of the current frame (see EngineHost.Step).</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.LoadLevel(name);
        }

        public static void OpenURL(string url)
        {
            // Only prints the address; Unity opens it in the browser or the app that handles it.
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>Requests the quit and sends OnApplicationQuit (not again when called inside it).</summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.ApplicationQuit();
        }

        public static void CancelQuit()
        {
            EngineHost.QuitRequested = false;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Unity gives warnings and errors their own log type. Here Log, LogWarning and LogError
        /// all print the same plain line to standard output.
        /// </summary>
        public static void LogWarning(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        /// <summary>The saved values, read from the file on first use (and again if the data folder changed).</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, object>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                        {
                            foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                            {
                                JsonElement value = entry.Value;
                                values[entry.Name] = value.ValueKind == JsonValueKind.String ? value.GetString() : (object)value.GetInt32();
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out object value) && value is string text ? text : "";
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        /// <summary>
        /// Every SetInt, SetString and DeleteAll rewrites the whole file at once. Unity keeps
        /// changes in memory until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = value;
            Write();
        }

        /// <summary>One flat JSON object: ints as integers, strings as strings.</summary>
        private static void Write()
        {
            using (FileStream stream = File.Create(FilePath))
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> entry in values)
                {
                    writer.WritePropertyName(entry.Key);
                    switch (entry.Value)
                    {
                        case int number:
                            writer.WriteNumberValue(number);
                            break;
                        default:
                            writer.WriteStringValue((string)entry.Value);
                            break;
                    }
                }
                writer.WriteEndObject();
            }
        }
    }
}
