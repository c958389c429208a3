// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the RA360's setup and daily check records, as the
// data file gives them in hex ("Setup=", "DailyCheck="). A unit without a daily check refuses to read one.
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ReadSetup = 0x4600, ReadDailyCheck = 0x4700;

        [Command(ReadSetup, RA360)]
        private byte[] OnReadSetup(ref Parameters parameters)
        {
            parameters.Clear();
            return Hex("Setup");
        }

        [Command(ReadDailyCheck, RA360)]
        private byte[] OnReadDailyCheck(ref Parameters parameters)
        {
            parameters.Clear();
            var dailyCheck = Hex("DailyCheck");
            if (dailyCheck.Length == 0)
                throw new CommandFailedException("The RA360 holds no daily check.");
            return dailyCheck;
        }
    }
}
