/*
 * Wraps a layout element as an ITemplate so a tab panel can build it on demand, still applying the
 * element's mode-based hide flags.
 */
namespace DynamicData.Layout.Elements {
    using System.Web.UI;

    class TabsElementTemplate : ITemplate {
        private LayoutElement element;
        private LayoutDefinition definition;

        public TabsElementTemplate(LayoutDefinition definition, LayoutElement element) {
            this.definition = definition;
            this.element = element;
        }

        public void InstantiateIn(Control container) {
            element.InstantiateTemplate(definition, container);
        }
    }
}
