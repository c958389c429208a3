// Stand-in for the page framework of the maker's WinForms library ZALNERO.Common.UI.CalibrationUi: a calibration
// program shows groups of pages (ICalibrationGroup, caption = ToString()); each page (ICalibrationControl) is
// activated on the connected hardware when chosen and deactivated when left.
using System.Collections.Generic;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;

namespace ZALNERO.Common.UI.CalibrationUi
{
    public delegate void ValuesChangedDelegate();

    public interface ICalibrationControl
    {
        void Activate(IGeneralHardware hardware);
        void Deactivate();
        Control Ui { get; }
        /// <summary>Raised when the page changed a calibration value that is not saved yet.</summary>
        event ValuesChangedDelegate ValuesChanged;
    }

    public interface ICalibrationGroup
    {
        IEnumerable<ICalibrationControl> Controls { get; }
    }
}
