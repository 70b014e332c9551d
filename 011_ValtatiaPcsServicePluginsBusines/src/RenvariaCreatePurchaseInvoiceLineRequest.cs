/*
 * Purchase invoice line in the same shape as CreatePurchaseInvoiceLineRequest, exposed through
 * IPurchaseOrderLineRequest, with attributes that rename some properties in JSON. The constructor
 * presets Type to "Item"; everything else stays at its default until set.
 */
using FluentResults;
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCreatePurchaseInvoiceLineRequest : IPurchaseOrderLineRequest
    {
        /// <summary>
        /// Serialized under the key "DocumentId", not "DocumentNo", so JSON read back must use that
        /// key to fill this property.
        /// </summary>
        [JsonPropertyName("DocumentId")]
        public string DocumentNo
        {
            get { return _DocumentNo; }
            set { _DocumentNo = value; }
        }
        [JsonPropertyName("LineNo")]
        public long LineNo
        {
            get { return _LineNo; }
            set { _LineNo = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        public string No
        {
            get { return _No; }
            set { _No = value; }
        }
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        [JsonPropertyName("UnitOfMeasureCode")]
        public string UnitOfMeasureCode
        {
            get { return _UnitOfMeasureCode; }
            set { _UnitOfMeasureCode = value; }
        }
        /// <summary>
        /// Named UnitPrice in code but written as "DirectUnitCost", and held as a double while
        /// Quantity is decimal.
        /// </summary>
        [JsonPropertyName("DirectUnitCost")]
        public double UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }

        public RenvariaCreatePurchaseInvoiceLineRequest()
        {
            Type = "Item";
        }

        private string _DocumentNo;
        private long _LineNo;
        private string _Type;
        private string _No;
        private decimal _Quantity;
        private string _UnitOfMeasureCode;
        private double _UnitPrice;
    }
}
