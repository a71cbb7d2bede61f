using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace eGazette
{
    public class App : Application
    {
        // The gazette portal; the head points it elsewhere.
        public static string _BaseURL = "https://gazette-portal.example";
        public static string PDFFileURL;
        /// <summary>
        /// hh is a 12-hour hour, so tt is needed to tell morning from afternoon.
        /// </summary>
        public static string DateTimeFormat = "dd/MM/yyyy hh:mm tt";
        public static List<Department> List_Department = new List<Department>();
        /// <summary>
        /// One client is shared by every request rather than one being made per call.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public App()
        {
            MainPage = new NavigationPage(new TabView_Page());
        }

        // The latest gazettes replace the stored ones; the status code, or 0 when the server can't be reached.
        public static async Task<int> GetGazetteData()
        {
            try
            {
                var response = await client.GetAsync(_BaseURL + "/gazettes");
                // Only a 200 replaces the stored gazettes. Any other status leaves both the table
                // and LastSync as they were.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var records = JsonConvert.DeserializeObject<List<GazetteData>>(await response.Content.ReadAsStringAsync());
                    var database = new GazetteDatabase();
                    // The table holds only the latest list, so every old row is removed before the
                    // new ones are added.
                    database.DeleteRecords();
                    foreach (var record in records)
                        database.AddRecords(record);
                    // LastSync is written only after a successful load. MainPage compares its day
                    // with today to decide whether to fetch again.
                    Preferences.Set("LastSync", DateTime.Now);
                }
                return (int)response.StatusCode;
            }
            catch (HttpRequestException)
            {
                // Only connection failures become 0. Other exceptions, such as unreadable JSON,
                // reach the caller.
                return 0;
            }
        }

        public static async Task GetDepartments()
        {
            // GetList gives an empty list on failure, so an unreachable server leaves the
            // department table empty after the delete.
            var records = await GetList<Department>(_BaseURL + "/departments");
            var database = new DepartmentDatabase();
            database.DeleteRecords();
            foreach (var record in records)
                database.AddRecords(record);
        }

        // The JSON list at url; an empty one when the server can't be reached or refuses.
        internal static async Task<List<T>> GetList<T>(string url)
        {
            try
            {
                // GetStringAsync throws HttpRequestException on a non-success status, so a refusal
                // also gives the empty list.
                return JsonConvert.DeserializeObject<List<T>>(await client.GetStringAsync(url));
            }
            catch (HttpRequestException)
            {
                return new List<T>();
            }
        }

        // The PDF at url, saved in the app's data folder: its path, or "" when the server does not send it.
        public static async Task<string> DownloadPDF_MockDrill(string url)
        {
            try
            {
                var response = await client.GetAsync(url);
                if (response.StatusCode != HttpStatusCode.OK)
                    return "";
                // Every download writes the same file, so only the last PDF is kept.
                var path = Path.Combine(FileSystem.AppDataDirectory, "eGazette.pdf");
                File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                return path;
            }
            catch (HttpRequestException)
            {
                return "";
            }
        }
    }
}
