// Stand-in for Xamarin.Essentials' SecureStorage (the real one throws off the phone): values kept in secure.json beside the Places settings file.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device's secure store. Here it is secure.json in the folder of the Places settings file:
    /// the folder of PLACES_SETTINGS, or else Places under the user's application data folder.
    /// The file is read on every get and written on every change.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object Gate = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (Gate)
            {
                return Task.FromResult(Load()[key]?.ToObject<string>());
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes the key; returns whether it was there.
        /// </summary>
        public static bool Remove(string key)
        {
            lock (Gate)
            {
                var values = Load();
                if (!values.Remove(key))
                {
                    return false;
                }
                Save(values);
                return true;
            }
        }

        static string FilePath()
        {
            // Same rule as the Plugin.Settings stand-in, so both files share one folder.
            var settingsPath = Environment.GetEnvironmentVariable("PLACES_SETTINGS");
            var folder = string.IsNullOrEmpty(settingsPath)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Places")
                : Path.GetDirectoryName(Path.GetFullPath(settingsPath));
            return Path.Combine(folder, "secure.json");
        }

        static JObject Load()
        {
            return File.Exists(FilePath()) ? JObject.Parse(File.ReadAllText(FilePath())) : new JObject();
        }

        static void Save(JObject values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath()));
            File.WriteAllText(FilePath(), values.ToString(Formatting.Indented));
        }
    }
}
