/*
 * Stores department code and name pairs in a SQLite table, using a connection from the platform
 * ISQLite service. The constructor creates the table if it is missing, so it must run before any
 * query, insert or delete.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace eGazette
{
    public class Department
    {
        public string DeptCode { get; set; }
        public string DeptName { get; set; }
    }
    public class DepartmentDatabase
    {
        SQLite.SQLiteConnection conn;
        public DepartmentDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Department>();
        }

        /// <summary>
        /// Runs the caller's raw SQL and maps the result columns onto Department properties by
        /// name.
        /// </summary>
        public IEnumerable<Department> GetRecords(string Querryhere)
        {
            return conn.Query<Department>(Querryhere).ToList();
        }

        public string AddRecords(Department records)
        {
            conn.Insert(records);
            return "success";
        }

        public string DeleteRecords()
        {
            conn.Query<Department>("delete from Department");
            return "success";
        }
    }
}
