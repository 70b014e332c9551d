using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Products Response Pagination BIG Contract for Syrelix Plugin Downloading of Products.
/// </summary>
public class PaginationProducts
{
    /// <summary>
    /// Bound to pageCount, whereas orders use total_page.
    /// </summary>
    [JsonPropertyName("pageCount")]
    public int PageCount { get; set; }
}
