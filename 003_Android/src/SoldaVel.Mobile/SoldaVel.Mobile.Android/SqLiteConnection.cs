/*
 * Opens a sqlite-net connection to the database file in folderPath, creating the folder first;
 * sqlite-net's default open flags create the file when it is absent.
 */
using System.IO;
using SoldaVel.Mobile.Helper;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(SoldaVel.Mobile.Droid.SqLiteConnection))]
namespace SoldaVel.Mobile.Droid
{
    public class SqLiteConnection : ISqLiteConnection
    {
        public SQLiteConnection GetSqLiteConnection(string folderPath, string dbFileName)
        {
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return new SQLiteConnection(Path.Combine(folderPath, dbFileName));
        }
    }
}
