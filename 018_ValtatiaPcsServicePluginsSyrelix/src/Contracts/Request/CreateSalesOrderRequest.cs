/*
 * Shapes a sales order for JSON upload with snake_case property names. It carries the source SMS
 * order row alongside without serializing it.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Request;

public class CreateSalesOrderRequest
{
    [JsonIgnore]
    public DbSmsOrders OrderRow { get; set; }

    [JsonPropertyName("order_id")]
    public int OrderId { get; set; }

    [JsonPropertyName("customer_code")]
    public string CustomerCode { get; set; }

    [JsonPropertyName("comment")]
    public string Comment { get; set; }

    /// <summary>
    /// CartonCount is sent under the name "total_cartons".
    /// </summary>
    [JsonPropertyName("total_cartons")]
    public int CartonCount { get; set; }

    [JsonPropertyName("order_details")]
    public List<CreateSalesOrderDetail> OrderDetails { get; set; }
}
