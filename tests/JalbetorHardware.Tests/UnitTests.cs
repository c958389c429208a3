using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using Seldavex.Jalbetor.JalbetorHardware;
using Xunit;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.UsbCommunication;

namespace JalbetorHardware.Tests
{
    // What the tests of the simulated units share: the units as the data file has them (read again for each test),
    // the hardware of 011 connected to one of them (disconnected after the test), and waiting for the background.
    public abstract class UnitTests : IDisposable
    {
        private readonly List<IGeneralHardware> connected = new List<IGeneralHardware>();

        protected UnitTests()
        {
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
        }

        public void Dispose() => connected.ForEach(hardware => hardware.Disconnect());

        /// <summary>The (first) unit of the product.</summary>
        protected static JalbetorDevice Unit(int productId) => SimulatedDevice.Devices.OfType<JalbetorDevice>().First(d => d.ProductId == productId);

        protected IGeneralHardware Connect(int productId)
        {
            var hardware = JalbetorHardwareFactory.CreateHardware(productId);
            WaitUntil(() => Unit(productId).Present);
            Assert.True(hardware.Connect(Unit(productId).Serial));
            connected.Add(hardware);
            return hardware;
        }

        protected static void WaitUntil(Func<bool> condition, int milliseconds = 3000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.UtcNow < end)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        /// <summary>The values of the elements the path selects, split by spaces.</summary>
        protected static string Values(XElement element, string path) => string.Join(" ", element.XPathSelectElements(path).Select(e => e.Value));
    }
}
