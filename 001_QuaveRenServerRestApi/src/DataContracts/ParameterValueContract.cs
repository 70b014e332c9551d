/*
 * Pairs a value with a label, as used for prompt defaults and valid values.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class ParameterValueContract
    {
        public ValueContract Value { get; set; }
        public string Label { get; set; }
    }
}
