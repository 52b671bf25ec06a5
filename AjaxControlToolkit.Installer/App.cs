namespace AjaxControlToolkit.Installer {
    using System;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// The installer's start: /uninstall removes the extension instead of installing it.
    /// </summary>
    public class App : Application {
        [STAThread]
        public static void Main(string[] args) {
            Logger.ConfigureNLog();
            bool installFlag = !args.Contains("/uninstall", StringComparer.OrdinalIgnoreCase);
            new App().Run(new MainWindow(installFlag));
        }
    }
}
