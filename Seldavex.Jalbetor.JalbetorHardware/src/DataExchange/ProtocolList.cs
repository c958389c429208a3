using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// The test protocols kept in the device's file system.
    /// </summary>
    internal class ProtocolList
    {
        private readonly IFileHandler fileHandler;

        public ProtocolList(IFileHandler fileHandler)
        {
            this.fileHandler = fileHandler;
        }
    }
}
