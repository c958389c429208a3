// Stand-in for the maker's Seldavex.Common.HardwareTools.Models.HardwareModel (library not in this repository):
// holds the hardware objects of one or more product ids, connects the first device it finds (and again after the
// device was lost), and tells when IsConnected changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Seldavex.Common.HardwareTools.Handlers;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Common.HardwareTools.Models
{
    public class HardwareModel : IHardwareModel, IDisposable
    {
        private const int SearchInterval = 500;
        private readonly IGeneralHardware[] hardwares;
        private readonly long serial;
        private readonly Timer searchTimer;
        private readonly object connecting = new object();
        private bool isConnected;

        /// <summary>One hardware object per product id; with connect, the first device found of any of them is
        /// connected, now and whenever none is.</summary>
        public HardwareModel(ProductIdList productIdList, Func<int, IGeneralHardware> createHardware, bool connect)
            : this(productIdList.ProductIds.Select(createHardware).ToArray(), 0, connect)
        {
        }

        /// <summary>One hardware object, set to the PC control mode; with connect, its first device found is
        /// connected, now and whenever none is.</summary>
        public HardwareModel(PcControlMode pcControlMode, Func<IGeneralHardware> createHardware, bool connect)
            : this(new[] { createHardware() }, 0, connect)
        {
            GetAllInterfaces<IPcControlMode>().ToList().ForEach(mode => mode.PcControlMode = pcControlMode);
        }

        /// <summary>As above for the device with this serial (0: any).</summary>
        public HardwareModel(PcControlMode pcControlMode, Func<IGeneralHardware> createHardware, long serial)
            : this(new[] { createHardware() }, serial, true)
        {
            GetAllInterfaces<IPcControlMode>().ToList().ForEach(mode => mode.PcControlMode = pcControlMode);
        }

        private HardwareModel(IGeneralHardware[] hardwares, long serial, bool connect)
        {
            this.hardwares = hardwares;
            this.serial = serial;
            Hardware = hardwares.FirstOrDefault();
            foreach (var hardware in hardwares)
                hardware.ConnectionLost += OnConnectionLost;
            searchTimer = new Timer(state => Search());
            if (connect)
                searchTimer.Change(0, SearchInterval);
        }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>The connected hardware object (before the first connection, the first one).</summary>
        public IGeneralHardware Hardware { get; private set; }

        public bool IsConnected
        {
            get => isConnected;
            private set
            {
                if (value == isConnected)
                    return;
                isConnected = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsConnected)));
            }
        }

        public T GetInterface<T>() => Hardware == null ? default(T) : Hardware.GetInterface<T>();

        /// <summary>The T of every hardware object that offers one.</summary>
        public IEnumerable<T> GetAllInterfaces<T>() where T : class =>
            hardwares.Select(hardware => hardware.GetInterface<T>()).Where(value => value != null).ToList();

        public T CreateMeasurement<T>() => Hardware == null ? default(T) : Hardware.CreateMeasurement<T>();

        /// <summary>Closes the connection and stops looking for devices.</summary>
        public void Disconnect()
        {
            searchTimer.Change(Timeout.Infinite, Timeout.Infinite);
            lock (connecting)
            {
                Hardware?.Disconnect();
                IsConnected = false;
            }
        }

        /// <summary>As Disconnect (a DI container disposes the model with what it built).</summary>
        public void Dispose() => Disconnect();

        private void Search()
        {
            lock (connecting)
            {
                if (IsConnected)
                    return;
                foreach (var hardware in hardwares)
                {
                    var found = hardware.DetectedHardware.Where(s => serial == 0 || s == serial).ToList();
                    if (found.Count > 0 && hardware.Connect(found[0]))
                    {
                        Hardware = hardware;
                        IsConnected = true;
                        return;
                    }
                }
            }
        }

        private void OnConnectionLost() => IsConnected = false;
    }
}
