/*
 * A named group of columns, listed in display order.
 */
namespace DynamicData.Layout {
    using System.Collections.Generic;
    using System.Web.DynamicData;

    class MetaColumnGroup {
        public string GroupName { get; set; }
        public IEnumerable<MetaColumn> Columns { get; set; }
    }
}
