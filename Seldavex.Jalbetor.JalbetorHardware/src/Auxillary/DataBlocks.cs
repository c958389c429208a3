/*
 * Reads and writes numbered device slots in fixed-size chunks over CommunicationHelper,
 * reassembling or splitting a byte array and reporting progress as a whole percentage. GetBlock
 * sends ReadLanguagePack requests and SetBlock sends WriteLanguagePack requests, each tagged with
 * the slot and a chunk number. The chunk number is the byte offset divided by the chunk size, so
 * the device addresses data by chunk rather than by byte.
 */
using System;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;
using Seldavex.Jalbetor.JalbetorHardware.Communication;


namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    ///<summary>
    ///<see cref="IDataBlocks"/>
    /// </summary> 
    public class DataBlocks : IDataBlocks
    {
        public const UInt32 HeaderValue = 0x6C6970;

        /// <summary>
        /// Reads move 16384 bytes per request and writes move 262144, so the two directions number
        /// their chunks differently.
        /// </summary>
        const int ReadBlockSize = 0x4000;
        const int WriteBlockSize = 0x40000;

        readonly CommunicationHelper communicationHelper;

        public DataBlocks(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        public byte[] GetBlock(int slot, int length, Action<int> percentDone = null)
        {
            var index = 0;


            byte[] dataBuffer =new byte [length] ;

            // Example with length 40000: chunks 0, 1 and 2 are requested, and the last one copies
            // only 40000 - 32768 = 7232 bytes. Progress reports 40, 81 and then 100.
            while (index < length)
            {
                var parameters = new Parameters();
                parameters.Write<ushort>(slot);
                parameters.Write<ushort>(index/ReadBlockSize);

                var result = communicationHelper.SendCommandGetData(Command.ReadLanguagePack, ref parameters);

                var errorCode = parameters.ReadUInt16();

                // Any nonzero status discards everything read so far and returns an empty array,
                // not a partial buffer.
                if (errorCode != 0)
                    return new byte[0];


                Array.Copy(result, 0, dataBuffer, index, Math.Min(length - index, ReadBlockSize));


                index += ReadBlockSize;

                // index moves forward by a full chunk each time, past length on a short last chunk.
                if (percentDone != null)
                    percentDone(((int) (Math.Min(index, length)*100.0/length)));
            }

            return dataBuffer;
        }


        public void SetBlock(int slot, byte[] data, Action<int> percentDone = null)
        {
            var index = 0;

            var outBuffer = new byte[WriteBlockSize];

            // Example with 600000 bytes: chunks 0, 1 and 2 are sent, and progress reports 43, 87
            // and 100. An empty array sends nothing and reports no progress.
            while (index < data.Length)
            {
                var dataToSend = Math.Min(WriteBlockSize, data.Length - index);

                Array.Copy(data, index, outBuffer, 0, Math.Min(data.Length - index, WriteBlockSize));

                communicationHelper.SendCommandSetData(Command.WriteLanguagePack, outBuffer,
                    new object[] {(ushort) (slot), (ushort) (index/WriteBlockSize)});


                index += dataToSend;

                if (percentDone != null)
                    percentDone((int) (index*100.0/data.Length));
            }
        }
    }
}
