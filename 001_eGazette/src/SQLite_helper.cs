using SQLite;

namespace eGazette
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
