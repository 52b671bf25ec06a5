using System.Web.UI;

[assembly: WebResource("AjaxControlToolkit.Common.js", "text/javascript")]

namespace AjaxControlToolkit
{
    /// <summary>
    /// The client script that the toolkit's behaviors share, referenced through RequiredScript.
    /// </summary>
    [ClientScriptResource(null, "AjaxControlToolkit.Common.js")]
    public static class CommonToolkitScripts
    {
    }
}
