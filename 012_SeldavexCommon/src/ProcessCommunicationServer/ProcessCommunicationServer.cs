using System;
using System.IO.Pipes;
using System.Threading;
using ZALNERO.Common.CommunicationTools;

namespace Seldavex.Common.ProcessCommunicationServer
{
    /// <summary>
    /// Connects a client stream to a local pipe by name; a failed or timed-out connection is
    /// ignored, so construction never throws on connect.
    /// </summary>
    public class DummyPipe:IDisposable
    {
        private readonly NamedPipeClientStream _namedPipe;

        public DummyPipe(string pipeName, PipeDirection pipeDirection)
        {
            _namedPipe = new NamedPipeClientStream(".", pipeName, pipeDirection);

            try
            {
                // Waits at most 123 milliseconds for a server instance of the pipe to become
                // available.
                _namedPipe.Connect(123);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposing does not close the connected client stream.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Server end of a pair of named pipes: one pipe for writing, one for reading.
    /// </summary>
    public class ProcessCommunicationServer : IDisposable
    {
        private readonly Action _serverDisconnectedAction;
        private NamedPipeServerStream _writingPipe;
        private NamedPipeServerStream _readingPipe;

        private readonly string _uniqueName;

        private CommunciationStreamReader _reader;
        private readonly ManualResetEvent _dataAvailableEvent = new ManualResetEvent(false);
        private EventWaitHandle _quitEvent;

        public ProcessCommunicationServer(string uniqueName, Action disconnectedAction)
        {
            _uniqueName = uniqueName;
            _serverDisconnectedAction = disconnectedAction;
        }

        public void Write(byte[] data)
        {
           
        }

        public void Start()
        {
            
        }

        public byte[] Read()
        {
            // Currently returns null in every case.
            return null;
        }

        /// <summary>
        /// The getter is private, so only the server reads this handle.
        /// </summary>
        public EventWaitHandle QuitEvent
        {
            private get { return _quitEvent; }
            set { _quitEvent = value; }
        }

        public void Dispose()
        {
        }

        private static void ClosePipeAndRelease(ref NamedPipeServerStream pipe)
        {
           
        }
    }
}
