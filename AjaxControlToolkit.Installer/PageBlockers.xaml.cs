/*
 * A user control that passes its Continue button's click on to OnContinueClick subscribers, with
 * itself as sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace AjaxControlToolkit.Installer
{
    /// <summary>
    /// Interaction logic for PageBlockers.xaml
    /// </summary>
    public partial class PageBlockers : UserControl
    {
        public event RoutedEventHandler OnContinueClick;

        public PageBlockers()
        {
            InitializeComponent();
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click is ignored; subscribers get null instead of the
            // original event arguments.
            if (OnContinueClick != null)
                OnContinueClick(this, null);
        }
    }
}
