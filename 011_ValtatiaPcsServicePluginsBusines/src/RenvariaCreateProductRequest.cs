/*
 * Product request with the same properties as CreateProductRequest and the same
 * ICreateProductRequest interface, but with JsonPropertyName attributes that fix the JSON names
 * System.Text.Json uses for most fields. Properties that carry the attribute keep that exact name
 * whatever naming policy the serializer options set. No, Description, Blocked and Type follow the
 * policy, which by default leaves the C# name.
 */
using FluentResults;
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCreateProductRequest: ICreateProductRequest
    {

        public string No
        {
            get { return _No; }
            set { _No = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        public bool Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; }
        }
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [JsonPropertyName("BaseUnitOfMeasure")]
        public string BaseUnitOfMeasure
        {
            get { return _BaseUnitOfMeasure; }
            set { _BaseUnitOfMeasure = value; }
        }
        /// <summary>
        /// Written and read as lowercase "gtin", so the payload key differs from the property name.
        /// </summary>
        [JsonPropertyName("gtin")]
        public string GTIN
        {
            get { return _GTIN; }
            set { _GTIN = value; }
        }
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
        /// <summary>
        /// The C# name is shortened, but the JSON key is the full "GeneralProductPostingGroup".
        /// </summary>
        [JsonPropertyName("GeneralProductPostingGroup")]
        public string GenProdPostingGroup
        {
            get { return _GenProdPostingGroup; }
            set { _GenProdPostingGroup = value; }
        }
        private string _No;
        private string _Description;
        private bool _Blocked;
        private string _Type;
        private string _BaseUnitOfMeasure;
        private string _GTIN;
        private decimal _UnitCost;
        private decimal _UnitPrice;
        private string _GenProdPostingGroup;
    }
}
