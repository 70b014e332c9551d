using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Order List Response Contract for Syrelix Plugin Downloading of Orders.
/// </summary>
public class OrdersResponseOrderList
{
    /// <summary>
    /// Only the total page count is mapped from this pagination.
    /// </summary>
    [JsonPropertyName("pagination")]
    public PaginationOrders Pagination { get; set; }

    [JsonPropertyName("list")]
    public List<OrderResponse> Orders { get; set; }
}
