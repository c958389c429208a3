/*
 * Builds the calibration menu tree from a MenuModel and keeps the menu item of the current control
 * visible. The constructor adds one menu per existing calibration group and per group added later,
 * and follows CurrentControl. Item lookups search the visual tree under Owner, which stays null
 * until ViewLoaded, so before the view has loaded FindMenu returns null and EnsureExpanded does
 * nothing.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using SELDAVEX.Common.UI.Controls;
using Seldavex.Common.CalibrationUiWpf.Extentions;
using Seldavex.Common.CalibrationUiWpf.Models;
using ZALNERO.Common.CommonTools.CollectionTools;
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
            menuModel.CalibrationGroups.ForEach(group => Menus.Add(group.CreateMenu()));
            // Only additions are mirrored; removals and resets of the collection leave Menus
            // unchanged.
            menuModel.CalibrationGroups.CollectionChanged += (sender, e) => e.NewItems?.OfType<MenuControl.ICalibrationGroup>().ForEach(group => Menus.Add(group.CreateMenu()));
            menuModel.Subscribe(() => menuModel.CurrentControl, EnsureExpanded, true);
            // Captured on the constructing thread; SelectMain posts its work here.
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        public MenuModel MenuModel { get; }

        /// <summary>
        /// The menu of each group in MenuModel.CalibrationGroups (CreateMenu), the tree MenuView shows.
        /// </summary>
        public ObservableCollection<MainMenuItem> Menus { get; } = new ObservableCollection<MainMenuItem>();

        public DependencyObject Owner { get; private set; }

        public void EnsureExpanded(MenuControl.CalibrationControlItem calibrationControlItem)
        {
            var menuItem = this.FindMenu(calibrationControlItem);
            // Only the nearest enclosing MainMenuItem is expanded, not every ancestor.
            var parent = menuItem?.FindVisualParents<MainMenuItem>().FirstOrDefault();

            if (parent != null)
                parent.IsExpanded = true;
        }

        public MainMenuItem FindMenu(MenuControl.CalibrationControlItem calibrationControlItem)
        {
            var owner = Owner;

            if (owner == null)
                return null;
            
            // Matches by reference on Tag, which must hold the CalibrationControlItem itself.
            return owner.FindAllChildren<MainMenuItem>().FirstOrDefault(item => item.Tag == calibrationControlItem);
        }

        public void ViewLoaded(DependencyObject view)
        {
            Owner = view;
            // Catches up on the current control, since changes before load found no Owner.
            EnsureExpanded(MenuModel.CurrentControl);
        }

        public void SelectMain()
        {
            // Queued on the dispatcher, then selects the menu item of the first calibration
            // control.
            dispatcher.BeginInvoke(() => FindMenu(MenuModel.CalibrationControls.FirstOrDefault()).IsSelected = true);
        }
    }
}
