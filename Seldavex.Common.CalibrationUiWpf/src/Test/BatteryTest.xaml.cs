/*
 * Runs a battery simulator calibration measurement while the page is active: the two adjust
 * controls write test voltage and impedance into it, and each BatteryCurrent report is shown on
 * the current meter.
 */
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.Test
{
  public partial class BatteryTest : ICalibrationControl
  {
    IBatterySimulatorCalibration measurement;
    public BatteryTest()
    {
      InitializeComponent();
    }
    public void Activate(IGeneralHardware hardware)
    {
      measurement = hardware.CreateMeasurement<IBatterySimulatorCalibration>();
      // Subscribed before Start so the first current report reaches the meter.
      measurement.BatteryCurrent += measurement_BatteryCurrent;
      measurement.Start();
    }
    public void Deactivate()
    {
      measurement.BatteryCurrent -= measurement_BatteryCurrent;
      measurement.Stop();
      // Cleared so the next Activate creates a fresh measurement.
      measurement = null;
    }
    public event ValuesChangedDelegate ValuesChanged;

    public override string ToString()
    {
      return "Battery";
    }

    void adjustControlVoltage_ValueChanged(object sender, System.EventArgs e)
    {
      measurement.TestVoltage = adjustControlVoltage.Value;
    }

    void adjustControlImpedance_ValueChanged(object sender, System.EventArgs e)
    {
      measurement.TestImpedance = adjustControlImpedance.Value;
    }

    /// <summary>
    /// Only the current is displayed; the frequency argument is not shown.
    /// </summary>
    void measurement_BatteryCurrent(int frequency, double current)
    {
      meterControlCurrent.Value = current;
    }
  }
}
