/*
 * Describes how a parameter is prompted: prompt text, default value, valid-values domain, an
 * explicit list of valid values, an attribute reference and whether null is allowed.
 */
using QuaveRen.DataModel.SemanticModeling.Definition;

namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class PromptContract
    {
        public string Prompt { get; set; }
        public ParameterValueContract DefaultValue { get; set; }
        public ParameterValidValuesDomain ValidValuesDomain { get; set; }
        public ParameterValueContract[] ValidValues { get; set; }
        public AttributeReferenceContract AttributeReference { get; set; }
        public bool AllowNull { get; set; }
    }
}
