/*
 * Purchase invoice header whose JSON carries only the invoice number, vendor number and vendor
 * invoice number. The line results and the FluentResults Result travel with it in memory only. The
 * constructor sets LineResult to a successful Result, so it is never null before a caller replaces
 * it.
 */
using FluentResults;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCreatePurchaseInvoiceRequest
    {
        /// <summary>
        /// InvoiceNumber goes out under the key "No".
        /// </summary>
        [JsonPropertyName("No")]
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; }
        }
        [JsonPropertyName("BuyFromVendorNo")]
        public string BuyFromVendorNo
        {
            get { return _BuyFromVendorNo; }
            set { _BuyFromVendorNo = value; }
        }
        [JsonPropertyName("VendorInvoiceNo")]
        public string VendorInvoiceNo
        {
            get { return _VendorInvoiceNo; }
            set { _VendorInvoiceNo = value; }
        }
        /// <summary>
        /// JsonIgnore keeps this list and LineResult out of serialized output and skips them on
        /// deserialization, so they must be filled in code.
        /// </summary>
        [JsonIgnore]
        public List<SyncPurchaseInvoiceLineResult> PurchaseInvoiceLines
        {
            get { return _PurchaseInvoiceLines; }
            set { _PurchaseInvoiceLines = value; }
        }
        [JsonIgnore]
        public Result LineResult
        {
            get { return _LineResult; }
            set { _LineResult = value; }
        }
        public RenvariaCreatePurchaseInvoiceRequest()
        {
           LineResult = Result.Ok();
        }
        private string _InvoiceNumber;
        private string _BuyFromVendorNo;
        private string _VendorInvoiceNo;
        private List<SyncPurchaseInvoiceLineResult> _PurchaseInvoiceLines;
        private Result _LineResult;
    }
}
