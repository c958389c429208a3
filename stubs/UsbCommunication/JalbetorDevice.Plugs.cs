// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the states of the cables with ids (MA33), seven
// state bytes as the data file gives them ("PlugStates=", default: nothing connected).
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort GetTransducerIdState = 2060;
        private const byte NotConnected = 1;

        [Command(GetTransducerIdState, MA33)]
        private void OnGetTransducerIdState(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write(Value("PlugStates") == null
                ? Enumerable.Repeat(NotConnected, 7).ToArray()
                : Value("PlugStates").Split(',').Select(byte.Parse).ToArray());
        }
    }
}
