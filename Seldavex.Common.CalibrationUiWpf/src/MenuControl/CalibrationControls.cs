using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZALNERO.Common.GeneralHardware;

namespace Seldavex.Common.CalibrationUiWpf.MenuControl
{
    /// <summary>
    /// Raised by a screen when it has changed calibration values.
    /// </summary>
    public delegate void ValuesChangedDelegate();

    /// <summary>
    /// A calibration or test screen: Activate when it is shown (on the connected hardware), Deactivate when it is
    /// left. ToString gives the name the menu shows.
    /// </summary>
    public interface ICalibrationControl
    {
        void Activate(IGeneralHardware hardware);

        void Deactivate();

        event ValuesChangedDelegate ValuesChanged;
    }

    /// <summary>
    /// A menu group: its name and its screens.
    /// </summary>
    public interface ICalibrationGroup
    {
        string Name { get; }

        IEnumerable<CalibrationControlItem> Controls { get; }
    }

    /// <summary>
    /// One menu entry: a screen, its name (the screen's ToString unless given) and whether it can be chosen.
    /// </summary>
    public class CalibrationControlItem : INotifyPropertyChanged
    {
        private bool isEnabled = true;

        public CalibrationControlItem(ICalibrationControl calibrationControl, string name = null)
        {
            CalibrationControl = calibrationControl;
            Name = name ?? calibrationControl.ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICalibrationControl CalibrationControl { get; }

        public string Name { get; }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                    return;
                isEnabled = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
