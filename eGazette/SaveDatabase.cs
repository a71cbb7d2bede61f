/*
 * Keeps saved gazette entries together with the department, date range, radio-button choice and
 * keyword they were found with, in a SQLite table from the platform ISQLite service. Unlike the
 * other record stores, DeleteRecords runs SQL supplied by the caller, so selected rows can be
 * removed instead of all of them.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace eGazette
{
    public class SaveModel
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
    
    public class SaveDatabase
    {
        SQLite.SQLiteConnection conn;
        public SaveDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<SaveModel>();
        }

        public IEnumerable<SaveModel> GetRecords(string Querryhere)
        {
            return conn.Query<SaveModel>(Querryhere).ToList();
        }

        public string AddRecords(SaveModel records)
        {
            conn.Insert(records);
            return "success";
        }

        /// <summary>
        /// The string is executed as given, and "success" comes back whenever no exception is
        /// thrown.
        /// </summary>
        public string DeleteRecords(string querry)
        {
            conn.Query<SaveModel>(querry);
            return "success";
        }
    }
}
