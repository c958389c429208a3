/*
 * Builds a USB communication object for one product ID, passing false as the second constructor
 * argument.
 */
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.UsbCommunication;

namespace ZALNERO.Common.UsbCommunicationTools
{
    static class UsbCommunicationCreator
    {
        internal static IStandardCommunication CreateUsbCommunication(int pid)
        {
            return new UsbCommunication.UsbCommunication(pid, false);
        }
    }
}
