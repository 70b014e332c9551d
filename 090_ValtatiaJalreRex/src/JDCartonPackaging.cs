/*
 * Holds one packaging part of a carton as Json.NET maps it: id, name and category strings, a tare
 * flag handled by BooleanJsonConverter, and a quantity and weight. Quantity and weight are
 * non-nullable, so a missing JSON field gives 0 and an explicit null makes Json.NET throw.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valtatia.JalreRex
{
    public class JDCartonPackaging
    {
        private string _PartID;
        private string _PartName;
        private string _PartCategory;
        private bool _PartTared;
        private int _PartQuantity;
        private decimal _PartWeight;
        [JsonProperty("part_id")]
        public string PartID { get => _PartID; set => _PartID = value; }
        [JsonProperty("part_name")]
        public string PartName { get => _PartName; set => _PartName = value; }
        [JsonProperty("part_category")]
        public string PartCategory { get => _PartCategory; set => _PartCategory = value; }
        [JsonProperty("part_tare")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool PartTared { get => _PartTared; set => _PartTared = value; }
        [JsonProperty("part_qty")]
        public int PartQuantity { get => _PartQuantity; set => _PartQuantity = value; }
        [JsonProperty("part_weight")]
        public decimal PartWeight { get => _PartWeight; set => _PartWeight = value; }
    }
}
