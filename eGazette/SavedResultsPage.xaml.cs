/*
 * Shows saved gazette records loaded by a caller-supplied query, with header labels for
 * department, date range and search criterion. The constructor stores the date range, keyword and
 * radio choice, and the delete and tap handlers reuse these, quote-escaped, as filters in their
 * own SaveModel queries. Tapping a record opens a popup of matching saved rows. Tapping one of
 * those rows, or the popup title, builds a file URL and opens it: through the launcher on UWP, and
 * otherwise in the in-app viewer, after a download check on Android.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace eGazette
{
    public partial class SavedResultsPage : ContentPage
    {
        public SaveDatabase saveDatabase;
        public SearchDatabase searchDatabase;
        /// <summary>
        /// Filter values set once in the constructor; the delete and popup queries depend on them
        /// matching the rows shown.
        /// </summary>
        public string DateRan, keyword, sqlquerry, radio;
        public SavedResultsPage(string dept_name, string DateRange, string searchkeyword, string radiobtn, string querry)
        {
            saveDatabase = new SaveDatabase();
            searchDatabase = new SearchDatabase();
            InitializeComponent();
            var items = saveDatabase.GetRecords(querry);
            DetailedList.IsVisible = false;
            DetailedList.ItemsSource = items;
            this.DateRan = DateRange;
            this.keyword = searchkeyword;
            this.sqlquerry = querry;
            radio = radiobtn;

            topdept.Text = "Department: " + dept_name;
            topfromto.Text = "Date Range: " + DateRange;
            // A keyword of exactly one space hides the criterion label, though its text is still
            // set below.
            if(searchkeyword == " ")
            {
                topcretria.IsVisible = false;
            }
            topcretria.Text = radiobtn + ": " + searchkeyword;

            DetailedList.IsVisible = true;
        }

        /// <summary>
        /// Doubles each single quote so a value such as O'Neil becomes O''Neil inside a quoted SQL
        /// literal; null is returned as null.
        /// </summary>
        static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        private void DeleteNow(object sender, System.EventArgs e)
        {
            saveDatabase = new SaveDatabase();
            // Removes all SaveModel rows matching this page's date range, keyword and radio
            // choice.
            saveDatabase.DeleteRecords("delete from SaveModel where DateRange = '" + EscapeSql(DateRan) + "' and Searchkeyword = '" + EscapeSql(keyword) + "' and radiobutton = '" + EscapeSql(radio) + "'");
            DisplayAlert("eGazette", "Records for this list deleted successfully", "OK");
            // Replacing MainPage with a fresh navigation root discards the current stack, so Back
            // cannot return to the deleted list.
            App.Current.MainPage = new NavigationPage(new TabView_Page());
        }
        void BackBtn(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        void Handle_ItemTapped(object obj, ItemTappedEventArgs args)
        {
            var currentRecord = args.Item as SaveModel;
            saveDatabase = new SaveDatabase();
            // Narrows to rows with the tapped record's number inside the same saved list.
            IEnumerable<SaveModel> items = saveDatabase.GetRecords("Select * from SaveModel where number = '" + EscapeSql(currentRecord.number) + "' and DateRange = '" + EscapeSql(DateRan) + "' and Searchkeyword = '" + EscapeSql(keyword) + "' and radiobutton = '" + EscapeSql(radio) + "'");
            Content_DetailedList.ItemsSource = items;
            TitleofContent.Text = currentRecord.number;
            // The number must split into at least five slash-separated parts; for example,
            // A/B/C/D/E gives the label " A/E".
            string[] caption = TitleofContent.Text.Split('/');
            Lbl_ViewGazette.Text = " " + caption[0] + "/" + caption[4];
            popupDetails.IsVisible = true;
        }

        async void Content_DetailedList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var currentRecord = e.Item as SaveModel;
            App.PDFFileURL = App._BaseURL + "/openfile.aspx?id=" + currentRecord.urlno + "&etype=Notice";
            if (Device.RuntimePlatform == Device.UWP)
            {
                await Launcher.OpenAsync(App.PDFFileURL);
                return;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                Loading_activity.IsVisible = true;
                var result = await App.DownloadPDF_MockDrill(App.PDFFileURL);
                // A null or empty download result hides the spinner and returns without opening
                // the viewer.
                if (result == null || string.IsNullOrEmpty(result))
                {
                    Loading_activity.IsVisible = false;
                    return;
                }
                Loading_activity.IsVisible = false;
            }

            // Reached on Android only after a non-empty download, and directly on platforms other
            // than UWP and Android.
            await Navigation.PushAsync(new ViewPDF_Page(App.PDFFileURL, currentRecord.urlname));
        }

        /// <summary>
        /// Same flow as the row tap, but the file id is the popup title, which holds the tapped
        /// record's number, and the type is SPECIAL.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // here this will load the specialgazette code
            App.PDFFileURL = App._BaseURL + "/openfile.aspx?id=" + TitleofContent.Text + "&etype=SPECIAL";
            ///******************* For UWP*******************
            if (Device.RuntimePlatform == Device.UWP)
            {
                await Launcher.OpenAsync(App.PDFFileURL);
                return;
            }
            ///******************* For Android *******************
            else if (Device.RuntimePlatform == Device.Android)
            {
                Loading_activity.IsVisible = true;
                var result = await App.DownloadPDF_MockDrill(App.PDFFileURL);
                if (result == null || string.IsNullOrEmpty(result))
                {
                    Loading_activity.IsVisible = false;
                    return;
                }
                Loading_activity.IsVisible = false;
            }
            await Navigation.PushAsync(new ViewPDF_Page(App.PDFFileURL, TitleofContent.Text));
        }
        void Btn_close_Clicked(object sender, EventArgs e)
        {
            // Hiding the popup leaves its list and title in place until the next record tap
            // replaces them.
            popupDetails.IsVisible = false;
        }

    }
}
