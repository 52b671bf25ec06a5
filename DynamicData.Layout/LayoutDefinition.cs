/*
 * Builds the control tree of an entity template. InitializeEntityTemplate picks a definition type
 * from the table's LayoutDefinitionAttribute, creates it, and fills in table, mode, host and a
 * process-wide unique index. GetDetailFormLayout returns the root layout element; by default it is
 * a FlowElement with one GroupElement per column group. The root is then built into a "ddl" Panel.
 * ColumnGroups groups the scaffold columns by their display group name and orders them by display
 * order. The unique index is written onto the panel as a client-side expando and is used in field
 * CSS class names.
 */
namespace DynamicData.Layout {
    using DynamicData.Layout.Elements;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Threading;
    using System.Web.DynamicData;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class LayoutDefinition {
        /// <summary>
        /// Shared by all definitions in the process; Interlocked keeps concurrent requests from
        /// taking the same index.
        /// </summary>
        private static int counter = 0;
        private IEnumerable<MetaColumnGroup> columnGroups;

        internal int UniqueIndex { get; private set; }
        private EntityTemplateUserControl Host { get; set; }
        /// <summary>
        /// The grouping query is created on first use, but it is not materialized, so each
        /// enumeration evaluates it again.
        /// </summary>
        internal IEnumerable<MetaColumnGroup> ColumnGroups {
            get {
                if (columnGroups == null)
                    columnGroups = GetColumnGroups(MetaTable, Mode);
                return columnGroups;
            }
        }

        public MetaTable MetaTable { get; private set; }
        public DataBoundControlMode Mode { get; private set; }

        internal string ValidationGroup {
            get {
                return Host.ValidationGroup;
            }
        }

        private IEnumerable<MetaColumnGroup> GetColumnGroups(MetaTable table, DataBoundControlMode mode) {
            // Columns with no DisplayAttribute get an empty one, which gives them no group name
            // and no order.
            var columns = table.GetScaffoldColumns(mode, ContainerType.Item)
                .Select(c => new {
                    Column = c,
                    DisplayAttribute = c.Attributes.OfType<DisplayAttribute>().FirstOrDefault()
                        ?? new DisplayAttribute()
                });

            // Example: A (group "Main", order 2), B ("Main", order 1) and C ("Extra", order 0)
            // give "Extra" with C, then "Main" with B then A, because groups are ordered by their
            // lowest member order.
            return
                from c in columns
                group c by c.DisplayAttribute.GetGroupName() into g
                orderby Enumerable.Min(g, k => k.DisplayAttribute.GetOrder())
                select new MetaColumnGroup {
                    GroupName = g.Key,
                    Columns = from k in g
                              orderby k.DisplayAttribute.GetOrder()
                              select k.Column
                };
        }

        /// <summary>
        /// Virtual, so a subclass or a XAML definition can return its own layout.
        /// </summary>
        public virtual LayoutElement GetDetailFormLayout() {
            var panel = new FlowElement();
            panel.Children.AddRange(
                from g in this.ColumnGroups
                select new GroupElement {
                    GroupName = g.GroupName
                });
            return panel;
        }

        public static void InitializeEntityTemplate(MetaTable table, DataBoundControlMode mode, EntityTemplateUserControl host) {
            var definition = GetEntityLayoutDefinition(table, mode, host);
            LayoutElement root = definition.GetDetailFormLayout();

            var panel = new Panel { CssClass = "ddl" };
            host.Controls.Add(panel);
            root.InstantiateTemplate(definition, panel);

            // At PreRender the panel's client ID is final, so the expando is registered then.
            panel.PreRender += (sender, e) => {
                var p = (Panel)sender;
                ScriptManager.RegisterExpandoAttribute(
                    p, p.ClientID, "uniqueIndex", definition.UniqueIndex.ToString(), false);
            };
        }

        private static LayoutDefinition GetEntityLayoutDefinition(MetaTable table, DataBoundControlMode mode, EntityTemplateUserControl host) {
            LayoutDefinitionAttribute layoutAttribute =
                table.Attributes.OfType<LayoutDefinitionAttribute>().SingleOrDefault()
                ?? new LayoutDefinitionAttribute();

            LayoutDefinition definition;
            if (!String.IsNullOrEmpty(layoutAttribute.LayoutDefinitionFile)) {
                definition = new XamlLayoutDefinition(layoutAttribute.LayoutDefinitionFile);
            }
            else if (layoutAttribute.LayoutDefinitionType != null) {
                // The type needs a public parameterless constructor.
                definition = (LayoutDefinition)Activator.CreateInstance(layoutAttribute.LayoutDefinitionType);
            }
            else
                throw new ArgumentException("The LayoutDefinitionAttribute must specify either the LayoutDefinitionFile name or the LayoutDefinitionType!");

            // These are set after construction, so a subclass constructor cannot use them.
            definition.MetaTable = table;
            definition.Mode = mode;
            definition.Host = host;
            // Interlocked.Add returns the new value, so the first definition gets 1.
            definition.UniqueIndex = Interlocked.Add(ref counter, 1);
            return definition;
        }
    }
}
