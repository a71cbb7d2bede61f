using System;
using System.Linq;
using Xamarin.Forms;

namespace eGazette.Droid
{
    // The Android head, run as a console program on the stand-ins: OnCreate starts the app as the activity does on
    // a device, and Main prints the screen that the app then shows.
    public class MainActivity
    {
        /// <summary>
        /// _BaseURL is set before the App is built, so any fetch its first pages start goes to
        /// baseUrl.
        /// </summary>
        public App OnCreate(string baseUrl)
        {
            Xamarin.Essentials.Platform.Init(this);
            Forms.Init(Device.Android);
            App._BaseURL = baseUrl;
            var app = new App();
            Forms.RunUntilIdle();
            return app;
        }

        static void Main(string[] args)
        {
            // With no argument, the portal address built into App is used.
            var app = new MainActivity().OnCreate(args.Length > 0 ? args[0] : App._BaseURL);
            // The root is always a NavigationPage, as App's constructor sets it. When its page is
            // tabbed, the tab titles go on one line and only the first tab's content is printed.
            var page = ((NavigationPage)app.MainPage).CurrentPage;
            if (page is TabbedPage tabs)
            {
                Console.WriteLine(string.Join(" | ", tabs.Children.Select(tab => tab.Title)));
                page = tabs.Children[0];
            }
            Print(page);
        }

        // The visible labels and buttons, and each list row as its item template binds it.
        static void Print(Element element)
        {
            // A hidden element ends the walk, so none of its children are printed either.
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is Label label && !string.IsNullOrEmpty(label.Text))
                Console.WriteLine(label.Text);
            if (element is Button button)
                Console.WriteLine("[" + button.Text + "]");
            // Each row's labels go on one line, joined by spaces. A list with no ItemsSource
            // prints no rows.
            if (element is ListView list && list.ItemsSource != null)
                foreach (var item in list.ItemsSource)
                    Console.WriteLine("  " + string.Join(" ", list.ItemTemplate.CreateContent(item).Descendants().OfType<Label>().Select(row => row.Text)));
            foreach (var child in element.LogicalChildren)
                Print(child);
        }
    }
}
