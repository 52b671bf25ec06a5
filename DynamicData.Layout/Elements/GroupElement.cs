/*
 * Renders one named column group as a two-column form table: an optional title row, then one row
 * per column holding a label cell and a DynamicControl editor cell. Columns come from the
 * definition's ColumnGroups, matched by GroupName; if none matches, nothing is rendered. CSS
 * classes are built from fixed base classes, then this element's optional classes, then any
 * StyleAttribute on the column. Each label is linked to its editor at PreRender, once the field
 * template exists.
 */
namespace DynamicData.Layout.Elements {
    using System;
    using System.Linq;
    using System.Web.DynamicData;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class GroupElement : LayoutElement, ITitleLayoutElement {
        public string GroupName { get; set; }
        public Type GroupNameResourceType { get; set; }

        public bool IsTitleVisible { get; set; }
        public string TitleCssClass { get; set; }

        public string TableCssClass { get; set; }
        public string RowCssClass { get; set; }
        public string HeaderCellCssClass { get; set; }
        public string EditorCellCssClass { get; set; }

        /// <summary>
        /// The title shown for the group, from a resource when GroupNameResourceType is set;
        /// TabsElement reads it for tab headers and then hides it here.
        /// </summary>
        string ITitleLayoutElement.Title {
            get {
                return LayoutUtils.GetResourceValue(GroupNameResourceType, GroupName);
            }
        }
        bool ITitleLayoutElement.IsTitleVisible {
            get {
                return IsTitleVisible;
            }
            set {
                IsTitleVisible = value;
            }
        }

        /// <summary>
        /// Titles are shown unless a container such as TabsElement turns them off.
        /// </summary>
        public GroupElement() {
            IsTitleVisible = true;
        }

        public GroupElement(string groupName)
            : this() {
            GroupName = groupName;
        }

        protected override void InstantiateTemplateCore(LayoutDefinition definition, Control container) {
            // SingleOrDefault throws if more than one group shares the name; a missing group
            // renders nothing.
            var group = definition.ColumnGroups.SingleOrDefault(g => g.GroupName == this.GroupName);
            if (group == null)
                return;

            var table = new Table { CssClass = "DDForm" };
            if (!String.IsNullOrEmpty(TableCssClass))
                table.CssClass += " " + TableCssClass;
            container.Controls.Add(table);

            // The title cell spans both the label and editor columns.
            if (IsTitleVisible) {
                var row = new TableRow();
                if (!String.IsNullOrEmpty(TitleCssClass))
                    row.CssClass = TitleCssClass;
                table.Rows.Add(row);
                var cell = new TableHeaderCell { ColumnSpan = 2 };
                cell.Text = LayoutUtils.GetResourceValue(GroupNameResourceType, GroupName);
                row.Cells.Add(cell);
            }

            foreach (var column in group.Columns) {
                // EntityTableRow is a naming container, so every row can have its own control with
                // ID "Field" and Label_PreRender can find it.
                var row = new EntityTableRow();
                if (!String.IsNullOrEmpty(RowCssClass))
                    row.CssClass = RowCssClass;
                table.Rows.Add(row);

                var headerCell = new TableCell { CssClass = "DDLightHeader" };
                row.Cells.Add(headerCell);
                if (!String.IsNullOrEmpty(HeaderCellCssClass))
                    headerCell.CssClass += " " + HeaderCellCssClass;

                var label = new Label { Text = column.DisplayName };
                // Linking waits until PreRender because the editor's inner data control does not
                // exist yet.
                label.PreRender += new EventHandler(Label_PreRender);
                headerCell.Controls.Add(label);

                var cell = new TableCell();
                row.Cells.Add(cell);
                if (!String.IsNullOrEmpty(EditorCellCssClass))
                    cell.CssClass = EditorCellCssClass;

                // CssClass example: with UniqueIndex 3 and column "Name" it is "ddl-3-Name", which
                // tells apart the same field in several layouts on one page.
                var dynamicField = new DynamicControl {
                    ID = "Field",
                    DataField = column.Name,
                    ValidationGroup = definition.ValidationGroup,
                    Mode = definition.Mode,
                    CssClass = String.Concat("ddl-", definition.UniqueIndex, "-", column.Name)
                };
                cell.Controls.Add(dynamicField);

                // Column-level style classes are appended after this element's classes.
                var styleAttribute = column.Attributes.OfType<StyleAttribute>().FirstOrDefault();
                if (styleAttribute != null) {
                    if (!String.IsNullOrEmpty(styleAttribute.RowCssClass))
                        row.CssClass += " " + styleAttribute.RowCssClass;
                    if (!String.IsNullOrEmpty(styleAttribute.LabelCssClass))
                        headerCell.CssClass += " " + styleAttribute.LabelCssClass;
                    if (!String.IsNullOrEmpty(styleAttribute.EditControlCssClass))
                        cell.CssClass += " " + styleAttribute.EditControlCssClass;
                }
            }
        }

        /// <summary>
        /// Finds the "Field" control in the label's row; outside ReadOnly mode, points the label at
        /// the template's data control so the label targets the input.
        /// </summary>
        private void Label_PreRender(object sender, EventArgs e) {
            Label label = (Label)sender;
            DynamicControl dynamicField = (DynamicControl)label.NamingContainer.FindControl("Field");

            if (dynamicField.Mode != DataBoundControlMode.ReadOnly) {
                FieldTemplateUserControl uc = dynamicField.FieldTemplate as FieldTemplateUserControl;
                if (uc != null && uc.DataControl != null)
                    label.AssociatedControlID = uc.DataControl.GetUniqueIDRelativeTo(label);
            }
        }
    }
}
