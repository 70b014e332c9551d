/*
 * Describes a named parameter with its value and the prompt shown for it, including a default,
 * allowed values and whether null is accepted.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal sealed class ParameterContract
    {
        #region Public Properties

        public string Name { get; set; }

        public ValueContract Value { get; set; }

        public PromptContract PromptDescription { get; set; }

        #endregion
    }

    internal sealed class PromptContract
    {
        #region Public Properties

        public string Prompt { get; set; }

        public ParameterValueContract DefaultValue { get; set; }

        /// <summary>
        /// Domain kind for valid values, set alongside the explicit ValidValues list and
        /// AttributeReference.
        /// </summary>
        public ParameterValidValuesDomain ValidValuesDomain { get; set; }

        public ParameterValueContract[] ValidValues { get; set; }

        public AttributeReferenceContract AttributeReference { get; set; }

        public bool AllowNull { get; set; }

        #endregion
    }
}
