/*
 * Shows the EULA read from the embedded "Eula.txt" resource. Accept and Decline raise events for
 * the host to handle, and hyperlinks open in the default browser.
 */
namespace AjaxControlToolkit.Installer {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    public partial class PageEula : UserControl {


        public event RoutedEventHandler OnAccept;
        public event RoutedEventHandler OnDecline;

        public PageEula() {
            InitializeComponent();
            // If the resource name does not match, the stream is null and the StreamReader
            // constructor throws.
            using(var stream = typeof(PageEula).Assembly.GetManifestResourceStream("Eula.txt"))
            using(var reader = new System.IO.StreamReader(stream))
                EulaTextBlock.Text = reader.ReadToEnd();
        }

        private void AcceptEulaButton_Click(object sender, RoutedEventArgs e) {
            // With no subscribers, a click does nothing. Handlers receive null event args.
            if(OnAccept != null)
                OnAccept(this, null);
        }

        private void DeclineEulaButton_Click(object sender, RoutedEventArgs e) {
            if(OnDecline != null)
                OnDecline(this, null);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the control from also trying to navigate.
            e.Handled = true;
        }
    }
}
