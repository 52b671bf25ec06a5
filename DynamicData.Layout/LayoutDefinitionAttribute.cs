/*
 * Marks a class with the layout definition to use, either as a type or as a file name; without
 * either, the base LayoutDefinition is used. Only one of the two is set by each constructor, and a
 * file takes precedence when both are read.
 */
namespace DynamicData.Layout {
    using System;
    using System.Web.DynamicData;

    [AttributeUsage(AttributeTargets.Class)]
    public class LayoutDefinitionAttribute : Attribute {
        public Type LayoutDefinitionType { get; private set; }
        public string LayoutDefinitionFile { get; private set; }

        public LayoutDefinitionAttribute() {
            LayoutDefinitionType = typeof(LayoutDefinition);
        }

        public LayoutDefinitionAttribute(Type layoutDefinitionType) {
            // Types that do not derive from LayoutDefinition are rejected here rather than when
            // the definition is created.
            if (!typeof(LayoutDefinition).IsAssignableFrom(layoutDefinitionType))
                throw new Exception("The type specified in the LayoutDefinitionAttribute must inherit from the LayoutDefinition type!");
            LayoutDefinitionType = layoutDefinitionType;
        }

        public LayoutDefinitionAttribute(string layoutDefinitionFile) {
            LayoutDefinitionFile = layoutDefinitionFile;
        }
    }
}
