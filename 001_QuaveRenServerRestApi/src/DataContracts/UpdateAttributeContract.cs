/*
 * Input for changing an attribute; every setting besides name, description and format is nullable,
 * so a client can send just some of them.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class UpdateAttributeContract : ModelItemContract
    {
        public string Format { get; set; }
        /// <summary>
        /// Value selection is read and written as its enum member name, not a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ValueSelection? ValueSelection { get; set; }
        public bool? DiscourageGrouping { get; set; }
        public bool? Hidden { get; set; }
        public bool? IsAggregate { get; set; }
        public bool? Nullable { get; set; }
        public bool? SupportsNull { get; set; }
        public bool? SupportsBlank { get; set; }
    }
}
