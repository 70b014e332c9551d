using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Request;

/// <summary>
/// Create Sales Order Detail Contract for Syrelix Plugin Uploading Invoice.
/// </summary>
public class CreateSalesOrderDetail
{
    [JsonPropertyName("order_item_id")]
    public int OrderItemId { get; set; }

    [JsonPropertyName("item_code")]
    public string ItemCode { get; set; }

    /// <summary>
    /// Decimal so weighed quantities keep their fractions.
    /// </summary>
    [JsonPropertyName("quantity")]
    public decimal Quantity { get; set; }

    [JsonPropertyName("status")]
    public int Status { get; set; }

    [JsonPropertyName("packer_comment")]
    public string PackerComment { get; set; }
}
