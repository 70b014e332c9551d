/*
 * Models the order download payload: a wrapper whose "order" field holds the paged order list, and
 * orders with their header fields and line details. Dates stay as raw strings. Members marked
 * JsonIgnore are neither read from nor written to JSON.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response.Interfaces;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Orders Response BIG Contract for Syrelix Plugin Downloading of Orders.
/// </summary>
public class OrdersResponseData
{
    [JsonPropertyName("order")]
    public OrdersResponseOrderList OrderList { get; set; }
}

public class OrderResponse : IHasBusinessName
{
    [JsonPropertyName("order_id")]
    public int OrderId { get; set; }

    [JsonPropertyName("order_created")]
    public string OrderedDate { get; set; }

    [JsonPropertyName("po_number")]
    public string PurchaseOrderNumber { get; set; }

    [JsonPropertyName("customer_code")]
    public string CustomerCode { get; set; }

    [JsonPropertyName("delivery_date")]
    public string DeliveryDate { get; set; }

    [JsonPropertyName("business_name")]
    public string BusinessName { get; set; }

    [JsonPropertyName("order_details")]
    public List<OrdersResponseOrderDetail> OrderDetails { get; set; }

    /// <summary>
    /// The converter turns an empty or blank route id string into 0 and parses any other text as an
    /// integer.
    /// </summary>
    [JsonConverter(typeof(Converters.EmptyStringToIntegerConverter))]
    [JsonPropertyName("delivery_route_id")]
    public int DeliveryRouteId { get; set; }

    [JsonPropertyName("order_comment")]
    public string OrderComment { get; set; }

    [JsonIgnore]
    public Database.SMS.DbSmsCompany Customer { get; set; }

    /// <summary>
    /// Starts as an empty list, so results can be added without a null check.
    /// </summary>
    [JsonIgnore]
    public List<FluentResults.Result> ErrorResults { get; set; } = new();

}
