/*
 * Error page that shows the collected install or uninstall log. When the VSIX installer returned a
 * non-zero exit code, a line with that code and its message is written above the log. The buttons
 * copy the whole text box or shut the application down.
 */
namespace AjaxControlToolkit.Installer {
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class PageError : UserControl {
        public PageError(bool installFlag, string logText, int exitCode) {
            InitializeComponent();

            ErrorDescription.Text = "The following log were generated during " +
                (installFlag ? "installation" : "uninstallation");

            // Zero means the installer succeeded, so no code line is added.
            if(exitCode != 0)
                AppendVsixInstallerErrorLog(exitCode);

            // Appended after the code line, so the exit code always appears above the log.
            LogTextBox.AppendText(logText);
        }

        void AppendVsixInstallerErrorLog(int exitCode) {
            string logText = $"VSIX Installer error code: {exitCode} ({ VsixInstallerWrapper.GetMessage(exitCode) }){Environment.NewLine}{Environment.NewLine}";
            LogTextBox.AppendText(logText);
        }

        void CopyLogButton_Click(object sender, RoutedEventArgs e) {
            Clipboard.SetText(LogTextBox.Text);
        }

        void ExitButton_Click(object sender, RoutedEventArgs e) {
            Application.Current.Shutdown();
        }
    }
}
