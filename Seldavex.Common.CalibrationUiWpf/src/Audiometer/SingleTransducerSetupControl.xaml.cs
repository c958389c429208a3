/*
 * A WPF control that edits one transducer slot: a type combo box and serial-number text boxes
 * bound to a left and an optional right ITransducerSetup. SetupTransducerOutputs attaches the
 * setups, derives Stereo from whether a right setup exists, selects the left setup's type and
 * fills the serial boxes. A type change is written to both setups and raises CalibrationChanged
 * per output, then ValuesChanged. The AlternateSetup control is told of each selection and is
 * disabled and reset to NONE while this one holds a real type. Serial edits reach their setup only
 * when the text differs from the stored serial.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.CommonWpfTools.Wrappers;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using Seldavex.Common.CalibrationUiWpf.Properties;

#endregion

namespace Seldavex.Common.CalibrationUiWpf.Audiometer
{
    [ContentProperty("Text")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public sealed partial class SingleTransducerSetupControl
    {
        /// <summary>
        /// Read only inside the Stereo setter, so a change shows only at the next Stereo
        /// assignment.
        /// </summary>
        [Bindable(true)]
        public bool SupportsSerialNumbers { get; set; }
        /// <summary>
        /// Peer control told of every type selection made here, so that only one of the two holds a
        /// type other than NONE.
        /// </summary>
        public SingleTransducerSetupControl AlternateSetup { private get; set; }

        private ITransducerSetup transducerSetupLeft;
        private ITransducerSetup transducerSetupRight;

        private OutputTransducer leftOutputTransducer;
        private OutputTransducer rightOutputTransducer;

        /// <summary>
        /// Starts true, but the text-box visibility follows it only once the Stereo setter runs.
        /// </summary>
        private bool stereo = true;

        /// <summary>
        /// Both events start with an empty handler so they can be raised without a null check.
        /// </summary>
        public event MenuControl.ValuesChangedDelegate ValuesChanged = () => { };
        public event Action<OutputTransducer, TransducerType> CalibrationChanged = (output, transducerType) => { };

        public SingleTransducerSetupControl()
        {
            SupportsSerialNumbers = true;
            InitializeComponent();
            // Default text for the prompt that comes up when one real type is replaced by another.
            WarningMessage = Properties.Resources.WarningChangingTransducerTypeMessage;
        }

        [DefaultValue("Text")]
        [Bindable(true)]
        public string Text
        {
            get { return labelTransducerName.Content.ToString(); }
            set { labelTransducerName.Content = value; }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue("True")]
        [Category("Appearance")]
        [Bindable(true)]
        public bool Stereo
        {
            get { return stereo; }
            set
            {
                // Example: Stereo true with serial numbers supported shows the left and right
                // boxes and hides the mono box. With serial numbers unsupported, the panel and all
                // three boxes are hidden.
                stereo = value;
                serialPanel.SetVisible(SupportsSerialNumbers);
                textBoxSerialLeft.SetVisible(stereo && SupportsSerialNumbers);
                textBoxSerialRight.SetVisible(stereo && SupportsSerialNumbers);
                textBoxSerialMono.SetVisible(!stereo && SupportsSerialNumbers);
            }
        }

        public String WarningMessage { private get; set; }

        /// <summary>
        /// Must be assigned before SetupTransducerTypes, which maps each type through it.
        /// </summary>
        public Func<TransducerType, EnumValueWrapper<TransducerType>> ResolveName { private get; set; }

        internal void SetupTransducerTypes(IEnumerable<TransducerType> transducerTypes)
        {
            comboBoxType.SetValues(transducerTypes.Select(ResolveName));
        }

        internal void SetupTransducerOutputs(OutputTransducer leftOutput, ITransducerSetup setupLeft, OutputTransducer rightOutput, ITransducerSetup setupRight)
        {
            leftOutputTransducer = leftOutput;
            transducerSetupLeft = setupLeft;
            rightOutputTransducer = rightOutput;
            transducerSetupRight = setupRight;
            // A mono slot is one with no right setup.
            Stereo = setupRight != null;
            // If this changes the selection, the selection handler runs with old and new type
            // equal, so it only notifies AlternateSetup.
            UpdateTransducerType();
            if (setupLeft != null)
            {
                // The mono box also shows the left serial. The TextChanged handlers raised here
                // write nothing, because the text already equals the stored serial.
                textBoxSerialLeft.Text = setupLeft.Serial;
                textBoxSerialMono.Text = setupLeft.Serial;
            }
            if (setupRight != null)
            {
                textBoxSerialRight.Text = setupRight.Serial;
            }
        }

        private void UpdateTransducerType()
        {
            if (transducerSetupLeft != null)
            {
                comboBoxType.SelectedValue = transducerSetupLeft.TransducerType;
            }
        }

        private void comboBoxType_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (transducerSetupLeft == null) return;
            TransducerType oldType = transducerSetupLeft.TransducerType;
            // With no selection, the old type is used, which counts as no change.
            TransducerType newType = (TransducerType)(comboBoxType.SelectedValue ?? oldType);
            if (AlternateSetup != null)
            {
                AlternateSetup.NotifyAlternateTransducer(newType);
            }
            if (newType == oldType) return;
            // The prompt appears only between two real types: NONE to X or X to NONE goes through
            // without asking.
            if (newType != TransducerType.NONE && oldType != TransducerType.NONE &&
                MessageBoxMaster.Show(WarningMessage, Properties.Resources.Warning, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                // Restoring the selection re-enters this handler with new and old types equal, so
                // nothing is written.
                comboBoxType.SelectedValue = oldType;
                return;
            }
            SetTransducerType(newType);
            ValuesChanged();
        }

        private void NotifyAlternateTransducer(TransducerType transducerType)
        {
            // Selecting NONE in the peer frees this control again.
            if (transducerType == TransducerType.NONE)
            {
                IsEnabled = true;
            }
            else
            {
                if (transducerSetupLeft != null)
                {
                    // Because the type is already NONE when the combo is updated, this control's
                    // own selection handler sees no change and stops after notifying its own
                    // alternate.
                    SetTransducerType(TransducerType.NONE);
                    UpdateTransducerType();
                }
                IsEnabled = false;
            }
        }

        /// <summary>
        /// Requires a left setup; every caller checks for one first. Both outputs always receive
        /// the same type.
        /// </summary>
        private void SetTransducerType(TransducerType transducerType)
        {
            transducerSetupLeft.TransducerType = transducerType;
            CalibrationChanged(leftOutputTransducer, transducerType);
            if (transducerSetupRight != null)
            {
                transducerSetupRight.TransducerType = transducerType;
                CalibrationChanged(rightOutputTransducer, transducerType);
            }
        }

        /// <summary>
        /// The mono box edits the left setup, which is the only setup of a mono slot.
        /// </summary>
        private void textBoxSerialMono_TextChanged(object sender, EventArgs e)
        {
            var textBox = (TextBox)sender;
            var value = textBox.Text;
            if (transducerSetupLeft != null && value != transducerSetupLeft.Serial)
            {
                transducerSetupLeft.Serial = value;
                ValuesChanged();
            }
        }

        private void textBoxSerialLeft_TextChanged(object sender, EventArgs e)
        {
            var textBox = (TextBox)sender;
            var value = textBox.Text;
            if (transducerSetupLeft != null && value != transducerSetupLeft.Serial)
            {
                transducerSetupLeft.Serial = value;
                ValuesChanged();
            }
        }

        private void textBoxSerialRight_TextChanged(object sender, EventArgs e)
        {
            var textBox = (TextBox)sender;
            var value = textBox.Text;
            if (transducerSetupRight != null && value != transducerSetupRight.Serial)
            {
                transducerSetupRight.Serial = value;
                ValuesChanged();
            }
        }
    }
}
