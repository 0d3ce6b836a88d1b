// Stand-in for Xamarin.Essentials' SecureStorage (the real one throws off the phone): values kept in secure.json beside the Places settings file.
using System;
using System.IO;
using System.Text;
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
            CheckKey(key);
            lock (Gate)
            {
                var token = Load()[key];
                var value = token == null || token.Type == JTokenType.Null ? null : token.ToObject<string>();
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            CheckKey(key);
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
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
            CheckKey(key);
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

        static void CheckKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
        }

        static string FilePath()
        {
            // Same rule as the Plugin.Settings stand-in, so both files share one folder.
            var settingsPath = Environment.GetEnvironmentVariable("PLACES_SETTINGS");
            string folder;
            if (string.IsNullOrWhiteSpace(settingsPath))
            {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                folder = Path.Combine(appData, "Places");
            }
            else
            {
                folder = Path.GetDirectoryName(Path.GetFullPath(settingsPath));
            }
            return Path.Combine(folder, "secure.json");
        }

        static JObject Load()
        {
            var path = FilePath();
            if (!File.Exists(path))
            {
                return new JObject();
            }
            var text = File.ReadAllText(path, Encoding.UTF8);
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }

        static void Save(JObject values)
        {
            var path = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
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
