/*
 * Maps one product record from JSON; properties without JsonPropertyName bind by their own names.
 */
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaProductResponse
    {
        #region Properties
        public string No { get; set; }
        public string Description { get; set; }
        public bool Blocked { get; set; }
        public string Type { get; set; }
        [JsonPropertyName("BaseUnitOfMeasure")]
        public string BaseUnitOfMeasure { get; set; }
        /// <summary>
        /// The JSON key is lowercase gtin, so under default case-sensitive matching this attribute
        /// is what binds it to GTIN.
        /// </summary>
        [JsonPropertyName("gtin")]
        public string GTIN { get; set; }
        [JsonPropertyName("UnitCost")]
        public decimal UnitCost { get; set; }
        [JsonPropertyName("UnitPrice")]
        public decimal UnitPrice { get; set; }
        [JsonPropertyName("GeneralProductPostingGroup")]
        public string GeneralProductPostingGroup { get; set; }
        #endregion

    }
}
