/*
 * Exposes wideband calibration settings for binding. Activate gets the device interface and
 * altitude setup, builds temperature and altitude lists in the display unit, and snaps the current
 * values to the nearest list entries. The constructor's subscriptions rebuild the lists and send
 * the unit to the altitude setup when Units changes. They also convert edited temperature and
 * altitude back for the device. Units must not change before Activate has set the altitude setup,
 * because the unit subscription writes to it.
 */
namespace Seldavex.Common.CalibrationUiWpf.Impedance.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using ZALNERO.Common.CommonTools.CollectionTools;
    using ZALNERO.Common.CommonTools.MathTools;
    using ZALNERO.Common.GeneralHardware;
    using ZALNERO.Common.GeneralHardware.Impedance.Calibration;
    using HardwareTools.Handlers;
    using ZALNERO.Common.CommonTools.MvvmTools;

    public sealed class WidebandCalibrationModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The graph's Y maximum is this factor times the acceptable error, for example 0.1 gives
        /// 0.15.
        /// </summary>
        private const double YMaxFactor = 1.5;

        private readonly CalibrationController calibrationController = new CalibrationController();
        private readonly UnitConverter unitConverter = new UnitConverter();

        /// <summary>
        /// Indexed by Units, so Units selects a step of 100 or 250 and must be 0 or 1.
        /// </summary>
        private readonly int[] altitudeSteps = { 100, 250 };

        private int[] temperatureList;
        private int temperature;
        private int[] altitudeList;
        private int altitude;
        private IWideBandCalibration2 widebandCalibration2;
        private double yMax;
        private double maxAcceptableError;
        private bool isRunning;
        private int units;
        private IAltitudeSetup altitudeSetup;

        public ObservableCollection<string> Log { get; } = new ObservableCollection<string>();

        public WidebandCalibrationModel()
        {
            this.Subscribe(() => Units, value => UpdateValues(widebandCalibration2));
            this.Subscribe(() => Units, value => { altitudeSetup.AltitudeUnit = (AltitudeUnit)value; });
            // The displayed value is converted back, so the device always receives Celsius and
            // meters. Without a wideband calibration (the defaults) there is no device to receive it.
            this.Subscribe(() => Temperature, _ => { if (widebandCalibration2 != null) widebandCalibration2.Temperature = CelsiusFromCurrentUnit(); });
            this.Subscribe(() => Altitude, _ => { if (widebandCalibration2 != null) widebandCalibration2.Altitude = MetersFromCurrentUnit(); });
        }

        public int[] TemperatureList
        {
            get
            {
                return temperatureList;
            }
            set
            {
                if (Equals(value, temperatureList))
                {
                    return;
                }
                temperatureList = value;
                OnPropertyChanged();
            }
        }

        public int Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                if (value == temperature)
                {
                    return;
                }
                temperature = value;
                OnPropertyChanged();
            }
        }

        public int[] AltitudeList
        {
            get
            {
                return altitudeList;
            }
            set
            {
                if (Equals(value, altitudeList))
                {
                    return;
                }
                altitudeList = value;
                OnPropertyChanged();
            }
        }

        public int Altitude
        {
            get
            {
                return altitude;
            }
            set
            {
                if (value == altitude)
                {
                    return;
                }
                altitude = value;
                OnPropertyChanged();
            }
        }

        public double YMax
        {
            get
            {
                return yMax;
            }
            set
            {
                if (value.Equals(yMax))
                {
                    return;
                }
                yMax = value;
                OnPropertyChanged();
            }
        }

        public double MaxAcceptableError
        {
            get
            {
                return maxAcceptableError;
            }
            set
            {
                if (value.Equals(maxAcceptableError))
                {
                    return;
                }
                maxAcceptableError = value;
                OnPropertyChanged();
            }
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                if (value == isRunning)
                {
                    return;
                }
                isRunning = value;
                OnPropertyChanged();
            }
        }

        public string Email { get; set; }

        public int Units
        {
            get
            {
                return units;
            }
            set
            {
                if (value == units)
                {
                    return;
                }
                units = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The field is set first, so the Temperature and Altitude subscriptions see the new
        /// interface. The snapped values set here are then sent back to the device through those
        /// subscriptions.
        /// </summary>
        private void UpdateValues(IWideBandCalibration2 measurement)
        {
            widebandCalibration2 = measurement;
            if (measurement == null)
            {
                // Without a device, fixed ranges of 15 to 35 degrees Celsius and 0 to 2500 meters
                // are used, converted to the current unit.
                UpdateValues(15, 35, 0, 2500);
                Temperature = TemperatureToCurrentUnit(23);
                Altitude = AltitudeToCurrentUnit(0);
                YMax = 0.15;
                MaxAcceptableError = 0.1;
                return;
            }

            UpdateValues(measurement.MinTemperature, measurement.MaxTemperature, measurement.MinAltitude, measurement.MaxAltitude);
            // The device value is converted and truncated to int, and GetClosest then picks the
            // nearest list entry.
            Temperature = TemperatureList.GetClosest(TemperatureToCurrentUnit((int)measurement.Temperature));
            Altitude = AltitudeList.GetClosest(AltitudeToCurrentUnit((int)measurement.Altitude));
            MaxAcceptableError = measurement.MaxAcceptableError;
            // Reads the field just set above, so YMax always tracks MaxAcceptableError.
            YMax = maxAcceptableError * YMaxFactor;
        }

        /// <summary>
        /// The temperature list uses the default step of the range helper. Altitude uses the unit's
        /// step, and the top is rounded down to a multiple of it: for example, a converted maximum
        /// of 8202 with step 250 gives 32 times 250, which is 8000.
        /// </summary>
        private void UpdateValues(int minTemperature, int maxTemperature, int minAltitude, int maxAltitude)
        {
            TemperatureList = EnumerableTools.RangeMinMax(TemperatureToCurrentUnit(minTemperature), TemperatureToCurrentUnit(maxTemperature)).ToArray();

            var step = altitudeSteps[units];
            var roundedMaxAltitude = AltitudeToCurrentUnit(maxAltitude) / step * step;
            AltitudeList = EnumerableTools.RangeMinMax(AltitudeToCurrentUnit(minAltitude), roundedMaxAltitude, step).ToArray();
        }

        /// <summary>
        /// The values are filled before the altitude setup is fetched. Setting Units afterwards
        /// rebuilds the lists if the device's unit differs from the current one.
        /// </summary>
        public IWideBandCalibration2 Activate(IGeneralHardware hardware)
        {
            UpdateValues(calibrationController.Activate<IWideBandCalibration2>(hardware));
            altitudeSetup = calibrationController.Hardware.GetInterface<IAltitudeSetup>();
            Units = (int)altitudeSetup.AltitudeUnit;
            Email = GetServiceEmail(hardware);
            return widebandCalibration2;
        }

        public void Deactivate()
        {
            calibrationController.Deactivate();
        }

        /// <summary>
        /// The service contact is chosen by the company in the product id; an unknown company
        /// throws.
        /// </summary>
        private static string GetServiceEmail(IGeneralHardware hardware)
        {
            switch (new ProductIdHandler(hardware.ProductId).Company)
            {
                case CompanyId.Evrovex:
                    return @"service@brand-one.example";
                case CompanyId.Dratelio:
                    return @"service@brand-two.example";
                case CompanyId.ValbeLia:
                    return @"service@brand-three.example";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The "to" helpers pass the negated unit index and the "from" helpers pass it unchanged to
        /// the same converter call. Convert.ToInt32 rounds the result to the nearest integer, and
        /// halves go to the even one.
        /// </summary>
        private int AltitudeToCurrentUnit(int altitudeMeters)
        {
            return Convert.ToInt32(unitConverter.ConvertLength(-Units, altitudeMeters));
        }

        private int MetersFromCurrentUnit()
        {
            return Convert.ToInt32(unitConverter.ConvertLength(Units, altitude));
        }

        private int TemperatureToCurrentUnit(int temperatureCelsius)
        {
            return Convert.ToInt32(unitConverter.ConvertTemperature(-Units, temperatureCelsius));
        }

        private int CelsiusFromCurrentUnit()
        {
            return Convert.ToInt32(unitConverter.ConvertTemperature(Units, temperature));
        }
    }
}
