// Stand-in for the maker's Seldavex.Common.HardwareTools.Handlers (library not in this repository): typed values
// that a DI container hands to hardware models.
namespace Seldavex.Common.HardwareTools.Handlers
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>The USB product ids a model looks for.</summary>
    public class ProductIdList : IEnumerable<int>
    {
        public ProductIdList(int[] productIds)
        {
            ProductIds = productIds;
        }

        public int[] ProductIds { get; }

        public IEnumerator<int> GetEnumerator() => ((IEnumerable<int>)ProductIds).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductIdHandler
    {
        private readonly int productId;

        public ProductIdHandler(int productId)
        {
            this.productId = productId;
        }

        public static explicit operator int(ProductIdHandler handler) => handler.productId;

        /// <summary>The company whose product the id is: the maker's product table is not in this repository, so no
        /// id is known to belong to one.</summary>
        public CompanyId Company => CompanyId.Unknown;
    }

    public class SerialHandler
    {
        private readonly long serial;

        public SerialHandler(long serial)
        {
            this.serial = serial;
        }

        /// <summary>No handler gives 0 (any serial).</summary>
        public static explicit operator long(SerialHandler handler) => handler?.serial ?? 0;
    }
}
