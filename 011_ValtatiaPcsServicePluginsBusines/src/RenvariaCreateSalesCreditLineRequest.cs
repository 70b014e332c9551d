/*
 * Describes one line of a sales credit, serialized to JSON for Business Central. Attributes fix
 * the wire names of the tagged properties, and a new instance starts with Type set to "Item".
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCreateSalesCreditLineRequest : ISalesCreditLineRequest
    {
        private string _DocumentNo = default!;
        private long _LineNo;
        private string _Type = default!;
        private string _No = default!;
        private decimal _Quantity;
        private string _UnitOfMeasureCode = default!;
        private double _UnitPrice;

        /// <summary>
        /// Type defaults to "Item", so callers only need to set it for other line kinds.
        /// </summary>
        public RenvariaCreateSalesCreditLineRequest()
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
