/*
 * Turns the Search tab's choices into a results page. The constructor fills the header labels and
 * builds the portal's /search URL. It then queues, on the main thread, a fetch whose rows are
 * stamped with the search's department, date range, criteria and keyword, stored in
 * searchDatabase, and listed once per gazette number. Tapping a number fills a popup with that
 * number's rows. Tapping a row or the popup's title opens a PDF through OpenPDF, and SaveNow
 * copies the stored rows into saveDatabase.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace eGazette
{
    public partial class SearchResultPage : ContentPage
    {
        public SearchDatabase searchDatabase;
        public SaveDatabase saveDatabase;
        public string searchurl, DeptName, DateRan, keyword, radio;
        public SearchResultPage(string deptcode, string searchtext, string fday, string fmonth, int fyear, string tday, string tmonth, int tyear, string radiobtn)
        {
            searchDatabase = new SearchDatabase();
            saveDatabase = new SaveDatabase();
            InitializeComponent();
            // Null when no loaded department has this code, so the header then shows "Department:
            // " with nothing after it.
            DeptName = App.List_Department.FirstOrDefault(dept => dept.DeptCode == deptcode)?.DeptName;
            DateRan = fday + "/" + fmonth + "/" + fyear + " - " + tday + "/" + tmonth + "/" + tyear;
            // A single space stands for "no search text" and is what hides the criteria label
            // below, though the label's text is still set.
            keyword = String.IsNullOrEmpty(searchtext) ? " " : searchtext;
            radio = radiobtn;

            topdept.Text = "Department: " + DeptName;
            topfromto.Text = "Date Range: " + DateRan;
            if (keyword == " ")
            {
                topcretria.IsVisible = false;
            }
            topcretria.Text = radio + ": " + keyword;

            // Dates go as day-month-year joined by '-', e.g. "01", "11", 2026 gives
            // from=01-11-2026. The text sent is searchtext, not keyword, so an empty search sends
            // text= with nothing after it.
            searchurl = App._BaseURL + "/search?dept=" + Uri.EscapeDataString(deptcode) + "&from=" + fday + "-" + fmonth + "-" + fyear
                + "&to=" + tday + "-" + tmonth + "-" + tyear + "&criteria=" + Uri.EscapeDataString(radio) + "&text=" + Uri.EscapeDataString(searchtext ?? "");
            // This runs after the constructor has returned. GetList gives an empty list when the
            // server fails, so the list then stays empty and only the loading indicator flickers.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                Loading_activity.IsVisible = true;
                foreach (var record in await App.GetList<SearchModel>(searchurl))
                {
                    record.DeptName = DeptName;
                    record.DateRange = DateRan;
                    record.radiobutton = radio;
                    record.Searchkeyword = keyword;
                    searchDatabase.AddRecords(record);
                }
                // The distinct query lists each gazette number once, however many notices share
                // it.
                DetailedList.ItemsSource = searchDatabase.GetRecords("Select distinct(number) from SearchModel").ToList();
                Loading_activity.IsVisible = false;
            });
        }

        private void SaveNow(object sender, System.EventArgs e)
        {
            foreach (var record in searchDatabase.GetRecords("Select * from SearchModel"))
            {
                saveDatabase.AddRecords(new SaveModel
                {
                    title = record.title,
                    number = record.number,
                    urlname = record.urlname,
                    urlno = record.urlno,
                    DeptName = record.DeptName,
                    DateRange = record.DateRange,
                    radiobutton = record.radiobutton,
                    Searchkeyword = record.Searchkeyword
                });
            }
            // The alert is not awaited; the main page is replaced by fresh tabs straight away.
            DisplayAlert("eGazette", "Records for this list saved successfully", "OK");
            App.Current.MainPage = new NavigationPage(new TabView_Page());
        }

        void Handle_ItemTapped(object obj, ItemTappedEventArgs args)
        {
            var currentRecord = args.Item as SearchModel;
            // Quotes are doubled so a number containing ' stays inside the SQL string literal; a
            // null number matches ''.
            Content_DetailedList.ItemsSource = searchDatabase.GetRecords("Select * from SearchModel where number = '" + (currentRecord.number ?? "").Replace("'", "''") + "'");
            TitleofContent.Text = currentRecord.number;
            // Needs at least five '/'-separated parts. For example, "Part I/Ordinary/No.
            // 48/2026/11-12-2026" gives the caption " Part I/11-12-2026".
            string[] caption = TitleofContent.Text.Split('/');
            Lbl_ViewGazette.Text = " " + caption[0] + "/" + caption[4];
            popupDetails.IsVisible = true;
        }

        void Content_DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var currentRecord = e.Item as SearchModel;
            // A notice is fetched by its urlno with etype=Notice, and its urlname becomes the
            // viewer's title.
            OpenPDF(App._BaseURL + "/openfile.aspx?id=" + currentRecord.urlno + "&etype=Notice", currentRecord.urlname);
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            popupDetails.IsVisible = false;
            // The whole gazette is fetched with its number as the id and etype=SPECIAL.
            OpenPDF(App._BaseURL + "/openfile.aspx?id=" + TitleofContent.Text + "&etype=SPECIAL", TitleofContent.Text);
        }

        // As MainPage opens a PDF: UWP launches it; Android downloads it first, and stays when it can't.
        async void OpenPDF(string url, string title)
        {
            // The URL is kept in App.PDFFileURL, which both branches and the pushed viewer page
            // read.
            App.PDFFileURL = url;
            // UWP only hands the URL to the launcher and pushes no viewer.
            if (Device.RuntimePlatform == Device.UWP)
            {
                await Launcher.OpenAsync(App.PDFFileURL);
                return;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                Loading_activity.IsVisible = true;
                // Overwrites eGazette.pdf in the app data folder. It returns "" on a non-OK status
                // or a request failure, and then no viewer is pushed.
                var result = await App.DownloadPDF_MockDrill(App.PDFFileURL);
                Loading_activity.IsVisible = false;
                if (String.IsNullOrEmpty(result))
                {
                    return;
                }
            }
            // Platforms other than UWP and Android reach this without any download.
            await Navigation.PushAsync(new ViewPDF_Page(App.PDFFileURL, title));
        }

        void Btn_close_Clicked(object sender, EventArgs e)
        {
            popupDetails.IsVisible = false;
        }
    }
}
