/*
 * Maps one product record read from JSON. It has the same fields and key names as the create
 * request, except Type. A product read here can be copied field by field into a create or patch
 * request.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToProductResponse
    {
        private string _No;
        private string _Description;
        private bool _Blocked;
        private string _BaseUnitOfMeasure;
        private string _GTIN;
        private decimal _UnitCost;
        private decimal _UnitPrice;
        private string _GenProdPostingGroup;

        public string No { get => _No; set => _No = value; }
        public string Description { get => _Description; set => _Description = value; }
        /// <summary>
        /// A bool cannot be null, so a missing Blocked key reads as false.
        /// </summary>
        public bool Blocked { get => _Blocked; set => _Blocked = value; }

        [JsonPropertyName("Base_Unit_of_Measure")]
        public string BaseUnitOfMeasure { get => _BaseUnitOfMeasure; set => _BaseUnitOfMeasure = value; }
        /// <summary>
        /// GTIN has no attribute, so its JSON key is the property name itself.
        /// </summary>
        public string GTIN { get => _GTIN; set => _GTIN = value; }

        [JsonPropertyName("Unit_Cost")]
        public decimal UnitCost { get => _UnitCost; set => _UnitCost = value; }

        [JsonPropertyName("Unit_Price")]
        public decimal UnitPrice { get => _UnitPrice; set => _UnitPrice = value; }

        [JsonPropertyName("Gen_Prod_Posting_Group")]
        public string GenProdPostingGroup { get => _GenProdPostingGroup; set => _GenProdPostingGroup = value; }
    }
}
