// Stand-in for the Xam.Plugins.Settings package's Plugin.Settings assembly (not served here): CrossSettings.Current keeps values in a JSON file.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new JsonFileSettings();
    }

    /// <summary>
    /// Settings in a JSON object file, read on every get and written on every change, so each
    /// process using the same file sees the same values. The file is PLACES_SETTINGS, or else
    /// Places/settings.json under the user's application data folder.
    /// </summary>
    sealed class JsonFileSettings : ISettings
    {
        static readonly object Gate = new object();

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            return Read(key)?.ToObject<string>() ?? defaultValue;
        }

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
        {
            return Read(key)?.ToObject<bool?>() ?? defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            return Write(key, values => values[key] = value);
        }

        public bool AddOrUpdateValue(string key, bool value, string fileName = null)
        {
            return Write(key, values => values[key] = value);
        }

        public void Remove(string key, string fileName = null)
        {
            Write(key, values => values.Remove(key));
        }

        static JToken Read(string key)
        {
            lock (Gate)
            {
                return Load()[key];
            }
        }

        /// <summary>
        /// Applies the change to the stored values and saves them; returns whether they changed.
        /// </summary>
        static bool Write(string key, Action<JObject> change)
        {
            lock (Gate)
            {
                var values = Load();
                var before = values.DeepClone();
                change(values);
                if (JToken.DeepEquals(before, values))
                {
                    return false;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath()));
                File.WriteAllText(FilePath(), values.ToString(Formatting.Indented));
                return true;
            }
        }

        static string FilePath()
        {
            var settingsPath = Environment.GetEnvironmentVariable("PLACES_SETTINGS");
            return Path.GetFullPath(string.IsNullOrEmpty(settingsPath)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Places", "settings.json")
                : settingsPath);
        }

        static JObject Load()
        {
            return File.Exists(FilePath()) ? JObject.Parse(File.ReadAllText(FilePath())) : new JObject();
        }
    }
}
