/*
 * Models one page of the product download: a pagination block with the page count, and a data list
 * of products. Each product has text fields plus status and weight helpers.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;

/// <summary>
/// Products Response BIG Contract for Syrelix Plugin Downloading of Products.
/// </summary>
public class ProductsResponse
{
    [JsonPropertyName("pagination")]
    public PaginationProducts Pagination { get; set; }

    [JsonPropertyName("data")]
    public List<ProductResponse> Products { get; set; }
}

public class ProductResponse
{
    [JsonPropertyName("item_code")]
    public string ItemCode { get; set; }

    [JsonPropertyName("item_name")]
    public string ItemName { get; set; }

    [JsonPropertyName("unit_of_measure")]
    public string UnitOfMeasure { get; set; }

    [JsonPropertyName("category")]
    public string Category { get; set; }

    [JsonPropertyName("purchase_description")]
    public string PurchaseDescription { get; set; }

    /// <summary>
    /// A blank purchase price string reads as 0; the converter parses any other text as a decimal.
    /// </summary>
    [JsonConverter(typeof(Converters.EmptyStringToDecimalConverter))]
    [JsonPropertyName("purchase_unit_price")]
    public decimal PurchaseUnitPrice { get; set; }

    [JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonPropertyName("bin_location")]
    public string BinLocation { get; set; }

    [JsonPropertyName("weight_input")]
    public string WeightBased { get; set; }

    public bool IsActive()
    {
        // The match is ordinal and ignores case, so "ACTIVE" gives true and a null status gives
        // false.
        return string.Equals(Status, "active", System.StringComparison.OrdinalIgnoreCase);
    }

    public bool IsWeightBased()
    {
        if (string.IsNullOrWhiteSpace(WeightBased))
        {
            return false;
        }

        // Only "yes" in any case counts; values such as "y" or "true" give false, as do null and
        // blank.
        return WeightBased.Equals("yes", System.StringComparison.OrdinalIgnoreCase);
    }
}
