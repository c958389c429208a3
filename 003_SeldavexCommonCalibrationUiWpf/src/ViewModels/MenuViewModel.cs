using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using SELDAVEX.Common.UI.Controls;
using Seldavex.Common.CalibrationUiWpf.Models;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommonWpfTools.Extentions;

namespace Seldavex.Common.CalibrationUiWpf.ViewModels
{
    public class MenuViewModel
    {
        private Dispatcher dispatcher;
        public MenuViewModel(MenuModel menuModel)
        {
            MenuModel = menuModel;
            menuModel.Subscribe(() => menuModel.CurrentControl, EnsureExpanded, true);
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        public MenuModel MenuModel { get; }

        public DependencyObject Owner { get; private set; }

        public void EnsureExpanded(MenuControl.CalibrationControlItem calibrationControlItem)
        {
            var menuItem = this.FindMenu(calibrationControlItem);
            var parent = menuItem?.FindVisualParents<MainMenuItem>().FirstOrDefault();

            if (parent != null)
                parent.IsExpanded = true;
        }

        public MainMenuItem FindMenu(MenuControl.CalibrationControlItem calibrationControlItem)
        {
            var owner = Owner;

            if (owner == null)
                return null;
            
            return owner.FindAllChildren<MainMenuItem>().FirstOrDefault(item => item.Tag == calibrationControlItem);
        }

        public void ViewLoaded(DependencyObject view)
        {
            Owner = view;
            EnsureExpanded(MenuModel.CurrentControl);
        }

        public void SelectMain()
        {
            dispatcher.BeginInvoke(() => FindMenu(MenuModel.CalibrationControls.FirstOrDefault()).IsSelected = true);
        }
    }
}
