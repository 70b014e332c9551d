/*
 * Holds one sales order line from a reply as plain get/set properties: the product value, document
 * number, line number, quantity, unit of measure and unit price. It implements no interface and is
 * the element type of RenvariaSalesOrderLinesResponse.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesOrderLineResponse
    {
        #region Members

        private string _ProductPlu;
        private string _DocumentNo;
        private int _LineNo;
        private decimal _Quantity;
        private string _UnitOfMeasure;
        private decimal _UnitPrice;

        #endregion


        #region Consructors

        public RenvariaSalesOrderLineResponse()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Binds the reply's No key to ProductPlu, while DocumentNo binds by its own name and holds
        /// a separate value.
        /// </summary>
        [JsonPropertyName("No")]
        public string ProductPlu
        {
            get
            {
                return _ProductPlu;
            }
            set
            {
                _ProductPlu = value;
            }
        }
        public string DocumentNo
        {
            get
            {
                return _DocumentNo;
            }
            set
            {
                _DocumentNo = value;
            }
        }
        /// <summary>
        /// This is an int, while the invoice line responses hold their line numbers as long.
        /// </summary>
        public int LineNo
        {
            get
            {
                return _LineNo;
            }
            set
            {
                _LineNo = value;
            }
        }
        /// <summary>
        /// Quantity and UnitPrice are decimal, so values keep exact decimal digits; for example,
        /// 0.1 stays 0.1 rather than becoming a binary approximation.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                _Quantity = value;
            }
        }
        [JsonPropertyName("UnitOfMeasure")]
        public string UnitOfMeasure
        {
            get
            {
                return _UnitOfMeasure;
            }
            set
            {
                _UnitOfMeasure = value;
            }
        }
        public decimal UnitPrice
        {
            get
            {
                return _UnitPrice;
            }
            set
            {
                _UnitPrice = value;
            }
        }
        #endregion
    }
}
