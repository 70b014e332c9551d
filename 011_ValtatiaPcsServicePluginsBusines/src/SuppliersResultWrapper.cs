/*
 * Wraps a list of DbPcsSupplier records behind a plain get/set property. The list stays null until
 * it is assigned, because neither the constructor nor the field initializes it.
 */
using Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class SuppliersResultWrapper
    {
        private System.Collections.Generic.List<DbPcsSupplier> _Suppliers;

        public SuppliersResultWrapper()
        {
        }

        public System.Collections.Generic.List<DbPcsSupplier> Suppliers
        {
            get
            {
                return _Suppliers;
            }
            set
            {
                _Suppliers = value;
            }
        }
    }
}
