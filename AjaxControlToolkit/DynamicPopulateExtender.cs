using System.Web.UI;

[assembly: WebResource("AjaxControlToolkit.DynamicPopulateBehavior.js", "text/javascript")]

namespace AjaxControlToolkit
{
    /// <summary>
    /// Fills the target control from a web method: a click on the trigger control calls
    /// ServiceMethod at ServicePath with ContextKey and puts the answer into the target.
    /// </summary>
    [ClientScriptResource("AjaxControlToolkit.DynamicPopulateBehavior", "AjaxControlToolkit.DynamicPopulateBehavior.js")]
    [TargetControlType(typeof(Control))]
    public class DynamicPopulateExtender : ExtenderControlBase
    {
        [ExtenderControlProperty]
        public string ServicePath
        {
            get { return GetPropertyValue("ServicePath", ""); }
            set { SetPropertyValue("ServicePath", value); }
        }

        [ExtenderControlProperty]
        public string ServiceMethod
        {
            get { return GetPropertyValue("ServiceMethod", ""); }
            set { SetPropertyValue("ServiceMethod", value); }
        }

        [ExtenderControlProperty]
        public string ContextKey
        {
            get { return GetPropertyValue("ContextKey", ""); }
            set { SetPropertyValue("ContextKey", value); }
        }

        [ExtenderControlProperty]
        [IDReferenceProperty(typeof(Control))]
        public string PopulateTriggerControlID
        {
            get { return GetPropertyValue("PopulateTriggerControlID", ""); }
            set { SetPropertyValue("PopulateTriggerControlID", value); }
        }
    }
}
