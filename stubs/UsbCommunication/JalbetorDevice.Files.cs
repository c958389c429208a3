// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the file system of the products that have one
// (AD528). So far the unit holds only the root directory with the files named in the data file ("Files=", by
// name); file contents, directories and transfers are still to come.
using System.Linq;
using System.Text;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ChangeDirName = 1042, DirOrFileExist = 1048;
        private const ushort NoError = 0, NotFound = 5;

        private string[] files;

        [Load]
        private void LoadFiles() => files = Value("Files", "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

        /// <summary>Changes to a directory (a 13-byte name); only the root ("\") is there.</summary>
        [Command(ChangeDirName, AD528)]
        private void OnChangeDirName(ref Parameters parameters, byte[] data)
        {
            var name = FileName(parameters);
            parameters.Clear();
            parameters.Write(name == "\\" ? NoError : NotFound);
        }

        [Command(DirOrFileExist, AD528)]
        private void OnDirOrFileExist(ref Parameters parameters, byte[] data)
        {
            var name = FileName(parameters);
            parameters.Clear();
            parameters.Write(files.Contains(name) ? (byte)1 : (byte)0);
        }

        private static string FileName(Parameters parameters) => Encoding.ASCII.GetString(parameters.Parameters8.Take(13).ToArray()).TrimEnd('\0');
    }
}
