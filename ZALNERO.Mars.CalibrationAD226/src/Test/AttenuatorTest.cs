/*
 * Attenuator test page: Activate gets the hardware's attenuator test interface, binds the
 * output-test view to its first output and starts testing; the two channel buttons switch between
 * outputs 0 and 1.
 */
using System;
using System.ComponentModel;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;

namespace ZALNERO.Mars.CalibrationAD226.Test
{
	[ToolboxItem(false)]
	public partial class AttenuatorTest : CalibrationControl, ICalibrationControl
	{
		public AttenuatorTest()
		{
			InitializeComponent();
		}

		public void Activate(IGeneralHardware hardware)
		{
			attenuatorTest = Activate<IAttenuatorTest>(hardware);
			singleOutputTest.Initialize(attenuatorTest, attenuatorTest.Outputs[0], false);
			OnChannelChanged(null, null);
		}

		public event ValuesChangedDelegate ValuesChanged;

		public override string ToString()
		{
			return "Attenuators";
		}

		private void OnChannelChanged(object sender, EventArgs e)
		{
			if (!radioButton1.Checked && !radioButton2.Checked) { return; }
			// The test is stopped before the output view is switched and started again afterwards;
			// radioButton1 selects output 0, otherwise output 1.
			attenuatorTest.Stop();
			singleOutputTest.Output = attenuatorTest.Outputs[radioButton1.Checked ? 0 : 1];
			singleOutputTest.Start();
			attenuatorTest.Start();
		}

	}
}
