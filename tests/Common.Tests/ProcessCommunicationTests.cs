/*
 * Runs the named-channel server and client against each other. The server's Start runs on a worker
 * task while the client opens the same name, and byte messages then go each way and must arrive
 * whole and in order. Shutdown is checked from both sides: the client closing raises the
 * disconnect callback, and a QuitEvent releases a server that never got a client. After either
 * one, Read returns null.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldavex.Common.AutoAudiometerInterface.Exceptions;
using Seldavex.Common.ProcessCommunicationLibrary;
using Seldavex.Common.ProcessCommunicationServer;
using Xunit;

namespace Common.Tests
{
    public class ProcessCommunicationTests
    {
        [Fact]
        public void ServerAndClientExchangeMessagesInBothDirections()
        {
            // Each test builds its own name from a new GUID in its 32-digit form, so tests running
            // side by side never share a channel.
            var name = "pct" + Guid.NewGuid().ToString("N");
            var disconnected = new ManualResetEvent(false);
            using (var server = new ProcessCommunicationServer(name, () => disconnected.Set()))
            {
                // Start does not return before a client connects (the quit test shows it still
                // running after 300 ms), so it runs on a task while this thread opens the client.
                var started = Task.Run(() => server.Start());
                var client = new ProcessCommunicationClient(name);
                Assert.True(client.Open());
                Assert.True(client.IsConnected);
                Assert.True(started.Wait(5000));

                // The messages are one byte, an empty array, and 70000 bytes whose values wrap
                // from 255 back to 0. Reading them back one for one shows that empty and long
                // messages keep their boundaries.
                var messages = new[] { new byte[] { 1 }, new byte[0], Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray() };
                foreach (var message in messages)
                    client.Write(message);
                foreach (var message in messages)
                    Assert.Equal(message, server.Read());

                server.Write(new byte[] { 7, 8 });
                server.Write(new byte[] { 9 });
                Assert.Equal(new byte[] { 7, 8 }, client.Read());
                Assert.Equal(new byte[] { 9 }, client.Read());

                client.Close();
                Assert.False(client.IsConnected);
                Assert.True(disconnected.WaitOne(5000));
                // Once the client is gone, Read gives null instead of blocking.
                Assert.Null(server.Read());
            }
        }

        [Fact]
        public void QuitEventStopsAWaitingServer()
        {
            var quit = new ManualResetEvent(false);
            using (var server = new ProcessCommunicationServer("pct" + Guid.NewGuid().ToString("N"), null) { QuitEvent = quit })
            {
                var started = Task.Run(() => server.Start());
                Assert.False(started.Wait(300));
                quit.Set();
                Assert.True(started.Wait(5000));
                Assert.Null(server.Read());
            }
        }

        [Fact]
        public void ClientWithoutServerDoesNotConnect()
        {
            var client = new ProcessCommunicationClient("pct" + Guid.NewGuid().ToString("N"));
            Assert.False(client.Open());
            Assert.False(client.IsConnected);
        }

        [Fact]
        public void InvalidModeIsAnApplicationException()
        {
            Exception caught = null;
            try
            {
                // Catching by the base type shows that InvalidModeException derives from
                // ApplicationException.
                throw new InvalidModeException();
            }
            catch (ApplicationException e)
            {
                caught = e;
            }
            Assert.IsType<InvalidModeException>(caught);
        }
    }
}
