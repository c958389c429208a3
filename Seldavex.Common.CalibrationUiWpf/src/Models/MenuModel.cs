/*
 * Keeps a flat list of calibration pages gathered from groups and switches the active page,
 * deactivating the old one and activating the new one against the hardware model. A switch is
 * refused when the hardware is disconnected and the page type is not in allowDisconnected, or when
 * PreMenuChangeFunc returns false. Each page's ValuesChanged event sets a shared ValuesChanged
 * flag. Disabling the current page sends the selection back to the first page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.HardwareTools.Models;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommonWpfTools.Collections;

namespace Seldavex.Common.CalibrationUiWpf.Models
{
    public sealed class MenuModel : INotifyPropertyChanged
    {
        private readonly ObservableCollection<CalibrationControlItem> calibrationControls = new ObservableCollection<CalibrationControlItem>();
        private CalibrationControlItem currentControl;
        private readonly HardwareModel hardwareModel;
        /// <summary>
        /// Page types that may be opened while the hardware is not connected, matched by exact
        /// runtime type.
        /// </summary>
        private readonly Type[] allowDisconnected;
        private bool valuesChanged;

        /// <summary>
        /// Called with the old and new page before a switch; returning false cancels the switch.
        /// The default allows every switch.
        /// </summary>
        public Func<ICalibrationControl, ICalibrationControl, bool> PreMenuChangeFunc { private get; set; } = (oldControl, newControl) => true;

        public ObservableCollectionWithCurrent<ICalibrationGroup> CalibrationGroups { get; } = new ObservableCollectionWithCurrent<ICalibrationGroup>();

        public MenuModel(HardwareModel hardwareModel, Type[] allowDisconnected)
        {
            this.hardwareModel = hardwareModel;
            this.allowDisconnected = allowDisconnected;
        }

        public CalibrationControlItem CurrentControl
        {
            get
            {
                return this.currentControl;
            }
            set
            {
                if (ReferenceEquals(value, this.currentControl))
                {
                    return;
                }

                ICalibrationControl calibrationControl = value?.CalibrationControl;
                // Selecting null while disconnected is also refused unless the array holds null,
                // because the type looked up for a null control is null.
                if (!this.hardwareModel.IsConnected && !this.allowDisconnected.Contains(calibrationControl?.GetType()))
                {
                    return;
                }

                if (!this.PreMenuChangeFunc(this.currentControl?.CalibrationControl, calibrationControl))
                {
                    return;
                }

                // The old page is deactivated before the new one is activated. If Activate throws,
                // the exception is swallowed: the new page is deactivated, any running measurement
                // is stopped, and the item still becomes current below.
                this.currentControl?.CalibrationControl.Deactivate();
                try
                {
                    if (calibrationControl != null)
                    {
                        calibrationControl.Activate(this.hardwareModel.Hardware);
                    }
                }
                catch
                {
                    if (calibrationControl != null)
                    {
                        calibrationControl.Deactivate();
                    }

                    this.hardwareModel.Hardware.RunningMeasurement?.Stop();
                }

                this.currentControl = value;
                // Both notifications are raised because CurrentCalibrationControl is derived from
                // CurrentControl and has no setter of its own.
                this.OnPropertyChanged();
                this.OnPropertyChanged(nameof(this.CurrentCalibrationControl));
            }
        }

        public IEnumerable<CalibrationControlItem> CalibrationControls => this.calibrationControls;

        public bool ValuesChanged
        {
            get { return this.valuesChanged; }
            set
            {
                if (value == this.valuesChanged)
                {
                    return;
                }

                this.valuesChanged = value;
                this.OnPropertyChanged();
            }
        }

        public ICalibrationControl CurrentCalibrationControl => this.CurrentControl?.CalibrationControl;

        public void AddGroups(params ICalibrationGroup[] groups)
        {
            groups.ForEach(this.AddGroup);
            // Goes through the CurrentControl setter, so the same connection and veto checks
            // apply. With no pages, FirstOrDefault is null and the selection stays null.
            this.CurrentControl = this.CalibrationControls.FirstOrDefault();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void AddGroup(ICalibrationGroup group)
        {
            // Null groups are skipped; null entries in a group's Controls are filtered out below.
            if (group == null)
            {
                return;
            }

            this.CalibrationGroups.Add(group);
            CalibrationControlItem[] controlItems = group.Controls.AllNotNull().ToArray();
            controlItems.ForEach(this.SubscribeEvents);
            this.calibrationControls.AddRange(controlItems);
        }

        private void SubscribeEvents(CalibrationControlItem item)
        {
            // Within this class the flag is only ever set to true; clearing it goes through the
            // public setter.
            item.CalibrationControl.ValuesChanged += () =>
            {
                this.ValuesChanged = true;
            };
            // Registers OnItemDisabled through SubscribeInvoked, with the item's IsEnabled
            // property and the value false.
            item.SubscribeInvoked(() => item.IsEnabled, false, () => this.OnItemDisabled(item));
        }

        private void OnItemDisabled(CalibrationControlItem calibrationControlItem)
        {
            // Falls back to the first page even if that page is itself disabled. If the first page
            // is the disabled current one, the setter sees the same reference and nothing changes.
            if (ReferenceEquals(this.currentControl, calibrationControlItem))
            {
                this.CurrentControl = this.CalibrationControls.FirstOrDefault();
            }
        }

        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void EnableControl<T>(bool isEnabled) where T : ICalibrationControl
        {
            // Matches with 'is', so pages that derive from or implement T are toggled as well.
            this.CalibrationControls.Where(item => item.CalibrationControl is T).ForEach(item => item.IsEnabled = isEnabled);
        }
   }
}
