/*
 * Checks the element overlay extender in two ways: in a browser on the hosted overlay page, and in
 * process by reading the script its descriptor produces. The class is in the "Web host" xUnit
 * collection, so it never runs in parallel with other tests of that collection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using CALLAREL.Web.UI.WebControls;
using OpenQA.Selenium;
using OpenQA.Selenium.Support.UI;
using Xunit;

namespace Tests
{
    [Collection("Web host")]
    public class ElementOverlayTests
    {
        [Fact]
        public void TriggerLaysTheFilledTargetOverTheCoverAndHidesItAgain()
        {
            using (var browser = WebHost.Browser())
            {
                browser.Navigate().GoToUrl(WebHost.Address + "overlay/Default.aspx");
                var wait = new WebDriverWait(browser, TimeSpan.FromSeconds(20));
                var trigger = browser.FindElement(By.Id("Trigger"));
                var details = browser.FindElement(By.Id("Details"));
                var cover = browser.FindElement(By.Id("Cover"));
                var background = browser.FindElement(By.ClassName("overlay-background"));
                // Starts only once the trigger shows its first text, so later reads see the page
                // ready.
                wait.Until(b => trigger.Text == "Show details");
                Assert.False(details.Displayed);

                trigger.Click();
                wait.Until(b => details.Text == "Details of order 42");
                // Equal location and size mean the filled details lie exactly over the cover
                // element.
                Assert.Equal(cover.Location, details.Location);
                Assert.Equal(cover.Size, details.Size);
                Assert.Equal(cover.Location, background.Location);
                Assert.True(background.Displayed);
                Assert.Equal("Hide details", trigger.Text);
                Assert.Equal("shown", browser.Title);

                trigger.Click();
                // No wait here, so the hiding must already be done when the click returns.
                Assert.False(details.Displayed);
                Assert.False(background.Displayed);
                Assert.Equal("Show details", trigger.Text);
                Assert.Equal("hidden", browser.Title);
            }
        }

        [Fact]
        public void IdReferencePropertyGoesOutAsTheClientIdInsideANamingContainer()
        {
            var container = new NamingPanel { ID = "Container" };
            var cover = new Panel { ID = "Cover" };
            var target = new Panel { ID = "Target" };
            var overlay = new ElementOverlayExtender { ID = "Overlay", TargetControlID = "Target", CoverElementId = "Cover" };
            container.Controls.Add(cover);
            container.Controls.Add(target);
            container.Controls.Add(overlay);

            // ExtenderControlBase sends an ID reference as the client ID of the control it finds
            // from the extender's naming container upward; the asserts expect Cover's client ID.
            var descriptor = ((IExtenderControl)overlay).GetScriptDescriptors(target).Single();
            // GetScript is not public, so reflection reads the script text that holds the $create
            // call and its property values.
            var script = (string)typeof(ScriptDescriptor).GetMethod("GetScript", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(descriptor, null);

            Assert.Equal("Container_Cover", cover.ClientID);
            Assert.Contains("\"CoverElementId\":\"Container_Cover\"", script);
            Assert.StartsWith("$create(CALLAREL.ElementOverlayBehavior,", script);
        }

        /// <summary>
        /// Being a naming container makes the IDs of its children take the Container_ prefix, as in
        /// Container_Cover.
        /// </summary>
        class NamingPanel : Panel, INamingContainer
        {
        }
    }
}
