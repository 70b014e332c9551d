/*
 * Maps the product-list response: page count metadata plus product records. A converter turns a
 * blank purchase price into zero. A product counts as active only when its status text equals
 * "active", ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Valtatia.PcsServicePlugins.Garronor.Converters;

namespace Valtatia.PcsServicePlugins.Garronor.Contracts.Response
{
    public class ProductResponseProduct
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
        /// Accepts a JSON number or numeric string. An empty string becomes 0, so the property is
        /// never left unset by a blank value.
        /// </summary>
        [JsonPropertyName("purchase_unit_price")]
        [JsonConverter(typeof(EmptyStringToDecimalConverter))]
        public decimal PurchaseUnitPrice { get; set; }
        
        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("barcode")]
        public string Barcode { get; set; }

        /// <summary>
        /// An ordinal case-insensitive comparison, so "ACTIVE" returns true, while a null Status or
        /// "inactive" returns false.
        /// </summary>
        public bool IsActive()
        {
            return string.Equals(Status, "active", StringComparison.OrdinalIgnoreCase);
        }

    }

    public class PaginationProducts
    {
        /// <summary>
        /// The product endpoint names this field pageCount, in camelCase.
        /// </summary>
        [JsonPropertyName("pageCount")]
        public int PageCount { get; set; }
    }

    public class ProductResponse
    {
        [JsonPropertyName("pagination")]
        public PaginationProducts Pagination { get; set; }
        
        [JsonPropertyName("data")]
        public List<ProductResponseProduct> Products { get; set; }
    }
}
