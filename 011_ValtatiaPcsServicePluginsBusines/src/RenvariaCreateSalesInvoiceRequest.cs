/*
 * Sales invoice header made only of string properties, each tied by JsonPropertyName to a fixed
 * JSON key, so its serialized form does not change with the serializer's naming policy. It has no
 * constructor logic, lines or result tracking, and dates stay as caller-supplied text with no
 * parsing.
 */
using FluentResults;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCreateSalesInvoiceRequest
    {
        /// <summary>
        /// InvoiceNumber and OrderNumber are written as "No" and "OrderNo".
        /// </summary>
        [JsonPropertyName("No")]
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; }
        }
        [JsonPropertyName("OrderNo")]
        public string OrderNumber
        {
            get { return _OrderNumber; }
            set { _OrderNumber = value; }
        }
        /// <summary>
        /// The key keeps a lowercase "t", "SelltoCustomerNo", and is not the property name.
        /// </summary>
        [JsonPropertyName("SelltoCustomerNo")]
        public string SellToCustomerNo
        {
            get { return _SellToCustomerNo; }
            set { _SellToCustomerNo = value; }
        }
        [JsonPropertyName("YourReference")]
        public string YourReference
        {
            get { return _YourReference; }
            set { _YourReference = value; }
        }
        [JsonPropertyName("DocumentDate")]
        public string DocumentDate
        {
            get { return _DocumentDate; }
            set { _DocumentDate = value; }
        }
        [JsonPropertyName("PostingDate")]
        public string PostingDate
        {
            get { return _PostingDate; }
            set { _PostingDate = value; }
        }
        private string _InvoiceNumber;
        private string _OrderNumber;
        private string _SellToCustomerNo;
        private string _YourReference;
        private string _DocumentDate;
        private string _PostingDate;
    }
}
