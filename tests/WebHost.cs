using System;
using System.Diagnostics;
using System.IO;
using OpenQA.Selenium.Chrome;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the web host (web/host.sh) for the page tests and stops it after them; the pages are
    /// driven in Debian's headless Chromium.
    /// </summary>
    public sealed class WebHost : IDisposable
    {
        public const string Address = "http://127.0.0.1:8080/";

        public WebHost()
        {
            Host("start");
        }

        public void Dispose()
        {
            Host("stop");
        }

        static void Host(string command)
        {
            var script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../web/host.sh"));
            using (var host = Process.Start(new ProcessStartInfo("bash", script + " " + command) { UseShellExecute = false }))
                host.WaitForExit();
        }

        public static ChromeDriver Browser()
        {
            var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
            options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run",
                "--disable-background-networking", "--disable-component-update", "--disable-sync");
            var browser = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), options);
            // The first request of a site compiles its pages.
            browser.Manage().Timeouts().PageLoad = TimeSpan.FromMinutes(2);
            browser.Manage().Timeouts().ImplicitWait = TimeSpan.FromSeconds(20);
            return browser;
        }
    }

    [CollectionDefinition("Web host")]
    public class WebHostCollection : ICollectionFixture<WebHost>
    {
    }
}
