/*
 * Carries a purchase invoice header for JSON serialization, along with the line results and a
 * Result tracking their outcome. Only the three header fields are serialized, under
 * underscore-separated names. The line list and LineResult are marked JsonIgnore, so they stay in
 * memory only.
 */
using FluentResults;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToCreatePurchaseInvoiceRequest
    {
        #region Private Variables

        private string _DocumentType;
        private string _BuyFromVendorNo;
        private string _VendorInvoiceNo;
        /// <summary>
        /// Starts null; code reading it must assign a list first or check for null.
        /// </summary>
        private List<SyncPurchaseInvoiceLineResult> _PurchaseInvoiceLines = null;
        private Result _LineResult;
        #endregion

        #region Properties
        [JsonPropertyName("Document_Type")]
        public string DocumentType
        {
            get { return _DocumentType; }
            set { _DocumentType = value; }
        }
        [JsonPropertyName("Buy_from_Vendor_No")]
        public string BuyFromVendorNo
        {
            get { return _BuyFromVendorNo; }
            set { _BuyFromVendorNo = value; }
        }
        [JsonPropertyName("Vendor_Invoice_No")]
        public string VendorInvoiceNo
        {
            get { return _VendorInvoiceNo; }
            set { _VendorInvoiceNo = value; }
        }
        /// <summary>
        /// Ignored so the lines are not sent as part of the header JSON.
        /// </summary>
        [JsonIgnore]
        public List<SyncPurchaseInvoiceLineResult> PurchaseInvoiceLines
        {
            get
            {
                return _PurchaseInvoiceLines;
            }

            set
            {
                _PurchaseInvoiceLines = value;
            }
        }
        [JsonIgnore]
        public Result LineResult
        {
            get { return _LineResult; }
            set { _LineResult = value; }
        }
        #endregion

        #region Constructor

        public DraraToCreatePurchaseInvoiceRequest()
        {
            // LineResult starts as success, so it is never null on a new instance.
            LineResult = Result.Ok();
        }

        #endregion
    }
}
