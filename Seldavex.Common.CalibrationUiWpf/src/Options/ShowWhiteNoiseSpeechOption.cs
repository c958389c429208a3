using System.Linq;
using Seldavex.Common.HardwareTools.Handlers;
using ZALNERO.Common.CommonTools.CollectionTools;

namespace Seldavex.Common.CalibrationUiWpf.Options
{
    /// <summary>
    /// Enabled only when every product in the list maps to the Ixsalix company.
    /// </summary>
    public class ShowWhiteNoiseSpeechOption : HandlerBase<bool>
    {
        public ShowWhiteNoiseSpeechOption(ProductIdList productIdList)
            : base(GetValue(productIdList))
        {
        }

        private static bool GetValue(ProductIdList productIdList)
        {
            // No product list means the option is off.
            if (productIdList == null)
            {
                return false;
            }

            return productIdList.Select(productId => new ProductIdHandler(productId).Company).AllSameValue(CompanyId.Ixsalix);
        }
    }
}
