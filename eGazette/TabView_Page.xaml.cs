/*
 * Sets up a tabbed page and adds a MainPage, a SearchPage and a MorePage to it as tabs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;

using System.Runtime.CompilerServices;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.Page;
using Application = Xamarin.Forms.Application;

namespace eGazette
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabView_Page : Xamarin.Forms.TabbedPage
    {
        public TabView_Page()
        {
            InitializeComponent();
            // Tabs follow the order they are added, and these are added after InitializeComponent,
            // so any tabs from the XAML come before them.
            Children.Add(new MainPage());
            Children.Add(new SearchPage());
            Children.Add(new MorePage());
        }

    }
}
