/*
 * Response body carrying a single true-or-false status.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal class BoolStatusResponse
    {
        #region Public Properties

        public bool Status { get; set; }

        #endregion
    }
}
