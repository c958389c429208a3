namespace Seldavex.Common.CalibrationUiWpf.Test.Models
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    using Seldavex.Common.HardwareTools.Extentions;
    using Seldavex.Common.HardwareTools.Models;

    using ZALNERO.Common.CommonTools.MvvmTools;
    using ZALNERO.Common.GeneralHardware.Audiometer;

    /// <summary>
    /// Test unit for patient response.
    /// </summary>
    public sealed class PatientResponseTestModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Hardware model instance.
        /// </summary>
        private readonly HardwareModel hardwareModel;

        /// <summary>
        /// Created audiometer2 instance.
        /// </summary>
        private IAudiometer2 audiometer2;

        /// <summary>
        /// Store left ear.
        /// </summary>
        private bool leftPatientResponse;

        /// <summary>
        /// Store right ear.
        /// </summary>
        private bool rightPatientResponse;

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientResponseTestModel"/> class.
        /// </summary>
        /// <param name="hardwareModel">
        /// Teh hardware model instance.
        /// </param>
        public PatientResponseTestModel(HardwareModel hardwareModel)
        {
            this.hardwareModel = hardwareModel;
            // OnConnected is tied to the hardware model's IsConnected through this subscription,
            // and it is where the audiometer measurement gets created.
            hardwareModel.Subscribe(() => hardwareModel.IsConnected, true, this.OnConnected, true);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the patient responded in left ear.
        /// </summary>
        public bool LeftPatientResponse
        {
            get
            {
                return this.leftPatientResponse;
            }

            set
            {
                // Returning early means PropertyChanged is raised only on a real change, not when
                // the hardware repeats the same state.
                if (value == this.leftPatientResponse)
                {
                    return;
                }

                this.leftPatientResponse = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the patient responded in right ear.
        /// </summary>
        public bool RightPatientResponse
        {
            get
            {
                return this.rightPatientResponse;
            }

            set
            {
                if (value == this.rightPatientResponse)
                {
                    return;
                }

                this.rightPatientResponse = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Start the models operation.
        /// </summary>
        public void Start()
        {
            // audiometer2 stays null until a connection creates it, so Start and Stop before then
            // do nothing.
            this.audiometer2?.Start();
        }

        /// <summary>
        /// Stop the models operation.
        /// </summary>
        public void Stop()
        {
            this.audiometer2?.Stop();
        }

        /// <summary>
        /// Connection is active.
        /// </summary>
        private void OnConnected()
        {
            // Each connection replaces any earlier instance, so Start and Stop act on the most
            // recent one.
            this.audiometer2 = this.hardwareModel.CreateMeasurement<IAudiometer2>();

            // If no IAudiometer2 is created, no response subscriptions are made. Both ear
            // properties then keep their last values, and Start and Stop stay no-ops.
            if (this.audiometer2 == null)
            {
                return;
            }

            // Hardware state changes go through the setters, so bound views are notified only when
            // a button state actually flips.
            this.audiometer2.LeftPatientResponse.SubscribeToChange(newState => this.LeftPatientResponse = newState);
            this.audiometer2.RightPatientResponse.SubscribeToChange(newState => this.RightPatientResponse = newState);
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
