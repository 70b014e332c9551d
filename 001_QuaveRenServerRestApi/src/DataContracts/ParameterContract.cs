/*
 * Names a parameter together with its value and its prompt description.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class ParameterContract
    {
        public string Name { get; set; }
        public ValueContract Value { get; set; }
        public PromptContract PromptDescription { get; set; }
    }
}
