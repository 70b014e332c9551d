/*
 * Wraps a customer list to satisfy ICustomersResponse; Customers is null until it is assigned.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCustomersResponse : ICustomersResponse<RenvariaCustomerResponse>
    {
        public List<RenvariaCustomerResponse> Customers { get; set; }
    }
}
