using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>
    /// A tab strip: a header for each panel in Tabs, the first panel shown; a click on a header
    /// shows its panel and hides the others.
    /// </summary>
    public class TabContainer : WebControl, INamingContainer
    {
        public TabContainer() : base(HtmlTextWriterTag.Div)
        {
            CssClass = "ajax__tab_container";
        }

        public ControlCollection Tabs
        {
            get { return Controls; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var panels = Tabs.OfType<TabPanel>().ToList();
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_header");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < panels.Count; i++)
            {
                // A header's index among the header's elements is its panel's index in the body.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, i == 0 ? "ajax__tab_tab ajax__tab_active" : "ajax__tab_tab");
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick,
                    "var h=this.parentNode.children,b=this.parentNode.nextElementSibling.children;" +
                    "for(var i=0;i<b.length;i++){b[i].style.display=h[i]==this?'':'none';" +
                    "h[i].className=h[i]==this?'ajax__tab_tab ajax__tab_active':'ajax__tab_tab';}");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.WriteEncodedText(panels[i].HeaderText ?? "");
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_body");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < panels.Count; i++)
            {
                if (i == 0)
                    panels[i].Style.Remove(HtmlTextWriterStyle.Display);
                else
                    panels[i].Style[HtmlTextWriterStyle.Display] = "none";
                panels[i].RenderControl(writer);
            }
            writer.RenderEndTag();
        }
    }
}
