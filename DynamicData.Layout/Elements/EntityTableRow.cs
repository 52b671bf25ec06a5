/*
 * Table row that is a naming container, scoping each row's control IDs.
 */
namespace DynamicData.Layout.Elements {
    using System.Web.UI;
    using System.Web.UI.WebControls;

    class EntityTableRow : TableRow, INamingContainer {
    }
}
