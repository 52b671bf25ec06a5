/*
 * Layout element that renders its children in sequence, each inside its own Panel added to the
 * container. Each child applies its own per-mode hide check.
 */
namespace DynamicData.Layout.Elements {
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class FlowElement : PanelElement {
        public FlowElement() { }
        public FlowElement(params LayoutElement[] children) : base(children) { }

        protected override void InstantiateTemplateCore(LayoutDefinition definition, Control container) {
            foreach (var child in Children) {
                // A separate Panel per child keeps each child's controls in a container of their
                // own; no size is set on it.
                var panel = new Panel { Width = Unit.Empty, Height = Unit.Empty };
                container.Controls.Add(panel);
                child.InstantiateTemplate(definition, panel);
            }
        }
    }
}
