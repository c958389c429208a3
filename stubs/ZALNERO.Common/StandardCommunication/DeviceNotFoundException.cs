// Stand-in for the maker's ZALNERO.Common.StandardCommunication.DeviceNotFoundException (library not in this
// repository): the device is not there, or did not come back as expected.
using System;

namespace ZALNERO.Common.StandardCommunication
{
    public class DeviceNotFoundException : Exception
    {
        public DeviceNotFoundException(string message) : base(message)
        {
        }
    }
}
