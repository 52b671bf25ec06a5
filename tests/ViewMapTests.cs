/*
 * Drives the ViewMap page in headless Chromium. Point A is entered in two boxes and point B as one
 * "lat,lng" pair, then the test checks the circle around A and the radius shown in txtRadiusShow.
 * Clearing B must remove the circle and empty the radius.
 */
using System;
using System.Globalization;
using OpenQA.Selenium;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joins the collection that shares one WebHost fixture, so the host is started once for these
    /// tests.
    /// </summary>
    [Collection("Web host")]
    public class ViewMapTests
    {
        [Fact]
        public void DrawsACircleAroundAThroughBAndShowsItsRadius()
        {
            using (var browser = WebHost.Browser())
            {
                browser.Navigate().GoToUrl(WebHost.Address + "map/ViewMap.aspx");
                Enter(browser, "txtPointA1", "52.52");
                Enter(browser, "txtPointA2", "13.405");
                Enter(browser, "txtPointB1", "52.53,13.405");

                var circle = browser.FindElement(By.ClassName("maps-stand-in-circle"));
                double radius = double.Parse(circle.GetAttribute("data-radius"), CultureInfo.InvariantCulture);
                // B lies 0.01 degrees of latitude north of A. At about 111.2 km per degree that is
                // about 1112 m, and a ±0.5% margin allows 1106.44 to 1117.56.
                Assert.InRange(radius, 1112 * 0.995, 1112 * 1.005);
                Assert.Equal("52.52", circle.GetAttribute("data-lat"));
                Assert.Equal("13.405", circle.GetAttribute("data-lng"));
                // The shown radius is the circle's radius rounded to whole metres.
                Assert.Equal(Math.Round(radius).ToString(CultureInfo.InvariantCulture), browser.FindElement(By.Id("txtRadiusShow")).GetAttribute("value"));
                Assert.Equal("Map centred on (52.52, 13.405)", browser.FindElement(By.ClassName("maps-stand-in-center")).Text);
                Assert.Equal("Marker at (52.52, 13.405)", browser.FindElement(By.ClassName("maps-stand-in-marker")).Text);

                Enter(browser, "txtPointB1", "");
                // ExecuteScript returns the element count as a long, hence 0L.
                Assert.Equal(0L, ((IJavaScriptExecutor)browser).ExecuteScript("return document.getElementsByClassName('maps-stand-in-circle').length"));
                Assert.Equal("", browser.FindElement(By.Id("txtRadiusShow")).GetAttribute("value"));
            }
        }

        static void Enter(IWebDriver browser, string id, string text)
        {
            var box = browser.FindElement(By.Id(id));
            box.Clear();
            // The Tab moves focus out of the box, so its change fires before the next step.
            box.SendKeys(text + Keys.Tab);
        }
    }
}
