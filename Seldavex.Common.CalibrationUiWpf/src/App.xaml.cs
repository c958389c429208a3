using ZALNERO.Common.CommonWpfTools.Extentions;
using System.Windows;

namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
