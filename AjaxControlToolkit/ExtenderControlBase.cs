using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Base of the toolkit's extenders: keeps property values in ViewState, describes one client
    /// behavior of the class's ClientScriptResource type with its [ExtenderControlProperty]
    /// properties, and references the scripts it needs.
    /// </summary>
    public abstract class ExtenderControlBase : ExtenderControl
    {
        protected T GetPropertyValue<T>(string propertyName, T nullValue)
        {
            object value = ViewState[propertyName];
            return value == null ? nullValue : (T)value;
        }

        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            ViewState[propertyName] = value;
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            string clientType = TypeChain(GetType()).Reverse()
                .SelectMany(t => t.GetCustomAttributes(typeof(ClientScriptResourceAttribute), false).Cast<ClientScriptResourceAttribute>())
                .First(a => a.ComponentType != null).ComponentType;
            var descriptor = new ScriptBehaviorDescriptor(clientType, targetControl.ClientID);
            foreach (var property in GetType().GetProperties().Where(p => p.IsDefined(typeof(ExtenderControlPropertyAttribute), true)))
            {
                object value = property.GetValue(this, null);
                // An ID reference goes out as the client ID of the control it names, so a control
                // inside a naming container still matches.
                if (property.IsDefined(typeof(IDReferencePropertyAttribute), true) && !string.IsNullOrEmpty(value as string))
                {
                    Control control = FindReferencedControl((string)value);
                    if (control != null)
                        value = control.ClientID;
                }
                descriptor.AddProperty(property.Name, value);
            }
            yield return descriptor;
        }

        /// <summary>
        /// Looks in this control's naming container, then in each one above it.
        /// </summary>
        Control FindReferencedControl(string id)
        {
            for (Control container = NamingContainer; container != null; container = container.NamingContainer)
            {
                Control control = container.FindControl(id);
                if (control != null)
                    return control;
            }
            return null;
        }

        /// <summary>
        /// The scripts of the RequiredScript types first, then those of this class and its bases,
        /// base first.
        /// </summary>
        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            return GetType().GetCustomAttributes(typeof(RequiredScriptAttribute), true)
                .Cast<RequiredScriptAttribute>()
                .SelectMany(a => ScriptReferencesOf(a.ExtenderType))
                .Concat(ScriptReferencesOf(GetType()))
                .GroupBy(r => r.Name).Select(g => g.First());
        }

        static IEnumerable<ScriptReference> ScriptReferencesOf(Type type)
        {
            return from t in TypeChain(type)
                   from ClientScriptResourceAttribute a in t.GetCustomAttributes(typeof(ClientScriptResourceAttribute), false)
                   select new ScriptReference(a.ResourcePath, t.Assembly.FullName);
        }

        /// <summary>The type and its bases, base first.</summary>
        static IEnumerable<Type> TypeChain(Type type)
        {
            var chain = new List<Type>();
            for (; type != null; type = type.BaseType)
                chain.Insert(0, type);
            return chain;
        }
    }
}
