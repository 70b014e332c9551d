/*
 * Wraps a product list to satisfy IProductResponse; Products is null until it is assigned.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaProductsResponse : IProductResponse<RenvariaProductResponse>
    {
        public List<RenvariaProductResponse> Products { get; set; }
    }
}
