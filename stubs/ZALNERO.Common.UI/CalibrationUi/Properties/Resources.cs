// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the library's strings (Resources.resx), public so that the
// programs that use the pages can show them too.
using System.Resources;

namespace ZALNERO.Common.UI.CalibrationUi.Properties
{
    public static class Resources
    {
        static readonly ResourceManager ResourceManager =
            new ResourceManager("ZALNERO.Common.UI.CalibrationUi.Properties.Resources", typeof(Resources).Assembly);

        public static string SaveChanges => ResourceManager.GetString("SaveChanges");
        public static string SaveChangesHeader => ResourceManager.GetString("SaveChangesHeader");
        public static string ValuesWrittenSuccessfully => ResourceManager.GetString("ValuesWrittenSuccessfully");
        public static string ValuesReadSuccessfully => ResourceManager.GetString("ValuesReadSuccessfully");
        public static string OperationSucceeded => ResourceManager.GetString("OperationSucceeded");
        public static string InvalidFileFormat => ResourceManager.GetString("InvalidFileFormat");
        public static string InvalidFileFormatHeader => ResourceManager.GetString("InvalidFileFormatHeader");
    }
}
