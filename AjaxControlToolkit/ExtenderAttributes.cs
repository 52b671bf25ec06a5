using System;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Names a client component type and the embedded script resource that defines it; the type is
    /// null for a script that defines no component of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ClientScriptResourceAttribute : Attribute
    {
        public ClientScriptResourceAttribute(string componentType, string resourceName)
        {
            ComponentType = componentType;
            ResourcePath = resourceName;
        }

        public string ComponentType { get; private set; }
        public string ResourcePath { get; private set; }
    }

    /// <summary>
    /// The scripts of the given type load before the extender's own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequiredScriptAttribute : Attribute
    {
        public RequiredScriptAttribute(Type extenderType)
        {
            ExtenderType = extenderType;
        }

        public Type ExtenderType { get; private set; }
    }

    /// <summary>
    /// The property is sent to the client behavior under its own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExtenderControlPropertyAttribute : Attribute
    {
    }
}
