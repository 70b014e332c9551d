/*
 * Holds one product record read from JSON with System.Text.Json. Each property wraps a private
 * backing field. Three properties carry JsonPropertyName attributes so that underscore-separated
 * JSON keys map onto them.
 */
using System;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class BusinessCentralProductResponse
    {
        string _No;
        string _Description;
        bool _Blocked;
        string _Type;
        string _BaseUnitOfMeasure;
        string _GTIN;
        /// <summary>
        /// Decimal keeps cost and price exact, so values such as 0.10 do not pick up binary
        /// rounding.
        /// </summary>
        decimal _UnitCost;
        decimal _UnitPrice;

        /// <summary>
        /// System.Text.Json needs this public parameterless constructor to create the object before
        /// it sets properties.
        /// </summary>
        public BusinessCentralProductResponse()
        {
        }

        public string No { get => _No; set => _No = value; }
        public string Description { get => _Description; set => _Description = value; }
        public bool Blocked { get => _Blocked; set => _Blocked = value; }
        public string Type { get => _Type; set => _Type = value; }
        
        /// <summary>
        /// The attribute replaces the property name and any naming policy, so only the key
        /// "Base_Unit_of_Measure" fills this property.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("Base_Unit_of_Measure")]
        public string BaseUnitOfMeasure { get => _BaseUnitOfMeasure; set => _BaseUnitOfMeasure = value; }
        public string GTIN { get => _GTIN; set => _GTIN = value; }

        [System.Text.Json.Serialization.JsonPropertyName("Unit_Cost")]
        public decimal UnitCost { get => _UnitCost; set => _UnitCost = value; }

        [System.Text.Json.Serialization.JsonPropertyName("Unit_Price")]
        public decimal UnitPrice { get => _UnitPrice; set => _UnitPrice = value; }
    }
}
