/*
 * Product update payload implementing IPatchProductRequest, with the product fields minus Type and
 * with JsonPropertyName attributes pinning most JSON keys. Every property is a plain get/set over
 * a private field, so an instance holds exactly what the caller set.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaPatchProductRequest: IPatchProductRequest
    {
        public string No
        {
            get { return _No; }
            set { _No = value; }
        }
        public bool Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        [JsonPropertyName("BaseUnitOfMeasure")]
        public string BaseUnitOfMeasure
        {
            get { return _BaseUnitOfMeasure; }
            set { _BaseUnitOfMeasure = value; }
        }
        [JsonPropertyName("gtin")]
        public string GTIN
        {
            get { return _GTIN; }
            set { _GTIN = value; }
        }
        /// <summary>
        /// Value types cannot be left out by being null. An unset UnitCost, UnitPrice or Blocked
        /// still serializes as 0 or false unless the serializer options skip default values, so a
        /// patch built from a partly filled instance sends those values too.
        /// </summary>
        [JsonPropertyName("UnitCost")]
        public decimal UnitCost
        {
            get { return _UnitCost; }
            set { _UnitCost = value; }
        }
        [JsonPropertyName("UnitPrice")]
        public decimal UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }
        [JsonPropertyName("GeneralProductPostingGroup")]
        public string GeneralProductPostingGroup
        {
            get { return _GeneralProductPostingGroup; }
            set { _GeneralProductPostingGroup = value; }
        }
        private string _No;
        private bool _Blocked;
        private string _Description;
        private string _BaseUnitOfMeasure;
        private string _GTIN;
        private decimal _UnitCost;
        private decimal _UnitPrice;
        private string _GeneralProductPostingGroup;
    }
}
