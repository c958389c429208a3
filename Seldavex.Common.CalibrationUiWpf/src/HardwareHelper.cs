/*
 * Keeps the connected hardware, its optional model and the DSP module that was booted when
 * Initialize ran, as static state shared by all callers. BootImpedance boots the impedance module
 * when it is supported and the hardware exposes a boot interface. Disconnect boots the recorded
 * module again, then disconnects through the model if one was given, otherwise through the
 * hardware. DynamicMessageDialog wraps a dialog around a text block, so its text can be changed
 * while the dialog is shown, also from other threads.
 */
using SELDAVEX.Common.UI.Contracts;
using SELDAVEX.Common.UI.Resources;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.CommonWpfTools.Extentions;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

// ReSharper disable once CheckNamespace

namespace Seldavex.Common.CalibrationUiWpf
{
    public static class HardwareHelper
    {
        private static IGeneralHardware hardware;
        private static IHardwareModel hardwareModel;
        private static bool impedanceSupported;
        private static MeasurementGroup bootedModuleId;
        private static IBoot dspBooter;

        public static void BootImpedance()
        {
            if (!impedanceSupported)
                return;
            if (dspBooter != null)
                dspBooter.Boot(MeasurementGroup.ImpedanceMeasurement);
        }

        public static void Initialize(IGeneralHardware newHardware, bool? isImpedanceSupported)
        {
            hardware = newHardware;
            // Cleared here so that the hardware-only overload does not keep a model from an
            // earlier call.
            hardwareModel = null;

            // A null flag counts as not supported.
            impedanceSupported = isImpedanceSupported == true;
            // For missing or disconnected hardware, the method returns before the boot interface
            // is read, so dspBooter and bootedModuleId keep their earlier values.
            if (newHardware == null || newHardware.Connected == false)
                return;

            dspBooter = newHardware.GetInterface<IBoot>();

            // ReSharper disable once UseNullPropagation
            if (dspBooter != null)
                bootedModuleId = dspBooter.BootedModuleId;
        }
        public static void Initialize(IHardwareModel newHardwareModel, bool? isImpedanceSupported)
        {
            Initialize(newHardwareModel.Hardware, isImpedanceSupported);
            // Set after the inner call, because that call clears hardwareModel.
            hardwareModel = newHardwareModel;
        }

        public static void Disconnect()
        {
            if (hardware == null)
                return;

            // The recorded module is booted again only while the hardware is still connected and a
            // module was recorded.
            if (hardware.Connected && bootedModuleId != MeasurementGroup.None)
            {
                    dspBooter?.Boot(bootedModuleId);
            }
            
            if (hardwareModel != null)
                hardwareModel.Disconnect();
            else
                hardware.Disconnect();
        }
    }

    public class DynamicMessageDialog
    {
        private readonly TextBlock textBlock = new TextBlock();
        /// <summary>
        /// This is the dispatcher of the thread that builds the dialog; text updates are sent to
        /// it.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        public DynamicMessageDialog(IDialogManager dialogManager, string message,
            string caption = "",
            DialogButtons dialogButtons = DialogButtons.OK, DialogIcon dialogIcon = DialogIcon.None, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            textBlock.Text = message;
            MessageDialog = dialogManager.CreateCustomContentDialog(textBlock, caption, dialogButtons, dialogIcon, defaultResult);

        }

        public IMessageDialog MessageDialog { get; private set; }

        public string Message
        {
            set
            {
                // BeginInvoke queues the update and returns without waiting, so a background task
                // can set Message while the UI thread is blocked in Show.
                dispatcher.BeginInvoke(() => textBlock.Text = value);
            }
        }

        public void Close()
        {
           MessageDialog.Close();
        }

        public void Show()
        {
            MessageDialog.Show();
        }
    }
}
