// Stand-in for Xamarin.Forms' XamlG build step (Xamarin.Forms.Build.Tasks is not served here): for each .xaml that a
// project lists as AdditionalFiles, it writes the partial class's x:Name fields and InitializeComponent, as XamlG does.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlG
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var pages = context.AdditionalTextsProvider.Where(file => file.Path.EndsWith(".xaml"))
                .Select((file, token) => (name: Path.GetFileName(file.Path), code: Generate(XElement.Parse(file.GetText(token).ToString()))));
            context.RegisterSourceOutput(pages, (output, page) => output.AddSource(page.name + ".g.cs", page.code));
        }

        static string Generate(XElement root)
        {
            var fullName = (string)root.Attribute(X + "Class");
            var dot = fullName.LastIndexOf('.');
            var name = fullName.Substring(dot + 1);
            // XamlG makes no field for a name inside a DataTemplate: each item gets its own copy of those.
            var fields = root.Descendants().Where(e => e.Attribute(X + "Name") != null && !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate"))
                .Select(e => (type: TypeOf(e), field: (string)e.Attribute(X + "Name"))).ToList();
            var code = new StringBuilder($"namespace {fullName.Substring(0, dot)}\n{{\n    partial class {name}\n    {{\n");
            foreach (var (type, field) in fields)
                code.Append($"        private {type} {field};\n");
            code.Append($"        private void InitializeComponent()\n        {{\n            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof({name}));\n");
            foreach (var (type, field) in fields)
                code.Append($"            {field} = global::Xamarin.Forms.NameScopeExtensions.FindByName<{type}>(this, \"{field}\");\n");
            return code.Append("        }\n    }\n}\n").ToString();
        }

        static string TypeOf(XElement element)
        {
            var ns = element.Name.NamespaceName;
            // Any namespace but clr-namespace maps to Xamarin.Forms here, where XamlG resolves
            // each xmlns it meets.
            return "global::" + (ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "Xamarin.Forms") + "." + element.Name.LocalName;
        }
    }
}
