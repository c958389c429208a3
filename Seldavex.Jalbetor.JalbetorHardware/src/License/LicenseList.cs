/*
 * Holds a fixed set of license types, taken once from the constructor argument through AsArray and
 * returned unchanged through Values.
 */
using System.Collections.Generic;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.License;
using ZALNERO.Common.License.Enumerators;

namespace Seldavex.Jalbetor.JalbetorHardware.License
{
    class LicenseList : ILicenseList
    {
        public LicenseList(IEnumerable<Types> types)
        {
            Values = types.AsArray();
        }

        public IEnumerable<Types> Values { get; }
    }
}
