/*
 * Response body carrying one error message text.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal class ErrorResponse
    {
        #region Public Properties

        public string Error { get; set; }

        #endregion
    }
}
