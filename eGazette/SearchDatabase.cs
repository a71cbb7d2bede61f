/*
 * Holds search results with the filters that produced them. SearchModel has the same fields as
 * SaveModel but is kept in its own table named after SearchModel. The connection comes from the
 * platform ISQLite service, and the constructor creates the table before any other call.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace eGazette
{
    public class SearchModel
    {
        public string title { get; set; }
        public string number { get; set; }
        public string urlname { get; set; }
        public string urlno { get; set; }
        public string DeptName { get; set; }
        public string DateRange { get; set; }
        public string radiobutton { get; set; }
        public string Searchkeyword { get; set; }
    }
    public class SearchDatabase
    {
        SQLite.SQLiteConnection conn;
        public SearchDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<SearchModel>();
        }

        public IEnumerable<SearchModel> GetRecords(string Querryhere)
        {
            return conn.Query<SearchModel>(Querryhere).ToList();
        }

        public string AddRecords(SearchModel records)
        {
            conn.Insert(records);
            return "success";
        }

        public string DeleteRecords()
        {
            // Removes every row in one statement. Query is used only to execute it, so its empty
            // result is discarded.
            conn.Query<SearchModel>("delete from SearchModel");
            return "success";
        }
    }
}
