/*
 * Renders each child as a tab of a TabContainer. Tab headers come from TabNames, resolved through
 * resources, or else from each child's title. Each tab's content is built later through a
 * TabsElementTemplate when the tab container instantiates it.
 */
namespace DynamicData.Layout.Elements {
    using AjaxControlToolkit;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI;

    public class TabsElement : PanelElement {
        public string[] TabNames { get; set; }
        public Type TabNamesResourceType { get; set; }

        public TabsElement() { }
        public TabsElement(params LayoutElement[] children) : base(children) { }

        protected override void InstantiateTemplateCore(LayoutDefinition definition, Control container) {
            var tabs = new TabContainer { ID = "Tabs" };
            // Names are computed up front, and GetTabName hides child titles before their content
            // is built, so a title does not appear both as the tab header and in the tab body.
            var tabNames = GetTabNames().ToArray();
            foreach (var child in Children) {
                var panel = new TabPanel();
                // The count of tabs already added is the index of the current child, so names line
                // up with Children.
                panel.HeaderText = tabNames[tabs.Tabs.Count];
                tabs.Tabs.Add(panel);
                panel.ContentTemplate = new TabsElementTemplate(definition, child);
            }
            container.Controls.Add(tabs);
        }

        private IEnumerable<string> GetTabNames() {
            if (TabNames != null) {
                // With three children, TabNames must hold exactly three strings or an exception is
                // thrown.
                if (TabNames.Count() != Children.Count())
                    throw new ArgumentException("If the property TabNames of a TabsElement is set, it must contain the same number of strings as the Children collection!");
                return TabNames.Select(n => LayoutUtils.GetResourceValue(TabNamesResourceType, n));
            }
            else
                return Children.Select(c => GetTabName(c));
        }

        /// <summary>
        /// Titled children give their title and lose its in-body display; any other child is
        /// labelled "Unnamed tab".
        /// </summary>
        private string GetTabName(LayoutElement child) {
            if (child is ITitleLayoutElement) {
                var title = ((ITitleLayoutElement)child).Title;
                ((ITitleLayoutElement)child).IsTitleVisible = false;
                return title;
            }
            else {
                return "Unnamed tab";
            }
        }
    }
}
