/*
 * Input for a new attribute: name, description, an expression and a type that may be null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class NewAttributeContract : ModelItemContract
    {
        public string Expression { get; set; }
        /// <summary>
        /// The type is read and written as its enum member name, not a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AttributeType? AttributeType { get; set; }
    }


}
