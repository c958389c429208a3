/*
 * Drives each calibration interface of the connected hardware and checks what reaches the
 * simulated unit. Unit gives the unit object whose fields are asserted, and Connect gives the
 * IGeneralHardware used through GetInterface and CreateMeasurement. Measurements set the unit's
 * live state after Start and clear it on Stop. Stored calibration changes only on Apply, Save or
 * Import, and is decoded again per plug with TransducerInfo.Create. Readings that events deliver
 * from background work are gathered in concurrent queues and polled with WaitUntil, so the asserts
 * never race the reader.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Seldavex.Jalbetor.JalbetorHardware;
using Seldavex.Jalbetor.JalbetorHardware.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using Xunit;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using ZALNERO.Common.GeneralHardware.SoundRoom;
using ZALNERO.Common.UsbCommunication;
using OutputTransducer = ZALNERO.Common.GeneralHardware.Audiometer.OutputTransducer;

namespace JalbetorHardware.Tests
{
    // The calibration jobs of the Jalbetor device library (011) through JalbetorHardwareFactory on the simulated units
    // (SimulatedDevices/JalbetorDevice.txt: the AD528 holds TDH39 phones calibrated 2.5 dB left and 3 dB right at
    // 1 kHz, and the free field line). What a unit holds is read with the library's own TransducerInfo.
    public class CalibrationTests : UnitTests
    {
        /// <summary>The calibration of the pure tone at 1 kHz on an output, its values calculated.</summary>
        private static IAudiometerCalibration ToneAt1kHz(IGeneralHardware hardware, OutputTransducer output)
        {
            // UpdateConfiguration comes last, after output, signal, frequency and filter are set;
            // the callers read CalibrationValue straight after it.
            var calibration = hardware.CreateMeasurement<IAudiometerCalibration>();
            calibration.Output = output;
            calibration.Signal = SignalType.PureTone;
            calibration.Frequency = 1000;
            calibration.Filter = FilterType.Linearized;
            calibration.UpdateConfiguration();
            return calibration;
        }

        /// <summary>
        /// Plug 0 holds the phones and plug 4 the free field, as the tests below read them.
        /// </summary>
        private static TransducerInfo Held(JalbetorDevice unit, short plug) => TransducerInfo.Create(unit.Calibration[plug]);

        [Fact]
        public void CalibrationManager_DecodesEachPlugOnConnect_AndSaveKeepsAChangedValueWithTheDates()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var setup = hardware.GetInterface<ICalibrationSetup>();
            // The setup is decoded from the unit's plugs when connecting. A plug with no
            // transducer reads as Undefined, not as a failure.
            Assert.Equal(TransducerType.TDH39, setup.GetTransducerSetup(OutputTransducer.PhoneLeft).TransducerType);
            Assert.Equal("TDH39-R-1002", setup.GetTransducerSetup(OutputTransducer.PhoneRight).Serial);
            Assert.Equal(TransducerType.FreeFieldLine, setup.GetTransducerSetup(OutputTransducer.FreeFieldExternal).TransducerType);
            Assert.Equal(TransducerType.Undefined, setup.GetTransducerSetup(OutputTransducer.Bone).TransducerType);
            var information = hardware.GetInterface<ICalibrationInformation>();
            Assert.Equal(new DateTime(2023, 3, 1), information.LastCalibrationDate);

            var calibration = ToneAt1kHz(hardware, OutputTransducer.PhoneRight);
            Assert.Equal(3, calibration.CalibrationValue, 3);
            // The value is changed between Start and Stop, and it is the manager's Save that
            // stores it.
            calibration.Start();
            calibration.CalibrationValue = 4;
            calibration.Stop();
            information.NextCalibrationDate = new DateTime(2026, 6, 30);
            hardware.GetInterface<ICalibrationManager>().Save();
            // After a save the unit restarts when the PC lets it go, to take up its new calibration.
            hardware.Disconnect();
            Assert.Equal(1, unit.Starts);

            hardware = Connect(JalbetorDevice.AD528);
            // Reload reads the saved plugs back, so the new right value of 4 shows while the
            // untouched left keeps 2.5.
            hardware.GetInterface<ICalibrationManager>().Reload();
            Assert.Equal(4, ToneAt1kHz(hardware, OutputTransducer.PhoneRight).CalibrationValue, 3);
            Assert.Equal(2.5, ToneAt1kHz(hardware, OutputTransducer.PhoneLeft).CalibrationValue, 3);
            information = hardware.GetInterface<ICalibrationInformation>();
            // Save stamps the last calibration date with today and keeps the next date set before
            // it.
            Assert.Equal(DateTime.Today, information.LastCalibrationDate);
            Assert.Equal(new DateTime(2026, 6, 30), information.NextCalibrationDate);
        }

        [Fact]
        public void ExportAndImport_OneDataElementPerPlug_RestoreTheUnitsCalibration()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var manager = hardware.GetInterface<ICalibrationManager>();
            var phones = unit.Calibration[0];
            // Export writes one Data element per plug. Its text is the plug's raw bytes in hex,
            // with the hyphens of BitConverter.ToString removed.
            var document = manager.Export(ImportExportOption.All);
            Assert.Equal("JalbetorCalibration", document.DocumentElement.Name);
            var data = document.DocumentElement.SelectNodes("Data").Cast<XmlElement>().ToList();
            Assert.Equal(new[] { "Phone", "InsertPhone", "Bone", "InsertMasking" }, data.Select(d => d.GetAttribute("Output")));
            Assert.Equal(BitConverter.ToString(phones).Replace("-", ""), data[0].InnerText);

            var setup = hardware.GetInterface<ICalibrationSetup>();
            setup.GetTransducerSetup(OutputTransducer.PhoneLeft).Serial = "changed";
            // Apply rewrites plug 0 at once, so its bytes differ from the exported copy.
            setup.Apply();
            Assert.NotEqual(phones, unit.Calibration[0]);

            // Import writes the exported bytes back, and the setup already held reads the old
            // serial again without reconnecting.
            manager.Import(document.DocumentElement, ImportExportOption.All);
            Assert.Equal(phones, unit.Calibration[0]);
            Assert.Equal("TDH39-L-1001", setup.GetTransducerSetup(OutputTransducer.PhoneLeft).Serial);
        }

        [Fact]
        public void AudiometerStandard_IsTheUnits_AndAnotherIsSentWithTheTransducerSetup()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var standard = Connect(JalbetorDevice.AD528).GetInterface<IAudiometerStandard>();
            Assert.Equal("ANSI", standard.CurrentToneStandard);
            Assert.Equal("IEC", standard.CurrentSpeechStandard);
            Assert.Empty(unit.Filters);

            // Changing the tone standard sends Standard as three zero bytes, and it rewrites the
            // phones' setup with every signal of the new standard and with 208 bytes of filter
            // data.
            standard.CurrentToneStandard = "IEC";
            Assert.Equal(new byte[] { 0, 0, 0 }, unit.Standard);
            // The setup now holds every signal of the standard (the unit held the pure tone only).
            Assert.Equal(7, Held(unit, 0).HlToSplLevels.GetLevel(SignalType.Warble, 1000, FilterType.Linearized));
            Assert.Equal(208, unit.Filters[0].Length);

            // An unknown speech standard name throws ArgumentException and leaves Standard
            // unchanged.
            Assert.Throws<ArgumentException>(() => standard.CurrentSpeechStandard = "Mars");
            Assert.Equal(new byte[] { 0, 0, 0 }, unit.Standard);
        }

        [Fact]
        public void CalibrationSetup_SendsTheChosenTypeAndSerials_WithTheStandardsLevelsAndTheFilters()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var setup = Connect(JalbetorDevice.AD528).GetInterface<ICalibrationSetup>();
            // HDA300 needs firmware 1.10; the unit has 1.05.
            Assert.Equal(new[] { TransducerType.None, TransducerType.TDH39, TransducerType.DD45, TransducerType.HDA280, TransducerType.DD450 },
                setup.GetSupportedTransducerTypes(OutputTransducer.PhoneRight).ToArray());
            Assert.Equal(new[] { TransducerType.None, TransducerType.B71, TransducerType.B81 }, setup.GetSupportedTransducerTypes(OutputTransducer.Bone).ToArray());

            setup.GetTransducerSetup(OutputTransducer.PhoneLeft).TransducerType = TransducerType.DD45;
            setup.GetTransducerSetup(OutputTransducer.PhoneRight).TransducerType = TransducerType.DD45;
            setup.GetTransducerSetup(OutputTransducer.PhoneLeft).Serial = "DD45-L-77";
            setup.GetTransducerSetup(OutputTransducer.PhoneRight).Serial = "DD45-R-78";
            // Apply encodes both phones into plug 0 as one hardware type with two serials, filled
            // with the chosen standard's levels for DD45.
            setup.Apply();

            var phones = Held(unit, 0);
            Assert.Equal(HardwareTransducerType.DD45, phones.HardwareTransducerType);
            Assert.Equal(new[] { "DD45-L-77", "DD45-R-78" }, new[] { phones.SerialNumberLeft, phones.SerialNumberRight });
            Assert.Equal(6, phones.HlToSplLevels.GetLevel(SignalType.PureTone, 1000, FilterType.Linearized));
            // The HL-to-SPL level is chosen per frequency, so 1 kHz and 250 Hz differ for the same
            // transducer.
            Assert.Equal(27, phones.HlToSplLevels.GetLevel(SignalType.PureTone, 250, FilterType.Linearized));
            // The maximum is kept 20 dB below the standard's 120 dB HL.
            Assert.Equal(100, phones.MaxLevels.GetLevel(SignalType.PureTone, 1000, FilterType.Linearized));
            Assert.Equal(208, unit.Filters[0].Length);
            // The filter data starts with the float 1.0.
            Assert.Equal(1f, BitConverter.ToSingle(unit.Filters[0], 0));
        }

        [Fact]
        public void AudiometerCalibration_ThePCSetsWhatTheUnitPlays_AndTheSavedValueIsInItsData()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var calibration = ToneAt1kHz(hardware, OutputTransducer.PhoneLeft);
            // Start sends TransducerCalibration, and Stop sets it back to null.
            calibration.Start();
            // TDH39 on the left output, the tone through the linear filter, 1 kHz, 40 dB below the maximum, 2.5 dB.
            Assert.Equal(new short[] { 1, 0, 17, 4, 400, 25, 0 }, unit.TransducerCalibration);
            Assert.Equal(new short[] { 3, 0, 60 }, unit.Monitor[2]);
            // 77 dB SPL under the unit's SPL calibration: 70 dB HL and the TDH39's 7 dB at 1 kHz.
            calibration.CalibrationLevel = 77;
            calibration.UpdateConfiguration();
            calibration.CalibrationValue = 4.5;
            // The level field goes from 400 to 300 because 77 dB SPL is 70 dB HL, which is 30 dB
            // below the 100 dB maximum, in tenths. The value field becomes 45, which is 4.5 in
            // tenths. The last field, 1115, is the 111.5 that the save stores.
            Assert.Equal(new short[] { 1, 0, 17, 4, 300, 45, 1115 }, unit.TransducerCalibration);
            calibration.Stop();
            Assert.Null(unit.TransducerCalibration);

            hardware.GetInterface<ICalibrationManager>().Save();
            // After the save the stored plug carries that 111.5 as the theoretical maximum for the
            // left phone at 1 kHz.
            Assert.Equal(111.5, Held(unit, 0).TheoreticalMaxLevels.GetLevel(OutputTransducer.PhoneLeft, SignalType.PureTone, 1000, FilterType.Linearized));
        }

        [Fact]
        public void AudiometerCalibration_ALevelReadAndSetAgain_StaysTheSame_AndIsLimitedToTheMaximum()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var calibration = ToneAt1kHz(Connect(JalbetorDevice.AD528), OutputTransducer.PhoneLeft);
            calibration.Start();
            // In dB SPL: the default 60 dB HL and the TDH39's 7 dB at 1 kHz.
            Assert.Equal(67, calibration.CalibrationLevel);
            // Writing back the level just read must not shift it; the unit still gets 400, which
            // is 40 dB below the maximum.
            calibration.CalibrationLevel = calibration.CalibrationLevel;
            calibration.UpdateConfiguration();
            Assert.Equal(67, calibration.CalibrationLevel);
            Assert.Equal(400, unit.TransducerCalibration[4]);
            // Above the maximum (100 dB HL) the unit plays the maximum, and the level says so.
            calibration.CalibrationLevel = 130;
            calibration.UpdateConfiguration();
            // 130 dB SPL is clamped to the 100 dB HL maximum. That reads back as 107 dB SPL, and
            // it sends 0 as the distance below the maximum.
            Assert.Equal(107, calibration.CalibrationLevel);
            Assert.Equal(0, unit.TransducerCalibration[4]);
            calibration.Stop();
        }

        [Fact]
        public void OutputCalibration_SetsTheDacsPerChannel_AndStoresTheirLevelsOnLeaving()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var output = Connect(JalbetorDevice.AD528).CreateMeasurement<IOutputCalibration>();
            output.Start();
            // Gain is derived as (offset − the stored −60 dB DAC value) / 1575. On channel 0,
            // (2000 − 425) / 1575 gives 1, and on channel 1 the stored 440 gives (2010 − 440) /
            // 1575.
            Assert.Equal(2000, output.Offset);
            Assert.Equal(1f, output.Gain, 3);
            output.Channel = 1;
            Assert.Equal(2010, output.Offset);
            Assert.Equal((2010 - 440) / 1575f, output.Gain, 3);

            output.Channel = 0;
            output.Offset = 2020;
            // Dac holds one entry per channel, and only the channel being set is non-zero.
            Assert.Equal(new short[] { 2020, 0 }, unit.Dac);
            output.Level = -60;
            // A level of −60 with gain 1 drives the DAC to 2020 − 1575 = 445.
            Assert.Equal(new short[] { 445, 0 }, unit.Dac);
            output.Channel = 1;
            output.Gain = 1.2f;
            // On channel 1 a gain of 1.2 gives 2010 − 1.2 × 1575 = 120.
            Assert.Equal(new short[] { 0, 120 }, unit.Dac);
            output.Stop();
            Assert.Null(unit.Dac);
            // Stop clears Dac and stores offset then −60 value for each channel, keeping what each
            // channel last held.
            Assert.Equal(new short[] { 2020, 445, 2010, 120 }, unit.DacLevels);
        }

        [Fact]
        public void AttenuatorTest_DrivesOutputInputAndMonitor_AndTheUnitsMetersReachTheInput()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var test = Connect(JalbetorDevice.AD528).CreateMeasurement<IAttenuatorTest>();
            Assert.Equal(new[]
            {
                DirectOutputTransducer.Off, DirectOutputTransducer.Left, DirectOutputTransducer.Right, DirectOutputTransducer.Bone,
                DirectOutputTransducer.LeftInsert, DirectOutputTransducer.RightInsert, DirectOutputTransducer.FreeField,
                DirectOutputTransducer.FreeField1, DirectOutputTransducer.FreeField2
            }, test.SupportedOutputs);
            var sounds = new List<bool>();
            // SoundChange reports true when the tone starts and false when the test stops.
            test.Outputs[0].SoundChange += sounds.Add;
            var meter = new ConcurrentQueue<float>();
            test.Inputs.Single().VuMeterData += meter.Enqueue;
            test.Start();

            var output = test.Outputs[0];
            output.Output = DirectOutputTransducer.Right;
            output.Signal = TestSignal.PT;
            output.Frequency = 2000;
            // AttenuatorLevel 70 is sent as level 500, which is 50 dB in tenths.
            output.AttenuatorLevel = 70;
            output.ToneSwitch = true;
            var channel = unit.Channels[0];
            // Pure tone, 2 kHz, right, tone on, 50 dB (70 less the 20 below the extended range), calibration step 5.
            Assert.Equal(new[] { 1, 6, 1, 1, 500, 5, 0x10 },
                new int[] { channel.Signal, channel.FrequencyIndex, channel.Output, channel.Tone, channel.Level, channel.CalibrationStep, channel.Range });
            Assert.Equal(new[] { true }, sounds);

            test.Inputs[0].Damping = 10;
            test.MonitorLevel = 100;
            test.TalkBackLevel = 50;
            // Damping 10 gives input gain 75; monitor and talkback levels go to their own unit
            // entries.
            Assert.Equal(75, unit.InputGains[1]);
            Assert.Equal(new short[] { 3, 1, 6 }, unit.Monitor[1]);
            Assert.Equal(new short[] { 1, 33 }, unit.Talkback[1]);
            unit.TalkbackMicrophone = 60;
            // With damping 10, a microphone level of 60 reaches the meter as 50. WaitUntil polls
            // because meter data arrives from background reads.
            WaitUntil(() => meter.Contains(50f));

            test.Stop();
            Assert.Equal(new[] { true, false }, sounds);
            Assert.Equal(0, unit.MeterMode);
            // The stopped input is closed: no gain.
            Assert.Equal(0, unit.InputGains[1]);
        }

        [Fact]
        public void CustomMaximum_PlaysTheFreeField_AndAppliesTheMaximumToTheStandardAndTheSetup()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var maximum = hardware.CreateMeasurement<ICustomMaximum>();
            maximum.Start();
            maximum.Output = OutputTransducer.FreeFieldInternal;
            maximum.Frequency = 1000;
            // The level is a negative offset and is sent as 300, in tenths; positive values are
            // refused (see the end of this test).
            maximum.Level = -30;
            var channel = unit.Channels[0];
            // Warble tone, 1 kHz, free field 1, 30 dB down.
            Assert.Equal(new[] { 2, 4, 4, 300, 32 }, new int[] { channel.Signal, channel.FrequencyIndex, channel.Output, channel.Level, channel.Range });

            maximum.Maximum = 80;
            maximum.Active = true;
            // Apply puts the maximum into the standard's free-field warble levels. The stored plug
            // gets 20 dB below it: 80 becomes 60 at 1 kHz, and the untouched 2 kHz value of 90
            // becomes 70.
            maximum.Apply();
            var standard = hardware.GetInterface<IAudiometerStandard>();
            Assert.Equal(new[] { 80.0, 90.0 }, standard.GetMaxLevels(SignalType.Warble, TransducerType.FreeFieldLine, new[] { 1000, 2000 },
                FilterType.Peaked, LevelMode.Manual, FreeFieldMode.Off, 0).Select(level => level.Level));
            var freeField = Held(unit, 4);
            Assert.Equal(60, freeField.MaxLevels.GetLevel(SignalType.Warble, 1000, FilterType.Peaked));
            Assert.Equal(70, freeField.MaxLevels.GetLevel(SignalType.Warble, 2000, FilterType.Peaked));

            maximum.Stop();
            // Stop sets the channel's output to 0xFF and its level to 1200.
            Assert.Equal(new[] { 0xFF, 1200 }, new int[] { channel.Output, channel.Level });
            // Only free-field outputs are accepted, and a level of 5 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => maximum.Output = OutputTransducer.PhoneLeft);
            Assert.Throws<ArgumentOutOfRangeException>(() => maximum.Level = 5);
        }

        [Fact]
        public void CustomMaximum_IsKeptFromOneConnectionToTheNext_AndALaterSaveKeepsTheStoredMaxima()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var maximum = hardware.CreateMeasurement<ICustomMaximum>();
            maximum.Output = OutputTransducer.FreeFieldInternal;
            maximum.Frequency = 500;
            maximum.Maximum = 72;
            maximum.Active = true;
            maximum.Apply();
            // Save writes the custom maximum into the unit, so a new connection reads it back.
            hardware.GetInterface<ICalibrationManager>().Save();
            hardware.Disconnect();

            hardware = Connect(JalbetorDevice.AD528);
            maximum = hardware.CreateMeasurement<ICustomMaximum>();
            maximum.Output = OutputTransducer.FreeFieldInternal;
            maximum.Frequency = 500;
            Assert.Equal(72, maximum.Maximum);
            Assert.True(maximum.Active);
            Assert.Equal(FreeFieldConfiguration.Angle0, hardware.GetInterface<ICalibrationSetup>().FreeFieldSetup.FreeFieldConfiguration);

            var setup = hardware.GetInterface<ICalibrationSetup>();
            setup.GetTransducerSetup(OutputTransducer.PhoneLeft).Serial = "TDH39-L-2001";
            setup.Apply();
            // A later setup change and save rebuild plug 4 but keep its stored maxima: 52 (72 less
            // 20) at 500 Hz and 70 at 1 kHz.
            hardware.GetInterface<ICalibrationManager>().Save();
            Assert.Equal("TDH39-L-2001", Held(unit, 0).SerialNumberLeft);
            Assert.Equal(52, Held(unit, 4).MaxLevels.GetLevel(SignalType.Warble, 500, FilterType.Peaked));
            Assert.Equal(70, Held(unit, 4).MaxLevels.GetLevel(SignalType.Warble, 1000, FilterType.Peaked));
        }

        [Fact]
        public void CalibrationLock_LocksRefusesAWrongPasswordAsksForActivationAndUnlocks()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var calibrationLock = hardware.GetInterface<ICalibrationLock>();
            var seeds = new List<byte[]>();
            calibrationLock.RequestActivate += seeds.Add;
            var password = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
            var company = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");

            // Locking stores the company name in the unit. A wrong password then fails to unlock
            // and the unit stays locked.
            Assert.True(calibrationLock.LockDevice(password, company, "Acme Audio"));
            Assert.True(calibrationLock.IsLocked);
            Assert.Equal("Acme Audio", unit.LockCompany);
            Assert.False(calibrationLock.UnlockDevice(password.Reverse().ToArray(), company));
            Assert.True(calibrationLock.IsLocked);

            var output = hardware.CreateMeasurement<IOutputCalibration>();
            // While locked, Start throws IOException and raises RequestActivate once with a 4-byte
            // seed.
            Assert.Throws<IOException>(() => output.Start());
            Assert.Equal(4, seeds.Single().Length);
            // Activating with the locking password lets the calibration start without unlocking
            // the unit.
            Assert.True(calibrationLock.ActivateCalibration(password, company));
            output.Start();
            output.Stop();

            // Unlocking with the right password clears the company name held by the unit.
            Assert.True(calibrationLock.UnlockDevice(password, company));
            Assert.False(calibrationLock.IsLocked);
            Assert.Null(unit.LockCompany);
        }

        [Fact]
        public void MicrophoneCalibrationAndTest_ReadTheInputsLevels_AndTheUnitKeepsTheInputsCalibration()
        {
            var unit = Unit(JalbetorDevice.RA360);
            var hardware = Connect(JalbetorDevice.RA360);
            var calibration = hardware.CreateMeasurement<IMicrophoneCalibration>();
            calibration.InputTransducer = InputTransducer.ProbeMicrophone;
            // The probe microphone starts with a calibration level of −1.5, so the 94 dB
            // calibrator reads 92.5; setting 0 reads 94. Stop leaves 0 in the unit's input
            // calibration.
            Assert.Equal(-1.5, calibration.CalibrationLevel);
            var measured = new ConcurrentQueue<double>();
            calibration.MeasuredReferenceLevel += measured.Enqueue;
            // A 94 dB calibrator at 1 kHz on the microphone.
            unit.Sound[3] = 94;
            calibration.Start();
            WaitUntil(() => measured.Contains(92.5));
            calibration.CalibrationLevel = 0;
            WaitUntil(() => measured.Contains(94));
            calibration.Stop();
            Assert.Equal(0, unit.InputCalibration[2]);

            var test = hardware.CreateMeasurement<IMicrophoneTest>();
            test.InputTransducer = InputTransducer.ProbeMicrophone;
            test.IsGainOn = true;
            var values = new ConcurrentQueue<double>();
            test.MeasuredValue += values.Enqueue;
            test.Start();
            // With gain on the test reads 12, and with it off it reads −8. Stop turns the unit's
            // meter off.
            WaitUntil(() => values.Contains(12));
            test.IsGainOn = false;
            WaitUntil(() => values.Contains(-8));
            test.Stop();
            Assert.Equal(0, unit.MeterMode);
        }

        [Fact]
        public void AmbientNoiseAndDailyBiologicalReference_ReadTheUnitsRoomAndEarLevels()
        {
            var unit = Unit(JalbetorDevice.RA360);
            var hardware = Connect(JalbetorDevice.RA360);
            var monitor = hardware.GetInterface<IAmbientNoiseMonitor>();
            var noise = new ConcurrentQueue<double[]>();
            monitor.NewAmbientNoiseData += noise.Enqueue;
            monitor.Start();
            WaitUntil(() => noise.Any());
            monitor.Stop();
            // The first ambient-noise reading equals the unit's Sound array.
            Assert.Equal(unit.Sound, noise.First());

            var check = hardware.CreateMeasurement<IDailyBiologicalReference>();
            var levels = new ConcurrentQueue<string>();
            check.NewMeasurement += (ear, frequency, level) => levels.Enqueue(ear + " " + frequency + " " + level);
            check.Start();
            // The reference check runs by itself until Running turns false. It reports the left
            // ear over six frequencies and then the right ear, each at 60.
            WaitUntil(() => !check.Running);
            check.Stop();
            var frequencies = new[] { 250, 500, 1000, 2000, 4000, 8000 };
            Assert.Equal(new[] { Ear.Left, Ear.Right }.SelectMany(ear => frequencies.Select(frequency => ear + " " + frequency + " 60")), levels);
        }

        [Fact]
        public void Import_RefusesADocumentOfOtherHardware_AndTheUnitKeepsItsCalibration()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var manager = Connect(JalbetorDevice.AD528).GetInterface<ICalibrationManager>();
            var phones = unit.Calibration[0];
            var document = manager.Export(ImportExportOption.All);
            var other = new XmlDocument();
            // The root element name is changed and the transducer names swapped. Import throws
            // NotSupportedException and the plug bytes stay as they were.
            other.AppendChild(other.CreateElement("MarsCalibration")).InnerXml = document.DocumentElement.InnerXml.Replace("TDH39", "DD45");
            Assert.Throws<NotSupportedException>(() => manager.Import(other.DocumentElement, ImportExportOption.All));
            Assert.Equal(phones, unit.Calibration[0]);
        }

        [Fact]
        public void OutputCalibration_ADacLevelBeyond16Bits_IsNotSentAndNotStored()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var output = Connect(JalbetorDevice.AD528).CreateMeasurement<IOutputCalibration>();
            output.Start();
            output.Level = -60;
            // At -60 dB a gain of 30 would take the DAC to 2000 - 30 * 1575.
            Assert.Throws<OverflowException>(() => output.Gain = 30);
            Assert.Equal(new short[] { 425, 0 }, unit.Dac);
            // Stop throws OverflowException too, and the stored levels keep their original values.
            Assert.Throws<OverflowException>(() => output.Stop());
            Assert.Equal(new short[] { 2000, 425, 2010, 440 }, unit.DacLevels);
        }

        [Fact]
        public void CalibrationLock_AnActivationEndsWithTheSession()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var password = Enumerable.Range(1, 20).Select(i => (byte)(3 * i)).ToArray();
            var company = new Guid("7c9e6679-7425-40de-944b-e07fc1f90ae7");
            var hardware = Connect(JalbetorDevice.AD528);
            Assert.True(hardware.GetInterface<ICalibrationLock>().LockDevice(password, company, "Acme Audio"));
            Assert.True(hardware.GetInterface<ICalibrationLock>().ActivateCalibration(password, company));
            // The activation is not stored in the unit: after reconnecting, the lock is still
            // there and Start fails until activating again.
            hardware.Disconnect();

            hardware = Connect(JalbetorDevice.AD528);
            Assert.Equal("Acme Audio", unit.LockCompany);
            Assert.Throws<IOException>(() => hardware.CreateMeasurement<IOutputCalibration>().Start());
            Assert.True(hardware.GetInterface<ICalibrationLock>().ActivateCalibration(password, company));
            hardware.CreateMeasurement<IOutputCalibration>().Start();
        }
    }
}
