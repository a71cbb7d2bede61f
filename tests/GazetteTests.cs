/*
 * Drives the app's three tabs through user actions and checks what each screen shows, what gets
 * stored and what is asked of the device. Each test starts the app with the shared AppTest helpers
 * and acts through simulated taps, clicks and toolbar activations wrapped in Run. It then reads
 * the results from named controls, the Preferences store, the local databases, App's static fields
 * and the recorded Platform requests. On the main tab, tapping a gazette row opens a popup of its
 * notices. Tapping a notice or View Gazette then sets App.PDFFileURL and shows the PDF page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace eGazette.Tests
{
    public class GazetteTests : AppTest
    {
        /// <summary>
        /// Query-string prefix shared by notice and whole-gazette URLs; the tests append an id and
        /// an etype of Notice or SPECIAL.
        /// </summary>
        const string NoticeUrlPrefix = "/openfile.aspx?id=";

        [Fact]
        public void StartShowsTheThreeTabs()
        {
            Assert.Equal(new[] { "Gazette", "Search", "About Us" }, Start().Children.Select(tab => tab.Title));
        }

        [Fact]
        public void FirstStartListsTheLatestGazettes()
        {
            // A fetch is expected on this start: the LastSync preference must carry today's date,
            // and the label must echo it in App.DateTimeFormat.
            var main = Tab<MainPage>(Start());

            Assert.Equal(new[] { G48, G47, G46, G44 }, Rows(main, "DetailedList"));
            var lastSync = Preferences.Get("LastSync", DateTime.MinValue);
            Assert.Equal(DateTime.Today, lastSync.Date);
            Assert.Equal("Data Refreshed " + lastSync.ToString(App.DateTimeFormat), Named<Label>(main, "Lbl_LastUpdate").Text);
            // The loading indicator must be hidden again once the list is filled.
            Assert.False(Shows(main, "Loading_activity"));
        }

        [Fact]
        public void GazettesAreFetchedAgainOnANewDayOnly()
        {
            Start();
            // One second past midnight still falls on today, so the next Start must not fetch and
            // must leave this exact value in place.
            var earlierToday = DateTime.Today.AddSeconds(1);
            Preferences.Set("LastSync", earlierToday);
            Start();
            Assert.Equal(earlierToday, Preferences.Get("LastSync", DateTime.MinValue));

            // A LastSync from yesterday makes the next Start fetch again, which rewrites the
            // preference with today's date and still lists four gazettes.
            Preferences.Set("LastSync", DateTime.Today.AddDays(-1));
            var main = Tab<MainPage>(Start());
            Assert.Equal(DateTime.Today, Preferences.Get("LastSync", DateTime.MinValue).Date);
            Assert.Equal(4, Rows(main, "DetailedList").Count);
        }

        [Fact]
        public void RefreshShowsAFreshTabbedScreen()
        {
            var tabs = Start();
            var departments = App.List_Department;

            // Activating refresh must replace the current TabbedPage with a new one, while
            // App.List_Department keeps the same list instance.
            Run(() => Named<ToolbarItem>(Tab<MainPage>(tabs), "toolbar_refresh").Activate());

            Assert.NotSame(tabs, Current);
            Assert.Equal(new[] { G48, G47, G46, G44 }, Rows(Tab<MainPage>((TabbedPage)Current), "DetailedList"));
            Assert.Same(departments, App.List_Department);
        }

        [Fact]
        public void AFailedRefreshKeepsTheScreen()
        {
            var tabs = Start();
            var main = Tab<MainPage>(tabs);
            // With App._BaseURL pointed at the FreeLoopbackUrl address, the refresh fetch fails,
            // and the screen, the hidden spinner and the stored rows must all stay as they were.
            App._BaseURL = FreeLoopbackUrl();

            Run(() => Named<ToolbarItem>(main, "toolbar_refresh").Activate());

            Assert.Same(tabs, Current);
            Assert.False(Shows(main, "Loading_activity"));
            // Four distinct numbers in GazetteData show that the rows from the first start
            // survived the failed refresh.
            Assert.Equal(4, new GazetteDatabase().GetRecords("Select distinct(number) from GazetteData").Count());
        }

        /// <summary>
        /// Starts the app and taps a row of the main gazette list to open that gazette's notice
        /// popup; in the listed order, row 0 is G48 and row 1 is G47.
        /// </summary>
        MainPage OpenGazette(int row)
        {
            var main = Tab<MainPage>(Start());
            Run(() => Named<ListView>(main, "DetailedList").NotifyRowTapped(row));
            return main;
        }

        [Fact]
        public void AGazettesNoticesShowInThePopup()
        {
            var main = OpenGazette(0);

            Assert.True(Shows(main, "popupDetails"));
            Assert.Equal(new[]
            {
                "HOME/2026/101 | Appointment of Sub-Divisional Magistrates",
                "REV/2026/102 | Revision of land revenue rates",
                "PWD/2026/103 | Road repair tenders for state highways",
            }, Rows(main, "Content_DetailedList"));
            // The label joins the gazette's part and date with a slash, after a leading space.
            Assert.Equal(" Part I/11-12-2026", Named<Label>(main, "Lbl_ViewGazette").Text);

            Run(() => Named<Button>(main, "Btn_close").SendClicked());
            Assert.False(Shows(main, "popupDetails"));
        }

        [Fact]
        public void ANoticeOpensItsDownloadedPdf()
        {
            var main = OpenGazette(0);

            // Row 2 is the third notice, PWD/2026/103, whose url number N103 becomes the id with
            // etype=Notice.
            Run(() => Named<ListView>(main, "Content_DetailedList").NotifyRowTapped(2));

            Assert.Equal(ServerUrl + NoticeUrlPrefix + "N103&etype=Notice", App.PDFFileURL);
            Assert.IsType<ViewPDF_Page>(Current);
            // Downloaded holds the fetched file as text, so it must begin with the PDF signature
            // and carry the notice's number and subject.
            Assert.StartsWith("%PDF", Downloaded);
            Assert.Contains("(PWD/2026/103: Road repair tenders for state highways)", Downloaded);
            Assert.False(Shows(main, "Loading_activity"));
        }

        [Fact]
        public void ANoticeWhosePdfTheServerLacksOpensNothing()
        {
            var main = Tab<MainPage>(Start());
            // Adds a fourth notice to G48 with id N999, which the server has no PDF for; tapping
            // it as row 3 must leave the tabbed screen current.
            new GazetteDatabase().AddRecords(new GazetteData { number = G48, urlno = "N999", urlname = "LOST/2026/999" });
            Run(() => Named<ListView>(main, "DetailedList").NotifyRowTapped(0));

            Run(() => Named<ListView>(main, "Content_DetailedList").NotifyRowTapped(3));

            Assert.IsType<TabView_Page>(Current);
            Assert.False(Shows(main, "Loading_activity"));
        }

        [Fact]
        public void ViewGazetteOpensTheWholeGazette()
        {
            var main = OpenGazette(1);

            // View Gazette uses the gazette number itself as the id with etype=SPECIAL, and it
            // closes the popup.
            Tap(main, "View Gazette");

            Assert.Equal(ServerUrl + NoticeUrlPrefix + G47 + "&etype=SPECIAL", App.PDFFileURL);
            Assert.IsType<ViewPDF_Page>(Current);
            Assert.Contains("(" + G47 + ")", Downloaded);
            Assert.False(Shows(main, "popupDetails"));
        }

        [Fact]
        public void ThePdfPageShowsSharesAndLoadsItsUrl()
        {
            Run(() => Named<ListView>(OpenGazette(0), "Content_DetailedList").NotifyRowTapped(2));
            var pdf = Current;
            var browser = Named<CustomWebView>(pdf, "WebView_Browser");

            // The web view must load App.PDFFileURL directly, and sharing records one request
            // holding the notice number and that URL.
            Assert.Equal(App.PDFFileURL, ((UrlWebViewSource)browser.Source).Url);
            Run(() => Named<ToolbarItem>(pdf, "Btn_Share").Activate());
            Assert.Equal("share PWD/2026/103 " + App.PDFFileURL, Platform.Requests.Last());
            // Raising Navigating and then Navigated shows and then hides the page's spinner.
            browser.SendNavigating(new WebNavigatingEventArgs());
            Assert.True(Shows(pdf, "Loading_activity"));
            browser.SendNavigated(new WebNavigatedEventArgs());
            Assert.False(Shows(pdf, "Loading_activity"));
        }

        [Fact]
        public void TheSearchTabPicksFromTheFetchedDepartments()
        {
            var search = Tab<SearchPage>(Start());
            var picker = Named<Picker>(search, "Picker_Department");

            var names = new[] { "Home Department", "Revenue Department", "Public Works Department", "Education Department" };
            // The picker, the Department table and App.List_Department must hold the same four
            // names in the same order, with the first one selected.
            Assert.Equal(names, picker.Items);
            Assert.Equal(0, picker.SelectedIndex);
            Assert.Equal(names, new DepartmentDatabase().GetRecords("Select * from Department").Select(dept => dept.DeptName));
            Assert.Equal(names, App.List_Department.Select(dept => dept.DeptName));
        }

        [Fact]
        public void AboutUsShowsTheVersionAndAsksTheDevice()
        {
            var more = Tab<MorePage>(Start());
            Assert.Equal("eGazette v1.0.0.0", Named<Label>(more, "Lbl_AppNameWithVersion").Text);

            // Clearing earlier requests lets the five taps be compared, in tap order, with exactly
            // five recorded requests.
            Platform.Requests.Clear();
            foreach (var item in new[] { "📞 Call Us", "🌐 Our Website", "Share This App", "Check For Update", "Our Other Apps" })
                Tap(more, item);

            // The same store link is used both to share the app and to check for an update.
            var store = "https://play.google.com/store/apps/details?id=eGazette.Android";
            Assert.Equal(new[] { "open tel:+15550100000", "browse https://gazette-portal.example", "share eGazette " + store, "open " + store,
                "browse https://mobile-apps.example/en-IN/" }, Platform.Requests);
        }

        [Fact]
        public void TheAndroidHeadsResourcePiecesAreOneClass()
        {
            // The nested types are sorted by name before comparing, so only their set matters; the
            // file-provider paths id must keep its fixed value.
            var pieces = typeof(Droid.Resource).GetNestedTypes(BindingFlags.Public).Select(type => type.Name).OrderBy(name => name);
            Assert.Equal(new[] { "Style", "Styleable", "Xml" }, pieces);
            Assert.Equal(0x7f110006, Droid.Resource.Xml.xamarin_essentials_fileprovider_file_paths);
        }
    }
}
