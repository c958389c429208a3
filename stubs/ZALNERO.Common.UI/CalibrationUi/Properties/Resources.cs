// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the library's strings (Resources.resx), public so that the
// programs that use the pages can show them too.
using System.Globalization;
using System.Resources;

namespace ZALNERO.Common.UI.CalibrationUi.Properties
{
    public static class Resources
    {
        static ResourceManager resourceManager;

        public static ResourceManager ResourceManager => resourceManager ?? (resourceManager =
            new ResourceManager("ZALNERO.Common.UI.CalibrationUi.Properties.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string SaveChanges => ResourceManager.GetString("SaveChanges", Culture);
        public static string SaveChangesHeader => ResourceManager.GetString("SaveChangesHeader", Culture);
        public static string ValuesWrittenSuccessfully => ResourceManager.GetString("ValuesWrittenSuccessfully", Culture);
        public static string ValuesReadSuccessfully => ResourceManager.GetString("ValuesReadSuccessfully", Culture);
        public static string OperationSucceeded => ResourceManager.GetString("OperationSucceeded", Culture);
        public static string InvalidFileFormat => ResourceManager.GetString("InvalidFileFormat", Culture);
        public static string InvalidFileFormatHeader => ResourceManager.GetString("InvalidFileFormatHeader", Culture);
    }
}
