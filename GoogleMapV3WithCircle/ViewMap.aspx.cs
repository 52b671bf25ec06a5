/*
 * Code-behind for the map page; it adds no server-side logic beyond an empty load handler.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace GoogleMapV3WithCircle
{
    public partial class ViewMap : System.Web.UI.Page
    {
        /// <summary>
        /// Empty, so loading the page, postbacks included, runs no code here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
