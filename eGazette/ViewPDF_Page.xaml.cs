/*
 * Shows the given URL in a web view and shares that URL and title through the platform share
 * sheet. A loading indicator is visible from the start of each navigation until it finishes.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace eGazette
{
    public partial class ViewPDF_Page : ContentPage
    {

        /// <summary>
        /// Sharing always uses this constructor URL, even after the web view navigates to other
        /// pages.
        /// </summary>
        string URL_;
        string Title_;

        public ViewPDF_Page (string _URL, string _Title)
        {
            InitializeComponent ();

            URL_ = _URL;
            Title_ = _Title;

            WebView_Browser.Source = _URL;
        }

        private async void Btn_Share_Clicked(object sender, EventArgs e)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = URL_,
                Title = Title_
            });
        }

        private void WebView_Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            Loading_activity.IsVisible = true;
        }

        private void WebView_Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            Loading_activity.IsVisible = false;
        }
    }
}
