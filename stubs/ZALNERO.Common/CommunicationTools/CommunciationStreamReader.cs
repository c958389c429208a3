// Stand-in for the maker's ZALNERO.Common.CommunicationTools.CommunciationStreamReader (library not in this repository).
// A message on the stream is its length (4 bytes, little-endian) followed by its bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ZALNERO.Common.CommunicationTools
{
    /// <summary>
    /// Reads whole messages from a stream on a background thread. dataAvailable is set while a message waits and when
    /// the stream has ended; endOfStream runs once when the other side has gone.
    /// </summary>
    public class CommunciationStreamReader
    {
        private readonly Stream stream;
        private readonly EventWaitHandle dataAvailable;
        private readonly Action endOfStream;
        private readonly Queue<byte[]> messages = new Queue<byte[]>();
        private bool ended;

        public CommunciationStreamReader(Stream stream, EventWaitHandle dataAvailable, Action endOfStream)
        {
            this.stream = stream;
            this.dataAvailable = dataAvailable;
            this.endOfStream = endOfStream;
            new Thread(ReadMessages) { IsBackground = true }.Start();
        }

        public static void WriteMessage(Stream stream, byte[] data)
        {
            stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>The next message, waiting for it; null once the stream has ended and every message was read.</summary>
        public byte[] Read()
        {
            while (true)
            {
                dataAvailable.WaitOne();
                lock (messages)
                {
                    if (messages.Count > 0)
                    {
                        var message = messages.Dequeue();
                        if (messages.Count == 0 && !ended)
                            dataAvailable.Reset();
                        return message;
                    }
                    if (ended)
                        return null;
                }
            }
        }

        private void ReadMessages()
        {
            try
            {
                byte[] header;
                while ((header = ReadExactly(4)) != null)
                {
                    var message = ReadExactly(BitConverter.ToInt32(header, 0));
                    if (message == null)
                        break;
                    lock (messages)
                    {
                        messages.Enqueue(message);
                        dataAvailable.Set();
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (messages)
            {
                ended = true;
                dataAvailable.Set();
            }
            endOfStream?.Invoke();
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            for (int offset = 0, read; offset < count; offset += read)
                if ((read = stream.Read(buffer, offset, count - offset)) == 0)
                    return null;
            return buffer;
        }
    }
}
