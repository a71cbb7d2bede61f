// Stand-in for Xamarin.Forms' XAML loader (not served here): it builds a page's elements from the .xaml embedded in
// the page's assembly, sets the attributes that the stand-in's types hold (skipping the others), wires the event
// attributes to the page's handlers, evaluates {Binding} in item templates and registers each x:Name.
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions compilationOptions) { }
    }

    public static class Extensions
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType) where TXaml : Element
        {
            using var stream = callingType.Assembly.GetManifestResourceStream(callingType.Name + ".xaml");
            Fill(view, XElement.Load(stream), view, null);
            return view;
        }

        // Builds one element and what it holds; root keeps the names and the handlers (null: the element itself).
        internal static Element Build(XElement node, Element root, object bindingContext)
        {
            var ns = node.Name.NamespaceName;
            var typeName = (ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "Xamarin.Forms") + "." + node.Name.LocalName;
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(typeName)).First(found => found != null);
            var element = (Element)Activator.CreateInstance(type);
            Fill(element, node, root ?? element, bindingContext);
            return element;
        }

        static void Fill(Element element, XElement node, Element root, object bindingContext)
        {
            var type = element.GetType();
            foreach (var attribute in node.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name == X + "Name")
                    root.NameScope[value] = element;
                if (attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
                    continue;
                var handler = type.GetEvent(name);
                handler?.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, root, value));
                var property = type.GetProperty(name);
                if (property == null || !property.CanWrite || !typeof(IConvertible).IsAssignableFrom(property.PropertyType))
                    continue;
                var binding = Regex.Match(value, @"^\{Binding (\w+)(?:, StringFormat='(.*)')?\}$");
                if (binding.Success)
                    value = new Binding(binding.Groups[1].Value, binding.Groups[2].Success ? binding.Groups[2].Value : null).Evaluate(bindingContext);
                property.SetValue(element, Convert.ChangeType(value, property.PropertyType));
            }
            foreach (var child in node.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    element.Add(Build(child, root, bindingContext));
                    continue;
                }
                // A property element: ListView.ItemTemplate, ContentPage.ToolbarItems, View.GestureRecognizers, or
                // content (ContentPage.Content, NavigationPage.TitleView) that the element holds as it is.
                var property = type.GetProperty(child.Name.LocalName.Substring(dot + 1));
                if (property?.PropertyType == typeof(DataTemplate))
                    property.SetValue(element, new DataTemplate(child.Elements().Single().Elements().Single()));
                else if (property?.GetValue(element) is IList items)
                    foreach (var item in child.Elements())
                        items.Add(Build(item, root, bindingContext));
                else
                    foreach (var item in child.Elements())
                        element.Add(Build(item, root, bindingContext));
            }
        }
    }
}
