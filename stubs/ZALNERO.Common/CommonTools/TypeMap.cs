// Stand-in for the maker's ZALNERO.Common.CommonTools type maps (library not in this repository).
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools
{
    /// <summary>One registration: the type asked for and the class that is built for it.</summary>
    public class TypeMap
    {
        public TypeMap(Type interfaceType, Type classType)
        {
            InterfaceType = interfaceType;
            ClassType = classType;
        }

        public Type InterfaceType { get; }
        public Type ClassType { get; }
    }

    /// <summary>A set of registrations: shared (single) instances and new-per-resolve (multi) ones.</summary>
    public interface ITypeMaps
    {
        IEnumerable<TypeMap> GetSingleTypes();
        IEnumerable<TypeMap> GetMultiTypes();
    }

    public static class TypeMapExtensions
    {
        public static IEnumerable<TypeMap> SelectManyTypeMaps(this IEnumerable<ITypeMaps> typeMaps, Func<ITypeMaps, IEnumerable<TypeMap>> selector)
        {
            return typeMaps.SelectMany(selector);
        }

        /// <summary>
        /// The given maps, then a map of each class to itself that is not there yet, so that the class can be
        /// resolved by its own type as well.
        /// </summary>
        public static IEnumerable<TypeMap> AppendTargetMaps(this IEnumerable<TypeMap> typeMaps)
        {
            var maps = typeMaps.ToList();
            var targets = maps.Select(map => map.ClassType).Distinct()
                              .Where(type => !maps.Any(map => map.InterfaceType == type))
                              .Select(type => new TypeMap(type, type));
            return maps.Concat(targets.ToList());
        }
    }
}
