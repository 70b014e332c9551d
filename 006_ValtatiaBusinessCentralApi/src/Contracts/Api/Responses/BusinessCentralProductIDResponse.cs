using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

/// <summary>
/// The ERP's item list as ProductService reads it: each item's number and vendor item number.
/// </summary>
public class BusinessCentralProductIDResponse
{
    [JsonPropertyName("value")]
    public List<ProductIDResponse> Products { get; set; }
}
