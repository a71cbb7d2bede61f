/*
 * Caches gazette entries, each with a title, a number and two URL fields, in a SQLite table
 * reached through the platform ISQLite service. The constructor creates the table if it is
 * missing, so GetRecords, AddRecords and DeleteRecords work only after construction.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace eGazette
{
    public class GazetteData
    {
        public string title { get; set; }
        public string number { get; set; }
        public string urlname { get; set; }
        public string urlno { get; set; }
    }

    public class GazetteDatabase
    {
        SQLite.SQLiteConnection conn;
        public GazetteDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<GazetteData>();
        }

        public IEnumerable<GazetteData> GetRecords(string Querryhere)
        {
            return conn.Query<GazetteData>(Querryhere).ToList();
        }

        public string AddRecords(GazetteData records)
        {
            conn.Insert(records);
            return "success";
        }

        public string DeleteRecords()
        {
            // sqlite-net names the table after the class, so this statement empties the whole
            // table, and the list it returns is ignored.
            conn.Query<GazetteData>("delete from GazetteData");
            return "success";
        }
    }
}
