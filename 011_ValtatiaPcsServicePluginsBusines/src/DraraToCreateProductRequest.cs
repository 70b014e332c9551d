/*
 * Holds the fields for creating a product, matching the ICreateProductRequest contract, and is
 * written as JSON with System.Text.Json. Properties without a JsonPropertyName attribute keep
 * their C# names as JSON keys. The attributed ones use underscore-separated keys such as
 * Base_Unit_of_Measure and Gen_Prod_Posting_Group.
 */
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToCreateProductRequest : ICreateProductRequest
    {
        private string _No;
        private string _Description;
        /// <summary>
        /// A bool defaults to false, so a request that never sets Blocked creates the product
        /// unblocked.
        /// </summary>
        private bool _Blocked;
        private string _Type;
        private string _BaseUnitOfMeasure;
        private string _GTIN;
        /// <summary>
        /// Decimals default to 0, so unset costs and prices are sent as 0 rather than left out.
        /// </summary>
        private decimal _UnitCost;
        private decimal _UnitPrice;
        private string _GenProdPostingGroup;

        public string No { get => _No; set => _No = value; }
        public string Description { get => _Description; set => _Description = value; }
        public bool Blocked { get => _Blocked; set => _Blocked = value; }
        /// <summary>
        /// Type is only on the create request; the patch request and product response below have no
        /// such member.
        /// </summary>
        public string Type { get => _Type; set => _Type = value; }

        [JsonPropertyName("Base_Unit_of_Measure")]
        public string BaseUnitOfMeasure { get => _BaseUnitOfMeasure; set => _BaseUnitOfMeasure = value; }
        public string GTIN { get => _GTIN; set => _GTIN = value; }

        [JsonPropertyName("Unit_Cost")]
        public decimal UnitCost { get => _UnitCost; set => _UnitCost = value; }

        [JsonPropertyName("Unit_Price")]
        public decimal UnitPrice { get => _UnitPrice; set => _UnitPrice = value; }

        [JsonPropertyName("Gen_Prod_Posting_Group")]
        public string GenProdPostingGroup { get => _GenProdPostingGroup; set => _GenProdPostingGroup = value; }
    }
}
