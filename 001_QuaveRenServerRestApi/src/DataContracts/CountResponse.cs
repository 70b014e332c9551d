/*
 * Response body carrying a single integer count.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    internal class CountResponse
    {
        #region Public Properties

        public int Count { get; set; }

        #endregion
    }
}
