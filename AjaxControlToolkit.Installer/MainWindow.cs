/*
 * Drives the installer window from page to page. A failed environment check goes straight to the
 * error page. Otherwise, accepting the licence leads to RunWhenUnblocked and declining closes the
 * window. RunWhenUnblocked shows the blockers page while any devenv process runs, and that page's
 * continue repeats the same check. Once no devenv process runs, VSIXInstaller runs with the
 * install flag chosen at start, and its exit code picks the error or completion page.
 */
namespace AjaxControlToolkit.Installer {
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Leads through the pages: licence, blockers while Visual Studio runs, the installer's run,
    /// then Complete or Error.
    /// </summary>
    public class MainWindow : Window {
        readonly bool installFlag;
        /// <summary>
        /// Read once when the window is built; Validate and VsixInstallerWrapper.Run both use this
        /// one instance.
        /// </summary>
        readonly EnvironmentInfo environment = EnvironmentInfo.GetEnvironmentInfo();

        public MainWindow(bool installFlag) {
            this.installFlag = installFlag;
            Title = "AJAX Control Toolkit Installer";
            Width = 640;
            Height = 480;
            if(!environment.Validate()) {
                // Passes 0 because no installer has run yet; the page shows the log text read from
                // Logger.LogFileName.
                ShowError(0);
                return;
            }
            var eula = new PageEula();
            eula.OnAccept += (s, e) => RunWhenUnblocked();
            eula.OnDecline += (s, e) => Close();
            Content = eula;
        }

        void RunWhenUnblocked() {
            if(Process.GetProcessesByName("devenv").Any()) {
                var blockers = new PageBlockers();
                // Continue repeats the whole check, so this page comes back until every devenv
                // process has exited.
                blockers.OnContinueClick += (s, e) => RunWhenUnblocked();
                Content = blockers;
                return;
            }
            string programFolder = Path.GetDirectoryName(typeof(MainWindow).Assembly.Location);
            string vsixFile = Directory.GetFiles(programFolder, "*.vsix").FirstOrDefault();
            int exitCode = VsixInstallerWrapper.Run(environment, installFlag, vsixFile);
            if(exitCode != 0) {
                ShowError(exitCode);
                return;
            }
            var complete = new PageComplete(installFlag);
            complete.SetText();
            Content = complete;
        }

        void ShowError(int exitCode) {
            Content = new PageError(installFlag, File.ReadAllText(Logger.LogFileName), exitCode);
        }
    }
}
