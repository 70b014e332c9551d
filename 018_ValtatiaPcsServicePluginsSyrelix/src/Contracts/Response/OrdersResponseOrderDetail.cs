/*
 * Holds one order line from the order download. JSON supplies the item, price, quantity, weight
 * flag, comment and unit; the ignored fields are never set from JSON.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Order Detail Response BIG Contract for Syrelix Plugin Downloading of Orders.
/// </summary>
public class OrdersResponseOrderDetail
{
    [JsonPropertyName("order_item_id")]
    public int OrderItemId { get; set; }

    [JsonPropertyName("item_code")]
    public string ItemCode { get; set; }

    [JsonPropertyName("item_price")]
    public decimal ItemPrice { get; set; }

    [JsonPropertyName("qty_ordered")]
    public decimal QuantityOrdered { get; set; }

    /// <summary>
    /// The JSON boolean "input_flag" is stored as IsWeightBased.
    /// </summary>
    [JsonPropertyName("input_flag")]
    public bool IsWeightBased { get; set; }

    [JsonPropertyName("line_item_comment")]
    public string LineItemComment { get; set; }

    [JsonPropertyName("uom")]
    public string UnitOfMeasure { get; set; }

    [JsonIgnore]
    public int OrderId { get; set; }

    [JsonIgnore]
    public Database.SMS.DbSmsProduct Product { get; set; }

    /// <summary>
    /// Both result lists start empty and are never filled from JSON.
    /// </summary>
    [JsonIgnore]
    public List<FluentResults.Result> ValidationResults { get; set; } = new();

    [JsonIgnore]
    public List<FluentResults.Result> DuplicateResults { get; set; } = new();  
}
