using System.Text.Json.Serialization;

namespace Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

/// <summary>
/// One ERP item: its number and the vendor item number that ProductService matches with a PLU.
/// </summary>
public class ProductIDResponse
{
    public string No { get; set; }

    [JsonPropertyName("Vendor_Item_No")]
    public string VendorItemNumber { get; set; }
}
