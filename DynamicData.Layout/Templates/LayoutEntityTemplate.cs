namespace DynamicData.Layout.Templates {
    using System;
    using System.Web.DynamicData;

    /// <summary>
    /// The class that a Dynamic Data site's entity template inherits: it lays out the entity's
    /// form from its table's layout definition.
    /// </summary>
    public class LayoutEntityTemplate : EntityTemplateUserControl {
        /// <summary>
        /// Table and Mode are set by the page's DynamicEntity before the template loads, and the
        /// fields must exist before the form binds its data.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            LayoutDefinition.InitializeEntityTemplate(Table, Mode, this);
        }
    }
}
