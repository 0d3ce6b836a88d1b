using Places.Interfaces;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(Places.Droid.Services.SQLite_Android))]
namespace Places.Droid.Services
{
    /// <summary>
    /// Android implementation of ISQLite: the database file lives in the app's private folder.
    /// </summary>
    public class SQLite_Android : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var path = System.IO.Path.Combine(folder, "Places.db3");

            return new SQLiteConnection(path);
        }
    }
}
