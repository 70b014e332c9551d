/*
 * Wraps a list of RenvariaSalesOrderLineResponse under ISalesOrderLinesResponse. SalesOrderLines
 * has no initializer, so it stays null until assigned or bound.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesOrderLinesResponse : ISalesOrderLinesResponse<RenvariaSalesOrderLineResponse>
    {
        #region Consructors

        public RenvariaSalesOrderLinesResponse()
        {

        }
        #endregion

        #region Properties
        public List<RenvariaSalesOrderLineResponse> SalesOrderLines { get; set; }
        #endregion
    }
}
