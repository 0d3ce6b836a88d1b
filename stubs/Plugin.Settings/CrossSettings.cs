// Stand-in for the Xam.Plugins.Settings package's Plugin.Settings assembly (not served here): CrossSettings.Current keeps values in a JSON file.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new JsonFileSettings());

        public static ISettings Current => _current.Value;
    }

    /// <summary>
    /// Settings in a JSON object file, read on every get and written on every change, so each
    /// process using the same file sees the same values. The file is PLACES_SETTINGS, or else
    /// Places/settings.json under the user's application data folder; another fileName is
    /// fileName.json beside it.
    /// </summary>
    sealed class JsonFileSettings : ISettings
    {
        static readonly object Gate = new object();

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            var token = Read(key, fileName);
            return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<string>();
        }

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
        {
            var token = Read(key, fileName);
            if (token == null || token.Type == JTokenType.Null)
            {
                return defaultValue;
            }
            if (token.Type == JTokenType.Boolean)
            {
                return token.Value<bool>();
            }
            return bool.TryParse(token.ToString(), out var parsed) ? parsed : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            return Write(key, value == null ? JValue.CreateNull() : new JValue(value), fileName);
        }

        public bool AddOrUpdateValue(string key, bool value, string fileName = null)
        {
            return Write(key, new JValue(value), fileName);
        }

        public void Remove(string key, string fileName = null)
        {
            CheckKey(key);
            lock (Gate)
            {
                var path = PathFor(fileName);
                var values = Load(path);
                if (values.Remove(key))
                {
                    Save(path, values);
                }
            }
        }

        static JToken Read(string key, string fileName)
        {
            CheckKey(key);
            lock (Gate)
            {
                return Load(PathFor(fileName))[key];
            }
        }

        /// <summary>
        /// Stores the value; returns whether it changed.
        /// </summary>
        static bool Write(string key, JValue value, string fileName)
        {
            CheckKey(key);
            lock (Gate)
            {
                var path = PathFor(fileName);
                var values = Load(path);
                if (JToken.DeepEquals(values[key], value))
                {
                    return false;
                }
                values[key] = value;
                Save(path, values);
                return true;
            }
        }

        static void CheckKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("A settings key is required.", nameof(key));
            }
        }

        static string PathFor(string fileName)
        {
            var settingsPath = Environment.GetEnvironmentVariable("PLACES_SETTINGS");
            if (string.IsNullOrWhiteSpace(settingsPath))
            {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                settingsPath = Path.Combine(appData, "Places", "settings.json");
            }
            settingsPath = Path.GetFullPath(settingsPath);
            if (string.IsNullOrEmpty(fileName))
            {
                return settingsPath;
            }
            return Path.Combine(Path.GetDirectoryName(settingsPath), fileName + ".json");
        }

        static JObject Load(string path)
        {
            if (!File.Exists(path))
            {
                return new JObject();
            }
            var text = File.ReadAllText(path, Encoding.UTF8);
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }

        static void Save(string path, JObject values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Written beside and then moved over, so a reader never sees half a file.
            var temporary = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temporary, values.ToString(Formatting.Indented), new UTF8Encoding(false));
            if (File.Exists(path))
            {
                File.Replace(temporary, path, null);
            }
            else
            {
                File.Move(temporary, path);
            }
        }
    }
}
