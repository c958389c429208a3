// Stand-in for the maker's ZALNERO.Common.License library (not in this repository): the licence questions a
// device answers, and the licence types. The numbers of the types are those the devices are asked with.
using System.Collections.Generic;
using ZALNERO.Common.License.Enumerators;

namespace ZALNERO.Common.License
{
    public interface ILicense
    {
        /// <summary>Whether the device holds a licence for the features of the module.</summary>
        bool IsLicensed(Types module, Types features);
    }

    /// <summary>The licence types a device knows.</summary>
    public interface ILicenseList
    {
        IEnumerable<Types> Values { get; }
    }
}

namespace ZALNERO.Common.License.Enumerators
{
    public enum Types : ushort
    {
        Empty = 0,
        CHipFrame = 1,
        General = 2,
        seldavexRi = 0x3300,
        seldavexRiArual = 0x3301,
        seldavexRiFunction = 0x3302,
        seldavexRiFitFunction = 0x3303,
        seldavexRiFitAgeDependeningSmoothDistortion = 0x330F
    }

    public enum GeneralTypes
    {
        Empty,
        Jalbetor,
        Fitting,
        Immitance,
        FuncFitting
    }
}
