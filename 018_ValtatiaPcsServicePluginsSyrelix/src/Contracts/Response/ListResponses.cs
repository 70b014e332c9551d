using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// One page of the order list.
/// </summary>
public class OrdersResponse
{
    [JsonPropertyName("status")]
    public bool Status { get; set; }

    [JsonPropertyName("data")]
    public OrdersResponseData Data { get; set; }
}

/// <summary>
/// One page of customers.
/// </summary>
public class CustomersResponse
{
    [JsonPropertyName("pagination")]
    public PaginationCustomers Pagination { get; set; }

    [JsonPropertyName("data")]
    public List<CustomerResponse> Customers { get; set; }
}

/// <summary>
/// The warehouse's bin locations, all in one answer.
/// </summary>
public class BinsLocationResponse
{
    [JsonPropertyName("status")]
    public bool Status { get; set; }

    [JsonPropertyName("data")]
    public List<BinLocation> BinLocations { get; set; }
}

public class BinLocation
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("sort_order")]
    public int SortOrder { get; set; }
}

/// <summary>
/// The delivery routes (truck runs), all in one answer.
/// </summary>
public class TruckRunsResponse
{
    [JsonPropertyName("status")]
    public bool Status { get; set; }

    [JsonPropertyName("data")]
    public List<TruckRun> TruckRuns { get; set; }
}

public class TruckRun
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("sort_order")]
    public int SortOrder { get; set; }
}
