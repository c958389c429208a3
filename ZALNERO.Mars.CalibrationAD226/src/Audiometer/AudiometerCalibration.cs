using System;
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.UI.CalibrationUi.Audiometer;

namespace ZALNERO.Mars.CalibrationAD226.Audiometer
{
    /// <summary>
    /// Audiometer Channel Calibration GUI consisting of: 
    /// 1. Standard Setup
    /// 2. Transducers Setup 
    /// 3. Transducers Calibration
    /// </summary>
    public class AudiometerCalibration : ICalibrationGroup
    {
        /// <summary>
        /// The three screens are created once. Every Controls enumeration therefore yields the same
        /// instances, and their state survives between enumerations.
        /// </summary>
        private readonly StandardSetup standardSetup;
        private readonly TransducerSetup transducerSetup;
        private readonly TransducerCalibration transducerCalibration;

        /// <summary>
        /// Constructor
        /// </summary>
        public AudiometerCalibration()
        {
            standardSetup = new StandardSetup();

            // Serial numbers are turned off for the transducer setup screen.
            transducerSetup = new TransducerSetup {SupportsSerialNumbers = false};

            // Since AD226 doesn't have any output transducers - use empty list
            transducerCalibration = new TransducerCalibration(true, new OutputTransducer[0]);
        }

        /// <summary>
        /// Get the controls of this group.
        /// </summary>
        /// <returns>List of controls</returns>
        public IEnumerable<ICalibrationControl> Controls
        {
            get
            {
                // The yield order sets the screen order: standard setup, transducer setup, then
                // transducer calibration.
                yield return standardSetup;
                yield return transducerSetup;
                yield return transducerCalibration;
            }
        }

        /// <summary>
        /// ToString() override.
        /// Overrides the base definition
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            return "AUD";
        }
    }
}
