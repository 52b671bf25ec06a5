/*
 * Builds a layout definition from a XAML file under the web application's root. The file's root
 * object must be a LayoutElement, and that element is returned as the detail form layout.
 */
using System;
using System.Linq;
using System.Web;
using DynamicData.Layout.Elements;
using System.Xaml;
using DynamicData.Layout.Templates;
using System.IO;

namespace DynamicData.Layout
{
    public class XamlLayoutDefinition : LayoutDefinition
    {
        private LayoutElement rootElement { get; set; }

        public XamlLayoutDefinition(string layoutDefinitionFile)
        {
            // A leading '~' and then a leading '/' are removed so the path combines as relative:
            // '~/Layouts/Edit.xaml' becomes 'Layouts/Edit.xaml' under the application's physical
            // path.
            if (layoutDefinitionFile.StartsWith("~")) layoutDefinitionFile = layoutDefinitionFile.Substring(1);
            if (layoutDefinitionFile.StartsWith("/")) layoutDefinitionFile = layoutDefinitionFile.Substring(1);
            layoutDefinitionFile = Path.Combine(System.Web.Hosting.HostingEnvironment.ApplicationPhysicalPath, layoutDefinitionFile);

            using (var definition = File.OpenRead(layoutDefinitionFile))
            {
                var root = XamlServices.Load(definition);
                if (!(root is LayoutElement)) throw new XamlParseException(string.Format("The root element type of a layout definition XAML file '{0}' is not a class that inherits from DynamicData.Layout.Elements.LayoutElement!", layoutDefinitionFile));
                rootElement = (LayoutElement)root;
            }
        }

        public override LayoutElement GetDetailFormLayout()
        {
            // Every call returns the same instance that was loaded in the constructor.
            return rootElement;
        }
    }
}
