/*
 * Base for layout elements holding child elements.
 */
namespace DynamicData.Layout.Elements {
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Windows.Markup;

    /// <summary>
    /// ContentProperty lets XAML place nested elements straight into Children.
    /// </summary>
    [ContentProperty("Children")]
    public abstract class PanelElement : LayoutElement {
        public List<LayoutElement> Children { get; private set; }

        public PanelElement() {
            Children = new List<LayoutElement>();
        }

        public PanelElement(params LayoutElement[] children)
            : this() {
            Children.AddRange(children);
        }
    }
}
