/*
 * Code-behind for a page of app actions: the constructor shows the app name with the version from
 * Xamarin.Essentials version tracking, and the tap handlers dial a number, open web pages, share a
 * store link or open the store page. The share and update handlers choose the store link from the
 * runtime platform string, and any platform other than iOS and UWP falls back to a link built from
 * the package name.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace eGazette
{
    public partial class MorePage : ContentPage
    {
        public MorePage()
        {
            InitializeComponent();
            // InitializeComponent must run first, so that the label field exists before its text
            // is set.
            Lbl_AppNameWithVersion.Text = "eGazette v" + VersionTracking.CurrentVersion;
        }

        void Call_Tapped(object sender, EventArgs e)
        {
            Launcher.OpenAsync("tel:+15550100000");
        }

        void Website_Tapped(object sender, EventArgs e)
        {
            Browser.OpenAsync("https://gazette-portal.example");
        }

        async void Share_Tapped(object sender, EventArgs e)
        {
            String url;
            if(Device.RuntimePlatform == "iOS")
            {
                url = "https://itunes.apple.com/us/app/egazette/idAPP_STORE_ID?mt=8";
            }
            else if(Device.RuntimePlatform == "UWP")
            {
                url = "https://www.microsoft.com/en-us/store/apps/egazette/MS_STORE_APP_ID";
            }
            else
            {
                // A package name such as com.a.b yields a link ending in ?id=com.a.b.
                url = "https://play.google.com/store/apps/details?id="+AppInfo.PackageName;
            }

            await Share.RequestAsync(new ShareTextRequest {
                Uri = url, 
                Title = "eGazette" 
            });
        }

        void Check_Update_Tapped(object sender, EventArgs e)
        {
            if(Device.RuntimePlatform == "iOS")
            {
                Launcher.OpenAsync("https://itunes.apple.com/us/app/egazette/idAPP_STORE_ID?mt=8");
            }
            else if(Device.RuntimePlatform == "UWP")
            {
                Launcher.OpenAsync("https://www.microsoft.com/en-us/store/apps/egazette/MS_STORE_APP_ID");
            }
            else
            {
                Launcher.OpenAsync("https://play.google.com/store/apps/details?id="+AppInfo.PackageName);
            }
        }

        void Other_Tapped(object sender, EventArgs e)
        {
            Browser.OpenAsync("https://mobile-apps.example/en-IN/");
        }
    }
}
