/*
 * Helpers for the layout code that resolve display text through a resource type and find an
 * ancestor control of a given type.
 */
using System;
using System.Reflection;
using System.Web.DynamicData.ModelProviders;
using System.Web.UI;
using System.Xaml;

namespace DynamicData.Layout
{
    internal static class LayoutUtils
    {
        internal static string GetResourceValue(Type resourceType, string text)
        {
            // Without a resource type the text is used as it is. Otherwise the text names a public
            // static property, and that property's value is returned.
            if (resourceType == null) return text;
            var propertyInfo = resourceType.GetProperty(text, BindingFlags.Public | BindingFlags.Static);
            if (propertyInfo == null) throw new ArgumentException(string.Format("The property '{0}' was not found in the resource type '{1}'!", text, resourceType));
            return propertyInfo.GetValue(null, null).ToString();
        }

        public static Control GetParentControl<T>(Control control)
        {
            control = control.Parent;
            while (control != null)
            {
                if (control is T) break;
                control = control.Parent;
            }
            return control;
        }
    }
}
