/*
 * Reads the device setup and keeps the list of test frequencies it enables, replacing the previous
 * list on each Load.
 */
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.BitTools;
using ZALNERO.Common.CommonTools.MarshalTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary.RA360Settings
{
    internal class SetupWrapper
    {
        /// <summary>
        /// Empty until the first successful Load.
        /// </summary>
        public int[] Frequencies { get; private set; } = new int[0];

        public void Load(CommunicationHelper communicationHelper)
        {
            var setup = communicationHelper.SendCommandGetData(Communication.Command.ReadSetup).ReadStructure<Setup>();
            // Each index that GetIndexes yields from the TestFrequencies field selects an entry of
            // StandardFrequencies; errors from the read are not caught here.
            Frequencies = BitHelper.GetIndexes((uint)setup.testSetup.TestFrequencies).Select(index => Constants.StandardFrequencies[index]).ToArray();
        }
    }
}
