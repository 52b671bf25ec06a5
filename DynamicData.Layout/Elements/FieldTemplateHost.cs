/*
 * Supplies the field-template host interface for one column, answering from the column itself and
 * from the layout definition's mode and validation group. The definition is read on each access,
 * so its values are always current.
 */
namespace DynamicData.Layout.Elements {
    using System.Web.DynamicData;
    using System.Web.UI.WebControls;

    class FieldTemplateHost : IFieldTemplateHost {
        private MetaColumn column;
        private LayoutDefinition definition;

        public FieldTemplateHost(MetaColumn column, LayoutDefinition definition) {
            this.column = column;
            this.definition = definition;
        }

        public MetaColumn Column {
            get { return column; }
        }

        /// <summary>
        /// The column also acts as its own formatting options, so the same object is returned under
        /// both interfaces.
        /// </summary>
        public IFieldFormattingOptions FormattingOptions {
            get { return column; }
        }

        public DataBoundControlMode Mode {
            get { return definition.Mode; }
        }

        public string ValidationGroup {
            get { return definition.ValidationGroup; }
        }
    }
}
