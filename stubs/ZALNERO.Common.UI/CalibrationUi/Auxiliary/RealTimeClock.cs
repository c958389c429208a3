// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the page that shows the device's real-time clock and sets it,
// to a chosen time or to the PC's time.
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace ZALNERO.Common.UI.CalibrationUi.Auxiliary
{
    public class RealTimeClock : CalibrationControl, ICalibrationControl
    {
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        readonly Label labelDeviceTime = new Label { Location = new Point(12, 12), Size = new Size(360, 24), ForeColor = Color.White };
        readonly DateTimePicker picker = new DateTimePicker
        {
            Location = new Point(12, 48), Width = 180, Format = DateTimePickerFormat.Custom, CustomFormat = TimeFormat
        };
        readonly Button buttonSet = new Button { Location = new Point(200, 46), Size = new Size(136, 28), Text = "Set clock" };
        readonly Button buttonSetPc = new Button { Location = new Point(12, 84), Size = new Size(180, 28), Text = "Set clock to PC time" };
        readonly Timer timer = new Timer { Interval = 1000 };
        IRealTimeClock clock;

        public event ValuesChangedDelegate ValuesChanged = () => { };

        public RealTimeClock()
        {
            BackColor = Color.Teal;
            Controls.AddRange(new Control[] { labelDeviceTime, picker, buttonSet, buttonSetPc });
            buttonSet.Click += (s, e) => SetClock(picker.Value);
            buttonSetPc.Click += (s, e) => SetClock(DateTime.Now);
            timer.Tick += (s, e) => ShowClock();
        }

        public void Activate(IGeneralHardware hardware)
        {
            clock = hardware.GetInterface<IRealTimeClock>();
            picker.Value = clock.DateTime;
            ShowClock();
            timer.Start();
        }

        public override void Deactivate()
        {
            timer.Stop();
            base.Deactivate();
        }

        public override string ToString()
        {
            return "Real-time clock";
        }

        void SetClock(DateTime time)
        {
            clock.DateTime = time;
            ShowClock();
        }

        void ShowClock()
        {
            labelDeviceTime.Text = "Device clock: " + clock.DateTime.ToString(TimeFormat);
        }
    }
}
