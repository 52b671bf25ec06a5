/*
 * Attribute that holds CSS class names for a property's label, edit control and row.
 */
using System;

namespace DynamicData.Layout
{
    [AttributeUsage(AttributeTargets.Property)]
    public class StyleAttribute : Attribute
    {
        public string LabelCssClass { get; set; }
        public string EditControlCssClass { get; set; }
        public string RowCssClass { get; set; }
    }
}
