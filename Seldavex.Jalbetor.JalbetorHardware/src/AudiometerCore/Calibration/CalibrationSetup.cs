/*
 * Builds the calibration setup of one audiometer product and moves it between the user-facing
 * transducer setups and the calibration manager. The product ID and firmware version decide which
 * transducer types each output may take. Apply writes the free-field settings back and builds one
 * transducer info per plug from the audiometer standard and the default calibration data. It then
 * hands those infos to the manager, sends the calibration and sends the phone filter. When the
 * manager raises CalibrationChanged, the per-output types, serials and free-field maximums are
 * read back from the manager. The per-output setups, FreeFieldSetup and the custom standard are
 * the state both directions share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using Seldavex.Jalbetor.JalbetorHardware.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using ZALNERO.Common.AudiometerCore.Calibration;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.ConvertTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.XmlTools;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
  internal class CalibrationSetup : ICalibrationSetup
  {
    private readonly SimpleDictionary<OutputTransducer, ITransducerSetup> transducerSetups;
    private readonly CalibrationManager calibrationManager;
    private readonly IAudiometerStandard standard;
    private readonly DefaultCalibrationReader defaultCalibrationReader;
    private readonly HardwareFeatures hardwareFeatures;
    private readonly ICustomStandard customStandard;
    private readonly VersionInfo versionInfo;
    private readonly Dictionary<Pids, Dictionary<OutputTransducer, TransducerType[]>> transducers;
    private readonly IFilterSetup filterSetup;
    private readonly List<SignalType> supportedSignals;
    private readonly Dictionary<OutputTransducer, TransducerType[]> supportedTransducers;
    private readonly List<Tuple<Pids, TransducerType, Version>> minimalFirmware;

    public CalibrationSetup(CommunicationHelper communicationHelper, CalibrationManager calibrationManager, IAudiometerStandard standard,
      HardwareFeatures hardwareFeatures, ICustomStandard customStandard, VersionInfo versionInfo)
    {
      this.calibrationManager = calibrationManager;
      this.standard = standard;
      this.hardwareFeatures = hardwareFeatures;
      this.customStandard = customStandard;
      this.versionInfo = versionInfo;
      defaultCalibrationReader = new DefaultCalibrationReader();
      filterSetup = new FilterSetup(communicationHelper, hardwareFeatures);
      supportedSignals = hardwareFeatures.GetSupportedSignals().ToList();
      // The transducer types each output group of a product takes: phones (PhoneLeft), inserts
      // (InsertLeft), insert masking (MaskingLeft), bone (Bone) and free field (FreeFieldInternal).
      var none = new TransducerType[0];
      transducers = new Dictionary<Pids, Dictionary<OutputTransducer, TransducerType[]>>
      {
        [Pids.AD528] = Outputs(new[] {TransducerType.TDH39, TransducerType.DD45, TransducerType.HDA280, TransducerType.HDA300, TransducerType.DD450},
          new[] {TransducerType.EAR3A, TransducerType.EAR5A, TransducerType.IP30}, new[] {TransducerType.EAR3A, TransducerType.IP30},
          new[] {TransducerType.B71, TransducerType.B81}, new[] {TransducerType.FreeFieldLine}),
        [Pids.MA33] = Outputs(new[] {TransducerType.TDH39, TransducerType.DD45, TransducerType.HDA280}, none,
          new[] {TransducerType.EAR3A, TransducerType.IP30}, new[] {TransducerType.B71, TransducerType.B81}, none),
        [Pids.Pilot] = Outputs(new[] {TransducerType.TDH39, TransducerType.DD45, TransducerType.DD65, TransducerType.DD65v2}, none, none,
          new[] {TransducerType.B71, TransducerType.B81}, none),
        [Pids.RA360] = Outputs(new[] {TransducerType.TDH39, TransducerType.DD45, TransducerType.DD65, TransducerType.DD65v2}, none, none, none, none)
      };
      // The product ID must be one of the four keys above, or the dictionary indexer throws
      // KeyNotFoundException.
      supportedTransducers = transducers[hardwareFeatures.Pid];
      // The newest transducers need the firmware that brought their filters.
      minimalFirmware = new List<Tuple<Pids, TransducerType, Version>>
      {
        Tuple.Create(Pids.AD528, TransducerType.HDA300, new Version(1, 10)),
        Tuple.Create(Pids.Pilot, TransducerType.DD65v2, new Version(1, 20)),
        Tuple.Create(Pids.RA360, TransducerType.DD65v2, new Version(1, 10))
      };
      // An output that is not supported gets an unsupported setup that is not kept, so Apply sends only the
      // supported outputs.
      transducerSetups = new SimpleDictionary<OutputTransducer, ITransducerSetup>
      {
        DefaultValueCreator = () => new UnsupportedTransducerSetup(),
        AddIfMissing = false
      };
      // Only the two phone outputs are created as linearized; every other supported output keeps
      // the default of false.
      AddIfSupported(OutputTransducer.PhoneLeft, true);
      AddIfSupported(OutputTransducer.PhoneRight, true);
      AddIfSupported(OutputTransducer.InsertLeft);
      AddIfSupported(OutputTransducer.InsertRight);
      AddIfSupported(OutputTransducer.MaskingLeft);
      AddIfSupported(OutputTransducer.Bone);
      AddIfSupported(OutputTransducer.FreeFieldInternal);
      AddIfSupported(OutputTransducer.FreeFieldExternal);
      // FreeFieldSetup wraps the internal free-field transducer setup, so it stays null on
      // products without that output; LoadFreeField and SaveFreeField then do nothing, and
      // SetValues uses an angle of 0.
      if (SupportedOutputs.Contains(OutputTransducer.FreeFieldInternal))
        FreeFieldSetup = new FreeFieldSetup(transducerSetups[OutputTransducer.FreeFieldInternal]);
      // From here on every calibration change in the manager overwrites the types and serials held
      // in transducerSetups.
      calibrationManager.CalibrationChanged += OnCalibrationChanged;
    }

    /// <summary>
    /// Only the first output of each group is keyed; the right phone, the right insert and the
    /// external free field are mapped onto these keys by GetSupportedTransducerTypes.
    /// </summary>
    private static Dictionary<OutputTransducer, TransducerType[]> Outputs(TransducerType[] phones, TransducerType[] inserts,
      TransducerType[] insertMasking, TransducerType[] bone, TransducerType[] freeField)
    {
      return new Dictionary<OutputTransducer, TransducerType[]>
      {
        [OutputTransducer.PhoneLeft] = phones,
        [OutputTransducer.InsertLeft] = inserts,
        [OutputTransducer.MaskingLeft] = insertMasking,
        [OutputTransducer.Bone] = bone,
        [OutputTransducer.FreeFieldInternal] = freeField
      };
    }
    /// <summary>
    /// Outputs the hardware does not report are never added, so lookups for them fall back to the
    /// unsupported setup.
    /// </summary>
    private void AddIfSupported(OutputTransducer outputTransducer, bool linearized = false)
    {
      if (SupportedOutputs.Contains(outputTransducer))
      {
        transducerSetups.Add(
          outputTransducer,
          new
            TransducerSetup {Linearized = linearized});
      }
    }

    /// <summary>
    /// Read from hardwareFeatures on every access, not cached.
    /// </summary>
    public IEnumerable<OutputTransducer> SupportedOutputs => hardwareFeatures.GetSupportedOutputs();

    public IEnumerable<TransducerType> GetSupportedTransducerTypes(OutputTransducer outputTransducer)
    {
      switch (outputTransducer)
      {
        case OutputTransducer.PhoneLeft:
        case OutputTransducer.PhoneRight:
          // Left and right phones share one list, so only the left entry is looked up; the same
          // holds for inserts and free field.
          return GetSupported(OutputTransducer.PhoneLeft);
        case OutputTransducer.InsertLeft:
        case OutputTransducer.InsertRight:
          return GetSupported(OutputTransducer.InsertLeft);
        case OutputTransducer.MaskingLeft:
          return GetSupported(OutputTransducer.MaskingLeft);
        case OutputTransducer.Bone:
          return GetSupported(OutputTransducer.Bone);
        case OutputTransducer.FreeFieldInternal:
        case OutputTransducer.FreeFieldExternal:
          return GetSupported(OutputTransducer.FreeFieldInternal);
        // For None, every type the product knows in any group is listed once, with None first,
        // minus those the firmware is too old for.
        case OutputTransducer.None:
          return FilterSupported(
            supportedTransducers.SelectMany(pair =>
              pair.Value).Distinct().Prepend(TransducerType.None));
        // Any other output value gives an empty list, without even None.
        default:
          return new TransducerType[0];
      }
    }

    public ITransducerSetup GetTransducerSetup(OutputTransducer transducer) => transducerSetups[transducer];

    public IFreeFieldSetup FreeFieldSetup { get; }

    public void Apply()
    {
      // Runs before the infos below are cloned from the manager, so the free-field configuration
      // and custom-max flag are written to the manager's free-field info first.
      SaveFreeField();
      // One entry per plug: each kept output is mapped to its hardware plug, and an info is built
      // from the manager's info, the chosen type and the standard.
      var transducerInfos = new SimpleDictionary<TransducerPlugs, TransducerInfo>(
        transducerSetups.Select(pair=>new {pair, plugs = hardwareFeatures.GetHardwareTransducer(pair.Key)}).Select(
          entry =>
            new KeyValuePair<TransducerPlugs, TransducerInfo>(
              entry.plugs,
              CreateTransducerInfoFromStandard(entry.pair.Value.TransducerType, entry.plugs))));

      // The serial is set through the output, so the info can store it by side;
      // OnCalibrationChanged reads it back the same way, as the left or right serial.
      foreach (var transducerSetup in transducerSetups)
      {
        var outputTransducer = transducerSetup.Key;
        var transducerPlugs = hardwareFeatures.GetHardwareTransducer(outputTransducer);
        transducerInfos[transducerPlugs].SetSerialNumber(outputTransducer, transducerSetup.Value.Serial);
      }
      // The manager receives the infos before SendCalibration, so the calibration it sends is the
      // one just built.
      calibrationManager.SetTransducerInfos(transducerInfos);
      calibrationManager.SendCalibration();
      // The phone filter follows the left phone's type; if phones are unsupported, the default
      // unsupported setup supplies the type.
      filterSetup.SendFilter(transducerSetups[OutputTransducer.PhoneLeft].TransducerType, TransducerPlugs.Phone);
    }

    public void LoadPreCalibration(IEnumerable<OutputTransducer> outputs)
    {
      throw new NotSupportedException();
    }

    private void OnCalibrationChanged()
    {
      // Each supported output gets its type and serial from the info the manager holds for that
      // output's plug.
      foreach (var outputTransducer in SupportedOutputs)
      {
        var info = calibrationManager.GetTransducerInfo(hardwareFeatures.GetHardwareTransducer(outputTransducer));

        transducerSetups[outputTransducer].TransducerType = TransducerTypeConverter.Convert(info.HardwareTransducerType);

        // Any result of IsLeftSide other than true picks the right serial.
        transducerSetups[outputTransducer].Serial = AudiometerStandard.IsLeftSide(outputTransducer)==true?
          info.SerialNumberLeft:info.SerialNumberRight;
      }

      // Runs after the loop, so it reads FreeFieldSetup.TransducerType only after the internal
      // free-field setup has been refreshed.
      LoadFreeField();
    }

    private static readonly int[] frequencies =
      new[] {125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 0};

    private void SetValues(ref TransducerInfo transducerInfo,
      TransducerType transducerType, SignalType signalType, int frequency, FilterType filterType)
    {
      var frequencyIndex = Converter.GetFrequencyIndex(frequency);
      // The angle only matters for free field; with no free-field setup the standard is asked for
      // angle 0.
      var freeFieldAngle = FreeFieldSetup?.GetFreeFieldAngle(OutputTransducer.FreeFieldInternal) ?? 0;
      var calibrationInfo = standard.GetAudiometerStandardValue(signalType, transducerType, frequency, filterType, FreeFieldMode.Direct, freeFieldAngle);
      transducerInfo.HlToSplLevels.SetLevel(signalType, frequencyIndex, calibrationInfo.HlSplConversion, filterType);
      // The maximum is stored 20 dB below the standard's HL maximum; for example, 120 becomes 100.
      // Default calibration levels get the same offset.
      transducerInfo.MaxLevels.SetLevel(signalType, frequencyIndex, calibrationInfo.MaxLevelHL-20.0, filterType);
    }

    internal static DualConverter<TransducerType, HardwareTransducerType> TransducerTypeConverter { get; } = DualConverter<TransducerType, HardwareTransducerType>.AutoCreateFromEnumValues();

    /// <summary>
    /// Starts from a clone of the info the manager holds for this plug; the result reaches the
    /// manager only through SetTransducerInfos in Apply.
    /// </summary>
    private TransducerInfo CreateTransducerInfoFromStandard(TransducerType transducerType, TransducerPlugs plugs)
    {
      var transducerInfo = calibrationManager.GetTransducerInfo(plugs).Clone();
      var typeChanged = transducerInfo.SetTransducerType(transducerType);

      // A type that leaves no hardware type, such as None, clears the info, and the info is
      // returned without standard or default levels.
      if (transducerInfo.HardwareTransducerType==HardwareTransducerType.None)
      {
        transducerInfo.Clear();
        return transducerInfo;
      }

      transducerInfo.ExtendedRange = standard.GetExtendedRangeMode(transducerType)==ExtendedRangeMode.Enabled;

      // Linearized when the filter setup has a linear filter for this type, otherwise Peaked. It
      // serves only as the default when a default calibration node has no @Filter attribute.
      var filterType = filterSetup.HasLinearFilter(transducerType)?FilterType.Linearized:FilterType.Peaked;

      // GetCalibrationKeys tests the manager's stored info for a hardware type, not this clone. If
      // that stored info has none, no standard values are set here.
      foreach (var calibrationKey in GetCalibrationKeys(transducerType, plugs))
      {
        SetValues(ref transducerInfo, transducerType, calibrationKey.Signal, calibrationKey.Frequency, calibrationKey.Filter);
      }

      // Default calibration data is read only when SetTransducerType reports that the type
      // changed.
      if (!typeChanged)
      {
        return transducerInfo;
      }
      var element = defaultCalibrationReader.GetDefaultCalibration(transducerType);

      foreach (var node in element.SelectElements("*/CalibrationData"))
      {
        var signalType = node.ReadValue("@SignalType", SignalType.None);
        if (!supportedSignals.Contains(signalType)||signalType==SignalType.None)
        {
          continue;
        }

        var frequency = node.ReadValue("@Frequency", 0);

        if (!frequencies.Contains(frequency))
        {
          continue;
        }

        var currentFilterType = node.ReadValue("@Filter", filterType);
        // A missing CalibrationLevel reads as 140 and is stored as 120 after the 20 dB offset.
        var calibrationLevelHl = node.ReadValue("CalibrationLevel", 140.0)-20;

        // The same level is written at indices 0 and 1.
        transducerInfo.TheoreticalMaxLevels.SetLevel(0, signalType, frequency, currentFilterType, calibrationLevelHl);
        transducerInfo.TheoreticalMaxLevels.SetLevel(1, signalType, frequency, currentFilterType, calibrationLevelHl);
      }

      return transducerInfo;
    }

    /// <summary>
    /// Lists every signal, frequency and filter combination that carries calibration levels.
    /// LoadFreeField depends on this exact order, because the array it passes to the custom
    /// standard is built key by key.
    /// </summary>
    private IEnumerable<CalibrationKey> GetCalibrationKeys(TransducerType transducerType,
      TransducerPlugs plugs)
    {
      // Yields nothing when the manager holds no hardware type for the plug.
      if (calibrationManager.GetTransducerInfo(plugs).HardwareTransducerType == HardwareTransducerType.None)
      {
        yield break;
      }

      var hasLinearFilter = filterSetup.HasLinearFilter(transducerType);
      var filterType = hasLinearFilter?FilterType.Linearized:FilterType.Peaked;

      // Each frequency index gives a pure tone key and a warble tone key. Without a linear filter
      // the total is twice the frequency count plus three; a linear filter adds four more keys.
      for (var i = 0; i < CalibrationLevels.FrequencyCount; i++)
      {
        var frequency = Converter.GetFrequency(i);
        yield return new CalibrationKey(transducerType, SignalType.PureTone, frequency, filterType);
        yield return new CalibrationKey(transducerType, SignalType.WarbleTone, frequency, filterType);
      }

      yield return new CalibrationKey(transducerType, SignalType.Narrow, 0, filterType);

      // With a linear filter, the crescendo pair is also keyed for both linearized filter types;
      // the Peaked pair below is yielded either way.
      if (hasLinearFilter)
      {
        yield return new CalibrationKey(transducerType, SignalType.Crescendo, 0, FilterType.Linearized);
        yield return new CalibrationKey(transducerType, SignalType.NarrowCrescendo, 0, FilterType.Linearized);

        yield return new CalibrationKey(transducerType, SignalType.Crescendo, 0, FilterType.UnweightedLinearized);
        yield return new CalibrationKey(transducerType, SignalType.NarrowCrescendo, 0, FilterType.UnweightedLinearized);
      }

      yield return new CalibrationKey(transducerType, SignalType.Crescendo, 0, FilterType.Peaked);
      yield return new CalibrationKey(transducerType, SignalType.NarrowCrescendo, 0, FilterType.Peaked);
    }

    /// <summary>
    /// The reverse of SaveFreeField: configuration and custom-max flag come from the manager's
    /// free-field info, plus the SPL maximum for each calibration key.
    /// </summary>
    private void LoadFreeField()
    {
      if (FreeFieldSetup==null)
      {
        return;
      }
      var freeFieldInfo = calibrationManager.GetTransducerInfo(TransducerPlugs.FreeField);
      FreeFieldSetup.FreeFieldConfiguration = freeFieldInfo.FreeFieldConfiguration;
      customStandard.Active = freeFieldInfo.CustomMaxActive;

      var transducerType = FreeFieldSetup.TransducerType;
      // The maximums are computed from FreeFieldSetup.TransducerType, but the None check inside
      // GetCalibrationKeys uses the manager's stored free-field info.
      var maxLevels = GetCalibrationKeys(transducerType, TransducerPlugs.FreeField)
        .Select(key => freeFieldInfo.GetSplMax(key.Signal, key.Frequency, key.Filter)).ToArray();
      customStandard.SetMaximumLevels(transducerType, maxLevels);
    }

    /// <summary>
    /// Only the configuration and the custom-max flag are written back; the maximum levels are not.
    /// </summary>
    private void SaveFreeField()
    {
      if (FreeFieldSetup==null)
      {
        return;
      }
      var freeFieldInfo = calibrationManager.GetTransducerInfo(TransducerPlugs.FreeField);
      freeFieldInfo.FreeFieldConfiguration=FreeFieldSetup.FreeFieldConfiguration;
      freeFieldInfo.CustomMaxActive = customStandard.Active;
    }

    private IEnumerable<TransducerType> GetSupported(OutputTransducer outputTransducer)
    {
      return FilterSupported(supportedTransducers[outputTransducer]).Prepend(TransducerType.None);
    }

    /// <summary>
    /// Removes types whose minimal firmware for this product is higher than the device's. For
    /// example, an AD528 at firmware 1.9 drops HDA300, because 1.10 &gt; 1.9, while firmware 1.10
    /// keeps it. None never appears in the minimal firmware table, so it always passes.
    /// </summary>
    private IEnumerable<TransducerType> FilterSupported(IEnumerable<TransducerType> transducerTypes)
    {
      var firmwareVersion = versionInfo.FirmwareVersion;
      var notSupported = minimalFirmware
        .Where(tuple => tuple.Item1==hardwareFeatures.Pid)
        .Where(tuple => tuple.Item3>firmwareVersion).Select(tuple => tuple.Item2);
      return transducerTypes.Except(notSupported);
    }

  }
}
