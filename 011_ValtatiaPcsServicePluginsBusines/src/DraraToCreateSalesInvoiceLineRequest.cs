/*
 * Sales counterpart of the purchase line class: one sales invoice line serialized with
 * System.Text.Json, with keys renamed to underscore-separated form wherever JsonPropertyName is
 * present. It implements ISalesInvoiceLineRequest, and its fields are plain, with no checks.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToCreateSalesInvoiceLineRequest : ISalesInvoiceLineRequest
    {
        #region Private Variables

        private string _DocumentNo;
        private long _LineNo;
        private string _Type;
        private string _No;
        /// <summary>
        /// Quantity is decimal and UnitPrice is double, so a line total computed from them needs an
        /// explicit conversion.
        /// </summary>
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
        /// Maps UnitPrice to Unit_Price, while the purchase line class maps the same property to
        /// Direct_Unit_Cost, so the two are not interchangeable on the wire.
        /// </summary>
        [JsonPropertyName("Unit_Price")]
        public double UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }
        #endregion

        #region Constructor

        public DraraToCreateSalesInvoiceLineRequest()
        {
            // New lines default to Type "Item".
            Type = "Item";
        }

        #endregion
    }
}
