/*
 * Registered with DependencyService as the ISQLite implementation, it opens the app's SQLite
 * database file in the app data directory.
 */
using SQLite;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(eGazette.SQLite_helper))]
namespace eGazette
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }

    public class SQLite_helper : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            // Each call opens a new connection rather than reusing one.
            return new SQLiteConnection(Path.Combine(FileSystem.AppDataDirectory, "eGazette.db3"));
        }
    }
}
