/*
 * Reports a validation status along with an array of messages.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    sealed class ValidationResult
    {
        public Message[] Messages { get; set; }
        public ValidationStatus Status { get; set; }
    }
}
