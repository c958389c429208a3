namespace Seldavex.Common.CalibrationUiWpf.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The library's strings (Resources.resx). The enum display names (TypeName_ValueName) are read through
    /// ResourceManager by EnumWrapper.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("Seldavex.Common.CalibrationUiWpf.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string AllBluetoothPairingsRemoved => ResourceManager.GetString("AllBluetoothPairingsRemoved", Culture);

        internal static string AudInstr_FFCalibration => ResourceManager.GetString("AudInstr_FFCalibration", Culture);

        internal static string AudInstr_TransducerCalibration => ResourceManager.GetString("AudInstr_TransducerCalibration", Culture);

        internal static string BlueToothFail => ResourceManager.GetString("BlueToothFail", Culture);

        internal static string BlueToothSuccess => ResourceManager.GetString("BlueToothSuccess", Culture);

        internal static string BlueToothTestResult => ResourceManager.GetString("BlueToothTestResult", Culture);

        internal static string BluetoothModuleProgrammed => ResourceManager.GetString("BluetoothModuleProgrammed", Culture);

        internal static string BluetoothSettings => ResourceManager.GetString("BluetoothSettings", Culture);

        internal static string CalibrationCompleted => ResourceManager.GetString("CalibrationCompleted", Culture);

        internal static string CalibrationFailed => ResourceManager.GetString("CalibrationFailed", Culture);

        internal static string CalibrationStopped => ResourceManager.GetString("CalibrationStopped", Culture);

        internal static string ChannelNumber => ResourceManager.GetString("ChannelNumber", Culture);

        internal static string ChooseImportExportSet => ResourceManager.GetString("ChooseImportExportSet", Culture);

        internal static string ClearParing => ResourceManager.GetString("ClearParing", Culture);

        internal static string CouplerCalibrationWarning => ResourceManager.GetString("CouplerCalibrationWarning", Culture);

        internal static string HitRemInstr_LoopFF => ResourceManager.GetString("HitRemInstr_LoopFF", Culture);

        internal static string HitRemInstr_LoopTestbox => ResourceManager.GetString("HitRemInstr_LoopTestbox", Culture);

        internal static string HitRemInstr_LoopTmfs => ResourceManager.GetString("HitRemInstr_LoopTmfs", Culture);

        internal static string HitRemInstr_Mic => ResourceManager.GetString("HitRemInstr_Mic", Culture);

        internal static string HitRemInstr_MicInsituRef => ResourceManager.GetString("HitRemInstr_MicInsituRef", Culture);

        internal static string HitRemInstr_PreMeasuredInsitu => ResourceManager.GetString("HitRemInstr_PreMeasuredInsitu", Culture);

        internal static string HitRemInstr_PreMeasuredSpl => ResourceManager.GetString("HitRemInstr_PreMeasuredSpl", Culture);

        internal static string HitRemInstr_TubeInsitu => ResourceManager.GetString("HitRemInstr_TubeInsitu", Culture);

        internal static string HitRemInstr_TubeSpl => ResourceManager.GetString("HitRemInstr_TubeSpl", Culture);

        internal static string HitRem_CalibrationCheckLeft => ResourceManager.GetString("HitRem_CalibrationCheckLeft", Culture);

        internal static string HitRem_CalibrationCheckRight => ResourceManager.GetString("HitRem_CalibrationCheckRight", Culture);

        internal static string HitRem_CouplerCalibrationFrequencyDependent => ResourceManager.GetString("HitRem_CouplerCalibrationFrequencyDependent", Culture);

        internal static string HitRem_LoopFF => ResourceManager.GetString("HitRem_LoopFF", Culture);

        internal static string HitRem_LoopTestbox => ResourceManager.GetString("HitRem_LoopTestbox", Culture);

        internal static string HitRem_LoopTmfs => ResourceManager.GetString("HitRem_LoopTmfs", Culture);

        internal static string HitRem_MicAuxCoupler1 => ResourceManager.GetString("HitRem_MicAuxCoupler1", Culture);

        internal static string HitRem_MicAuxCoupler2 => ResourceManager.GetString("HitRem_MicAuxCoupler2", Culture);

        internal static string HitRem_MicBkCoupler => ResourceManager.GetString("HitRem_MicBkCoupler", Culture);

        internal static string HitRem_MicBkReference => ResourceManager.GetString("HitRem_MicBkReference", Culture);

        internal static string HitRem_MicInsituLeftRef => ResourceManager.GetString("HitRem_MicInsituLeftRef", Culture);

        internal static string HitRem_MicInsituRightRef => ResourceManager.GetString("HitRem_MicInsituRightRef", Culture);

        internal static string HitRem_MicTestboxCoupler => ResourceManager.GetString("HitRem_MicTestboxCoupler", Culture);

        internal static string HitRem_MicTestboxCoupler2 => ResourceManager.GetString("HitRem_MicTestboxCoupler2", Culture);

        internal static string HitRem_MicTestboxRef => ResourceManager.GetString("HitRem_MicTestboxRef", Culture);

        internal static string HitRem_PreRecLeft => ResourceManager.GetString("HitRem_PreRecLeft", Culture);

        internal static string HitRem_PreRecRight => ResourceManager.GetString("HitRem_PreRecRight", Culture);

        internal static string HitRem_RoomMonitor => ResourceManager.GetString("HitRem_RoomMonitor", Culture);

        internal static string HitRem_TubeLeft => ResourceManager.GetString("HitRem_TubeLeft", Culture);

        internal static string HitRem_TubeRight => ResourceManager.GetString("HitRem_TubeRight", Culture);

        internal static string InvalidPassword => ResourceManager.GetString("InvalidPassword", Culture);

        internal static string LoadPreCalibrationWarning => ResourceManager.GetString("LoadPreCalibrationWarning", Culture);

        internal static string Output => ResourceManager.GetString("Output", Culture);

        internal static string PausedNextCavity => ResourceManager.GetString("PausedNextCavity", Culture);

        internal static string PlaceProbeInTubeN => ResourceManager.GetString("PlaceProbeInTubeN", Culture);

        internal static string ProbeInserted => ResourceManager.GetString("ProbeInserted", Culture);

        internal static string ProbeRemoved => ResourceManager.GetString("ProbeRemoved", Culture);

        internal static string RemovePrope => ResourceManager.GetString("RemovePrope", Culture);

        internal static string ShowInvalidUsageInsertingRemovingCables => ResourceManager.GetString("ShowInvalidUsageInsertingRemovingCables", Culture);

        internal static string TextFilesFilter => ResourceManager.GetString("TextFilesFilter", Culture);

        internal static string UnknownNotConnected => ResourceManager.GetString("UnknownNotConnected", Culture);

        internal static string ValueAboveNorm => ResourceManager.GetString("ValueAboveNorm", Culture);

        internal static string ValueBelowNorm => ResourceManager.GetString("ValueBelowNorm", Culture);

        internal static string ValueWithInNorm => ResourceManager.GetString("ValueWithInNorm", Culture);

        internal static string Warning => ResourceManager.GetString("Warning", Culture);

        internal static string WarningChangingTransducerTypeMessage => ResourceManager.GetString("WarningChangingTransducerTypeMessage", Culture);

        internal static string WarningGainIsToHigh => ResourceManager.GetString("WarningGainIsToHigh", Culture);

        internal static string WarningGainIsToLow => ResourceManager.GetString("WarningGainIsToLow", Culture);

        internal static string WbtClickNotCalibrated => ResourceManager.GetString("WbtClickNotCalibrated", Culture);
    }
}
