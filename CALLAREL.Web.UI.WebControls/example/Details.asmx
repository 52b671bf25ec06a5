<%@ WebService Language="C#" Class="Details" %>

using System.Web;
using System.Web.Script.Services;
using System.Web.Services;

/// <summary>The example's web method: it answers from the context key.</summary>
[ScriptService]
public class Details : WebService
{
    [WebMethod]
    public string GetDetails(string contextKey)
    {
        return "Details of " + HttpUtility.HtmlEncode(contextKey);
    }
}
