/*
 * Wraps a list of RenvariaSalesOrderResponse under ISalesOrdersResponse. SalesOrders has no
 * initializer, so it is null until assigned or bound.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesOrdersResponse : ISalesOrdersResponse<RenvariaSalesOrderResponse>
    {
        #region Consructors

        public RenvariaSalesOrdersResponse()
        {

        }
        #endregion

        #region Properties
        public List<RenvariaSalesOrderResponse> SalesOrders { get; set; }
        #endregion
    }
}
