/*
 * Wraps a list of product records to fulfil IProductResponse for this product type.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToProductsResponse : IProductResponse<DraraToProductResponse>
    {
        public List<DraraToProductResponse> Products { get; set; }
    }
}
