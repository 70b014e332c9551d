/*
 * Holds a sales invoice header whose two reference fields go to JSON. It also carries two members
 * kept out of the JSON by JsonIgnore: the invoice lines as SyncSalesInvoiceLineResult items, and a
 * FluentResults Result for those lines.
 */
using FluentResults;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToCreateSalesInvoiceRequest
    {
        private string _SellToCustomerNo;
        private string _YourReference;
        /// <summary>
        /// Not set by the constructor, so it stays null until a caller assigns a list.
        /// </summary>
        private List<SyncSalesInvoiceLineResult> _SalesInvoiceLines;
        private Result _LineResult;

        public DraraToCreateSalesInvoiceRequest()
        {
            // Starts as a success, so LineResult reads as OK until a caller replaces it.
            LineResult = Result.Ok();
        }

        [JsonPropertyName("Sell_to_Customer_No")]
        public string SellToCustomerNo { get => _SellToCustomerNo; set => _SellToCustomerNo = value; }


        [JsonPropertyName("Your_Reference")]
        public string YourReference { get => _YourReference; set => _YourReference = value; }

        [JsonIgnore]
        public List<SyncSalesInvoiceLineResult> SalesInvoiceLines { get => _SalesInvoiceLines; set => _SalesInvoiceLines = value; }

        [JsonIgnore]
        public Result LineResult { get => _LineResult; set => _LineResult = value; }

    }
}
