/*
 * Final wizard page. The flag given at construction decides whether it shows install or uninstall
 * text and whether Finish opens a web page before shutting the application down. SetText must be
 * called to fill the header and description.
 */
namespace AjaxControlToolkit.Installer {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class PageComplete : UserControl {
        /// <summary>
        /// Fixed at construction; both SetText and the Finish handler read it.
        /// </summary>
        bool _installFlag;

        public PageComplete(bool installFlag) {
            InitializeComponent();
            _installFlag = installFlag;
        }

        void FinishButton_Click(object sender, RoutedEventArgs e) {
            if(_installFlag)
                Process.Start(new ProcessStartInfo("https://go.toolkit-vendor.example/AjaxControlToolkit_Installer_Completed.aspx"));
            // Shutdown runs in both modes, after the browser launch in install mode.
            Application.Current.Shutdown();
        }

        public void SetText() {
            // Clearing first keeps repeated SetText calls from stacking duplicate lines.
            DescriptionTextBlock.Inlines.Clear();
            if(_installFlag) {
                HeaderTextBlock.Text = "Installation Complete";
                DescriptionTextBlock.Inlines.Add("The DevExpress Installation Wizard has successfully installed the ASP.NET AJAX Control Toolkit on this computer." + Environment.NewLine);
                DescriptionTextBlock.Inlines.Add("Click Finish to see what’s new in this build and how to get started with the toolkit.");
            } else {
                HeaderTextBlock.Text = "Uninstall Complete";
                DescriptionTextBlock.Inlines.Add("The DevExpress Installation Wizard has successfully uninstalled the ASP.NET AJAX Control Toolkit from this computer." + Environment.NewLine);
                DescriptionTextBlock.Inlines.Add("Click Finish to close the wizard.");
            }
        }
    }
}
