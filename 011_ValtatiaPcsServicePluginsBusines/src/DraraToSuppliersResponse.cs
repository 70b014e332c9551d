/*
 * Wraps a list of DraraToSupplierResponse under ISuppliersResponse. Suppliers has no initializer,
 * so it stays null until assigned or bound.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToSuppliersResponse : ISuppliersResponse<DraraToSupplierResponse>
    {
        #region Consructors

        public DraraToSuppliersResponse()
        {

        }
        #endregion

        #region Properties
        public List<DraraToSupplierResponse> Suppliers { get; set; }
        #endregion
    }
}
