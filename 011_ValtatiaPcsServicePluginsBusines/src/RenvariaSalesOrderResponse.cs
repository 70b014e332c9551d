/*
 * Holds one sales order header from a reply: number, customer, order date, external document
 * number and requested delivery date. It is the element type of RenvariaSalesOrdersResponse.
 */
using System;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSalesOrderResponse
    {
        #region Members

        private string _No;
        private string _SellToCustomerNo;
        private DateTime _OrderDate;
        private string _PurchaseOrderNumber;
        private DateTime _CheckoutDate;

        #endregion

        #region Consructors

        public RenvariaSalesOrderResponse()
        {

        }
        #endregion

        #region Properties
        public string No
        {
            get
            {
                return _No;
            }
            set
            {
                _No = value;
            }
        }
        /// <summary>
        /// The key is spelled SelltoCustomerNo with a lower-case t, and default matching is
        /// case-sensitive, so the spelling must match exactly.
        /// </summary>
        [JsonPropertyName("SelltoCustomerNo")]
        public string SellToCustomerNo
        {
            get
            {
                return _SellToCustomerNo;
            }
            set
            {
                _SellToCustomerNo = value;
            }
        }
        /// <summary>
        /// This is a non-nullable DateTime, so an absent key leaves DateTime.MinValue, and
        /// System.Text.Json cannot read a JSON null into it.
        /// </summary>
        public DateTime OrderDate
        {
            get
            {
                return _OrderDate;
            }
            set
            {
                _OrderDate = value;
            }
        }
        /// <summary>
        /// The reply's ExternalDocumentNo value appears here as PurchaseOrderNumber.
        /// </summary>
        [JsonPropertyName("ExternalDocumentNo")]
        public string PurchaseOrderNumber
        {
            get
            {
                return _PurchaseOrderNumber;
            }
            set
            {
                _PurchaseOrderNumber = value;
            }
        }


        /// <summary>
        /// RequestedDeliveryDate appears as CheckoutDate and follows the same DateTime rules as
        /// OrderDate.
        /// </summary>
        [JsonPropertyName("RequestedDeliveryDate")]
        public DateTime CheckoutDate
        {
            get
            {
                return _CheckoutDate;
            }
            set
            {
                _CheckoutDate = value;
            }
        }


        #endregion
    }
}
