/*
 * Supplies a SQLite connection; Android opens Places.db3 in its personal folder.
 */
using SQLite;

namespace Places.Interfaces
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
