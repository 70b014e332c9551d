/*
 * Holds the product fields that can be changed through the IPatchProductRequest contract. It has
 * the same JSON key mapping as the create request. Unlike the create request, it has no Type or
 * GenProdPostingGroup, so a patch made from it cannot carry either value.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToPatchProductRequest : IPatchProductRequest
    {
        private string _No;
        private bool _Blocked;
        private string _Description;
        private string _BaseUnitOfMeasure;
        private string _GTIN;
        private decimal _UnitCost;
        private decimal _UnitPrice;
        public string No { get => _No; set => _No = value; }
        /// <summary>
        /// As a bool, Blocked always has a value, so every patch carries an explicit blocked state.
        /// </summary>
        public bool Blocked { get => _Blocked; set => _Blocked = value; }
        public string Description { get => _Description; set => _Description = value; }

        [JsonPropertyName("Base_Unit_of_Measure")]
        public string BaseUnitOfMeasure { get => _BaseUnitOfMeasure; set => _BaseUnitOfMeasure = value; }
        public string GTIN { get => _GTIN; set => _GTIN = value; }

        [JsonPropertyName("Unit_Cost")]
        public decimal UnitCost { get => _UnitCost; set => _UnitCost = value; }

        [JsonPropertyName("Unit_Price")]
        public decimal UnitPrice { get => _UnitPrice; set => _UnitPrice = value; }
    }
}
