/*
 * Base class of the layout tree; InstantiateTemplate applies the per-mode hide flags, and
 * subclasses build controls in InstantiateTemplateCore.
 */
namespace DynamicData.Layout.Elements {
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public abstract class LayoutElement {
        public bool HideOnInsert { get; set; }
        public bool HideOnUpdate { get; set; }
        public bool HideOnReadOnly { get; set; }

        public void InstantiateTemplate(LayoutDefinition definition, Control container) {
            // Example: in Edit mode with HideOnUpdate true, none of the conditions hold, so the
            // element and all its children are skipped.
            if (definition.Mode == DataBoundControlMode.Insert && !HideOnInsert ||
                definition.Mode == DataBoundControlMode.Edit && !HideOnUpdate ||
                definition.Mode == DataBoundControlMode.ReadOnly && !HideOnReadOnly) {
                InstantiateTemplateCore(definition, container);
            }
        }

        protected abstract void InstantiateTemplateCore(LayoutDefinition definition, Control container);
    }
}
