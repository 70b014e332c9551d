/*
 * Gathers a purchase invoice header with its line results and a FluentResults Result that records
 * how processing of those lines went. Only LineResult gets a value at construction; the string
 * fields and the line list stay null until a caller sets them.
 */
using FluentResults;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CreatePurchaseInvoiceRequest
    {
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; }
        }
        public string DocumentType
        {
            get { return _DocumentType; }
            set { _DocumentType = value; }
        }
        public string BuyFromVendorNo
        {
            get { return _BuyFromVendorNo; }
            set { _BuyFromVendorNo = value; }
        }
        public string VendorInvoiceNo
        {
            get { return _VendorInvoiceNo; }
            set { _VendorInvoiceNo = value; }
        }
        /// <summary>
        /// The constructor does not create this list, so reading it before assignment returns null
        /// rather than an empty list.
        /// </summary>
        public List<SyncPurchaseInvoiceLineResult> PurchaseInvoiceLines
        {
            get { return _PurchaseInvoiceLines; }
            set { _PurchaseInvoiceLines = value; }
        }
        public Result LineResult
        {
            get { return _LineResult; }
            set { _LineResult = value; }
        }
        /// <summary>
        /// Because LineResult starts at Result.Ok(), an invoice whose lines were never checked
        /// still reports success.
        /// </summary>
        public CreatePurchaseInvoiceRequest()
        {
            LineResult = Result.Ok();
        }
        private string _InvoiceNumber;
        private string _DocumentType;
        private string _BuyFromVendorNo;
        private string _VendorInvoiceNo;
        private List<SyncPurchaseInvoiceLineResult> _PurchaseInvoiceLines;
        private Result _LineResult;
    }
}
