/*
 * Carries one attribute path string, used for PromptContract's attribute reference.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class AttributeReferenceContract
    {
        public string Path { get; set; }
    }
}
