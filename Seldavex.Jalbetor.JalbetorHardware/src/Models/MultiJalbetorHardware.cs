/*
 * Finds USB devices for one product id and wraps each serial found in a
 * SingleJalbetorHardwareModel with the same control mode and product id. Hardwares holds nothing
 * until Detect assigns it or a caller sets it.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Common.HardwareTools.Models;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.UsbCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Models
{
    public class MultiJalbetorHardware
    {
        private readonly PcControlMode pcControlMode;
        private readonly ProductIdHandler productId;
        private readonly UsbCommunication usbCommunication;

        public MultiJalbetorHardware(PcControlMode pcControlMode, ProductIdHandler productId)
        {
            this.pcControlMode = pcControlMode;
            this.productId = productId;

            usbCommunication = new UsbCommunication((int) productId, false);
        }

        public void Detect()
        {
            // The select is deferred, so every enumeration of Hardwares builds new model
            // instances.
            Hardwares = from serial in usbCommunication.FindDevices()
                        select new SingleJalbetorHardwareModel(pcControlMode, productId, new SerialHandler(serial));
        }

        public IEnumerable<SingleJalbetorHardwareModel> Hardwares { get; set; }
    }

    public class SingleJalbetorHardwareModel : HardwareModel
    {
        public SingleJalbetorHardwareModel(PcControlMode pcControlMode, ProductIdHandler productId)
            : base(pcControlMode, () => JalbetorHardwareFactory.CreateHardware((int) productId), true)
        {
        }

        /// <summary>
        /// A call with only two arguments binds to the constructor above, because C# prefers the
        /// overload that needs no default values. This constructor passes the serial as a long.
        /// </summary>
        public SingleJalbetorHardwareModel(PcControlMode pcControlMode, ProductIdHandler productId, SerialHandler serial = null)
            : base(pcControlMode, () => JalbetorHardwareFactory.CreateHardware((int) productId), (long) serial)
        {
        }
    }
}
