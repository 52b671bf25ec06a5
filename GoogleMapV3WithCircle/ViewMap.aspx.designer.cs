namespace GoogleMapV3WithCircle
{
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class ViewMap
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.UpdatePanel upPoints;

        protected global::System.Web.UI.WebControls.TextBox txtPointA1;

        protected global::System.Web.UI.WebControls.TextBox txtPointA2;

        protected global::System.Web.UI.UpdatePanel upRadius;

        protected global::System.Web.UI.WebControls.TextBox txtPointB1;

        protected global::System.Web.UI.WebControls.TextBox txtRadiusShow;
    }
}
