/*
 * Exercises toolkit pieces without a page or browser. A TabContainer with two panels is rendered
 * straight into a string, and an upload-complete delegate is built and invoked by hand.
 */
using System.IO;
using System.Web.UI;
using AjaxControlToolkit;
using Xunit;

namespace Tests
{
    public class ToolkitTests
    {
        [Fact]
        public void RendersAHeaderPerPanelAndShowsOnlyTheFirst()
        {
            var tabs = new TabContainer { ID = "Tabs" };
            foreach (var name in new[] { "First", "Second" })
            {
                var panel = new TabPanel { HeaderText = name };
                tabs.Tabs.Add(panel);
                // The template adds a paragraph naming the panel to whatever container it is
                // instantiated in.
                panel.ContentTemplate = new CompiledTemplateBuilder(c => c.Controls.Add(new LiteralControl("<p>" + name + " content</p>")));
            }
            var html = new StringWriter();
            tabs.RenderControl(new HtmlTextWriter(html));
            var page = html.ToString();

            Assert.Equal(2, tabs.Tabs.Count);
            // The first panel gets the active class without any panel being selected. The [^>]*
            // skips the header's other attributes.
            Assert.Matches("<span class=\"ajax__tab_tab ajax__tab_active\"[^>]*>First</span><span class=\"ajax__tab_tab\"[^>]*>Second</span>", page);
            Assert.Matches("<div>\\s*<p>First content</p>\\s*</div>", page);
            // Only the second panel's content carries display:none.
            Assert.Matches("<div style=\"display:none;\">\\s*<p>Second content</p>", page);
        }

        [Fact]
        public void UploadCompleteHandlersAttachAndAreCalled()
        {
            object completedBy = null;
            EventAjaxFileUploadOnComplete onComplete = null;
            // Adding to a null delegate yields a delegate with this single handler.
            onComplete += (sender, file) => completedBy = sender;

            // The file argument is null, since the handler reads only the sender.
            onComplete("uploader", null);

            Assert.Equal("uploader", completedBy);
        }
    }
}
