/*
 * A calibration page for inspecting and programming a Bluetooth module through the hardware's
 * IBluetoothSetup interface. Activate fetches the interface, shows the module's current baud rate
 * and puts the module into command mode. Deactivate switches it back to the mode given to the
 * constructor. The button handlers pass the user's actions to the same interface, so they rely on
 * Activate having found one.
 */
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Common.CalibrationUiWpf.Hardware
{
    public partial class BlueToothSettings : ICalibrationControl
    {
        private IBluetoothSetup bluetoothSetup;
        /// <summary>
        /// Mode restored by Deactivate, so the module does not stay in command mode after the page
        /// is left.
        /// </summary>
        private readonly BluetoothStatus defaultMode;

        public event ValuesChangedDelegate ValuesChanged = delegate { };

        public BlueToothSettings(bool serviceMode, BluetoothStatus defaultMode)
        {
            this.defaultMode = defaultMode;
            InitializeComponent();

            // The items are boxed ints, which the cast in buttonSendBaudRate_Click relies on; only
            // these two rates can be chosen and sent.
            comboBoxBaudRate.Items.Add(115200);
            comboBoxBaudRate.Items.Add(750000);

            // Outside service mode, the baud rate and remote groups are hidden.
            groupBoxBaudrate.SetVisible(serviceMode);
            groupBoxRemote.SetVisible(serviceMode);
        }

        public void Activate(IGeneralHardware hardware)
        {
            bluetoothSetup = hardware.GetInterface<IBluetoothSetup>();
            // Hardware without a Bluetooth interface leaves bluetoothSetup null, so the page is
            // disabled and its buttons cannot reach the handlers below.
            IsEnabled = bluetoothSetup != null;
            if (bluetoothSetup == null) return;

            comboBoxBaudRate.SelectedItem = bluetoothSetup.BaudRate;
            // Command mode holds while the page is active and is undone in Deactivate.
            bluetoothSetup.BluetoothStatus = BluetoothStatus.CommandMode;
        }

        public void Deactivate()
        {
            // Deactivate after an Activate that found no interface, or with no Activate at all,
            // changes nothing.
            if (bluetoothSetup == null) return;

            bluetoothSetup.BluetoothStatus = defaultMode;
        }

        public override string ToString() { return Properties.Resources.BluetoothSettings; }

        private void buttonSendBaudRate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A module reporting a rate that is not offered leaves nothing selected: nothing to send.
            if (comboBoxBaudRate.SelectedItem == null) return;
            bluetoothSetup.BaudRate = (int)comboBoxBaudRate.SelectedItem;
        }

        private void buttonSendCommand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bluetoothSetup.SendCommand(textBoxCommand.Text);
        }

        private void buttonReadBuffer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            textBoxResponse.Text= bluetoothSetup.ReadBuffer();
        }

        private void buttonAutoSetup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bluetoothSetup.PerformAutoSetup();
            // Auto setup may change the module's rate, so the selection is read back from the
            // module.
            comboBoxBaudRate.SelectedItem = bluetoothSetup.BaudRate;
            MessageBoxMaster.Show(Properties.Resources.BluetoothModuleProgrammed);
        }

        private void buttonTest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var result = Properties.Resources.BlueToothSuccess;
            if (!bluetoothSetup.TestSetup())
                result= Properties.Resources.BlueToothFail;

            MessageBoxMaster.Show(result, Properties.Resources.BlueToothTestResult);
        }

        private void buttonClearParing_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var result = MessageBoxMaster.Show(Properties.Resources.ClearParing, Properties.Resources.Warning, System.Windows.MessageBoxButton.YesNo);
            // Any answer other than Yes, including closing the dialog, leaves the pairings in
            // place.
            if (result != System.Windows.MessageBoxResult.Yes) return;

            bluetoothSetup.ClearPairing();
            MessageBoxMaster.Show(Properties.Resources.AllBluetoothPairingsRemoved);
        }
    }
}
