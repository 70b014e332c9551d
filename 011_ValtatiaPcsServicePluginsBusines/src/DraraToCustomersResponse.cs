/*
 * Wraps a list of customer records to fulfil ICustomersResponse for this customer type.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToCustomersResponse : ICustomersResponse<DraraToCustomerResponse>
    {
        /// <summary>
        /// Not initialised, so Customers is null until it is assigned.
        /// </summary>
        public List<DraraToCustomerResponse> Customers { get; set; }
    }
}
