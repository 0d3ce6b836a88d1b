/*
 * SQLite row for a favourite: an auto-numbered key and an Identify string.
 */
using SQLite;

namespace Places.Model
{
    public class Favorite
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Identify { get; set; }
    }
}
