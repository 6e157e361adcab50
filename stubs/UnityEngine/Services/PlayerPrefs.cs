// Stand-in for the Unity engine's PlayerPrefs (headless, for running the game's scripts off-engine).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Kept in memory and written by Save() to playerprefs.json in Application.persistentDataPath;
    // read again from that file on the first use after Engine.Reset (unsaved changes are lost, as
    // when the app is killed).
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Prefs;

        static PlayerPrefs()
        {
            Engine.Resetting += () => s_Prefs = null;
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_Prefs == null)
                {
                    s_Prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            string v = p.Value[1].GetString();
                            s_Prefs[p.Name] = p.Value[0].GetString() switch
                            {
                                "int" => int.Parse(v, CultureInfo.InvariantCulture),
                                "float" => float.Parse(v, CultureInfo.InvariantCulture),
                                _ => v,
                            };
                        }
                    }
                }
                return s_Prefs;
            }
        }

        private static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void Save()
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> p in Prefs)
                {
                    w.WriteStartArray(p.Key);
                    w.WriteStringValue(p.Value is int ? "int" : p.Value is float ? "float" : "string");
                    w.WriteStringValue(System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                    w.WriteEndArray();
                }
                w.WriteEndObject();
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(FilePath, stream.ToArray());
        }
    }
}
