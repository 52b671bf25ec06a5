using System.Web.UI;

[assembly: WebResource("CALLAREL.Web.UI.WebControls.ElementOverlayBehavior.js", "text/javascript")]
