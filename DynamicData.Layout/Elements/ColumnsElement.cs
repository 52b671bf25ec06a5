/*
 * Lays out child elements side by side as the cells of a single-row HTML table, with each child
 * rendering its own template into its cell.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DynamicData.Layout.Templates;

namespace DynamicData.Layout.Elements
{
    public class ColumnsElement : PanelElement
    {
        public string TableCssClass { get; set; }
        public string ColumnCssClass { get; set; }

        public ColumnsElement() : base() { }
        public ColumnsElement(params LayoutElement[] children) : base(children) { }

        protected override void InstantiateTemplateCore(LayoutDefinition definition, Control container)
        {
            var table = new Table();
            container.Controls.Add(table);
            if (!string.IsNullOrEmpty(TableCssClass))
                table.CssClass = TableCssClass;

            var row = new TableRow();
            table.Rows.Add(row);

            var colsCount = Children.Count();
            // Columns share 100 percent equally, rounded down: three children get 33 percent each,
            // which leaves 1 percent unassigned.
            var width = (int)Math.Floor(100.0f / colsCount);
            TableCell cell;
            foreach(var column in Children)
            {
                cell = new TableCell { Width = new Unit(width, UnitType.Percentage) };
                if (!string.IsNullOrEmpty(ColumnCssClass))
                    cell.CssClass = ColumnCssClass.Replace("#", row.Cells.Count.ToString());
                row.Cells.Add(cell);
                column.InstantiateTemplate(definition, cell);
            }
        }
    }
}
