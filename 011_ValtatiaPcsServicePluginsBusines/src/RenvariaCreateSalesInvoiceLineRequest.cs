/*
 * Describes one line of a sales invoice, serialized to JSON for Business Central. It has the same
 * fields, wire names and "Item" default as the sales credit line, but implements the invoice line
 * interface.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCreateSalesInvoiceLineRequest:ISalesInvoiceLineRequest
    {
        private string _DocumentNo = default!;
        private long _LineNo;
        private string _Type = default!;
        private string _No = default!;
        private decimal _Quantity;
        private string _UnitOfMeasureCode = default!;
        private double _UnitPrice;


        /// <summary>
        /// A new line starts as an "Item" line unless the caller overrides Type.
        /// </summary>
        public RenvariaCreateSalesInvoiceLineRequest()
        {
            Type = "Item";
        }

        /// <summary>
        /// The property is written to JSON as "DocumentId", not as "DocumentNo".
        /// </summary>
        [JsonPropertyName("DocumentId")]
        public string DocumentNo
        {
            get => _DocumentNo;
            set => _DocumentNo = value;
        }

        [JsonPropertyName("LineNo")]
        public long LineNo
        {
            get => _LineNo;
            set => _LineNo = value;
        }

        /// <summary>
        /// Type, No and Quantity have no JsonPropertyName. Their JSON names come from the property
        /// names and from any naming policy on the serializer options.
        /// </summary>
        public string Type
        {
            get => _Type;
            set => _Type = value;
        }

        public string No
        {
            get => _No;
            set => _No = value;
        }

        public decimal Quantity
        {
            get => _Quantity;
            set => _Quantity = value;
        }

        [JsonPropertyName("UnitOfMeasureCode")]
        public string UnitOfMeasureCode
        {
            get => _UnitOfMeasureCode;
            set => _UnitOfMeasureCode = value;
        }

        [JsonPropertyName("UnitPrice")]
        public double UnitPrice
        {
            get => _UnitPrice;
            set => _UnitPrice = value;
        }
    }
}
