// Stand-in of Unity's assets, Resources, JsonUtility and PlayerPrefs: not the engine. Text assets
// are read from Resources/<path>.json in the program's base folder; sprites and clips are blank
// placeholders named by their path; PlayerPrefs lives in a file in the base folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string _text)
        {
            text = _text;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string _path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", _path + ".json");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
            }
            // Any other asset type gives a new blank object named by the path even when nothing
            // exists there, unlike Unity, which returns null for a missing asset.
            T asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = _path;
            return asset;
        }
    }

    public static class JsonUtility
    {
        private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string _json)
        {
            return JsonSerializer.Deserialize<T>(_json, options);
        }
    }

    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        private static Store store;

        private static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(file) ? JsonUtility.FromJson<Store>(File.ReadAllText(file)) : new Store();
                return store;
            }
        }

        public static int GetInt(string _key, int _defaultValue = 0)
        {
            return Data.ints.TryGetValue(_key, out int value) ? value : _defaultValue;
        }

        public static string GetString(string _key, string _defaultValue = "")
        {
            return Data.strings.TryGetValue(_key, out string value) ? value : _defaultValue;
        }

        public static void SetInt(string _key, int _value)
        {
            // Each set writes the whole store to disk at once, unlike Unity, which keeps changes
            // in memory until Save or quit.
            Data.ints[_key] = _value;
            Save();
        }

        public static void SetString(string _key, string _value)
        {
            Data.strings[_key] = _value;
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(file, JsonSerializer.Serialize(Data, new JsonSerializerOptions { IncludeFields = true }));
        }
    }
}
