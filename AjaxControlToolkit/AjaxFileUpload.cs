using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.Expressions;
using Control = System.Web.UI.Control;
using ControlStyle = System.Web.UI.WebControls.Style;
using HtmlTextWriter = System.Web.UI.HtmlTextWriter;
using AjaxControlToolkit;

namespace AjaxControlToolkit
{
    /// <summary>
    /// An uploaded file.
    /// </summary>
    public delegate void EventAjaxFileUploadOnComplete(object sender, HttpPostedFile file);
}
