using System;
using ZALNERO.Common.CommonTools.ConvertTools;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    /// <summary>
    /// The device's code of a plug, as its commands take it (16 bits). The device numbers its plugs
    /// in the order of TransducerPlugs.
    /// </summary>
    internal class TransducerPlugsConverter : SingleConverter<TransducerPlugs, short>
    {
        public TransducerPlugsConverter()
        {
            foreach (TransducerPlugs plugs in Enum.GetValues(typeof(TransducerPlugs)))
                Add(plugs, (short)plugs);
        }
    }
}
