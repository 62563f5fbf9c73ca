/*
 * Stores login settings in a local SQLite table and hashes strings with MD5. The constructor opens
 * the connection and creates the table. After that, Insert, Delete and Get share that connection
 * under one per-instance lock and turn any exception into -1 or null.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.LocalDB;
using SQLite;
using System;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;

namespace SoldaVel.Mobile.SQLiteManager
{
    public class LoginManager : WorkerBase
    {
        SQLiteConnection _sqLiteConnection;
        /// <summary>
        /// Serializes use of the shared connection among callers of this instance.
        /// </summary>
        object locker = new object();
        public LoginManager()
        {
            var dataBaseName = "LoginSettings.db3";
            var dbPath = sData.LoginDBPath();
            _sqLiteConnection = DependencyService.Get<ISqLiteConnection>().GetSqLiteConnection(dbPath, dataBaseName);
            lock (locker)
            {
                _sqLiteConnection.CreateTable<LoginSettings>();
            }
        }

        public int Insert(LoginSettings s)
        {
            try
            {
                lock (locker)
                {
                    return _sqLiteConnection.Insert(s);
                }

            }
            catch (Exception)
            {
                // -1 marks failure, since a successful insert returns the number of rows added.
                return -1;
            }
        }

        public int Delete()
        {
            try
            {
                lock (locker)
                {
                    // Clears every LoginSettings row and returns how many were removed.
                    return _sqLiteConnection.DeleteAll<LoginSettings>();
                }

            }
            catch (Exception)
            {
                return -1;
            }
        }

        public LoginSettings Get()
        {
            try
            {
                lock (locker)
                {
                    // Yields null when the table has no rows, the same value the catch returns.
                    return _sqLiteConnection.Table<LoginSettings>().FirstOrDefault();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string Hash(string Value)
        {
            string HashString = "";
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            ASCIIEncoding Encoder = new ASCIIEncoding();
            StringBuilder CodeBuilder = new StringBuilder();
            // ASCIIEncoding replaces each non-ASCII character with '?' before hashing.
            byte[] Hash = md5.ComputeHash(Encoder.GetBytes(Value));
            for (int i = 0; i < Hash.Length; i++)
            {
                CodeBuilder.Append(Hash[i].ToString("X2"));
            }
            // The 16 hash bytes become 32 uppercase hex digits, so the result is always 35
            // characters: "MP-" plus 32 digits.
            HashString = "MP-" + CodeBuilder.ToString();
            return HashString;
        }
    }
}
