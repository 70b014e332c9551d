/*
 * Holds one customer record as deserialized from the customer download, mapping snake_case JSON
 * names onto properties and exposing the business name through IHasBusinessName. Addresses are
 * split into delivery and postal sets. A customer may carry outlets of this same shape, so nesting
 * repeats to whatever depth the JSON supplies.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response.Interfaces;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Customer Response BIG Contract for Syrelix Plugin Downloading of Customers.
/// </summary>
public class CustomerResponse : IHasBusinessName
{
    [JsonPropertyName("customer_code")]
    public string CustomerCode { get; set; }

    [JsonPropertyName("business_name")]
    public string BusinessName { get; set; }

    [JsonPropertyName("contact_name")]
    public string ContactName { get; set; }

    [JsonPropertyName("phone")]
    public string Phone { get; set; }

    [JsonPropertyName("mobile")]
    public string Mobile { get; set; }

    [JsonPropertyName("email")]
    public string Email { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("delivery_address")]
    public string DeliveryAddress { get; set; }

    [JsonPropertyName("delivery_suburb")]
    public string DeliverySuburb { get; set; }

    [JsonPropertyName("delivery_post_code")]
    public string DeliveryPostCode { get; set; }

    [JsonPropertyName("delivery_state")]
    public string DeliveryState { get; set; }

    [JsonPropertyName("delivery_country")]
    public string DeliveryCountry { get; set; }

    [JsonPropertyName("postal_address")]
    public string PostalAddress { get; set; }

    [JsonPropertyName("postal_suburb")]
    public string PostalSuburb { get; set; }

    [JsonPropertyName("postal_post_code")]
    public string PostalPostCode { get; set; }

    [JsonPropertyName("postal_state")]
    public string PostalState { get; set; }

    [JsonPropertyName("postal_country")]
    public string PostalCountry { get; set; }

    [JsonPropertyName("delivery_note")]
    public string DeliveryNote { get; set; }

    /// <summary>
    /// The JSON field "customer_note" lands in CompanyNote.
    /// </summary>
    [JsonPropertyName("customer_note")]
    public string CompanyNote { get; set; }

    /// <summary>
    /// Outlets reuse CustomerResponse, so each outlet has its own status, addresses and possibly
    /// further outlets.
    /// </summary>
    [JsonPropertyName("outlets")]
    public List<CustomerResponse> Outlets { get; set; }

    /// <summary>
    /// Route ids arrive as an integer array and the route separately as a string; neither is
    /// derived from the other here.
    /// </summary>
    [JsonPropertyName("route_ids")]
    public int[] RouteIds { get; set; }

    [JsonPropertyName("route")]
    public string Route { get; set; }

    public bool IsActive()
    {
        // Status is lowercased and compared with "active", so "Active" gives true, while a null
        // status gives false through the null-conditional.
        return Status?.ToLower() == "active";
    }
}
