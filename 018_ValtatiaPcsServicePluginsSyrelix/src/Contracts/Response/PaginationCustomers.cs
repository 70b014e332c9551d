/*
 * Carries the paging block of the customer download. Its JSON names are camelCase, such as
 * "prevPage" and "pageCount", and each maps one-to-one onto a property.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Customers Respond Pagination BIG Contract for Syrelix Plugin Downloading of Customers.
/// </summary>
public class PaginationCustomers
{
    [JsonPropertyName("page")]
    public int Page { get; set; }

    [JsonPropertyName("current")]
    public int Current { get; set; }

    [JsonPropertyName("count")]
    public int Count { get; set; }

    [JsonPropertyName("prevPage")]
    public bool PrevPage { get; set; }

    [JsonPropertyName("nextPage")]
    public bool NextPage { get; set; }

    [JsonPropertyName("pageCount")]
    public int PageCount { get; set; }

    [JsonPropertyName("limit")]
    public int Limit { get; set; }
}
