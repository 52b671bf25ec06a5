/*
 * Server-side half of an AjaxControlToolkit extender that attaches to any control, builds on
 * DynamicPopulateExtender's populate support, and registers the embedded ElementOverlayBehavior
 * script after the toolkit's common scripts. Each property is kept in the extender's property
 * state and, being marked ExtenderControlProperty, is sent to the client behavior when the page
 * renders.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using AjaxControlToolkit;

namespace CALLAREL.Web.UI.WebControls
{
    /// <summary>
    /// The toolkit scripts are declared required so they load before the behavior script that is
    /// registered next.
    /// </summary>
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("CALLAREL.ElementOverlayBehavior", "CALLAREL.Web.UI.WebControls.ElementOverlayBehavior.js")]
    [TargetControlType(typeof(Control))]
    public class ElementOverlayExtender : DynamicPopulateExtender
    {
        [ExtenderControlProperty]
        [IDReferenceProperty]
        public string CoverElementId
        {
            // An unset property reads back as an empty string rather than null, and the same holds
            // for every property below.
            get { return GetPropertyValue("CoverElementId", ""); }
            set { SetPropertyValue("CoverElementId", value); }
        }

        [ExtenderControlProperty]
        public string TriggerShowingText
        {
            get { return GetPropertyValue("TriggerShowingText", ""); }
            set { SetPropertyValue("TriggerShowingText", value); }
        }

        [ExtenderControlProperty]
        public string TriggerHidingText
        {
            get { return GetPropertyValue("TriggerHidingText", ""); }
            set { SetPropertyValue("TriggerHidingText", value); }
        }

        [ExtenderControlProperty]
        public string BackgroundCssClass
        {
            get { return GetPropertyValue("BackgroundCssClass", ""); }
            set { SetPropertyValue("BackgroundCssClass", value); }
        }

        [ExtenderControlProperty]
        public string ShownScript
        {
            get { return GetPropertyValue("ShownScript", ""); }
            set { SetPropertyValue("ShownScript", value); }
        }

        [ExtenderControlProperty]
        public string HiddenScript
        {
            get { return GetPropertyValue("HiddenScript", ""); }
            set { SetPropertyValue("HiddenScript", value); }
        }

        [ExtenderControlProperty]
        public string PopulatedScript
        {
            get { return GetPropertyValue("PopulatedScript", ""); }
            set { SetPropertyValue("PopulatedScript", value); }
        }

        [ExtenderControlProperty]
        public string PopulatingScript
        {
            get { return GetPropertyValue("PopulatingScript", ""); }
            set { SetPropertyValue("PopulatingScript", value); }
        }
    }
}
