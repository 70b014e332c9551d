/*
 * Describes one purchase invoice line for System.Text.Json, where JsonPropertyName attributes
 * rename members to underscore-separated keys, while Type, No and Quantity keep their own names.
 * It implements IPurchaseOrderLineRequest and, like the sales line classes, defaults Type to
 * "Item".
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToCreatePurchaseInvoiceLineRequest : IPurchaseOrderLineRequest
    {
        #region Private Variables

        private string _DocumentNo;
        private long _LineNo;
        private string _Type;
        private string _No;
        private decimal _Quantity;
        private string _UnitOfMeasureCode;
        private double _UnitPrice;
        #endregion

        #region Properties
        [JsonPropertyName("Document_No")]
        public string DocumentNo
        {
            get { return _DocumentNo; }
            set { _DocumentNo = value; }
        }
        [JsonPropertyName("Line_No")]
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
        [JsonPropertyName("Unit_of_Measure_Code")]
        public string UnitOfMeasureCode
        {
            get { return _UnitOfMeasureCode; }
            set { _UnitOfMeasureCode = value; }
        }
        /// <summary>
        /// The price is written under the key Direct_Unit_Cost, whereas the sales line class writes
        /// its property of the same name as Unit_Price.
        /// </summary>
        [JsonPropertyName("Direct_Unit_Cost")]
        public double UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }
        #endregion

        #region Constructor

        public DraraToCreatePurchaseInvoiceLineRequest()
        {
            // Set through the property, so a new line serializes Type as "Item" unless a caller
            // changes it.
            Type = "Item";
        }

        #endregion
    }
}
