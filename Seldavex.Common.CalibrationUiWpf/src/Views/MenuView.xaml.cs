/*
 * Connects the menu tree view to MenuViewModel: on load it hands itself to the view model, and
 * tree selections set the model's current calibration control.
 */
using System.Windows;
using System.Windows.Controls;
using SELDAVEX.Common.UI.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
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
    /// With any other DataContext, or none, loading does nothing.
    /// </summary>
    void OnLoad(object sender, RoutedEventArgs e)
    {
      (DataContext as MenuViewModel)?.ViewLoaded(this);
    }

    /// <summary>
    /// Choosing an entry makes its CalibrationControlItem MenuModel's current control; a group's header chooses none.
    /// </summary>
    void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      // Other selections leave CurrentControl as it was.
      if (DataContext is MenuViewModel viewModel && (e.NewValue as MainMenuItem)?.Tag is CalibrationControlItem item)
        viewModel.MenuModel.CurrentControl = item;
    }
  }
}
