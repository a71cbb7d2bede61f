// Stand-in for Xamarin.Forms' elements, pages and views (not served here). There is no renderer: a page is the tree
// of elements that its XAML builds, which the head prints and tests touch through the members named as Xamarin.Forms
// names them (SendClicked, NotifyRowTapped, SendTapped, Activate, SendNavigating, SendNavigated).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class BindableObject
    {
        readonly Dictionary<BindableProperty, object> values = new();

        public object GetValue(BindableProperty property) => values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        /// <summary>
        /// Stores the value only: unlike Xamarin.Forms, it raises no property-changed notification
        /// and does not check the value's type.
        /// </summary>
        public void SetValue(BindableProperty property, object value) => values[property] = value;
    }

    public class BindableProperty
    {
        public object DefaultValue { get; private init; }

        /// <summary>
        /// Keeps only the default value; the name and types are ignored here, whereas Xamarin.Forms
        /// records them for the property.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue) =>
            new BindableProperty { DefaultValue = defaultValue };
    }

    public class Binding
    {
        readonly string path, stringFormat;

        public Binding(string path, string stringFormat = null)
        {
            this.path = path;
            this.stringFormat = stringFormat;
        }

        internal string Evaluate(object source)
        {
            // Reads a single property by name through reflection, so unlike Xamarin.Forms a dotted
            // path yields null here.
            var value = source?.GetType().GetProperty(path)?.GetValue(source);
            return stringFormat == null ? value?.ToString() : string.Format(stringFormat, value);
        }
    }

    public class Element : BindableObject
    {
        internal readonly NameScope NameScope = new();
        public Element Parent { get; private set; }
        public List<Element> LogicalChildren { get; } = new();

        public IEnumerable<Element> Descendants() => LogicalChildren.SelectMany(child => child.Descendants().Prepend(child));

        internal Element Root => Parent?.Root ?? this;

        internal void Add(Element child)
        {
            child.Parent = this;
            LogicalChildren.Add(child);
        }
    }

    public static class NameScopeExtensions
    {
        /// <summary>
        /// An unregistered name throws KeyNotFoundException from the dictionary here, unlike
        /// Xamarin.Forms, which gives the default of T.
        /// </summary>
        public static T FindByName<T>(this Element element, string name) => (T)element.NameScope[name];
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; } = new List<ToolbarItem>();
        // The alerts that this page showed, newest last.
        public List<string> Alerts { get; } = new();

        // Every page of this app lives under the NavigationPage that is the application's MainPage.
        public INavigation Navigation => (NavigationPage)Application.Current.MainPage;

        /// <summary>
        /// Prints the alert and completes at once, where Xamarin.Forms shows a dialog and completes
        /// only when it is dismissed.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Console.WriteLine($"alert: {title}: {message} [{cancel}]");
            Alerts.Add(message);
            return Task.CompletedTask;
        }
    }

    public class ContentPage : Page { }

    public class TabbedPage : Page
    {
        public IList<Page> Children { get; } = new List<Page>();
    }

    public class NavigationPage : Page, INavigation
    {
        readonly Stack<Page> stack = new();

        public NavigationPage(Page root) => stack.Push(root);

        public Page CurrentPage => stack.Peek();

        public Task PushAsync(Page page)
        {
            stack.Push(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => Task.FromResult(stack.Pop());
    }

    public class ImageSource
    {
        /// <summary>
        /// Ignores the file name and returns a bare ImageSource, whereas Xamarin.Forms returns a
        /// FileImageSource that holds it.
        /// </summary>
        public static ImageSource FromFile(string file) => new ImageSource();
    }

    public class ToolbarItem : Element
    {
        public string Text { get; set; }
        public ImageSource IconImageSource { get; set; }
        public event EventHandler Clicked;

        public void Activate() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class TapGestureRecognizer : Element
    {
        public event EventHandler Tapped;

        public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    public class View : VisualElement
    {
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public class StackLayout : View { }
    public class Grid : View { }
    public class ScrollView : View { }
    public class ContentView : View { }
    public class Frame : ContentView { }
    public class Image : View { }
    public class BoxView : View { }
    public class ActivityIndicator : View { }
    public class ViewCell : Element { }

    public class Label : View
    {
        public string Text { get; set; }
    }

    public class Entry : View
    {
        public string Text { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public event EventHandler Clicked;

        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class RadioButton : View
    {
        bool isChecked;
        public string GroupName { get; set; }

        // Checking one unchecks the others of its group on the page.
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                if (value)
                    foreach (var other in Root.Descendants().OfType<RadioButton>().Where(other => other != this && other.GroupName == GroupName))
                        other.isChecked = false;
            }
        }
    }

    public class DatePicker : View
    {
        public DateTime Date { get; set; } = DateTime.Today;
        public DateTime MaximumDate { get; set; }
    }

    public class Picker : View
    {
        public IList ItemsSource { get; set; }
        public Binding ItemDisplayBinding { get; set; }
        public int SelectedIndex { get; set; } = -1;

        // What the picker lists: each item shown through ItemDisplayBinding.
        public IList<string> Items => ItemsSource.Cast<object>().Select(ItemDisplayBinding.Evaluate).ToList();
    }

    public class DataTemplate
    {
        readonly XElement content;

        internal DataTemplate(XElement content) => this.content = content;

        // Builds the template's views for one item, its bindings read from that item.
        public Element CreateContent(object bindingContext) => Xaml.Extensions.Build(content, null, bindingContext);
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) => Item = item;
        public object Item { get; }
    }

    public class ListView : View
    {
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public void NotifyRowTapped(int index) => ItemTapped?.Invoke(this, new ItemTappedEventArgs(ItemsSource.Cast<object>().ElementAt(index)));
    }

    public class WebViewSource
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
    }

    public class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
    }

    public class WebNavigatingEventArgs : EventArgs { }
    public class WebNavigatedEventArgs : EventArgs { }

    public class WebView : View
    {
        public WebViewSource Source { get; set; }
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        public void SendNavigating(WebNavigatingEventArgs args) => Navigating?.Invoke(this, args);
        public void SendNavigated(WebNavigatedEventArgs args) => Navigated?.Invoke(this, args);
    }
}

namespace Xamarin.Forms.Internals
{
    public class NameScope : Dictionary<string, object> { }
}

// XAML's ios:Page.UseSafeArea and android:TabbedPage.ToolbarPlacement name these; without a renderer they do nothing.
namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class Page { }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public static class TabbedPage { }
}
