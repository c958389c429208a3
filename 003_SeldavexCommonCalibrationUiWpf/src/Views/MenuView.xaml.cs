using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.ViewModels;

namespace Seldavex.Common.CalibrationUiWpf.Views
{
  public partial class MenuView : UserControl
  {
    public MenuView()
    {
      InitializeComponent();  
    }

    /// <summary>
    /// Nothing is reported when the DataContext is not a MenuViewModel.
    /// </summary>
    void OnLoad(object sender, RoutedEventArgs e)
    {
      (DataContext as MenuViewModel)?.ViewLoaded(this);
    }
  }
}
