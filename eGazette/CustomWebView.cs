/*
 * Extends the Xamarin.Forms WebView with a bindable string Uri, so the address can be supplied
 * through data binding.
 */
using System;
using Xamarin.Forms;

namespace eGazette
{
    public class CustomWebView : WebView
    {
        /// <summary>
        /// Registered under the name "Uri" with a null default, so the property reads null until
        /// something is assigned.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(CustomWebView), default(string));
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
