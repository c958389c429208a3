// Stand-in for the maker's ZALNERO.Common.StandardCommunication.CommandFailedException (library not in this
// repository): the device answered a command with an error.
using System;

namespace ZALNERO.Common.StandardCommunication
{
    public class CommandFailedException : Exception
    {
        public CommandFailedException(string message) : base(message)
        {
        }
    }
}
