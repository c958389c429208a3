namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    /// <summary>
    /// Device command codes. Some values are shared by two names, for example 1042, 1548, 1549 and
    /// 1550, so the meaning depends on the context it is used in.
    /// </summary>
    enum Command : ushort
    {
        /// <summary>
        /// Allows switching between input channels and/or gains.
        /// Parameters: InputChannel, Gain, RMS/Peak
        /// </summary>
        SetMeasureInput = 778,

        SetLeds = 1024,

        /// <summary>
        /// Sets the test standard
        /// </summary>
        SetStandard = 1027,

        SetDateTime = 1028,

        SetResetIndex = 1029,

        GetResetIndex = 1030,

        SetLicenseKey = 1031,

        FormatDataFlash = 1032,

        SetSerialNumber = 1035,

        Reset = 1041,

        /// <summary>
        /// Same code as SetBacklight.
        /// </summary>
        ChangeDirName = 1042,

        SetBacklight = 1042,

        MakeDirName = 1043,

        RemoveDirName = 1044,

        DeleteFileName = 1045,

        RenameFileOrDirName = 1046,

        DirOrFileExist = 1048,

        PutCommand = 1283,

        SetPcControlled = 1284,

        /// <summary>
        /// Sets the presentation mode for a specific client or all Clients
        /// </summary>
        SetEvents = 1287,

        /// <summary>
        /// Sets the way the VU meter should behave
        /// </summary>
        SetVuMeter = 1288,

        ReloadClients = 1290,

        UpdateCurrentSession = 1291,

        EnterAttenuatorCalibration = 1536,

        SetAttenuatorDac = 1537,

        ExitStoreAttenutorDacLevels = 1538,

        SetTransducerCalibration = 1544,

        SetTransducerCalibrationLevel = 1545,

        SaveCalibrationData = 1541,

        ExitTransducerCalibration = 1543,

        /// <summary>
        /// Sets parameters used in TestHardware 
        /// </summary>
        TestHardware = 1546,

        TestHardwareFrequency = 1547,

        SetInputGain = 1548,

        /// <summary>
        /// Same code as SetInputGain.
        /// </summary>
        AssignTransducerId = 1548,

        SetMonitor = 1549,

        /// <summary>
        /// Same code as SetMonitor.
        /// </summary>
        SetInputCalibration = 1549,

        SetTalkback = 1550,

        /// <summary>
        /// Same code as SetTalkback.
        /// </summary>
        CalibrateBiological = 1550,

        SetMonitorRA660 = 1581,

        /// <summary>
        /// Gets the FW version.
        /// </summary>
        GetVersion = 2048,

        GetSerialNumberAndLicenseKey = 2049,

        GetStandard = 2051,

        GetDateTime = 2052,

        GetCalibrationDate = 2053,

        IsLicensed = 2055,

        IsFunctionLicensed = 2056,

        GetSerialNumber = 2059,

        GetTransducerIdState = 2060,

        GetInputCalibration = 2061,

        /// <summary>
        /// Clears the client information in RAM
        /// Parameters: ClientID
        /// </summary>
        ClearCurrentClient = 2304,

        /// <summary>
        /// Delete the client in memory and stored on device
        /// Parameters: ClientID
        /// </summary>
        DeleteClient = 2320,

        /// <summary>
        /// Parameter: Examiner ID.
        /// </summary>
        SetCurrentExaminerId = 2384,

        SetCurrentSubjectId = 2400,

        StartAutoTest = 2416,

        PauseAutoTest = 2417,

        StopAutoTest = 2418,

        GetAutoTestState = 2432,

        /// <summary>
        /// Reads GetClientPacket::DpScreenData bytes from the display content to the serial port.
        /// </summary>
        ReadDisplayDump = 0x4006,

        GetCompanyName = 0x400A,

        ReadTransducerData2 = 0x400D,

        Dir = 0x4010,

        ReadFileName = 0x4011,

        ReadLanguagePack = 0x4012,

        ReadClientData = 0x4500,

        GetMultipleClients = 0x4510,

        ReadSetup = 0x4600,

        ReadDailyCheck = 0x4700,

        /// <summary>
        /// Write and lock commands in this range start at 0x8000.
        /// </summary>
        ActivateCalibration = 0x800A,

        UnlockDevice = 0x800B,

        LockDevice = 0x800C,

        /// <summary>
        /// Writes calibration data to EEPROM
        /// Parameters: Data, Index
        /// </summary>
        WriteTransducerCalibrationData = 0x800D,

        /// <summary>
        /// Writes filter definitions to firmware
        /// Parameters: Data, Index
        /// </summary>
        WriteFilterCoef = 0x800E,

        WriteFileName = 0x8011,

        WriteLanguagePack = 0x8012
    }
}
