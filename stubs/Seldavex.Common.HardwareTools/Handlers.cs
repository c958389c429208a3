// Stand-in for the maker's Seldavex.Common.HardwareTools.Handlers (library not in this repository): typed values
// that a DI container hands to hardware models.
namespace Seldavex.Common.HardwareTools.Handlers
{
    /// <summary>The USB product ids a model looks for.</summary>
    public class ProductIdList
    {
        public ProductIdList(int[] productIds)
        {
            ProductIds = productIds;
        }

        public int[] ProductIds { get; }
    }

    public class ProductIdHandler
    {
        private readonly int productId;

        public ProductIdHandler(int productId)
        {
            this.productId = productId;
        }

        public static explicit operator int(ProductIdHandler handler) => handler.productId;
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
