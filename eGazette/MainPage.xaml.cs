/*
 * Shows the distinct gazette numbers from a local database and a popup listing the records for a
 * tapped number, from which a single notice or the whole gazette opens as a PDF. On construction
 * it fetches data through App.GetGazetteData when the last sync fell on another day or the table
 * is empty, then binds the list. Tapping a number fills the popup, and its title text later builds
 * the URL for the whole gazette. On UWP a PDF opens through Launcher; on Android it is downloaded
 * before ViewPDF_Page is pushed.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace eGazette
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // UWP shows a text label on the toolbar item; other platforms get an icon.
            if (Device.RuntimePlatform == "UWP")
            {
                toolbar_refresh.Text = "Refresh";
            }
            else
            {
                toolbar_refresh.IconImageSource = ImageSource.FromFile("Refreshico.png");
            }
            Lbl_LastUpdate.Text = "Data Refreshed " + Preferences.Get("LastSync", DateTime.Now).ToString(App.DateTimeFormat);
            var database = new GazetteDatabase();
            // This call is not awaited, so the constructor returns at once and the list fills
            // later on the main thread.
            Device.InvokeOnMainThreadAsync(async () =>
           {
               // Only the day is compared. If LastSync was never saved, both sides are today, so
               // nothing is fetched here and an empty table is handled below.
               if (DateTime.Now.ToString("dd-MM-yyyy") != Preferences.Get("LastSync", DateTime.Now).ToString("dd-MM-yyyy"))
               {
                   Loading_activity.IsVisible = true;
                   await App.GetGazetteData();
                   Loading_activity.IsVisible = false;
               }
               var items = database.GetRecords("Select distinct(number) from gazetteData").ToList();
               if (items.Any())
               {
                   DetailedList.ItemsSource = items;
               }
               else
               {
                   // With no rows yet, the data is fetched once more and the list is rebound, even
                   // if the result is still empty.
                   Loading_activity.IsVisible = true;
                   await App.GetGazetteData();
                   Loading_activity.IsVisible = false;
                   items = database.GetRecords("Select distinct(number) from gazetteData").ToList();
                   DetailedList.ItemsSource = items;
               }
               // The label is set again after any fetch so it shows the stored LastSync value.
               Lbl_LastUpdate.Text = "Data Refreshed " + Preferences.Get("LastSync", DateTime.Now).ToString(App.DateTimeFormat);

           });
        }
        void Btn_close_Clicked(System.Object sender, System.EventArgs e)
        {
            popupDetails.IsVisible = false;
        }
        void DetailedList_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var currentRecord = e.Item as GazetteData;
            var database = new GazetteDatabase();
            // Single quotes in the number are doubled so the value stays inside the SQL string
            // literal; a null number matches the empty string.
            var items = database.GetRecords("Select * from GazetteData where number = '" + (currentRecord.number ?? "").Replace("'", "''") + "'");
            popupDetails.IsVisible = true;
            Content_DetailedList.ItemsSource = items;
            TitleofContent.Text = currentRecord.number;
            // The number must have at least five '/'-separated parts; the label shows the first
            // and fifth, e.g. "A/b/c/d/E" gives " A/E".
            string[] seg = TitleofContent.Text.Split('/');
            Lbl_ViewGazette.Text = " " + seg[0] + "/" + seg[4];
        }
        async void Content_DetailedList_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var currentRecord = e.Item as GazetteData;
            // Single notices are addressed by their urlno with etype Notice.
            App.PDFFileURL = App._BaseURL + "/openfile.aspx?id=" + currentRecord.urlno + "&etype=Notice";
            if (Device.RuntimePlatform == "UWP")
            {
                await Launcher.OpenAsync(App.PDFFileURL);
                return;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                Loading_activity.IsVisible = true;
                // An empty download result stops here, hiding the spinner without opening the
                // viewer.
                if (String.IsNullOrEmpty(await App.DownloadPDF_MockDrill(App.PDFFileURL)))
                {
                    Loading_activity.IsVisible = false;
                    return;
                }
                Loading_activity.IsVisible = false;
            }
            await Navigation.PushAsync(new ViewPDF_Page(App.PDFFileURL, currentRecord.urlname));
        }
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            popupDetails.IsVisible = false;
            // The whole gazette is addressed by the popup title, which holds the number, with
            // etype SPECIAL.
            App.PDFFileURL = App._BaseURL + "/openfile.aspx?id=" + TitleofContent.Text + "&etype=SPECIAL";
            if (Device.RuntimePlatform == "UWP")
            {
                await Launcher.OpenAsync(App.PDFFileURL);
                return;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                Loading_activity.IsVisible = true;
                if (String.IsNullOrEmpty(await App.DownloadPDF_MockDrill(App.PDFFileURL)))
                {
                    Loading_activity.IsVisible = false;
                    return;
                }
                Loading_activity.IsVisible = false;
            }
            await Navigation.PushAsync(new ViewPDF_Page(App.PDFFileURL, TitleofContent.Text));
        }
        async void Btn_Refresh_Clicked(System.Object sender, System.EventArgs e)
        {

            Loading_activity.IsVisible = true;
            // Only a 200 status replaces the root page with a new tabbed view; otherwise the page
            // stays as it is.
            if (await App.GetGazetteData() == 200) Application.Current.MainPage = new NavigationPage(new TabView_Page());
            Loading_activity.IsVisible = false;


        }
    }
}
