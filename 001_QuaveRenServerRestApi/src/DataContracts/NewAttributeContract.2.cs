/*
 * Request bodies for changing and creating a semantic attribute. Enums in both travel as their
 * names through StringEnumConverter. Update fields are nullable, so a field absent from the JSON
 * stays null and can be told apart from an explicit false or value.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using QuaveRen.DataModel.SemanticModeling.Definition;

    using JetBrains.Annotations;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

    internal sealed class UpdateAttributeContract : ModelItemContract
    {
        #region Public Properties

        public string Format { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ValueSelection? ValueSelection { get; set; }

        public bool? DiscourageGrouping { get; set; }

        public bool? Hidden { get; set; }
        
        public bool? IsAggregate { get; set; }
        
        public bool? Nullable { get; set; }
        
        public bool? SupportsNull { get; set; }
        
        public bool? SupportsBlank { get; set; }


        #endregion
    }

    internal sealed class NewAttributeContract : ModelItemContract
    {
        #region Public Properties

        /// <summary>
        /// Formula text for the new attribute; may be null.
        /// </summary>
        [CanBeNull]
        public string Expression { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public AttributeType? AttributeType { get; set; }

        #endregion
    }
}
