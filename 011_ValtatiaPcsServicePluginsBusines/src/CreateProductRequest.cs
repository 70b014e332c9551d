/*
 * Holds the fields of a product to be created, each exposed through a get/set property over a
 * private backing field, with no checks or defaults. A caller fills an instance and then reads it
 * as a whole, for example by a serializer. It implements ICreateProductRequest, so code can take
 * it through that interface alongside other product request types.
 */
using FluentResults;
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreateProductRequest: ICreateProductRequest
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
        public string BaseUnitOfMeasure
        {
            get { return _BaseUnitOfMeasure; }
            set { _BaseUnitOfMeasure = value; }
        }
        public string GTIN
        {
            get { return _GTIN; }
            set { _GTIN = value; }
        }
        /// <summary>
        /// Prices are decimal, so a value such as 19.99 stays exact; if left unset, both UnitCost
        /// and UnitPrice read 0.
        /// </summary>
        public decimal UnitCost
        {
            get { return _UnitCost; }
            set { _UnitCost = value; }
        }
        public decimal UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }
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
