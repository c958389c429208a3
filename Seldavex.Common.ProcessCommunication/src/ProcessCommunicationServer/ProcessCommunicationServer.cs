/*
 * Hosts the server end of a two-pipe link to one client. Start creates both single-instance pipe
 * servers and waits until both are connected or an optional quit event fires. It then wraps the
 * incoming pipe in a reader, handing it the event that Read waits on and a callback that reports
 * disconnection. QuitEvent must be set before Start or Read for either wait to be cut short.
 * DummyPipe briefly connects to a pending pipe so that its outstanding wait ends. Dispose
 * disconnects and releases both pipes.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using ZALNERO.Common.CommunicationTools;

namespace Seldavex.Common.ProcessCommunicationServer
{
    /// <summary>
    /// Connects for at most 123 ms and ignores any failure, for example when the pipe already has a
    /// client or no longer exists.
    /// </summary>
    public class DummyPipe:IDisposable
    {
        private readonly NamedPipeClientStream _namedPipe;

        public DummyPipe(string pipeName, PipeDirection pipeDirection)
        {
            _namedPipe = new NamedPipeClientStream(".", pipeName, pipeDirection);

            try
            {
                _namedPipe.Connect(123);
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            _namedPipe.Dispose();
        }
    }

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
            CommunciationStreamReader.WriteMessage(_writingPipe, data);
        }

        /// <summary>
        /// Waits until the client has connected both pipes, or until the quit event is set.
        /// </summary>
        public void Start()
        {
            // A limit of one instance allows a single server per name, and asynchronous pipes let
            // both connection waits stay pending while this thread blocks in WaitOrQuit.
            _writingPipe = new NamedPipeServerStream(_uniqueName + "_ServerToClient", PipeDirection.Out, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            _readingPipe = new NamedPipeServerStream(_uniqueName + "_ClientToServer", PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            var writingConnected = _writingPipe.BeginWaitForConnection(null, null);
            var readingConnected = _readingPipe.BeginWaitForConnection(null, null);
            // Because of short-circuiting, a quit during the first wait skips the second wait;
            // both cases go to the cleanup branch.
            if (!WaitOrQuit(writingConnected.AsyncWaitHandle) || !WaitOrQuit(readingConnected.AsyncWaitHandle))
            {
                // Completes the pending waits, so that the pipes can be released.
                using (new DummyPipe(_uniqueName + "_ServerToClient", PipeDirection.In))
                using (new DummyPipe(_uniqueName + "_ClientToServer", PipeDirection.Out))
                {
                    // Each wait lasts up to one second for the dummy connection to finish the
                    // pending operation. After returning, _reader stays null, so Read returns
                    // null.
                    writingConnected.AsyncWaitHandle.WaitOne(1000);
                    readingConnected.AsyncWaitHandle.WaitOne(1000);
                }
                return;
            }
            _writingPipe.EndWaitForConnection(writingConnected);
            _readingPipe.EndWaitForConnection(readingConnected);
            _reader = new CommunciationStreamReader(_readingPipe, _dataAvailableEvent, () =>
            {
                // Dispose nulls this field before disposing the pipe, so a stream that ends during
                // Dispose does not report a disconnect.
                if (_readingPipe != null)
                    _serverDisconnectedAction?.Invoke();
            });
        }

        /// <summary>
        /// Waits for the next message from the client; null when the client has gone or the quit event is set.
        /// </summary>
        public byte[] Read()
        {
            // Returns null when Start never connected or the quit event fired first.
            if (_reader == null || !WaitOrQuit(_dataAvailableEvent))
                return null;
            return _reader.Read();
        }

        private bool WaitOrQuit(WaitHandle waitHandle)
        {
            // WaitAny returns the lowest index among signalled handles, so if both are set, index
            // 0 wins and the result is true.
            return WaitHandle.WaitAny(QuitEvent == null ? new[] { waitHandle } : new[] { waitHandle, QuitEvent }) == 0;
        }

        public EventWaitHandle QuitEvent
        {
            // The getter is private, so outside code can only assign the event.
            private get { return _quitEvent; }
            set { _quitEvent = value; }
        }

        public void Dispose()
        {
            ClosePipeAndRelease(ref _writingPipe);
            ClosePipeAndRelease(ref _readingPipe);
        }

        /// <summary>
        /// Clearing the caller's field first makes a repeated Dispose a no-op and lets the reader
        /// callback see null.
        /// </summary>
        private static void ClosePipeAndRelease(ref NamedPipeServerStream pipe)
        {
            var closing = pipe;
            pipe = null;
            if (closing == null)
                return;
            // Disconnect is called only while a client is still connected.
            if (closing.IsConnected)
                closing.Disconnect();
            closing.Dispose();
        }
    }
}
