/*
 * Builds the driver for one USB audiometer product, chosen by its product id. The constructor
 * first creates a shared CommunicationHelper and HardwareFeatures, then builds each component
 * around them and registers it with an InterfaceProvider; many of these registrations depend on
 * feature flags or on the pid. Callers reach components through GetInterface, connect with
 * Connect, and get measurement and calibration objects from CreateMeasurement, which also looks at
 * the connection state. The audiometer standard is assembled from an XML document plus a
 * pid-specific list of corrections. The custom free-field standard and the calibration setup are
 * shared between that standard, the calibration objects and the custom-maximum measurement.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.AudiometerCore;
using Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary.AudiometerKeyboard;
using Seldavex.Jalbetor.JalbetorHardware.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard;
using Seldavex.Jalbetor.JalbetorHardware.DataExchange;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync;
using Seldavex.Jalbetor.JalbetorHardware.Hardware;
using Seldavex.Jalbetor.JalbetorHardware.License;
using Seldavex.Jalbetor.JalbetorHardware.Properties;
using Seldavex.Jalbetor.JalbetorHardware.RemoteControl;
using Seldavex.Jalbetor.JalbetorHardware.SoundRoom;
using Seldavex.Jalbetor.JalbetorHardware.Test;
using Seldavex.Jalbetor.JalbetorHardware.Tooling;
using ZALNERO.Common.AudiometerCore.Calibration;
using ZALNERO.Common.AudiometerCore.Calibration.StandardCorrection;
using ZALNERO.Common.CommonTools.InterfaceTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.GeneralHardware.Audiometer.RemoteControl;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using ZALNERO.Common.License.Enumerators;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.StandardCommunication.Tools;
using ZALNERO.Common.UsbCommunication;
using ZALNERO.Common.XmlTools;

namespace Seldavex.Jalbetor.JalbetorHardware
{
  /// <summary>
  /// Implements IGeneralHardware mostly by handing queries to the components registered in the
  /// constructor; the HardwareId case in GetInterface is the one lookup that bypasses the provider.
  /// </summary>
  internal class JalbetorHardware : IGeneralHardware
  {
    private readonly IAudiometerStandard audiometerStandard;
    private readonly CalibrationManager calibrationManager;
    private readonly Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration.CalibrationSetup calibrationSetup;
    private readonly MeasurementLogic measurementLogic;
    private readonly CustomFreeFieldStandard customStandard;
    private readonly HardwareFeatures hardwareFeatures;
    /// <summary>
    /// Registry that the constructor fills and GetInterface reads; objects returned by
    /// CreateMeasurement are built per call and are not stored here.
    /// </summary>
    private readonly ZALNERO.Common.CommonTools.InterfaceTools.InterfaceProvider interfaceProvider = new InterfaceProvider();
    private readonly VersionInfo versionInfo;
    /// <summary>
    /// Loaded by a field initializer, so it already exists when the constructor body runs; the
    /// AudiometerStandard and the FreeFieldConfigurationStandard in GetStandardCorrections both
    /// read this one document.
    /// </summary>
    private readonly System.Xml.XmlDocument audiometerStandardDoc = AudiometerStandard.LoadAudiometerStandard();
    private readonly ComponentsFactory componentsFactory;

    public JalbetorHardware(int pid)
      : this(pid, new UsbCommunication(pid, false))
    {
    }

    /// <summary>
    /// Order matters: HardwareFeatures and CommunicationHelper come first because most later
    /// components take one or both, and CalibrationSetup is built only after the manager, standard,
    /// custom standard and version info it consumes.
    /// </summary>
    public JalbetorHardware(int pid, IStandardCommunication communication)
    {
      ProductId = pid;
      // Feature flags derived from the pid; they decide which optional components get registered
      // below and which measurements CreateMeasurement will build.
      hardwareFeatures = new HardwareFeatures(pid, null);
      interfaceProvider.RegisterEnum(HardwareId.GeneralHardware);

      CommunicationHelper = new CommunicationHelper
      {
        Communication = communication,
        EventBit = 0x2000
      };

      componentsFactory = new ComponentsFactory(CommunicationHelper, hardwareFeatures, interfaceProvider);

      // Passes the helper's connection loss on to the subscribers of this object's ConnectionLost
      // event.
      CommunicationHelper.ConnectionLost += () => ConnectionLost.Invoke();

      // The logger is named after the pid's resource string; pids without one pass string.Empty
      // (see GetPidFile).
      ILoggerManager loggerManager = LoggerManager.CreateTraceLogger(GetPidFile(), CommunicationHelper,
        Seldavex.Jalbetor.JalbetorHardware.Communication.Event.VuMeter,
        Seldavex.Jalbetor.JalbetorHardware.Communication.Command.ReadDisplayDump,
        Seldavex.Jalbetor.JalbetorHardware.Communication.Event.PresentationChanged,
        Seldavex.Jalbetor.JalbetorHardware.Communication.Event.UpdateAnalog,
        Seldavex.Jalbetor.JalbetorHardware.Communication.Event.OctaveBandMeasured);
      interfaceProvider.RegisterInterface(loggerManager);

      // One PC-control-mode instance is shared: it is registered here and also handed to
      // JalbetorLicense and LedControl.Create below.
      JalbetorPcControlMode jalbetorPcControlMode = new JalbetorPcControlMode(CommunicationHelper);
      interfaceProvider.RegisterAllInterfaces(jalbetorPcControlMode);

      measurementLogic = new MeasurementLogic(CommunicationHelper);

      // Must be created and loaded before the corrections iterator is enumerated just below,
      // because that iterator yields this field as its last correction.
      customStandard = new CustomFreeFieldStandard(new MaxLevelsChangeObserver()) {UseExactHlLevel = true};
      customStandard.Load(XmlHelper.CreateDocument("CustomFreeFieldStandard").DocumentElement);

      // ToArray enumerates the lazy GetStandardCorrections now, so the list of corrections is
      // fixed for this pid at construction.
      IAudiometerStandard standard = new AudiometerStandard(audiometerStandardDoc, new CalibrationConditions(null))
      {
        StandardCorrections=GetStandardCorrections().ToArray(),
        SupportedSignals=
          hardwareFeatures.GetSupportedSignals()
      };

      // The delegate reads calibrationSetup only when it is invoked, which is why it can be passed
      // here before that field is assigned further down.
      audiometerStandard = new JalbetorAudiometerStandard(CommunicationHelper, standard,
        () => calibrationSetup.Apply(), hardwareFeatures);
      interfaceProvider.RegisterInterface(audiometerStandard);
      // The unique-id programmer comes from the components factory, which was built on the same
      // helper, features and provider.
      calibrationManager =
        new CalibrationManager(CommunicationHelper, hardwareFeatures,
          componentsFactory.Create<IUniqueIdProgrammer>());
      interfaceProvider.RegisterAllInterfaces(calibrationManager);
      interfaceProvider.RegisterInterface(calibrationManager.CalibrationInformation);

      versionInfo = new VersionInfo(CommunicationHelper, hardwareFeatures);
      interfaceProvider.RegisterInterface<IVersionInfo>(versionInfo);

      // Takes the manager, standard, custom standard and version info built above, so it has to
      // come after all of them.
      calibrationSetup = new Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration.CalibrationSetup(
        CommunicationHelper,
        calibrationManager,
        audiometerStandard,
        hardwareFeatures,
        customStandard,
        versionInfo);

      interfaceProvider.RegisterAllInterfaces(calibrationSetup);

      interfaceProvider.RegisterAllInterfaces(new JalbetorLicense(jalbetorPcControlMode, CommunicationHelper));

      // File-system devices share one JalbetorFileOperations and one FileHandler across the
      // patient list, image transfer and protocol list.
      if (hardwareFeatures.SupportsFileSystem)
      {
        JalbetorFileOperations fileOperations = new JalbetorFileOperations(CommunicationHelper);
        DirectoryHandlerService directoryHandlerService = new DirectoryHandlerService(fileOperations);
        IFileHandler fileHandler = new FileHandler(fileOperations, directoryHandlerService);
        interfaceProvider.RegisterInterface(fileHandler);
        interfaceProvider.RegisterAllInterfaces(new JalbetorDeviceSync(CommunicationHelper, CreatePatientList(fileHandler)));
        interfaceProvider.RegisterAllInterfaces(new ImageFilesTransfer { FileStorage = fileHandler });
        interfaceProvider.RegisterAllInterfaces(new ProtocolList(fileHandler));
      }

      // Single-patient devices get a device sync backed by a temporary patient list instead of a
      // file-based one. If both flags were set, two JalbetorDeviceSync instances would be registered.
      if (hardwareFeatures.SupportsSinglePatient)
      {
        interfaceProvider.RegisterAllInterfaces(new JalbetorDeviceSync(CommunicationHelper, new TemporaryPatientList(this, CommunicationHelper)));
      }

      // Registered for every pid; it is only told whether the device has a file system.
      interfaceProvider.RegisterAllInterfaces(new ScreenCapture(CommunicationHelper, hardwareFeatures.SupportsFileSystem));
      interfaceProvider.RegisterAllInterfaces(new RealtimeClock(CommunicationHelper));
      interfaceProvider.RegisterInterface<ILedControl>(LedControl.Create(CommunicationHelper, jalbetorPcControlMode, hardwareFeatures));
      interfaceProvider.RegisterInterface(CreateAudiometerKeyboard());
      interfaceProvider.RegisterAllInterfaces(new LicenseList(new[] { (Types)13063 }));
      interfaceProvider.RegisterAllInterfaces(new BootTester(CommunicationHelper));
      interfaceProvider.RegisterAllInterfaces(new KeyboardHelper(CommunicationHelper));
      interfaceProvider.RegisterAllInterfaces(new LedStateUpdate(CommunicationHelper));
      interfaceProvider.RegisterAllInterfaces(new CalibrationLock(CommunicationHelper));
      // From here on each registration depends on a feature flag or, for PilotResetIndex, on the
      // pid being Pilot; the patient response handler and the storage format are the exceptions
      // and always register.
      if (hardwareFeatures.HasDataBlocks)
      {
        interfaceProvider.RegisterAllInterfaces(new DataBlocks(CommunicationHelper));
      }

      if (hardwareFeatures.Pid == Pids.Pilot)
      {
        interfaceProvider.RegisterClass(new PilotResetIndex(CommunicationHelper));
      }

      interfaceProvider.RegisterInterface<IPatientResponse>(new PatientResponseHandler(CommunicationHelper));
      interfaceProvider.RegisterAllInterfaces(new StorageFormat(CommunicationHelper));
      // IsRA360 gates two registrations: the session list and RA360ReadSettings.
      interfaceProvider.RegisterIfSupported(hardwareFeatures.IsRA360, () => new SessionList(CommunicationHelper));
      interfaceProvider.RegisterIfSupported(hardwareFeatures.HasBacklightControl, () => new BacklightControl(CommunicationHelper));
      interfaceProvider.RegisterIfSupported(hardwareFeatures.HasDeviceSerialNumber, () => new DeviceSerialNumber(CommunicationHelper));
      interfaceProvider.RegisterIfSupported(hardwareFeatures.HasAmbientMicrophone, () => new AmbientNoiseMonitor(CommunicationHelper));
      interfaceProvider.RegisterIfSupported(hardwareFeatures.IsRA360, () => new Auxillary.RA360Settings.RA360ReadSettings(CommunicationHelper));

      // Runs last, after all the components above have been built on the shared helper.
      EventEnabler.Init(CommunicationHelper);
    }

    /// <summary>
    /// Gives AD528, Pilot and RA360 their own resource string for the trace logger; any other pid
    /// gets string.Empty.
    /// </summary>
    private string GetPidFile()
    {
        switch ((Pids)ProductId)
        {
          case Pids.AD528:
            return Resources.USB__PID_0013;
          case Pids.Pilot:
            return Resources.Usb__PID_101B;
          case Pids.RA360:
            return Resources.Usb__PID_C003;
          default:
            return string.Empty;
        }
    }

    /// <summary>
    /// All variants share one KeyboardCommunication; the AD528 keyboard gets only that, Pilot and
    /// RA360 also get the helper, and any other pid returns null.
    /// </summary>
    private IAudiometerKeyboard CreateAudiometerKeyboard()
    {
      var keyboardCommunication = new KeyboardCommunication(CommunicationHelper);
      switch ((Pids)ProductId)
      {
        case Pids.AD528:
          return new CenturionAudiometerKeyboard(keyboardCommunication);
        case Pids.Pilot:
          return new PilotAudiometerKeyboard(CommunicationHelper, keyboardCommunication);
        case Pids.RA360:
          return new RA360AudiometerKeyboard(CommunicationHelper, keyboardCommunication);
        default:
          return null;
      }
    }

    /// <summary>
    /// Called only for file-system devices; the load/save strategy also receives this hardware
    /// instance.
    /// </summary>
    private IPatientList CreatePatientList(IFileHandler fileHandler)
    {
      return new PatientList(new JalbetorPatientLoadSaveStrategy(this, fileHandler, CommunicationHelper));
    }

    public long Serial => CommunicationHelper.Communication.Serial;

    public bool Connected => CommunicationHelper.IsConnected;

    public IList<long> DetectedHardware => CommunicationHelper.Communication.FindDevices();

    /// <summary>
    /// Returns false at the first failure: no communication object, the transport refusing the
    /// serial, or a TimeoutException while loading version info. Example: if versionInfo.Load times
    /// out, the link is disconnected again and false is returned, so NotifyConnected is never
    /// reached. Other exception types from Load are not caught here.
    /// </summary>
    public bool Connect(long serialNumber)
    {
      IStandardCommunication communication = CommunicationHelper.Communication;
      if (communication == null) return false;
      if (!communication.Connect(serialNumber)) return false;
      try
      {
        versionInfo.Load();
      }
      catch (System.TimeoutException)
      {
        communication.Disconnect();
        return false;
      }

      // Reached only after version info has loaded.
      CommunicationHelper.NotifyConnected();

      return true;
    }

    public void Disconnect()
    {
      CommunicationHelper.Disconnect();
    }

    public ConnectionType ConnectionType => ConnectionType.Usb;

    /// <summary>
    /// Null when the helper holds no UsbCommunication, through the null-conditional access.
    /// </summary>
    public string ProductName => CommunicationHelper.GetInternalCommunication<UsbCommunication>()?.ProductInformation.Product;

    /// <summary>
    /// Builds a new object for the requested interface type on each call. ISimpleAutoTest is
    /// checked before the connection test, so it is built even while disconnected if the device
    /// supports it. Every other type needs a connection, and the microphone types also need
    /// HasOscarMicrophones. Unmatched types give default(T), which is null for interfaces.
    /// </summary>
    public T CreateMeasurement<T>()
    {
      var type = typeof(T);
      if (hardwareFeatures.HasSimpleAutoTest && type == typeof(ISimpleAutoTest))
      {
        return (T)(object)new SimpleAutoTest(CommunicationHelper);
      }

      // Example: asking for IOutputCalibration while disconnected returns null here and never
      // reaches its branch.
      if (!CommunicationHelper.IsConnected) return default(T);

      if (type == typeof(IAudiometerCalibration))
      {
        return (T)(object)new AudiometerCalibration(CommunicationHelper,audiometerStandard,calibrationSetup, calibrationManager, hardwareFeatures);
      }

      if (type == typeof(IOutputCalibration))
      {
        return (T)(object)new OutputCalibration(CommunicationHelper, hardwareFeatures);
      }
      
      if (type == typeof(IAttenuatorTest))
      {
        return (T)(object)new AttenuatorTest(CommunicationHelper, hardwareFeatures, componentsFactory);
      }

      // The test screens' audiometer: the unit's patient response while it runs.
      if (type == typeof(IAudiometer) || type == typeof(IAudiometer2))
      {
        // The patient-response handler comes from the provider, so each audiometer measurement
        // wraps the one registered instance.
        return (T)(object)new AudiometerMeasurement(GetInterface<IPatientResponse>());
      }

      if (type == typeof(ICustomMaximum))
      {
        return (T)(object)new CustomMaximum(CommunicationHelper, measurementLogic, audiometerStandard, calibrationSetup, customStandard, calibrationManager, hardwareFeatures);
      }

      // Example: on a device without these microphones, a request for IMicrophoneTest falls
      // through to default(T).
      if (hardwareFeatures.HasOscarMicrophones)
      {
        if (type == typeof(IMicrophoneCalibration))
        {
          return (T)(object)new MicrophoneCalibration(CommunicationHelper);
        }

        if (type == typeof(IMicrophoneTest))
        {
          return (T)(object)new MicrophoneTest(CommunicationHelper);
        }

        if (type == typeof(IDailyBiologicalReference))
        {
          return (T)(object)new DailyBiologicalReference(CommunicationHelper);
        }
      }

      return default(T);
    }

    /// <summary>
    /// Read from the shared MeasurementLogic, the same instance that CustomMaximum receives.
    /// </summary>
    public IMeasurement RunningMeasurement => measurementLogic.ActiveMeasurement;

    public T GetInterface<T>()
    {
      // HardwareId is not in the provider. It is computed here from the product id: 19 yields
      // JalbetorHardware and every other id yields GeneralHardware.
      if(typeof(T)==typeof(HardwareId))
      {
        return (T)(object)(ProductId == (int)Pids.AD528 ? HardwareId.JalbetorHardware : HardwareId.GeneralHardware);
      }
      return interfaceProvider.GetInterface<T>();
    }

    /// <summary>
    /// Exact, case-sensitive comparison: only these two names return true, whatever the pid or
    /// connection state.
    /// </summary>
    public bool GetFeatureSupported(string name)
    {
      if (name == "HighFrequency" || name == "TransducerSetup.SerialNumbers") return true;
      return false;
    }

    /// <summary>
    /// Lazy iterator: pid-specific corrections come first, then four that every pid gets. Example:
    /// Pilot or RA360 yields 3 + 4 = 7, MA33 yields 3 + 4 = 7, AD528 yields 1 + 4 = 5, and an
    /// unlisted pid yields only the 4 common ones.
    /// </summary>
    private System.Collections.Generic.IEnumerable<ZALNERO.Common.AudiometerCore.Calibration.StandardCorrection.IStandardCorrection> GetStandardCorrections()
    {
        switch (hardwareFeatures.Pid)
        {
          case Pids.Pilot:
          case Pids.RA360:
            yield return ReducedMaxStandard.ReducedMaxStandard2VNoBone;
            yield return ReducedMaxStandard.ReducedMaxStandard3VPunyBoneAmp;
            yield return new ReducedMaxStandard(CalibrationKey.CreateTuple(TransducerType.Puretone, SignalType.Tone, 0, FilterType.Off, -10));
            break;
          case Pids.MA33:
            yield return new ReducedMaxStandard(Resources.ReducedMaxMA33);
            yield return new ReduceFrequenciesCorrection(new Dictionary<TransducerType, List<int>>{{TransducerType.Extended,new List<int>{8000}}});
            yield return new NoNoiseOnBoneCorrection();
            break;
          case Pids.AD528:
            yield return new ReducedMaxStandard(CalibrationKey.CreateTuple(TransducerType.Conventional, SignalType.Tone, 0, FilterType.Off, -5),
                                       CalibrationKey.CreateTuple(TransducerType.Conventional, SignalType.Tone, 0, FilterType.Octave1, -5),
                                       CalibrationKey.CreateTuple(TransducerType.Conventional, SignalType.Warble, 0, FilterType.Octave1, -5));
            break;
        }

        yield return new NoHighFrequencies();
        yield return new OnlyStandardFrequencies();
        yield return new FreeFieldConfigurationStandard(audiometerStandardDoc){UseExactHlLevel = true};
        // The same object held in customStandard, so the standard's corrections array and
        // CustomMaximum share one instance.
        yield return customStandard;
      }

    public int ProductId { get; }

    /// <summary>
    /// The transport wrapper passed to most components built in the constructor.
    /// </summary>
    internal CommunicationHelper CommunicationHelper { get; }

    /// <summary>
    /// Starts with an empty handler, so the forwarding lambda in the constructor can call Invoke
    /// even when nothing outside has subscribed.
    /// </summary>
    public event ConnectionLostDelegate ConnectionLost = () => { };
  }
}
