// Stand-in for the maker's ZALNERO.Common.CommunicationTools.CommunicationHelper (library not in this
// repository): sends commands named by an enum over an IStandardCommunication, packing the arguments.
using System;
using System.IO;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.CommunicationTools
{
    public class CommunicationHelper
    {
        public IStandardCommunication Communication { get; set; }

        public bool IsConnected => Communication != null && Communication.Connected;

        /// <summary>Packs each argument at its own size (an enum at the size of its underlying type) and
        /// returns the reply.</summary>
        public Parameters SendCommand(Enum command, params object[] args)
        {
            var parameters = new Parameters();
            foreach (var arg in args)
                Write(ref parameters, arg);
            Communication.SendCommand(Convert.ToUInt16(command), ref parameters);
            return parameters;
        }

        /// <summary>Sends size bytes of data with the command; data moves on by size.</summary>
        public void SendCommand(Enum command, out Parameters response, Stream data, int size)
        {
            response = new Parameters();
            Communication.SendCommand(Convert.ToUInt16(command), ref response, data, size);
        }

        /// <summary>Runs a command that may take up to timeout ms. The channels here wait for every reply
        /// without a time limit, so there is no shorter limit to lift.</summary>
        public T SendWithLongTimeout<T>(int timeout, Func<T> send)
        {
            return send();
        }

        private static void Write(ref Parameters parameters, object arg)
        {
            switch (arg)
            {
                case Enum e: Write(ref parameters, Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()))); break;
                case bool b: parameters.Write(b ? (byte)1 : (byte)0); break;
                case byte b: parameters.Write(b); break;
                case short s: parameters.Write(s); break;
                case ushort u: parameters.Write(u); break;
                case int i: parameters.Write(i); break;
                case uint u: parameters.Write(u); break;
                case byte[] bytes: parameters.Write(bytes); break;
                default: throw new ArgumentException("Cannot send a parameter of type " + arg?.GetType());
            }
        }
    }
}
