using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Lock Order Response Contract for Syrelix Plugin Locking of Orders.
/// </summary>
public class LockOrderResponse
{
    /// <summary>
    /// Status is a JSON boolean here, whereas customer and product statuses are strings.
    /// </summary>
    [JsonPropertyName("status")]
    public bool Status { get; set; }
}
