using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Common.HardwareTools.Models;
using ZALNERO.Common.GeneralHardware;

namespace Seldavex.Jalbetor.JalbetorHardware.Models
{
    /// <summary>
    /// Hardware model for a list of product ids; each instance is built by
    /// JalbetorHardwareFactory.CreateHardware.
    /// </summary>
    public class JalbetorHardwareModel : HardwareModel
    {
        public JalbetorHardwareModel(ProductIdList productIdList)
            : base(productIdList, JalbetorHardwareFactory.CreateHardware, true)
        {
        }
    }
}
