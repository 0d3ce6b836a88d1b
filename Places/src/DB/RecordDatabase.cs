/*
 * Wraps a SQLite connection that stores Favorite records, looked up by their Identify value. The
 * constructor gets the connection from the platform ISQLite service and makes sure the table
 * exists, and every other method depends on that. Adds and deletes report their outcome as status
 * strings instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Places.Model;
using Places.Interfaces;
using Xamarin.Forms;


namespace Places.DB
{
    public class RecordDatabase
    {
        SQLiteConnection conn;
        public RecordDatabase()
        {
            // CreateTable leaves an existing table and its rows in place, so constructing this
            // class again does not clear favorites.
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Favorite>();
        }
        public IEnumerable<Favorite> GetFavorites()
        {
            return conn.Table<Favorite>().ToList();
        }

        public string AddFavorite(Favorite record)
        {
            // A duplicate Identify is refused with "exist", so inserts made here keep at most one
            // row per Identify.
            if (conn.Table<Favorite>().Where(mem => mem.Identify == record.Identify).Any())
            {
                return "exist";
            }
            else
            {
                conn.Insert(record);
                return "success";
            }
        }

        public string Delete(string id)
        {
            var deletedata = conn.Table<Favorite>().Where(mem => mem.Identify == id);

            if (!deletedata.Any())
            {
                return "not exist";
            }
            else
            {
                // Deletes by the primary key ID of the matched row; SingleOrDefault expects one
                // match, which the check in AddFavorite keeps true.
                conn.Delete<Favorite>(deletedata.SingleOrDefault().ID);
                return "success";
            }
        }
    }
}
