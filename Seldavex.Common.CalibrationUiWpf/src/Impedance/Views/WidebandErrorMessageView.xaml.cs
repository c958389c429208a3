/*
 * Code-behind for a view bound to a WidebandCalibrationModel, whose hyperlink handler opens the
 * link's address as a mailto target.
 */
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;

namespace Seldavex.Common.CalibrationUiWpf.Impedance.Views
{
    /// <summary>
    /// Interaction logic for WidebandErrorMessageView.xaml
    /// </summary>
    public partial class WidebandErrorMessageView : UserControl
    {
        public WidebandErrorMessageView(WidebandCalibrationModel model)
        {
            // DataContext is set before InitializeComponent so that bindings created while the
            // XAML loads resolve against the model straight away.
            DataContext = model;
            InitializeComponent();
        }


        private void OnClickEmail(object sender, RequestNavigateEventArgs e)
        {
            const string mailto = @"mailto:";
            var uri = (sender as Hyperlink)?.NavigateUri;

            // If the sender is not a Hyperlink, uri is null and only the bare "mailto:" prefix is
            // started. The using block releases the returned Process handle at once.
            using (Process.Start(new ProcessStartInfo(mailto + uri)))
            {
            }

            // Marking the event handled keeps the Hyperlink from also navigating to its raw URI.
            e.Handled = true;
        }

        
    }
}
