using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Order Response Pagination BIG Contract for Syrelix Plugin Downloading of Orders.
/// </summary>
public class PaginationOrders
{
    /// <summary>
    /// Bound to total_page, whereas products use pageCount.
    /// </summary>
    [JsonPropertyName("total_page")]
    public int PageCount { get; set; }
}
