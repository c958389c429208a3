namespace Seldavex.Common.CalibrationUiWpf.Test.Models
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using ZALNERO.Common.CommonTools.MvvmTools;
    using ZALNERO.Common.GeneralHardware.Auxiliary;
    using ZALNERO.Common.GeneralHardware.HardwareCalibration;

    /// <summary>
    /// The model for the single input.
    /// </summary>
    internal sealed class SingleInputModel : INotifyPropertyChanged
    {
        /// <summary>
        /// On state for boost switch.
        /// </summary>
        private bool boostOn;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleInputModel"/> class.
        /// </summary>
        /// <param name="input">The input attenuator.</param>
        /// <param name="supportRequest">The request for supported features.</param>
        public SingleInputModel(IInputAttenuator input, ISupportRequest supportRequest)
        {
            // The name string has to match the Boost25dB member exactly. Without that setter,
            // HasBoost stays false.
            if (supportRequest.HasPropertySetter<IInputAttenuator>("Boost25dB"))
            {
                // Boost25dB is nullable, and a null value means no boost even when the setter
                // exists.
                this.HasBoost = input.Boost25dB.HasValue;
            }

            // HasBoost is read here, so it must already be assigned. As a get-only auto property,
            // it can only be set in this constructor.
            this.Subscribe(() => this.BoostOn, value => input.Boost25dB = value, this.HasBoost);
        }

        /// <summary>
        /// Gets a value indicating whether the input has a boost.
        /// </summary>
        public bool HasBoost { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the boost is on.
        /// </summary>
        public bool BoostOn
        {
            get
            {
                return this.boostOn;
            }

            set
            {
                // The early return suppresses PropertyChanged for a repeated value.
                if (value == this.boostOn)
                {
                    return;
                }

                this.boostOn = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Event for property change notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify property has changed.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
