using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using eGazette.Droid;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace eGazette.Tests
{
    // Each test starts App as the head does, with a fresh data folder, against the gazette server's replacement
    // on a free loopback port, and acts through the stand-in's touch members.
    public abstract class AppTest
    {
        /// <summary>
        /// Gazette numbers as the lists show them, in the order the main list gives them.
        /// </summary>
        public const string G48 = "Part I/Ordinary/No. 48/2026/11-12-2026", G47 = "Part II/Extraordinary/No. 47/2026/04-12-2026",
            G46 = "Part I/Ordinary/No. 46/2026/27-11-2026", G44 = "Part I/Ordinary/No. 44/2026/13-11-2026";
        /// <summary>
        /// Static, so one server serves the whole run; tests run one at a time because they share
        /// it and the app's statics.
        /// </summary>
        protected static readonly string ServerUrl = StartServer();
        /// <summary>
        /// xUnit makes an instance per test, so each test gets its own folder and starts with no
        /// preferences file.
        /// </summary>
        protected readonly string DataFolder = Directory.CreateTempSubdirectory("eGazette").FullName;

        static string StartServer()
        {
            var url = FreeLoopbackUrl();
            GazetteServer.Program.Start(url, Path.Combine(AppContext.BaseDirectory, "gazette.json"));
            return url;
        }

        protected static string FreeLoopbackUrl()
        {
            // Port 0 lets the system pick a free port; stopping the listener frees it for the
            // caller, or leaves it as a URL nothing answers.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://{IPAddress.Loopback}:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            return url;
        }

        // A new start of the app's process: its statics as new, the data folder kept.
        protected TabbedPage Start()
        {
            // Set before OnCreate so every read and write of this start lands in this test's
            // folder.
            FileSystem.AppDataDirectory = DataFolder;
            // This list is static and would outlive a Start; a new list stands for a new process.
            App.List_Department = new List<Department>();
            new MainActivity().OnCreate(ServerUrl);
            return (TabbedPage)Current;
        }

        protected static Page Current => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        protected static T Tab<T>(TabbedPage tabs) => tabs.Children.OfType<T>().Single();

        protected static T Named<T>(Element page, string name) => page.FindByName<T>(name);

        protected static void Run(Action touch)
        {
            touch();
            // So that the assertions that follow see what the touch led to.
            Forms.RunUntilIdle();
        }

        // A search from the Search tab in Public Works, 01/11/2026 to 11/12/2026.
        protected SearchResultPage Search(string criteria, string text)
        {
            var search = Tab<SearchPage>(Start());
            var picker = Named<Picker>(search, "Picker_Department");
            // A name the picker lacks gives -1 here.
            picker.SelectedIndex = picker.Items.IndexOf("Public Works Department");
            Named<DatePicker>(search, "fromdate").Date = new DateTime(2026, 11, 1);
            Named<DatePicker>(search, "todate").Date = new DateTime(2026, 12, 11);
            Named<RadioButton>(search, criteria).IsChecked = true;
            Named<Entry>(search, "entrytext").Text = text;
            Run(() => Named<Button>(search, "Search").SendClicked());
            return (SearchResultPage)Current;
        }

        // Each row of a list as its item template shows it.
        protected static List<string> Rows(Element page, string list)
        {
            var view = Named<ListView>(page, list);
            // CreateContent builds a new view for each item, so each row's text comes from its own
            // bindings; labels join in tree order.
            return view.ItemsSource.Cast<object>()
                .Select(item => string.Join(" | ", view.ItemTemplate.CreateContent(item).Descendants().OfType<Label>().Select(label => label.Text))).ToList();
        }

        // A tap on the view that holds the label with this text.
        protected static void Tap(Element page, string text)
        {
            // Throws when no label has this text.
            var view = (View)page.Descendants().OfType<Label>().First(label => label.Text == text);
            // Climbs to the first ancestor with a recognizer; only its first recognizer is tapped.
            while (view.GestureRecognizers.Count == 0)
                view = (View)view.Parent;
            Run(() => view.GestureRecognizers[0].SendTapped(view));
        }

        protected static bool Shows(Element page, string name) => Named<VisualElement>(page, name).IsVisible;

        protected string Downloaded => File.ReadAllText(Path.Combine(DataFolder, "eGazette.pdf"));
    }
}
