/*
 * Outcome of a validation: an overall status plus its individual messages.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal sealed class ValidationResult
    {
        #region Public Properties

        public Message[] Messages { get; set; }

        public ValidationStatus Status { get; set; }

        #endregion
    }
}
