/*
 * Loads a user control from ControlPath into the container, passing the current mode on when it is
 * a VirtualFieldUserControl.
 */
namespace DynamicData.Layout.Elements {
    using System;
    using System.Web.UI;

    public class VirtualFieldElement : LayoutElement {
        public string ControlPath { get; set; }

        public VirtualFieldElement() {
            ControlPath = String.Empty;
        }

        public VirtualFieldElement(string controlPath) {
            ControlPath = controlPath;
        }

        protected override void InstantiateTemplateCore(LayoutDefinition definition, Control container) {
            // The loaded control must be a UserControl, or the cast throws.
            UserControl child = (UserControl)container.Page.LoadControl(ControlPath);
            container.Controls.Add(child);

            VirtualFieldUserControl vfield = child as VirtualFieldUserControl;
            // Other user controls are added as they are, without a mode.
            if (vfield != null) {
                vfield.Mode = definition.Mode;
            }
        }
    }
}
