using System.IO.Pipes;
using ZALNERO.Common.CommunicationTools;

namespace Seldavex.Common.ProcessCommunicationLibrary
{
    /// <summary>
    /// Client end of the paired pipes, identified by the same unique name as the server.
    /// </summary>
    public class ProcessCommunicationClient
    {
        private readonly string _uniqueName;
        private NamedPipeClientStream _writingPipe;
        private CommunciationStreamReader _reader;
        private NamedPipeClientStream _readingPipe;
        private bool _isConnected;

        public ProcessCommunicationClient(string uniqueName)
        {
            _uniqueName = uniqueName;
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            private set { _isConnected = value; }
        }

        public bool Open()
        {
            // Currently reports success without opening either pipe.
            return true;
        }

        public void Close()
        {
        }

        public void Write(byte[] data)
        {
        }

        public byte[] Read()
        {
            // Currently returns null in every case.
            return null;
        }
    }
}
