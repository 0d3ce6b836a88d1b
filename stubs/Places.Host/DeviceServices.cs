// Stand-in for the phone's device services that Places asks DependencyService for.
using System;
using System.IO;
using System.Reflection;
using Places.Interfaces;
using Places.Services.Info;
using SQLite;

namespace Places.Host
{
    /// <summary>
    /// The app's identity: the Places assembly's name and version.
    /// </summary>
    class HostInfoService : IInfoService
    {
        static readonly AssemblyName App = typeof(Places.App).Assembly.GetName();

        public string PackageName => App.Name;

        public string AppVersionName => App.Version.ToString(3);

        public string AppVersionCode => App.Version.Major.ToString();
    }

    /// <summary>
    /// The app's SQLite database: Places.db3 in the folder of the settings file.
    /// </summary>
    class HostSQLite : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var settings = Environment.GetEnvironmentVariable("PLACES_SETTINGS");
            var folder = string.IsNullOrEmpty(settings)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Places")
                : Path.GetDirectoryName(Path.GetFullPath(settings));
            Directory.CreateDirectory(folder);
            return new SQLiteConnection(Path.Combine(folder, "Places.db3"));
        }
    }
}
