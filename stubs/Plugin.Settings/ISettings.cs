// Stand-in for the Xam.Plugins.Settings package's Plugin.Settings.Abstractions assembly (not served here): the settings store the app reads and writes.
namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Named values kept between runs. fileName picks a separate store; null is the app's own.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);

        bool AddOrUpdateValue(string key, bool value, string fileName = null);

        void Remove(string key, string fileName = null);
    }
}
