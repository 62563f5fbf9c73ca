/*
 * Abstraction that returns an SQLite connection for a given folder and database file name.
 */
using SQLite;

namespace SoldaVel.Mobile.Helper
{
    public interface ISqLiteConnection
    {
        SQLiteConnection GetSqLiteConnection(string folderPath, string dbFileName);
    }
}
