/*
 * Wraps a list of RenvariaSupplierResponse under ISuppliersResponse. Suppliers has no initializer,
 * so it stays null until assigned or bound.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSuppliersResponse : ISuppliersResponse<RenvariaSupplierResponse>
    {
        #region Consructors

        public RenvariaSuppliersResponse()
        {

        }
        #endregion

        #region Properties
        public List<RenvariaSupplierResponse> Suppliers { get; set; }
        #endregion
    }
}
