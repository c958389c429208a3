/*
 * Connects to a server as a client over two one-way named pipes whose names come from one shared
 * name, and wraps the incoming pipe in a reader. Open must succeed before Write or Read have a
 * pipe or reader to use; Close disposes both pipes.
 */
using System.IO.Pipes;
using System.Threading;
using ZALNERO.Common.CommunicationTools;

namespace Seldavex.Common.ProcessCommunicationLibrary
{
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

        /// <summary>
        /// Connects to the server's pipes: the server's writing pipe is this side's reading pipe.
        /// </summary>
        public bool Open()
        {
            _readingPipe = new NamedPipeClientStream(".", _uniqueName + "_ServerToClient", PipeDirection.In);
            _writingPipe = new NamedPipeClientStream(".", _uniqueName + "_ClientToServer", PipeDirection.Out);
            try
            {
                // Each Connect waits up to ConnectTimeout, so a failed Open can take about ten
                // seconds when neither pipe exists.
                _readingPipe.Connect(ConnectTimeout);
                _writingPipe.Connect(ConnectTimeout);
            }
            catch (System.Exception)
            {
                // Close disposes whichever pipes were created, so a half-finished attempt does not
                // keep the first pipe connected and Open can be tried again.
                Close();
                return false;
            }

            // The reader gets a fresh, unset event and no disconnect callback, unlike the server
            // side.
            _reader = new CommunciationStreamReader(_readingPipe, new ManualResetEvent(false), null);
            IsConnected = true;
            return true;
        }

        public void Close()
        {
            IsConnected = false;
            _writingPipe?.Dispose();
            _readingPipe?.Dispose();
            _writingPipe = null;
            _readingPipe = null;
        }

        public void Write(byte[] data)
        {
            CommunciationStreamReader.WriteMessage(_writingPipe, data);
        }

        /// <summary>
        /// Waits for the next message from the server; null once the connection has ended.
        /// </summary>
        public byte[] Read()
        {
            // Before a successful Open there is no reader, so Read returns null at once instead of
            // blocking.
            return _reader?.Read();
        }

        /// <summary>
        /// Milliseconds, applied to each Connect call separately.
        /// </summary>
        private const int ConnectTimeout = 5000;
    }
}
